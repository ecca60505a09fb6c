/*
 * Wraps a single ProductSample, which is null until assigned.
 */
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class QuickTrackResponse
    {
        
		public ProductSample ProductSample { get; set; }
    }
}
