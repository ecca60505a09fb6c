/*
 * Plain data pair: an assessment-due header string and a cycle-range string.
 */
namespace belroRel.ListViewModels
{
    public class AssessmentDueCellItem
    {
        public string AssessmentDueHeader { get; set; }
        public string AssessmentDueCycleRange { get; set; }
    }
}
