/*
 * Registration request carrying company, provider and device, each null until set.
 */
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class ServerRegisterPayloadRequest
    {
        public Company Company { get; set; }

        public Provider Provider { get; set; }

        public MobileDevice Device { get; set; }
    }
}
