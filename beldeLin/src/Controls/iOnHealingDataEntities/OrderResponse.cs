/*
 * Pairs a Response with an Order; the constructor fills both with empty instances, so neither is
 * null after construction.
 */
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class OrderResponse
    {
        public OrderResponse()
        {
            Response = new Response();
            Order = new Order();
        }
		public Response Response { get; set; }
		public Order Order { get; set; }
    }
}
