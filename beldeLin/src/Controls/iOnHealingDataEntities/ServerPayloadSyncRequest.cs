/*
 * Outgoing sync payload that bundles company, provider, device and session with lists of orders,
 * consultations, assessments and information requests. Nothing is initialized, so unset lists stay
 * null rather than empty.
 */
using System.Collections.Generic;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class ServerPayloadSyncRequest 
    {
        public ServerPayloadSyncRequest()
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
    }
}
