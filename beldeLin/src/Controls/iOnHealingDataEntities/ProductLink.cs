/*
 * One product link: its type, category, image, label and URL, plus an Order value held as text.
 */
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class ProductLink
    {
        public string Type { get; set; }
        public string Category { get; set; }
        public string Image { get; set; }
        public string Label { get; set; }
        public string Url { get; set; }
        public string Order { get; set; }
    }
}
