/*
 * Holds one wound photo as a string, null until set.
 */
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class WoundPhoto
    {
        public string photo { get; set; }

    }
}
