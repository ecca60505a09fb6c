/*
 * Device session record. CreatedOn and ExpiresOn are kept as strings, so any date comparison has
 * to parse them first.
 */
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class Session
    {
        public Session()
        {
        }

        public string SessionID { get; set; }

        public string CreatedOn { get; set; }

        public string ExpiresOn { get; set; }

        public string MobileDeviceID { get; set; }

        public string EntityID { get; set; }

        public string AndroidBuildVersion { get; set; }

        public string iOSBuildVersion { get; set; }

        /// <summary>
        /// Returns SessionID, which may be null.
        /// </summary>
        public override string ToString()
        {
            return SessionID;
        }
    }
}
