/*
 * Carries a single device identifier, held as a string.
 */
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class MobileDevice
    {
        public string MobileDeviceID { get; set; }
    }
}
