/*
 * Central setup for web service calls. Verbs holds relative endpoint paths and a few fixed
 * fragments, and WSHelperHelper's getters read base URLs from EnvironmentHelper.Configuration.
 * WSClient lazily builds two shared HttpClient instances. Client targets the API base URL through
 * a ModernHttpClient NativeMessageHandler with a 120-second timeout. AndroidClient comes from a
 * platform IAPIClientService for the GetMulesoftServiceUrl address. Each client is built on first
 * access and then reused, so its base address and default headers stay fixed from then on; only
 * Client can be reassigned from outside.
 */
using System;
using ModernHttpClient;
using System.Net.Http;
using System.Net.Http.Headers;
using beldeLin.Helpers;
using belroRel.Helpers;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using belroRel.Services;

namespace belroRel.WebServices
{
    /// <summary>
    /// Has only static members, so callers use it as WSHelperHelper.Verbs.X and
    /// WSHelperHelper.GetXxx() without an instance.
    /// </summary>
    public class WSHelperHelper
    {
        /// <summary>
        /// Paths are resolved against a client's BaseAddress under System.Uri rules: a path without
        /// a leading slash is appended when the base ends in '/', otherwise it replaces the base's
        /// last segment. The fields are static but not readonly, so any code can reassign them at
        /// runtime.
        /// </summary>
        public static class Verbs
        {
            /// <summary>
            /// Some entries carry a .json suffix and others none. Each string is sent exactly as
            /// written, so adding or dropping a suffix changes the requested URL.
            /// </summary>
            public static string GET_ISZIPNOTCBA = "zipcode_isnotcba.json";
            public static string GET_CITIES = "cities.json";
            public static string GET_LOOKUPS = "lookups.json";
            public static string POST_PROVIDER = "providers.json";
            public static string LOGIN = "login.json";
            /// <summary>
            /// Not a path: the JSON media type string, kept alongside the endpoints.
            /// </summary>
            public static string MEDIA_TYPE = "application/json";
            public static string CONSULT_WITH_PHOTOS = "consultations/InsertWithPhotos.json";
            public static string CONSULT_WITH_OUT_PHOTOS = "consultations";
            /// <summary>
            /// The @ verbatim prefix changes nothing in these entries, since none contains a
            /// backslash or escape.
            /// </summary>
            public static string CONSULTS_GET_LATEST = @"consultations/get.json";
            public static string GET_CONSULT_BYID = @"consultations/id.json";

            public static string GET_CONSULT_MESSAGES = @"consultations/Messages/Get.json";
            public static string SUBMIT_CONSULT_MESSAGES = @"consultations/Messages.json";
            public static string GET_CONSULT_PHOTOS = @"consultations/Photos/Get.json";
            public static string SUBMIT_CONSULT_PHOTOS = @"consultations/Photos.json";
            public static string MANAGE_PROFILE = @"profile.json";
            public static string REQUEST_CODE = @"providers/password/request.json";

            public static string REQUEST_EMAILVerification_CODE = @"providers/verificationcode/request";
            public static string REQUEST_VERIFICATION_OPTIONS = @"provider/GetVerificationOptions";
            public static string EMAIL_VERIFICATION = @"ProviderAuthentication";

            public static string RESET_PASSWORD = @"providers/password/reset.json";
            public static string RATING = @"ratings.json";

            public static string POST_ORDER = @"orders";
            public static string POST_ASSESSMENTS = @"assessments";
            public static string POST_INFORMATIONREQUEST = @"informationrequests";
            public static string GET_INFORMATIONREQUEST = @"informationrequests.json";
            public static string ORDERS_GET_LATEST = @"orders/get.json";
            public static string ACTIVE_DISTRIBUTORS = @"QUATALIXDistributors.json";
            public static string POST_DISTRIBUTOR_REQUEST = @"QUATALIXDistributorRequests";
            public static string SOLREVEX_REQUEST_REGISTRATION_CODE = @"aplusregistration/request.json";
            public static string SOLREVEX_VALIDATE_ACCESS_CODE = @"aplusregistration/validate.json";
            public static string SOLREVEX_PATIENTS_GET_LATEST = @"apluspatients/Get.json";
            public static string SOLREVEX_PATIENT_CREATE = @"apluspatients";
            public static string SOLREVEX_PATIENT_DISCHARGE = @"apluspatients/discharge";
            public static string SOLREVEX_GETPATIENT_BYID = @"apluspatients/assessment.json";
            public static string SOLREVEX_PATIENTWOUND_CREATE = @"WoundAssessment";
            public static string SIGNOUT = @"ExpireSession.json";
            public static string ORDER_STATUS = @"OrderStatus.json";

