/*
 * Aggregate response body whose sections (session, profile, permissions, lookups, products,
 * samples and more) each stay null until populated. ProfileResponse wraps one Response and creates
 * it when it is constructed.
 */
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class Response
    {
        public Session Session { get; set; }

        public Profile Profile { get; set; }

        /// <summary>
        /// Single backing field shared by Permissions and AccessPermissions. Setting either one
        /// changes what both return, and the last assignment wins.
        /// </summary>
        private AccessPermissions _Permissions;
        public AccessPermissions Permissions 
        { 
            get
            {
                return _Permissions;
            }

            set
            {
                _Permissions = value;
            } 
        }

        /// <summary>
        /// Exposes the same value as Permissions under a second name.
        /// </summary>
        public AccessPermissions AccessPermissions
        {
            get
            {
                return _Permissions;
            }

            set
            {
                _Permissions = value;
            }
        }

        public ClinicalDocumentTypes ClinicalDocumentTypes { get; set; }

        public MobileDevice MobileDevice { get; set; }

        public Lookups Lookups { get; set; }

        public ScrollingOptions ScrollingOptions { get; set; }

        public Products Products { get; set; }

        public ProductLinks ProductLinks { get; set; }

        public InformationRequests InformationRequests { get; set; }

        public Assessments Assessments { get; set; }

        public ProductSamples ProductSamples { get; set; }
    }

    public class ProfileResponse
    {
        public ProfileResponse()
        {
            Response = new Response();
        }

		public Response Response { get; set; }

    }
}
