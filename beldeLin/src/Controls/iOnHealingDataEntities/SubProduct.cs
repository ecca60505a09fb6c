/*
 * Sub-product with the same names as Product but different types: ProductSequence is a string, the
 * SKU field is the lowercase sku, and there is no Sizes list.
 */
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class SubProduct
    {
        public string ProductID { get; set; }
        public string ProductName { get; set; }
        public string ProductCode { get; set; }
        public string AlternateName1 { get; set; }
        public string AlternateName2 { get; set; }
        public string ProductType { get; set; }
        public string ProductTypeName { get; set; }
        public string ForOrders { get; set; }
        public string ForSamples { get; set; }
        public string ProductSequence { get; set; }
        public string sku { get; set; }
    }
}
