/*
 * Holds one app session's state in one mutable object: user identity, permissions, settings,
 * cached lists, navigation flags and scanning options. The constructor fills nearly every list and
 * nested object, so a fresh instance can be read or added to without null checks. Signature,
 * siteCore, CreateOrderTherapy, PendingAssessmentsList and Provider are left null until assigned.
 * CreateOrderTherapySession and SearchFields are smaller holders of accounts and search text that
 * hang off this state.
 */
using beldeLin.Controls.iOnHealingDataEntities;
using System.Collections.Generic;
using System.Security;
using Xamarin.Forms;

namespace beldeLin.Controls
{
    public class AppSessionState
    {
        /// <summary>
        /// Each list and nested object gets its own new instance, so two AppSessionState objects
        /// never share a collection. Members not set here, such as KID, docType and ScanPageLimit,
        /// keep their type defaults.
        /// </summary>
        public AppSessionState()
        {
            Permissions = new List<AccessPermission>();
            LocalSettings = new LocalSettings();
            Session = new Session();
            Profile = new Profile();
            Lookups = new Lookups();
            Products = new Products();
            ProductLinks = new ProductLinks();
            ScrollingOptions = new ScrollingOptions();
            // Signature is set to null explicitly rather than to an empty array, so readers must
            // check for null before using the bytes.
            Signature = null;
            InformationRequests = new InformationRequests();
            Consultations = new List<Consultation>();
            Orders = new List<Order>();
            Assessments = new List<Assessment>();
            ClinicalDocumentTypes = new ClinicalDocumentTypes();
            ProductSamples = new List<ProductSample>();
            Distributors = new List<Distributor>();
            Pictures = new List<BasePhoto>();
            ChatMessages = new List<ConsultationMessage>();
            // Shortcut starts as an empty string rather than null, while ShortcutEntityId is not
            // set and stays 0 by default.
            Shortcut = string.Empty;
            CurrentConsultationId = 0;
            NavigateToChat = false;
            SearchFields = new SearchFields();
            SolreVexPatients = new List<SolreVexPatient>();
            PatientInfoList = new List<GetPatientInfo>();
            ScannedDocPages = new List<GalleryImage>();
        }

        public bool IsPhotoAdded { get; set; }
        public List<GalleryImage> ScannedDocPages { get; set; }
        public int docType { get; set; }
        public string VerificationCodeDeliveryTpe;
        public Color ScanColorTheme { get; set; }
        public int ScanPageLimit { get; set; }
        /// <summary>
        /// The counter starts at 0, and nothing in this class increments it.
        /// </summary>
        public int ImageCounterForNaming = 0;
        /// <summary>
        /// The page image name and its extension are kept in two fields, while PDFDOCFileName
        /// carries its ".pdf" suffix in one string.
        /// </summary>
        public string DocPageImageFileName = "DOCPAGEFILENAME";
        public string DocPageImageFileNameExtension = "jpg";
        public string PDFDOCFileName = "DOCFILENAME.pdf";
        /// <summary>
        /// Field initializers like this run before the constructor body, so every new instance
        /// starts in Portrait.
        /// </summary>
        public PageOrientation CurrentPageDesiredOrientation = PageOrientation.Portrait;
        public bool NavigateAwayParent;
        public string KID { get; set; }                     // Logged in user ID
        public List<AccessPermission> Permissions { get; set; }   // Users App Permissions
        public LocalSettings LocalSettings { get; set; }          // Local storage settings
        public Session Session { get; set; }
        public Profile Profile { get; set; }
        public Lookups Lookups { get; set; }
        /// <summary>
        /// siteCore is not created in the constructor and stays null until something assigns it.
        /// </summary>
        public SecureString siteCore { get; set; }
        public Products Products { get; set; }
        public ProductLinks ProductLinks { get; set; }
        public ScrollingOptions ScrollingOptions { get; set; }
        public ClinicalDocumentTypes ClinicalDocumentTypes { get; set; }
        public byte[] Signature { get; set; }
        public InformationRequests InformationRequests { get; set; }
        public List<Consultation> Consultations { get; set; }
        public List<Order> Orders { get; set; }
        public List<Assessment> Assessments { get; set; }
        public List<ProductSample> ProductSamples { get; set; }
        public List<Distributor> Distributors { get; set; }
        public List<BasePhoto> Pictures { get; set; }
        public List<ConsultationMessage> ChatMessages { get; set; }
        public string Shortcut { get; set; }
        public int ShortcutEntityId { get; set; }
        public int CurrentConsultationId { get; set; }
        public bool NavigateToChat { get; set; }
        public SearchFields SearchFields { get; set; } //search fields for Ready Care
        /// <summary>
        /// Unlike SearchFields, this member is not created in the constructor, so it is null on a
        /// new AppSessionState.
        /// </summary>
        public CreateOrderTherapySession CreateOrderTherapy { get; set; } //create order therapy session
        public List<SolreVexPatient> SolreVexPatients { get; set; } //Solrevex patient search
        public List<GetPatientInfo> PatientInfoList { get; set; }
        public PendingAssessments PendingAssessmentsList { get; set; }
        public Provider Provider { get; set; }
    }

    public class CreateOrderTherapySession
    {
        /// <summary>
        /// All four accounts are distinct new objects, so a change to one never shows up in
        /// another.
        /// </summary>
        public CreateOrderTherapySession()
        {
            ReadyCareAccount = new CustomerAccount();
            RequesterAccount = new CustomerAccount();
            TransitionAccount = new CustomerAccount();
            SearchedAccount = new CustomerAccount();
        }

        public CustomerAccount ReadyCareAccount;
        public CustomerAccount RequesterAccount;
        public CustomerAccount TransitionAccount;
        public CustomerAccount SearchedAccount;
    }

    public class SearchFields
    {
        /// <summary>
        /// Every search field starts as an empty string, not null, so string calls on a fresh
        /// instance do not throw.
        /// </summary>
        public string RONumber = string.Empty;
        public string OrderNumber = string.Empty;
        public string RequestNumber = string.Empty;
        public string QuickTrackNumber = string.Empty;
        public string FacilityName = string.Empty;
        public string ProviderLastName = string.Empty;
        public string PatientLastName = string.Empty;
        public string Status = string.Empty;
    }
}
