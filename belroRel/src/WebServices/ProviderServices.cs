/*
 * Wraps the provider web service calls made over the shared HttpClient in WSClient.Client. Each
 * endpoint is built by joining WSHelperHelper base URLs, Verbs constants and caller values. Some
 * methods return their result directly and fall back to an empty or default value when the request
 * fails. The others report through Xamarin.Forms Command callbacks: OKCommand on a success status,
 * ErrorCommand on status 500 and ConnectionErrorCommand on any other status. Methods that call the
 * API provider base URL first replace the client's default "key" header with the current session
 * ID, and because that header lives on the shared client it also goes out with later requests made
 * through it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using beldeLin.Controls.iOnHealingDataEntities;
using Newtonsoft.Json;
using Xamarin.Forms;
namespace belroRel.WebServices
{
    public partial class ProviderServices
    {
        #region CONSTRUCTOR
        public ProviderServices()
        {
        }
        #endregion

        #region PUBLIC METHODS


        /// <summary>
        /// Gets all cities by zip code.
        /// </summary>
        /// <param name="zipCode">zip code</param>
        /// <param name="myCountry">country</param>
        public async Task<List<City>> GetCities(string zipCode, string myCountry)
        {
            // Starts as an empty list so that callers get an empty list, not null, when the
            // request fails, the status is not a success or an exception is thrown.
            List<City> cities = new List<City>();
            try
            {
                // The ZIP code is posted as the single form field "zip". A null value is sent as
                // an empty field by FormUrlEncodedContent.
                var postData = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("zip", zipCode),

                    });

                // The verb value alone is used as the request URI, so it must be absolute or
                // resolvable against the shared client's base address. A null verb becomes an
                // empty string, which leaves only the base address.
                var STR_ServiceIionCareBaseUrl = WSHelperHelper.Verbs.GET_CITIES ?? "";

                var EndPoint = STR_ServiceIionCareBaseUrl;

                HttpRequestMessage httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, EndPoint);

                httpRequestMessage.Content = postData;

                // Sent as a POST even though the call only reads data. ResponseContentRead makes
                // SendAsync finish only after the whole body has been buffered.
                HttpResponseMessage dat = await WSClient.Client.SendAsync(httpRequestMessage, HttpCompletionOption.ResponseContentRead);

                if (dat.IsSuccessStatusCode)
                {
                    var result = dat.Content.ReadAsStringAsync().Result;
                    // A body of the JSON literal null deserializes to null, so in that one case
                    // the method returns null instead of an empty list.
                    cities = JsonConvert.DeserializeObject<List<City>>(result);
                }
            }
            catch (Exception ex) { }
            // Holds the parsed list, or the empty list from above on any failed path.
            return cities;
        }



        /// <summary>
        /// Check if zipCode is not in CBA
        /// </summary>
        /// <param name="zipCode">zip code</param>
        /// <param name="myCountry">country</param>
        public async Task<bool> GetIsZIPCBA(string zipCode, string myCountry)
        {
            List<City> cities = new List<City>();
            try
            {
                // Same single "zip" form field as GetCities, posted to a different verb.
                var postData = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("zip", zipCode),

                    });

                var EndPoint = WSHelperHelper.Verbs.GET_ISZIPNOTCBA ?? "";

                HttpRequestMessage httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, EndPoint);

                httpRequestMessage.Content = postData;

                HttpResponseMessage dat = await WSClient.Client.SendAsync(httpRequestMessage, HttpCompletionOption.ResponseContentRead);

                if (dat.IsSuccessStatusCode)
                {
                    string result = dat.Content.ReadAsStringAsync().Result;
                    // If the body is the literal null, resp is null and the check below throws.
                    // The catch then turns that into a false result.
                    IsNotCBAResponse resp = JsonConvert.DeserializeObject<IsNotCBAResponse>(result);

                    // Only the exact, case-sensitive string "N" yields true. For example, "Y",
                    // "n", null or a missing field all fall through to false.
                    if (resp.IsCBA == "N")
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex) { }
            // Reached on a non-success status, on any value other than "N", and after any
            // exception, so false cannot tell "in CBA" apart from "request failed".
            return false;
        }


        public async Task<bool> GetSitecoreEULAContent(string ItemId, Command<SiteCoreEULAResponse> OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            SiteCoreEULAResponse siteCoreEULAResponse = null;

            try
            {
                HttpResponseMessage response = new HttpResponseMessage();
                string result = string.Empty;

                // ItemId is appended to the content verb without encoding or a separator, so it
                // has to be URL-safe and the verb has to end where the ID should begin.
                var EndPoint = WSHelperHelper.GetAPIProviderServiceBaseUrl() + WSHelperHelper.Verbs.SITECORE_CONTENT + ItemId;

                // Removing before adding keeps exactly one "key" value. Without the Remove, each
                // call would append another value to the shared client's default headers.
                WSClient.Client.DefaultRequestHeaders.Remove("key");
                // The session ID comes from global app state, so a session must exist before this
                // call. These default headers stay on the client for every later request.
                WSClient.Client.DefaultRequestHeaders.Add("key", App.SessionState.Session.SessionID);

                response = await WSClient.Client.GetAsync(new Uri(EndPoint), HttpCompletionOption.ResponseContentRead);

                if (response.IsSuccessStatusCode)
                {
                    result = await response.Content.ReadAsStringAsync();

                    // Bodies that are exactly "{}", or whose text contains "Message" or "Session"
                    // anywhere, are treated as "no content". Because this is a plain substring
                    // test, a real payload that contains either word in any field value also goes
                    // this way and yields null.
                    if (result.Equals("{}") || result.Contains("Message") || result.Contains("Session"))
                    {
                        siteCoreEULAResponse = null;
                    }
                    else
                    {

                        // The service returns the item as a JSON string literal whose text is
                        // itself JSON, so it is parsed twice. For example, the body "\"{}\"" first
                        // unwraps to the text {} and then parses into an empty
                        // SiteCoreEULAResponse.
                        siteCoreEULAResponse = JsonConvert.DeserializeObject<SiteCoreEULAResponse>(JsonConvert.DeserializeObject<string>(result));
                    }

                    // OKCommand runs on every success status, including the "no content" case, so
                    // its handler must accept a null argument.
                    OKCommand.Execute(siteCoreEULAResponse);
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    // ErrorCommand is non-generic, so the handler receives this message string as
                    // an untyped object parameter.
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                }
                else
                {
                    // Any status that is neither a success nor 500, such as 401 or 404, hands the
                    // raw response to the connection-error handler for inspection.
                    ConnectionErrorCommand.Execute(response);

                }

            }
            catch (Exception ex)
            {
                // Both the message and the stack trace go to ErrorCommand, so in this method
                // exceptions and 500 replies share one handler.
                var exception = ex.Message + "\n" + ex.StackTrace;
                ErrorCommand.Execute(exception);
            }
            // The Task result is true on every path; the outcome is known only through which
            // command ran.
            return true;
        }

        public async Task<CheckPatientResponse> CheckRONumberInIonHealing(string RONumber, Command<CheckPatientResponse> OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            // Stays null unless a success body passes the "no content" test and parses. The same
            // value is both passed to OKCommand and returned.
            CheckPatientResponse response = null;

            try
            {
                HttpResponseMessage responseAPI = new HttpResponseMessage();
                string result = string.Empty;

                // The RO number is appended raw to the check-patient verb, so it must contain only
                // URL-safe characters.
                var EndPoint = WSHelperHelper.GetAPIProviderServiceBaseUrl() + WSHelperHelper.Verbs.CHECK_PATIENT + RONumber;

                WSClient.Client.DefaultRequestHeaders.Remove("key");
                WSClient.Client.DefaultRequestHeaders.Add("key", App.SessionState.Session.SessionID);

                responseAPI = await WSClient.Client.GetAsync(new Uri(EndPoint), HttpCompletionOption.ResponseContentRead);

                if (responseAPI.IsSuccessStatusCode)
                {
                    result = await responseAPI.Content.ReadAsStringAsync();

                    // Same "no content" rule as the content lookups: "{}" or any occurrence of
                    // "Message" or "Session" in the body gives a null response.
                    if (result.Equals("{}") || result.Contains("Message") || result.Contains("Session"))
                    {
                        response = null;
                    }
                    else
                    {

                        // Unlike the content methods, this body is plain JSON and is parsed once.
                        response = JsonConvert.DeserializeObject<CheckPatientResponse>(result);
                    }

                    OKCommand.Execute(response);
                }
                else if (responseAPI.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                }
                else
                {
                    ConnectionErrorCommand.Execute(responseAPI);

                }

            }
            catch (Exception ex)
            {
                var exception = ex.Message + "\n" + ex.StackTrace;
                ErrorCommand.Execute(exception);
            }
            // Returns null on every path except a parsed success, including after 500, other
            // statuses and exceptions.
            return response;
        }

        public async Task<ResponseData> GetPatientAssessmentInfoByRO(string RONumber, Command<ResponseData> OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            ResponseData response = null;

            try
            {
                HttpResponseMessage responseAPI = new HttpResponseMessage();
                string result = string.Empty;

                // Builds the URL the same way as CheckRONumberInIonHealing but with the patient
                // assessment verb, so the RO number again goes in unencoded.
                var EndPoint = WSHelperHelper.GetAPIProviderServiceBaseUrl() + WSHelperHelper.Verbs.GET_PATIENT_ASSESSMENT_INFO + RONumber;

                WSClient.Client.DefaultRequestHeaders.Remove("key");
                WSClient.Client.DefaultRequestHeaders.Add("key", App.SessionState.Session.SessionID);

                responseAPI = await WSClient.Client.GetAsync(new Uri(EndPoint), HttpCompletionOption.ResponseContentRead);

                if (responseAPI.IsSuccessStatusCode)
                {
                    result = await responseAPI.Content.ReadAsStringAsync();

                    if (result.Equals("{}") || result.Contains("Message") || result.Contains("Session"))
                    {
                        response = null;
                    }
                    else
                    {
                        
                        // Parsed once as plain JSON into ResponseData. A "null" body would give
                        // null here as well.
                        response = JsonConvert.DeserializeObject<ResponseData>(result);
                    }

                    OKCommand.Execute(response);
                }
                else if (responseAPI.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                }
                else
                {
                    ConnectionErrorCommand.Execute(responseAPI);

                }

            }
            catch (Exception ex)
            {
                var exception = ex.Message + "\n" + ex.StackTrace;
                ErrorCommand.Execute(exception);
            }
            // Callers get either the parsed data or null, and they also receive the same value
            // through OKCommand on success.
            return response;
        }

        public async Task<bool> GetSitecorePrivacyPolicyContent(string ItemId, Command<SitecorePrivacyPolicyResponse> OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            SitecorePrivacyPolicyResponse sitecorePPResponse = null;

            try
            {
                HttpResponseMessage response = new HttpResponseMessage();
                string result = string.Empty;

                // Uses the same content verb as the EULA lookup. Only the ItemId and the target
                // type separate privacy policy content from EULA content.
                var EndPoint = WSHelperHelper.GetAPIProviderServiceBaseUrl() + WSHelperHelper.Verbs.SITECORE_CONTENT + ItemId;

                WSClient.Client.DefaultRequestHeaders.Remove("key");
                WSClient.Client.DefaultRequestHeaders.Add("key", App.SessionState.Session.SessionID);

                response = await WSClient.Client.GetAsync(new Uri(EndPoint), HttpCompletionOption.ResponseContentRead);

                if (response.IsSuccessStatusCode)
                {
                    result = await response.Content.ReadAsStringAsync();

                    if (result.Equals("{}") || result.Contains("Message") || result.Contains("Session"))
                    {
                        sitecorePPResponse = null;
                    }
                    else {
                        
                    // Double parse, as for the EULA: the body is a JSON string literal that wraps
                    // the policy JSON.
                    sitecorePPResponse = JsonConvert.DeserializeObject<SitecorePrivacyPolicyResponse>(JsonConvert.DeserializeObject<string>(result));
                    }

                    OKCommand.Execute(sitecorePPResponse);
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                }
                else
                {
                    ConnectionErrorCommand.Execute(response);

                }

            }
            catch (Exception ex)
            {
                var exception = ex.Message + "\n" + ex.StackTrace;
                ErrorCommand.Execute(exception);
            }
            // Always true; the result is delivered only through the commands.
            return true;
        }

        public async Task<bool> GetSitecoreHipaaPolicyContent(string ItemId, Command<SitecoreHipaaPolicyResponse> OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            SitecoreHipaaPolicyResponse sitecoreHPResponse = null;

            try
            {
                HttpResponseMessage response = new HttpResponseMessage();
                string result = string.Empty;

                // Same content endpoint and ID concatenation as the other content lookups.
                var EndPoint = WSHelperHelper.GetAPIProviderServiceBaseUrl() + WSHelperHelper.Verbs.SITECORE_CONTENT + ItemId;

                WSClient.Client.DefaultRequestHeaders.Remove("key");
                WSClient.Client.DefaultRequestHeaders.Add("key", App.SessionState.Session.SessionID);

                response = await WSClient.Client.GetAsync(new Uri(EndPoint), HttpCompletionOption.ResponseContentRead);

                if (response.IsSuccessStatusCode)
                {
                    result = await response.Content.ReadAsStringAsync();

                    if (result.Equals("{}") || result.Contains("Message") || result.Contains("Session"))
                    {
                        sitecoreHPResponse = null;
                    }
                    else
                    {

                        // Double parse of the string-wrapped JSON into the HIPAA policy type. A
                        // body that is not a JSON string literal throws here and is reported
                        // through ErrorCommand.
                        sitecoreHPResponse = JsonConvert.DeserializeObject<SitecoreHipaaPolicyResponse>(JsonConvert.DeserializeObject<string>(result));
                    }

                    OKCommand.Execute(sitecoreHPResponse);
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                }
                else
                {
                    ConnectionErrorCommand.Execute(response);

                }

            }
            catch (Exception ex)
            {
                var exception = ex.Message + "\n" + ex.StackTrace;
                ErrorCommand.Execute(exception);
            }
            return true;
        }


        /// <summary>
        /// Tells the service that the current session's user accepted the EULA. Which user is
        /// affected comes only from the session "key" header, since no other data is sent.
        /// </summary>
        public async Task<bool> UpdateEulaAcceptedDate(Command<bool> OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            try
            {
                HttpResponseMessage response = new HttpResponseMessage();
                string result = string.Empty;

                // Unlike the content lookups, no ID is appended: the verb alone names the action.
                var EndPoint = WSHelperHelper.GetAPIProviderServiceBaseUrl() + WSHelperHelper.Verbs.UPDATE_EULA_ACCEPTED_DATE;

                // A POST with no content body.
                HttpRequestMessage requestDevice = new HttpRequestMessage(HttpMethod.Post, EndPoint);

                WSClient.Client.DefaultRequestHeaders.Remove("key");
                WSClient.Client.DefaultRequestHeaders.Add("key", App.SessionState.Session.SessionID);

                // Sent after the header update above, so the request carries the current session
                // ID.
                response = await WSClient.Client.SendAsync(requestDevice, HttpCompletionOption.ResponseContentRead);

                if (response.IsSuccessStatusCode)
                {
                    result = await response.Content.ReadAsStringAsync();

                    // A success status is not enough: a body of "{}" or one mentioning "Message"
                    // or "Session" reports false to OKCommand.
                    if (result.Equals("{}") || result.Contains("Message") || result.Contains("Session"))
                    {
                        OKCommand.Execute(false);
                    }
                    else
                    {
                        // Any other success body, including an empty string, counts as accepted.
                        OKCommand.Execute(true);
                    }
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                }
                else
                {
                    ConnectionErrorCommand.Execute(response);

                }

            }
            catch (Exception ex)
            {
                var exception = ex.Message + "\n" + ex.StackTrace;
                ErrorCommand.Execute(exception);
            }
            // Always true, whatever happened; read the boolean passed to OKCommand instead.
            return true;
        }


        /// <summary>
        /// Gets the lookup items of the given lookup type.
        /// </summary>
        /// <param name="lookupType">lookup type</param>
        public async Task<List<LookupItem>> GetLookupsByType(string lookupType)
        {
            // Empty list fallback for any failed request, as in GetCities.
            List<LookupItem> lookups = new List<LookupItem>();
            try
            {
                // The type is posted under the form key "LookupTypes". The value is passed through
                // unchanged, so any list format must already be in the string.
                var postData = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("LookupTypes", lookupType),

                    });

                // As in GetCities, the verb alone is the request URI and null becomes an empty
                // string.
                var STR_ServiceIionCareBaseUrl = WSHelperHelper.Verbs.GET_LOOKUPS ?? "";

                var EndPoint = STR_ServiceIionCareBaseUrl;

                HttpRequestMessage httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, EndPoint);

                httpRequestMessage.Content = postData;

                HttpResponseMessage dat = await WSClient.Client.SendAsync(httpRequestMessage, HttpCompletionOption.ResponseContentRead);

                if (dat.IsSuccessStatusCode)
                {
                    var result = dat.Content.ReadAsStringAsync().Result;
                    // The literal body null makes the method return null instead of the empty
                    // list.
                    lookups = JsonConvert.DeserializeObject<List<LookupItem>>(result);

                }
            }
            catch (Exception ex) { }
            // Either the parsed list, null for a "null" body, or the empty fallback.
            return lookups;
        }


        /// <summary>
        /// Registers a new provider account.
        /// </summary>
        /// <param name="provider">provider data</param>
        /// <param name="OKCommand">OK response callback</param>
        /// <param name="ErrorCommand">server error callback</param>
        /// <param name="ConnectionErrorCommand">connection error callback</param>
        /// <param name="ExceptionCommand">exception callback</param>
        public async Task<LoginResponse> ProviderSignup(Provider provider, Command<LoginResponse> OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            // A non-null default, so callers get an empty LoginResponse instead of null when
            // signup fails.
            LoginResponse loginResponse = new LoginResponse();
            // Starts as a fresh HttpResponseMessage, so the catch block below always has a
            // response object to hand on. Its default status is 200 OK until a real reply replaces
            // it.
            HttpResponseMessage response = new HttpResponseMessage();

            try
            {
                // Every Provider field goes out as a form pair. The enum-typed values are sent
                // through ToString, which gives the member name, and null strings are sent as
                // empty values.
                var postData = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("MobileDeviceID", provider.MobileDeviceID),

                        new KeyValuePair<string, string>("FirstName", provider.FirstName),
                        new KeyValuePair<string, string>("LastName", provider.LastName),
                        new KeyValuePair<string, string>("EmailAddress", provider.EmailAddress),
                        new KeyValuePair<string, string>("Password", provider.Password),
                        new KeyValuePair<string, string>("PhoneNo", provider.PhoneNo),
                        new KeyValuePair<string, string>("MobilePhoneNo", provider.MobilePhoneNo),

                        new KeyValuePair<string, string>("LicenseType", provider.LicenseType.ToString()),
                        new KeyValuePair<string, string>("AdditionalLicenseTypeOrJobRole", provider.AdditionalLicenseTypeOrJobRole),
                        new KeyValuePair<string, string>("ContactPreference", provider.ContactPreference.ToString()),

                        new KeyValuePair<string, string>("FacilityName", provider.FacilityName),
                        new KeyValuePair<string, string>("FacilityZip", provider.FacilityZip),
                        new KeyValuePair<string, string>("FacilityType", provider.FacilityType.ToString()),

                        new KeyValuePair<string, string>("DeviceToken", provider.DeviceToken),
                        new KeyValuePair<string, string>("DeviceType", provider.DeviceType),
                        new KeyValuePair<string, string>("DeviceVersion", provider.DeviceVersion),

                        new KeyValuePair<string, string>("DeviceVendorID", provider.DeviceVendorID),
                        new KeyValuePair<string, string>("DeviceModel", provider.DeviceModel),

                         new KeyValuePair<string, string>("ProviderNPI", provider.ProviderNPI),
                            new KeyValuePair<string, string>("CompanyAddressLine1", provider.CompanyAddressLine1),
                            new KeyValuePair<string, string>("CompanyAddressLine2", provider.CompanyAddressLine2),
                            new KeyValuePair<string, string>("CompanyCity", provider.CompanyCity),
                            new KeyValuePair<string, string>("CompanyStateCode", provider.CompanyStateCode)
                    });

                postData.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/x-www-form-urlencoded");

                // This uses GetServiceUrl, a different base from the session-keyed methods. No
                // "key" header is set here, though the shared client still carries any value set
                // earlier.
                string EndPoint = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.POST_PROVIDER);

                // PostAsync buffers the whole reply, so the body can be read below.
                response = await WSClient.Client.PostAsync(EndPoint, postData);

                if (response.IsSuccessStatusCode)
                {
                    var result = response.Content.ReadAsStringAsync().Result;
                    loginResponse = JsonConvert.DeserializeObject<LoginResponse>(result);
                }


                // The success check is repeated so that parsing and callback dispatch stay
                // separate. A parse failure above throws before any callback runs.
                if (response.IsSuccessStatusCode)
                {
                    OKCommand.Execute(loginResponse);
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    // The argument passed here is this ProviderServices instance, not a message,
                    // so handlers shared with the session methods receive a different object type.
                    ErrorCommand.Execute(this);
                }
                else
                {
                    ConnectionErrorCommand.Execute(response);

                }

            }
            catch (Exception ex)
            {
                // Since response starts non-null, this branch is taken for exceptions both before
                // and after the reply arrived. Before a reply it passes the default 200 OK
                // response.
                if (response != null)
                {
                    ConnectionErrorCommand.Execute(response);
                }
                else
                {
                    ExceptionCommand.Execute(ex.Message);
                }
            }

            return loginResponse;
        }

        /// <summary>
        /// Registers the device with the service. The arguments are mapped to differently named
        /// form fields: AppId to DeviceToken, Platform to DeviceType, OsVersion to DeviceVersion,
        /// PhoneId to DeviceVendorID and PhoneModel to DeviceModel.
        /// </summary>
        public async Task<MobileDevice> StartRegisterDeviceToken(string AppId
            , string Platform
            , string OsVersion
            , string PhoneId
            , string PhoneModel
            , Command<MobileDevice> OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)

        {
            // Defaults to an empty MobileDevice, so a failed registration still returns an object.
            MobileDevice loginResponse = new MobileDevice();
            // Non-null from the start, so the catch block can pass it to ConnectionErrorCommand
            // even if the send threw.
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                // A placeholder content that the next statement replaces straight away.
                FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("", "")
                });
                // Field names must match what the devices endpoint expects. Only the values come
                // from the parameters.
                content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("DeviceToken", AppId),
                    new KeyValuePair<string, string>("DeviceType",Platform),
                    new KeyValuePair<string, string>("DeviceVersion", OsVersion),
                    new KeyValuePair<string, string>("DeviceVendorID", PhoneId),
                    new KeyValuePair<string, string>("DeviceModel", PhoneModel)
                });

                content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/x-www-form-urlencoded");

                // The path "devices.json" is fixed and appended to the service URL, matching the
                // "devices/…" paths used for push registration below.
                string url = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), "devices.json");

                // The using block disposes the request once the reply has been read. The body is
                // parsed inside the block, before that happens.
                using (var requestDevice = new HttpRequestMessage(HttpMethod.Post, new Uri(url)))
                {
                    requestDevice.Content = content;
                    response = await WSClient.Client.SendAsync(requestDevice, HttpCompletionOption.ResponseContentRead);
                    if (response.IsSuccessStatusCode)
                    {
                        loginResponse = JsonConvert.DeserializeObject<MobileDevice>(await response.Content.ReadAsStringAsync());
                    }
                    // The content is disposed explicitly as well, after the response body has
                    // already been read.
                    content.Dispose();
                }

                // Callbacks are dispatched outside the using block, based on the stored response.
                if (response.IsSuccessStatusCode)
                {
                    OKCommand.Execute(loginResponse);
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    // As in ProviderSignup, this instance is the ErrorCommand argument on status
                    // 500.
                    ErrorCommand.Execute(this);
                }
                else
                {
                    ConnectionErrorCommand.Execute(response);
                }
            }
            catch (Exception ex)
            {
                // The same rule as ProviderSignup: any exception goes to ConnectionErrorCommand
                // because response is never null here.
                if (response != null)
                {
                    ConnectionErrorCommand.Execute(response);
                }
                else
                {
                    ExceptionCommand.Execute(ex.Message);
                }
            }

            return loginResponse;
        }

        /// <summary>
        /// Registers the device for push notifications.
        /// </summary>
        /// <param name="MobileDeviceID"> unique Id of the phone or tablet</param>
        /// <param name="PushNotificationService"> push notification service</param>
        /// <param name="PushNotificationAppID"> push notification app id</param>
        /// <param name="PushNotificationID"> push notification id</param>
        public async Task<HttpResponseMessage> RegisterDeviceTokenForPushNotifications(
            string MobileDeviceID,
            string PushNotificationService,
            string PushNotificationAppID,
            string PushNotificationID)
        {

            // Returned as is when anything throws. Its default 200 OK status means callers see
            // success in that case.
            var ionrestResponse = new HttpResponseMessage();
            try
            {
                // The device ID is placed as a raw path segment: for example, ID abc gives
                // "…devices/abc/PushNotification.json", so it must be URL-safe.
                var EndPoint = WSHelperHelper.GetServiceUrl() + "devices/" + MobileDeviceID + "/PushNotification.json";

                var postData = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("PushNotificationService", PushNotificationService),
                    new KeyValuePair<string, string>("PushNotificationAppID", PushNotificationAppID),
                    new KeyValuePair<string, string>("PushNotificationID",PushNotificationID)

                });

                postData.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/x-www-form-urlencoded");

                var requestToMobileDevice = new HttpRequestMessage(HttpMethod.Post, new Uri(EndPoint));

                // Posted straight through PostAsync with the form body. The caller receives the
                // raw response and must check its status itself.
                ionrestResponse = await WSClient.Client.PostAsync(EndPoint, postData);


            }
            catch (Exception ex)
            {


            }

            // There are no callbacks here; the HttpResponseMessage is the only outcome.
            return ionrestResponse;
        }


        /// <summary>
        /// Logs the provider in with a password or a fingerprint.
        /// </summary>
        /// <param name="fingerprint"></param>
        /// <param name="password"></param>
        /// <param name="mobileProviderDeviceId"></param>
        /// <param name="version"></param>
        /// <param name="OSVersion"></param>
        /// <param name="OKCommand"></param>
        /// <param name="ErrorCommand"></param>
        /// <param name="ConnectionErrorCommand"></param>
        /// <param name="ExceptionCommand"></param>
        public async Task<LoginResponse> LoginAsync(string fingerprint
            , string password
            , string mobileProviderDeviceId
            , string version
            , string OSVersion
            , Command<LoginResponse> OKCommand
            , Command ErrorCommand
            , Command<HttpResponseMessage> ConnectionErrorCommand
            , Command<string> ExceptionCommand)
        {
            // A default LoginResponse, so callers get an object, not null, on failure.
            LoginResponse loginResponse = new LoginResponse();
            // The nested Response is created up front, so callers can read loginResponse.Response
            // after a failed login without a null check. A successful parse replaces the whole
            // object, nested Response included.
            loginResponse.Response = new Response();

            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                // A placeholder that one of the branches below always replaces.
                FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("", "")
                });
                // An empty or null fingerprint means password login. Otherwise the fingerprint
                // replaces the password field, and the password is not sent.
                if (String.IsNullOrEmpty(fingerprint))
                {
                    content = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("key", mobileProviderDeviceId),
                        new KeyValuePair<string, string>("password", password),
                        new KeyValuePair<string, string>("version", version) ,
                        new KeyValuePair<string, string>("osversion", OSVersion)
                    });
                }
                else
                {
                    content = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("key", mobileProviderDeviceId),
                        new KeyValuePair<string, string>("fingerprint", fingerprint),
                        new KeyValuePair<string, string>("version", version),
                         new KeyValuePair<string, string>("osversion", OSVersion)
                    });
                }

                content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/x-www-form-urlencoded");


                // The login verb is appended to GetServiceUrl. No session "key" header is set,
                // because the device ID is sent in the form field named "key" instead.
                string url = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.LOGIN);

                // The request is disposed when the block ends, so the success body is read inside
                // it.
                using (var requestLogin = new HttpRequestMessage(HttpMethod.Post, new Uri(url)))
                {
                    requestLogin.Content = content;
                    response = await WSClient.Client.SendAsync(requestLogin, HttpCompletionOption.ResponseContentRead);
                    if (response.IsSuccessStatusCode)
                    {
                        loginResponse = JsonConvert.DeserializeObject<LoginResponse>(await response.Content.ReadAsStringAsync());
                    }
                    content.Dispose();
                }

                // Callbacks run after the using block, using the response kept from the send.
                if (response.IsSuccessStatusCode)
                {
                    OKCommand.Execute(loginResponse);
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    // On 500 the body is parsed as a WEB500Response and that object goes to
                    // ErrorCommand. If the body is not valid JSON, the parse throws and the catch
                    // sends the 500 response to ConnectionErrorCommand instead.
                    var responseContent = JsonConvert.DeserializeObject<WEB500Response>(await response.Content.ReadAsStringAsync());
                    ErrorCommand.Execute(responseContent);
                }
                else
                {
                    ConnectionErrorCommand.Execute(response);

                }

            }
            catch (Exception ex)
            {
                // response is set from the start, so exceptions reach ConnectionErrorCommand with
                // either the real reply or the default 200 OK placeholder.
                if (response != null)
                {
                    ConnectionErrorCommand.Execute(response);
                }
                else
                {
                    ExceptionCommand.Execute(ex.Message);
                }
            }

            // Either the parsed reply or the default object with an empty nested Response.
            return loginResponse;
        }


        #endregion
    }
}
