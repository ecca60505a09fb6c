/*
 * Describes one product with its names, codes, SKU and type, plus the Sizes it comes in. ForOrders
 * and ForSamples are kept as strings, not booleans, and ProductSequence is an int.
 */
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class Product
    {
        public string ProductID { get; set; }
        public string ProductName { get; set; }
        public string ProductCode { get; set; }
        public string SKU { get; set; }
        public string AlternateName1 { get; set; }
        public string AlternateName2 { get; set; }
        public string ProductType { get; set; }
        public string ProductTypeName { get; set; }
        public string ForOrders { get; set; }
        public string ForSamples { get; set; }
        public int ProductSequence { get; set; }
        public Sizes Sizes { get; set; }

        /// <summary>
        /// Returns ProductName so pickers and debug output show the name; returns null when it is
        /// unset.
        /// </summary>
        public override string ToString()
        {
            return ProductName;
        }
    }
}
