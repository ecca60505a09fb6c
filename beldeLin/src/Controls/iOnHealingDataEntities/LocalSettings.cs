/*
 * Holds facility address and default physician contact details as plain strings. Nothing is
 * initialized or checked, so every property stays null until set, and the empty constructor adds
 * no defaults.
 */
using Newtonsoft.Json;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class LocalSettings
    {
        public LocalSettings()
        {
        }

        public string FacilityName { get; set; }

        public string FacilityAddress1 { get; set; }

        public string FacilityAddress2 { get; set; }

        public string FacilityZipCode { get; set; }

        public string FacilityCity { get; set; }

        public string FacilityState { get; set; }

        public string DefaultPhysicianFirstName { get; set; }

        public string DefaultPhysicianLastName { get; set; }

        public string DefaultPhysicianNPI { get; set; }

        public string DefaultPhysicianEmail { get; set; }
    }
}
