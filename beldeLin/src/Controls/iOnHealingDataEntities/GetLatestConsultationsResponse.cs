/*
 * Wraps a Consultation list that remains null until it is assigned.
 */
using System.Collections.Generic;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class GetLatestConsultationsResponse
    {
        public List<Consultation> Consultations { get; set; }
    }
}
