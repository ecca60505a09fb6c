/*
 * Groups the product and sub-product lists; both stay null until assigned.
 */
using System.Collections.Generic;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class Products
    {
        public List<Product> Product { get; set; }
        public List<SubProduct> SubProduct { get; set; }
    }
}
