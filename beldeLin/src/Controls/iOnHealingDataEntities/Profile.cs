/*
 * A provider's profile: name, contact numbers, licence type, NPI, company type and address,
 * licence agreement acceptance and a fingerprint value. FullName is computed, and every other
 * member is a plain settable property.
 */
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class Profile
    {
        public int ProviderID { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Joins the two names with one space. A null part becomes empty, so a missing last name
        /// leaves a trailing space, as in "Ann ".
        /// </summary>
        public string FullName
        {
            get
            {
                return FirstName + " " + LastName;
            }
        }

        public string EmailAddress { get; set; }

        public string PhoneNo { get; set; }

        public string MobilePhoneNo { get; set; }

        public int LicenseType { get; set; }

        public string LicenseTypeName { get; set; }

        public string AdditionalLicenseTypeOrJobRole { get; set; }

        public string ProviderNPI { get; set; }

        public int CompanyType { get; set; }

        public string CompanyAddressLine1 { get; set; }

        public string CompanyAddressLine2 { get; set; }

        public string CompanyCity { get; set; }

        public string CompanyStateCode { get; set; }

        public string CompanyZIP { get; set; }

        /// <summary>
        /// Null until the provider has accepted a licence agreement.
        /// </summary>
        public string EULAAcceptedDate { get; set; }

        public string Fingerprint { get; set; }
    }
}