            public static string CLINICAL_DOCUMENTS = "clinicaldocuments.json";
            public static string SAVE_CLINICAL_DOCUMENTS = "SaveClinicalDocPDF";

            public static string GET_PDF_FILE_CONTENT = "GetPDFFileContent";
            public static string SAVE_PDF_FILE_CONTENT = "SavePDFFileContent";
            public static string GET_WOUND_ASSESSMENT_IMAGES = "GetWoundAssessmentImage";
            public static string GET_WOUND_ASSESSMENT_IMAGE_LIST = "GetImageList";
            public static string GET_WOUND_ASSESSMENT_IMAGE_BASE_URL = "GetImageByKey";

            /// <summary>
            /// This group shares a name prefix with GetMulesoftServiceUrl, the base address that
            /// AndroidClient is created with.
            /// </summary>
            public static string MULESOFT_ORDER_STATUS = @"OrderStatusTracking";
            public static string MULESOFT_FIND_PATIENT = @"GetPatientInfo";
            public static string MULESOFT_GET_OPEN_RENTALORDER = @"getOpenRentalOrder";
            public static string MULESOFT_CREATE_ASSESSMENT = @"submitWoundAssessment";
            public static string MULESOFT_SUBMIT_RE_SUPPLY_ORDER = @"SubmitReSupplyOrder";
            public static string MULESOFT_UPLOAD_PDF_2_FILENET = @"uploadPDF2FileNet";
            public static string MULESOFT_GET_CLINICAL_INFO = @"getClinicalInformation";
            public static string MULESOFT_GET_WOUNDASSESSMENTS_INFO = @"getWoundAssessmentsInfo";
            public static string MULESOFT_GET_WOUNDCYCLE_INFO = @"getWoundCycleInfo";

            public static string ADD_PATIENT = "patient";
            public static string RETRIEVE_PATIENT = "Provider/RetrievePatient";
            public static string REMOVE_PATIENT = "Removepatient";
            public static string UPDATE_PATIENT = "Updatepatient";
            public static string FIND_PATIENT_LOCKOUT = "FindPatientLockout";

            /// <summary>
            /// Identifiers kept verbatim. Two are wrapped in braces inside an item/ path; the rest
            /// are bare values.
            /// </summary>
            public static string SITECORE_ITEMS = "12db6724-cedf-434e-b1e2-118ebed9b979";
            public static string SITECORE_PRIVACY_POLICY_ITEM = "item/{9FE20258-A76C-4E69-8130-3D49A4143D27}";
            public static string SITECORE_EULA_ITEM = "item/{DAE99589-F6C9-4EDF-95FE-418308EE2651}";
            public static string SITECORE_ION_OMP_MWP = "D9FF27B0-7C64-4A8F-9C85-384324742E4B";
            public static string SITECORE_ION_OMP_MWPW = "60A8D623-6EA0-4570-8C60-AE73B82752C3";
            public static string SITECORE_ION_OMP_MWPB = "2F7F2DAF-4328-4054-9C5A-816103971586";
            public static string SITECORE_ION_OMP_MWPF = "7C6A7B04-9DC9-4727-8D30-78346B9A05FD";
            /// <summary>
            /// This entry, CHECK_PATIENT and GET_PATIENT_ASSESSMENT_INFO end with '/', so a key can
            /// be concatenated directly after them.
            /// </summary>
            public static string SITECORE_CONTENT = "CMS/GetContent/";
            public static string UPDATE_EULA_ACCEPTED_DATE = "account/UpdateEulaAcceptedDate";
            public static string PrivacyPolicyLink = "https://www.company.example/privacy-policy/";
            public static string CHECK_PATIENT = "provider/GetPatientByRO/";
            public static string GET_PATIENT_ASSESSMENT_INFO = "provider/GetPatientAssessmentInfoByRO/";
            public static string GET_OPEN_RENTALORDER = "order/getOpenRentalOrder";

            /// <summary>
            /// Unlike the rest, these begin with '/' or '?', so concatenated onto a base string
            /// they need no separator. A leading '/' given to an HttpClient with a BaseAddress
            /// would resolve from the host root and drop any base path.
            /// </summary>
            public static string WTG_ALL_THERAPIES = "/allTherapies";
            public static string WTG_HOME = "/home";
            public static string WTG_PARAM = "?userID=";

            public static string PROVIDERSERVICE_GETFILECONTENT = "CMS/GetFileContent";
        }

        /// <summary>
        /// Each getter reads the configuration at call time and so reflects the current
        /// environment. Client, by contrast, captures this value once, when it is first built.
        /// </summary>
        public static string GetServiceUrl()
        {
            return EnvironmentHelper.Configuration.APIBaseUrl;
        }
        /// <summary>
        /// Passed to the platform service when AndroidClient is created.
        /// </summary>
        public static string GetMulesoftServiceUrl()
        {
            return EnvironmentHelper.Configuration.MuleSoftBaseUrl;
        }

