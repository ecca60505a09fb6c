/*
 * Wraps Order records. The constructor pre-creates an empty Orders list, so the list starts
 * non-null.
 */
using System.Collections.Generic;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class GetLatestOrdersResponse
    {
        public GetLatestOrdersResponse()
        {
            Orders = new List<Order>();
        }

        public List<Order> Orders { get; set; }
    }
}
