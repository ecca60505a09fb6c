/*
 * Wraps a list of ProductLink entries under a singular property name.
 */
using System.Collections.Generic;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class ProductLinks
    {
        public IList<ProductLink> ProductLink { get; set; }
    }
}
