/*
 * Registration reply that returns provider, device and session together with the server's status
 * block.
 */
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class ServerRegisterPayloadResponse 
    {
        public Provider Provider { get; set; }

        public MobileDevice Device { get; set; }

        public Session Session { get; set; }

        public ServerPayloadResponseStatus ServerResponse { get; set; }
    }
}
