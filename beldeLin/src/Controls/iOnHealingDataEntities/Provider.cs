/*
 * Provider registration and device profile, carried by the register and sync payload types, with
 * UrlEncodeProperties flattening part of it into one name=value string. Most fields are strings.
 * LicenseType, LicenseState, ContactPreference and FacilityType are ints, so they default to 0
 * rather than null.
 */
using System.Text;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class Provider
    {
        public Provider()
        {
        }

        public string Stamp { get; set; }

        public string DeviceToken { get; set; }

        public string DeviceType { get; set; }

        public string DeviceVersion { get; set; }

        public string DeviceVendorID { get; set; }

        public string DeviceModel { get; set; }

        public string MobileDeviceID { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string EmailAddress { get; set; }

        public string Password { get; set; }

        public string PhoneNo { get; set; }

        public string MobilePhoneNo { get; set; }

        public int LicenseType { get; set; }

        public string AdditionalLicenseTypeOrJobRole { get; set; }

        public int LicenseState { get; set; }

        public string LicenseNo { get; set; }

        public int ContactPreference { get; set; }

        public string FacilityName { get; set; }

        public string FacilityZip { get; set; }

        public string ProviderNPI { get; set; }

        public int FacilityType { get; set; }

        public string ProviderMobileDeviceID { get; set; }

        public string CompanyAddressLine1 { get; set; }

        public string CompanyAddressLine2 { get; set; }

        public string CompanyCity { get; set; }

        public string CompanyStateCode { get; set; }

        /// <summary>
        /// Builds the string by plain concatenation in a fixed order. String values are appended as
        /// stored, and a null string becomes an empty value because C# concatenation treats null as
        /// empty. Stamp, MobilePhoneNo, AdditionalLicenseTypeOrJobRole, LicenseState, LicenseNo and
        /// ProviderMobileDeviceID are not emitted. Example: FirstName "Ann", LastName null and
        /// LicenseType 2 give
        /// "...&amp;FirstName=Ann&amp;LastName=&amp;...&amp;LicenseType=2&amp;...".
        /// </summary>
        public string UrlEncodeProperties()
        {
            StringBuilder sb = new StringBuilder();

            // The first pair has no leading '&' and every later pair starts with one, so the
            // result never begins or ends with a separator.
            sb.Append("MobileDeviceID=" + this.MobileDeviceID);
            sb.Append("&FirstName=" + this.FirstName);
            sb.Append("&LastName=" + this.LastName);
            sb.Append("&EmailAddress=" + this.EmailAddress);
            sb.Append("&Password=" + this.Password);
            sb.Append("&PhoneNo=" + this.PhoneNo);
            // Int fields always emit a number, 0 when never set, whereas unset strings emit
            // nothing after '='.
            sb.Append("&LicenseType=" + this.LicenseType.ToString());
            sb.Append("&ContactPreference=" + this.ContactPreference.ToString());
            sb.Append("&FacilityName=" + this.FacilityName);
            sb.Append("&FacilityZip=" + this.FacilityZip);
            sb.Append("&FacilityType=" + this.FacilityType.ToString());
            sb.Append("&DeviceToken=" + this.DeviceToken);
            sb.Append("&DeviceType=" + this.DeviceType);
            sb.Append("&DeviceVersion=" + this.DeviceVersion);
            sb.Append("&DeviceVendorID=" + this.DeviceVendorID);
            sb.Append("&DeviceModel=" + this.DeviceModel);
           sb.Append("&ProviderNPI="+this.ProviderNPI);
            sb.Append("&CompanyAddressLine1=" + this.CompanyAddressLine1);
            sb.Append("&CompanyAddressLine2=" + this.CompanyAddressLine2);
            sb.Append("&CompanyCity="+this.CompanyCity);
            sb.Append("&CompanyStateCode="+this.CompanyStateCode);

            return sb.ToString();

        }
    }
}
