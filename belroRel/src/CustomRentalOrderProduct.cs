/*
 * Extends Product with settable main and sub product indexes, a quantity and a rental order
 * product type.
 */
using beldeLin.Controls.iOnHealingDataEntities;

namespace belroRel
{
    public class CustomRentalOrderProduct : Product
    {
        public int MainProductIndex { get; set; }

        public int SubProductIndex { get; set; }

        public int ProductQuantity { get; set; }

        public RentalOrderProductType RentalOrderProductType { get; set; }
    }
}
