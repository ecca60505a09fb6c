/*
 * Plain data holder for one wound row: its type, name, assessment text, entity id and due flag.
 */
namespace belroRel.Views
{
    class CellItemWound
    {
        public string WoundType { get; set; }
        public string WoundName { get; set; }
        public string AssessedOn { get; set; }
        public string EntityId { get; set; }
        public bool IsAssessmentDue { get; set; }

    }
}
