/*
 * Incoming sync payload that mirrors ServerPayloadSyncRequest member for member, plus a
 * ServerResponse status block. No member is initialized, so any list left out stays null.
 */
using System.Collections.Generic;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class ServerPayloadSyncResponse 
    {
        public ServerPayloadSyncResponse()
        {
        }

        public Company Company { get; set; }

        public Provider Provider { get; set; }

        public MobileDevice Device { get; set; }

        public Session DeviceSession { get; set; }

        public List<Order> Orders { get; set; }
        public List<Consultation> Consultations { get; set; }
        public List<Assessment> Assessments { get; set; }
        public List<InformationRequest> Connects { get; set; }
        public ServerPayloadResponseStatus ServerResponse { get; set; }
    }
}