        /// <summary>
        /// This and the getters below are plain pass-throughs, with no caching or checks of their
        /// own.
        /// </summary>
        public static string GetPdfBaseUrl()
        {
            return EnvironmentHelper.Configuration.APIPdfBaseUrl;
        }
        public static string GetWoundImagesBaseUrl()
        {
            return EnvironmentHelper.Configuration.APIWoundImagesBaseUrl;
        }
        public static string GetClinicalDocumentBaseUrl()
        {
            return EnvironmentHelper.Configuration.APIClinicalDocumentBaseUrl;
        }
        public static string GetAPIProviderServiceBaseUrl()
        {
            return EnvironmentHelper.Configuration.APIProviderServiceBaseUrl;
        }

        public static string GetWTGBaseUrl()
        {
            return EnvironmentHelper.Configuration.WTGUrl;
        }
    }

    #region HttpClient

    /// <summary>
    /// Process-wide shared clients. HttpClient is meant to be reused, and both clients stay in
    /// static fields for the app's lifetime once created.
    /// </summary>
    public static class WSClient
    {
        private static HttpClient _client = null;
        private static HttpClient _androidClient = null;
        /// <summary>
        /// Public mutable fields, both initialised to "IOH"; a change here is seen by every later
        /// reader.
        /// </summary>
        public static string appId="IOH";
        public static string clientId="IOH";

        #region Properties

        /// <summary>
        /// Every read calls InitClient, which builds only while the field is null. Assigning null
        /// through the setter makes the next read build a fresh client from the current
        /// configuration.
        /// </summary>
        public static HttpClient Client
        {
            get
            {
                InitClient();
                return _client;

            }
            set
            {
                _client = value;
            }
        }

        /// <summary>
        /// The private setter means outside code can't replace this client, only trigger its lazy
        /// creation through the getter or InitAndroidClient.
        /// </summary>
        public static HttpClient AndroidClient
        {
            get
            {
                InitAndroidClient();
                return _androidClient;
            }

            private set
            {
                _androidClient = value;
            }
        }

        #endregion Properties

        #region Init Client

        /// <summary>
        /// The null check makes repeated calls no-ops after the first build.
        /// </summary>
        private static void InitClient()
        {
            //Only validate certificates on iOS, using ServicePointManager
            if (_client == null)
            {
                if (Device.RuntimePlatform != Device.Android)
                {
                    // Runs before the client is created, so it takes effect ahead of this client's
                    // first request. GlobalInstance returns the shared registered implementation
                    // rather than a new one.
                    DependencyService.Get<beldeLin.Helpers.ServicePointManager.IServicePointManager>(DependencyFetchTarget.GlobalInstance).Validate();
                }

                // NativeMessageHandler(false, true) is ModernHttpClient's native handler: it does
                // not throw on captive networks and enables custom SSL verification. BaseAddress
                // makes the Verbs paths relative, and a request exceeding 120 s is cancelled with
                // a TaskCanceledException.
                _client = new HttpClient(new NativeMessageHandler(false, true)) { BaseAddress = new Uri(WSHelperHelper.GetServiceUrl()), Timeout = TimeSpan.FromSeconds(120) };
                // Six accepted types without quality values, so the server sees each at the
                // default weight of 1.0.
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/xml"));
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/json"));
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/x-json"));
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/javascript"));
                _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/xml"));
                // Compression is requested only off Android here; the Android client below always
                // asks for gzip and deflate.
                if (Device.RuntimePlatform != Device.Android)
                {
                    _client.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
                    _client.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("deflate"));
                }
            }
        }

        #region Platform Specific

        /// <summary>
        /// Public and idempotent: callers may run it ahead of time, and AndroidClient's getter also
        /// calls it on every read.
        /// </summary>
        public static void InitAndroidClient()
        {
            if (_androidClient == null)
            {
                // The platform implementation decides the handler and its settings; this code only
                // supplies the base URL. DependencyService.Get returns null when no implementation
                // is registered, and the header calls below would then throw.
                _androidClient = Xamarin.Forms.DependencyService.Get<IAPIClientService>().GetNativeClient(WSHelperHelper.GetMulesoftServiceUrl());

                // Same accept list as Client, so both servers see identical content negotiation.
                _androidClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                _androidClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/xml"));
                _androidClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/json"));
                _androidClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/x-json"));
                _androidClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/javascript"));
                _androidClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/xml"));
                _androidClient.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
                _androidClient.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("deflate"));
            }
        }

        #endregion Platform Specific

        #endregion Init Client
    }

    #endregion HttpClient
}
