/*
 * Server status block: error flag, error id and message, request status and extra information.
 */
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class ServerPayloadResponseStatus
    {
        public int ErrorId { get; set; }

        public int RequestStatus { get; set; }

        public string ErrorMessage { get; set; }

        public bool Error { get; set; }

        public string Information { get; set; }
    }
}
