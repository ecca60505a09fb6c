/*
 * Wraps HTTP POST calls to back-end services for clinical information, wound cycles, PDF upload
 * and storage, and patient records. Each method follows the same steps: build the body, attach
 * headers, send, then act on the status code. Seven of the methods report through caller-supplied
 * commands: OKCommand on a 2xx status, ErrorCommand with a fixed message on 500,
 * ConnectionErrorCommand with the raw response on any other status, and ExceptionCommand with the
 * exception message. SendPDFByRONThroughMule and SavePDFFileContent return only a bool, and
 * UpdatePatientViewedRecord returns nothing; all three swallow exceptions. Some methods pick
 * WSClient.AndroidClient on Android and WSClient.Client elsewhere, while others always use
 * WSClient.Client, whose default headers GetAllAddedPatientsList rewrites.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Controls.lanlaLioDataEntities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.SfPdfViewer.XForms;
using Rg.Plugins.Popup.Extensions;
using System.Threading.Tasks;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace belroRel.WebServices
{
    public partial class ProviderServices
    {
        /// <summary>
        /// Posts the request as JSON and reports through the commands: a 2xx status passes the
        /// deserialized ClinicalInfoResponse to OKCommand, 500 sends a fixed message to
        /// ErrorCommand, and any other status passes the HttpResponseMessage to
        /// ConnectionErrorCommand. The returned string is empty on every path, so callers must take
        /// results from the commands.
        /// </summary>
        public async Task<string> GetClinicalInformationByRONumber(ClinicalInfoRequest clinicalInfoRequestObject, Command<ClinicalInfoResponse> OKCommand, Command ErrorCommand,
            Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            // Stays null unless a 2xx body is deserialized.
            ClinicalInfoResponse clinicalInfoResponse = null;
            try
            {
                var responseResult = new HttpResponseMessage();
                string responseContent = string.Empty;
                string GetClinicalInfoUrl = WSHelperHelper.GetMulesoftServiceUrl() + WSHelperHelper.Verbs.MULESOFT_GET_CLINICAL_INFO;
                
                var json = JsonConvert.SerializeObject(clinicalInfoRequestObject);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                // The app id and client credentials are added as headers on this content, not on
                // the client, so they go out with this request only and leave the shared client's
                // default headers untouched.
                content.Headers.Add("appId", WSClient.appId);
                content.Headers.Add("client-id", EnvironmentHelper.Configuration.clientId);
                content.Headers.Add("client-secret", EnvironmentHelper.Configuration.clientSecret);

                var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, GetClinicalInfoUrl) { Content = content };
                // The platform string is compared exactly; Android uses WSClient.AndroidClient and
                // every other platform uses WSClient.Client.
                if(Device.RuntimePlatform == "Android")
                {
                    responseResult = await WSClient.AndroidClient.SendAsync(httpRequestMessage, HttpCompletionOption.ResponseContentRead);
                }
                else
                {
                    responseResult = await WSClient.Client.SendAsync(httpRequestMessage, HttpCompletionOption.ResponseContentRead);
                }

                // Only a 2xx body is parsed; for any other status clinicalInfoResponse stays null
                // and is never handed to OKCommand.
                if (responseResult.IsSuccessStatusCode)
                {
                    responseContent = await responseResult.Content.ReadAsStringAsync();
                    clinicalInfoResponse = JsonConvert.DeserializeObject<ClinicalInfoResponse>(responseContent);
                }
                else
                {
                    responseContent = responseResult.Content.ReadAsStringAsync().Result;
                }
                content.Dispose();

                // The content is disposed before this second status check, so it is released
                // before any command runs. Because 500 is not a success code, it must be tested
                // before the final else, which catches everything left.
                if (responseResult.IsSuccessStatusCode)
                {
                    OKCommand.Execute(clinicalInfoResponse);
                    return "";
                }

                else if (responseResult.StatusCode == HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                    return "";
                }

                else
                {
                    // Any status that is neither 2xx nor 500, such as 401 or 404, ends here, and
                    // the caller gets the whole response object to inspect.
                    ConnectionErrorCommand.Execute(responseResult);
                    return "";
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a deserialization failure on a 2xx body, is reported
                // here through ExceptionCommand.
                ExceptionCommand.Execute(ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Uses the same request and routing steps as GetClinicalInformationByRONumber, but the
        /// success body is a JSON array mapped to a list of WoundCycleInfoResponse. It returns an
        /// empty string on every handled status and null only when an exception is caught, so a
        /// null result tells the caller that the catch ran.
        /// </summary>
        public async Task<string> GetWoundCycleInformation(WoundCycleInfoRequest woundCycleInfoRequest, Command<List<WoundCycleInfoResponse>> OKCommand, Command ErrorCommand,
            Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            List<WoundCycleInfoResponse> woundCycleInfoResponse = null;
            try
            {
                var responseResult = new HttpResponseMessage();
                string responseContent = string.Empty;
                string GetClinicalInfoUrl = WSHelperHelper.GetMulesoftServiceUrl() + WSHelperHelper.Verbs.MULESOFT_GET_WOUNDCYCLE_INFO;
                
                var json = JsonConvert.SerializeObject(woundCycleInfoRequest);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                content.Headers.Add("appId", WSClient.appId);
                content.Headers.Add("client-id", EnvironmentHelper.Configuration.clientId);
                content.Headers.Add("client-secret", EnvironmentHelper.Configuration.clientSecret);

                var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, GetClinicalInfoUrl) { Content = content };
                if (Device.RuntimePlatform == "Android")
                {
                    responseResult = await WSClient.AndroidClient.SendAsync(httpRequestMessage, HttpCompletionOption.ResponseContentRead);
                }
                else
                {
                    responseResult = await WSClient.Client.SendAsync(httpRequestMessage, HttpCompletionOption.ResponseContentRead);
                }

                if (responseResult.IsSuccessStatusCode)
                {
                    responseContent = await responseResult.Content.ReadAsStringAsync();
                    // A body of [] gives an empty list, and a body of null gives a null list;
                    // OKCommand receives either one unchanged.
                    woundCycleInfoResponse = JsonConvert.DeserializeObject<List<WoundCycleInfoResponse>>(responseContent);
                }
                else
                {
                    responseContent = responseResult.Content.ReadAsStringAsync().Result;
                }
                content.Dispose();

                if (responseResult.IsSuccessStatusCode)
                {
                    OKCommand.Execute(woundCycleInfoResponse);
                    return "";
                }

                else if (responseResult.StatusCode == HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                    return "";
                }

                else
                {
                    ConnectionErrorCommand.Execute(responseResult);
                    return "";
                }
            }
            catch (Exception ex)
            {
                ExceptionCommand.Execute(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Uploads a PDF for a rental order number and reports only a bool: true on any 2xx status,
        /// false on any other status or on any exception. Exceptions are swallowed and no commands
        /// are run, so the caller gets no error detail. The PDF travels as the string pdfByteArray
        /// inside the JSON body, so its encoding is whatever the caller chose.
        /// </summary>
        public async Task<bool> SendPDFByRONThroughMule(string RONumber, string pdfByteArray)
        {
            // Stays false unless a 2xx status is seen, so every exception path returns false.
            bool isSuccess = false;
            try
            {
                var responseResult = new HttpResponseMessage();
                string responseContent = string.Empty;
                string pdfUploadUrl = WSHelperHelper.GetMulesoftServiceUrl() + WSHelperHelper.Verbs.MULESOFT_UPLOAD_PDF_2_FILENET;                
                // Builds the body with a JObject, giving {"ron": RONumber, "pdfByteArray":
                // pdfByteArray}.
                var content = new StringContent(((new JObject { { "ron", RONumber }, { "pdfByteArray", pdfByteArray } }).ToString()), Encoding.UTF8, "application/json");
                
                // Unlike the other Mulesoft calls here, this one sends fixed literal values for
                // appId and userid instead of WSClient.appId.
                content.Headers.Add("appId", "APP_ID_PLACEHOLDER");
                content.Headers.Add("client-id", EnvironmentHelper.Configuration.clientId);
                content.Headers.Add("client-secret", EnvironmentHelper.Configuration.clientSecret);
                content.Headers.Add("userid", "USER_ID_PLACEHOLDER");

                var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, pdfUploadUrl) { Content = content };
                if (Device.RuntimePlatform == "Android")
                {
                    responseResult = await WSClient.AndroidClient.SendAsync(httpRequestMessage, HttpCompletionOption.ResponseContentRead);
                }
                else
                {
                    responseResult = await WSClient.Client.SendAsync(httpRequestMessage, HttpCompletionOption.ResponseContentRead);
                }

                // Success depends on the status code alone, whatever the body says.
                if (responseResult.IsSuccessStatusCode)
                {
                    responseContent = responseResult.Content.ReadAsStringAsync().Result;
                    isSuccess = true;
                }
                else
                {
                    responseContent = responseResult.Content.ReadAsStringAsync().Result;
                }
                
            }
            catch(Exception e)
            {
                //Do nothing
            }
            return isSuccess;
        }

        /// <summary>
        /// Posts four text fields as multipart/form-data to the PDF base URL, always through
        /// WSClient.Client whatever the platform. Returns true only on a 2xx status; any other
        /// status or a swallowed exception gives false.
        /// </summary>
        public async Task<bool> SavePDFFileContent(string sessionId,string RONumber,string orderID,string docType)
        {
            bool isSuccess = false;
            try
            {
                var responseResult = new HttpResponseMessage();
                string responseContent = string.Empty;
                string savePDFFileContentUrl = WSHelperHelper.GetPdfBaseUrl() + WSHelperHelper.Verbs.SAVE_PDF_FILE_CONTENT;
               
                // A fixed boundary string is used so that the Content-Type header set just below
                // can name it exactly.
                string boundString = "----WebKitFormBoundary7MA4YWxkTrZu0gW";
                var content = new MultipartFormDataContent(boundString);
                string boundaryString = "multipart/form-data; boundary=" + boundString;
                // The default Content-Type is removed and added back without validation, so the
                // header goes out exactly as written, with the boundary unquoted. The header that
                // MultipartFormDataContent sets by default puts the boundary in quotes.
                content.Headers.Remove("Content-Type");
                content.Headers.TryAddWithoutValidation("Content-Type", boundaryString);

                // Field order here is the order of the parts in the body: key, RentalOrderNo,
                // EntityId, DocType.
                List<KeyValuePair<string, string>> postDataC = new List<KeyValuePair<string, string>>();
                postDataC.Add(new KeyValuePair<string, string>("key", sessionId));
                postDataC.Add(new KeyValuePair<string, string>("RentalOrderNo", RONumber));
                postDataC.Add(new KeyValuePair<string, string>("EntityId", orderID));
                postDataC.Add(new KeyValuePair<string, string>("DocType", docType));

                StringContent stringContent = null;
                int counterC = 0;
                foreach (var keyValuePair in postDataC)
                {
                    // A null value is sent as an empty part rather than throwing; for example, a
                    // null orderID arrives as an EntityId field with an empty value.
                    stringContent = new StringContent(keyValuePair.Value == null ? "" : keyValuePair.Value, Encoding.UTF8);
                    // Removing each part's own Content-Type leaves it with only its
                    // Content-Disposition name, which is the form of a plain text field.
                    stringContent.Headers.Remove("Content-Type");
                    content.Add(stringContent, keyValuePair.Key);
                    content.Headers.Remove("boundary");
                    counterC++;
                }

                var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, savePDFFileContentUrl) { Content = content };
                responseResult = await WSClient.Client.PostAsync(savePDFFileContentUrl, content);

                if (responseResult.IsSuccessStatusCode)
                {
                    isSuccess = true;
                    responseContent = await responseResult.Content.ReadAsStringAsync();                        
                }
                else
                {
                    responseContent = responseResult.Content.ReadAsStringAsync().Result;
                }
                content.Dispose();
            }
            catch (Exception e)
            {
                //Do nothing
            }
            return isSuccess;
        }

        /// <summary>
        /// Looks up a patient through Mulesoft and passes the match, or null, to OKCommand. A 2xx
        /// body of exactly {} means no match and gives null without parsing; any other 2xx body is
        /// deserialized. Returns an empty string on every handled status and null when an exception
        /// is caught.
        /// </summary>
        public async Task<string> GetPatientInfoIfAvailable(GetPatientInfoIfAvailableReq reqObject, Command<GetPatientInfoIfAvailableResp> OKCommand, Command ErrorCommand,
            Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            // Holds the return value: empty on every handled status and set to null only in the
            // catch.
            string versionResponse = "";
            GetPatientInfoIfAvailableResp availablePatientInfo = null;
            try
            {
                var responseResult = new HttpResponseMessage();
                string GetPatientDOBUrl = WSHelperHelper.GetMulesoftServiceUrl() + WSHelperHelper.Verbs.MULESOFT_FIND_PATIENT;
                string responseString = string.Empty;
                var json = JsonConvert.SerializeObject(reqObject);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                content.Headers.Add("appId", WSClient.appId);
                content.Headers.Add("client-id", EnvironmentHelper.Configuration.clientId);
                content.Headers.Add("client-secret", EnvironmentHelper.Configuration.clientSecret);

                var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, GetPatientDOBUrl) { Content = content };
                if (Device.RuntimePlatform == "Android")
                {
                    responseResult = await WSClient.AndroidClient.SendAsync(httpRequestMessage, HttpCompletionOption.ResponseContentRead);
                }
                else
                {
                    responseResult = await WSClient.Client.SendAsync(httpRequestMessage, HttpCompletionOption.ResponseContentRead);
                }

                if (responseResult.IsSuccessStatusCode)
                {
                    responseString = await responseResult.Content.ReadAsStringAsync();
                    // The comparison is exact, so a body like { } with a space inside is not
                    // treated as empty and goes to the deserializer.
                    if(responseString.Equals("{}"))
                    {
                        availablePatientInfo =  null; // no results in mulesoft
                    }
                    else
                    {
                        availablePatientInfo = JsonConvert.DeserializeObject<GetPatientInfoIfAvailableResp>(responseString);
                    }
                }
                content.Dispose();

                if (responseResult.IsSuccessStatusCode)
                {
                    OKCommand.Execute(availablePatientInfo);
                    return "";
                }
                else if(responseResult.StatusCode == HttpStatusCode.NoContent)
                {
                    availablePatientInfo = null;
                    OKCommand.Execute(availablePatientInfo);
                    return "";
                }
                else if (responseResult.StatusCode == HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                    return "";
                }

                else
                {
                    ConnectionErrorCommand.Execute(responseResult);
                    return "";
                }


            }
            catch (Exception ex)
            {
                versionResponse = null;
                ExceptionCommand.Execute(ex.Message);
            }
            return versionResponse;
        }
       
        /// <summary>
        /// Sends the parameters as a URL-encoded form to the API base URL, always through
        /// WSClient.Client. On 2xx, OKCommand receives the parsed AddPatientInfoResp, or null when
        /// the body signals no data. Returns an empty string on handled statuses and null on an
        /// exception.
        /// </summary>
        public async Task<string> AddPatientInfo(Dictionary<string,string> parameters, Command<AddPatientInfoResp> OKCommand, Command ErrorCommand,
            Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            string versionResponse = "";
            AddPatientInfoResp submittedPatientData = null;
            try
            {
                var responseResult = new HttpResponseMessage();
                string responseContent = string.Empty;
                string orderSearchUrl = EnvironmentHelper.Configuration.APIBaseUrl + WSHelperHelper.Verbs.ADD_PATIENT;
                List<KeyValuePair<string, string>> postData = new List<KeyValuePair<string, string>>();

                // Each dictionary entry becomes one form field, in the order the dictionary
                // enumerates them; keys cannot repeat because the source is a dictionary.
                foreach (var param in parameters)
                {
                    postData.Add(new KeyValuePair<string, string>(param.Key, param.Value));
                }
                var content = new FormUrlEncodedContent(postData);
                
                var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, orderSearchUrl) { Content = content };
                responseResult = await WSClient.Client.SendAsync(httpRequestMessage, HttpCompletionOption.ResponseContentRead);

                if (responseResult.IsSuccessStatusCode)
                {
                    responseContent = await responseResult.Content.ReadAsStringAsync();
                    // A 2xx body that is exactly {} gives null, and so does any body that contains
                    // the substring Message or Session anywhere, in keys and values alike. For
                    // example, {"Message":"Invalid key"} gives null and is not deserialized.
                    if(responseContent.Equals("{}") || responseContent.Contains("Message") || responseContent.Contains("Session"))
                    {
                        submittedPatientData = null;
                    }
                    else
                    {
                        submittedPatientData = JsonConvert.DeserializeObject<AddPatientInfoResp>(responseContent);
                    }                        
                }
                content.Dispose();

                if (responseResult.IsSuccessStatusCode)
                {
                    OKCommand.Execute(submittedPatientData);
                    return "";
                }

                else if (responseResult.StatusCode == HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                    return "";
                }

                else
                {
                    ConnectionErrorCommand.Execute(responseResult);
                    return "";
                }
            }
            catch (Exception ex)
            {
                versionResponse = null;
                ExceptionCommand.Execute(ex.Message);
            }
            return versionResponse;
        }

        /// <summary>
        /// Requests one page of the added-patients list. The session key, Page and Size are all
        /// sent as headers and the POST has no body; the key comes from
        /// App.SessionState.Session.SessionID. Results reach the caller only through the commands.
        /// </summary>
        public async Task<string> GetAllAddedPatientsList(string sessionId, int Page,int Size, Command<ResponseData> OKCommand, Command ErrorCommand,
            Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            string versionResponse = "";
            ResponseData patientsListInfo = new ResponseData();
            try
            {
                var responseResult = new HttpResponseMessage();
                string responseContent = string.Empty;
                string getAllSearchedOrdersUrl = WSHelperHelper.GetAPIProviderServiceBaseUrl() + WSHelperHelper.Verbs.RETRIEVE_PATIENT;


                var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, getAllSearchedOrdersUrl);
                // Each header is removed before it is added, because Add on DefaultRequestHeaders
                // appends, and a second call would otherwise send two values for each. These
                // headers live on the shared WSClient.Client, so they also go out with later
                // requests made through that client until they are removed or replaced.
                WSClient.Client.DefaultRequestHeaders.Remove("Key");
                WSClient.Client.DefaultRequestHeaders.Remove("Page");
                WSClient.Client.DefaultRequestHeaders.Remove("Size");

                WSClient.Client.DefaultRequestHeaders.Add("Key", App.SessionState.Session.SessionID);
                WSClient.Client.DefaultRequestHeaders.Add("Page", Page.ToString());
                WSClient.Client.DefaultRequestHeaders.Add("Size", Size.ToString());

                responseResult = await WSClient.Client.SendAsync(httpRequestMessage, HttpCompletionOption.ResponseContentRead);

                if (responseResult.IsSuccessStatusCode)
                {
                    responseContent = responseResult.Content.ReadAsStringAsync().Result;
                    // Uses the same no-data rule as AddPatientInfo: {} or any body containing
                    // Message or Session becomes null, which OKCommand then receives.
                    if(responseContent.Equals("{}") || responseContent.Contains("Message") || responseContent.Contains("Session"))
                    {
                        patientsListInfo = null;
                    }
                    else
                    {
                        // ResponseData is named with its full namespace so that the
                        // iOnHealingDataEntities type is the one deserialized.
                        patientsListInfo = JsonConvert.DeserializeObject<beldeLin.Controls.iOnHealingDataEntities.ResponseData>(responseContent);
                    }
                }

                // Parsing happens before this check, so a malformed 2xx body throws into the catch
                // and OKCommand is not run.
                if (responseResult.IsSuccessStatusCode)
                {
                    OKCommand.Execute(patientsListInfo);
                    return "";
                }
                else if(responseResult.StatusCode == HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                    return "";
                }
                else
                {
                    ConnectionErrorCommand.Execute(responseResult);
                    return "";
                }


            }
            catch (Exception ex)
            {
                // Exceptions here are reported through ExceptionCommand, and the method still
                // returns "".
                patientsListInfo = null;
                ExceptionCommand.Execute(ex.Message);
            }
            return "";
        }
        /// <summary>
        /// Removes a patient record by posting a multipart form built from sessionId and five
        /// entries of patientDetails. patientDetails must hold PatientFirstName, PatientLastName,
        /// PatientDOB, RONumber and ActivePatient. A missing key throws KeyNotFoundException, which
        /// the catch reports through ExceptionCommand, and the method then returns null.
        /// </summary>
        public async Task<string> DeletePatientRecord(string sessionId, Dictionary<string,string> patientDetails, Command<bool> OKCommand, Command ErrorCommand,
            Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            
            // Set from the 2xx body and reset to null in the catch; it is the value returned on
            // both of those paths.
            string deletePatientResponse = "";
            try
            {
                var responseResult = new HttpResponseMessage();
                string responseContent = string.Empty;
                string deletePatientUrl = EnvironmentHelper.Configuration.APIBaseUrl + WSHelperHelper.Verbs.REMOVE_PATIENT;

                // The boundary, header replacement and null-to-empty handling of the parts follow
                // the same steps as SavePDFFileContent.
                string boundString = "----WebKitFormBoundary7MA4YWxkTrZu0gW";
                var content = new MultipartFormDataContent(boundString);
                string boundaryString = "multipart/form-data; boundary=" + boundString;
                content.Headers.Remove("Content-Type");
                content.Headers.TryAddWithoutValidation("Content-Type", boundaryString);

                List<KeyValuePair<string, string>> postDataC = new List<KeyValuePair<string, string>>();
                postDataC.Add(new KeyValuePair<string, string>("key", sessionId));
                postDataC.Add(new KeyValuePair<string, string>("PatientFirstName", patientDetails["PatientFirstName"]));
                postDataC.Add(new KeyValuePair<string, string>("PatientLastName", patientDetails["PatientLastName"]));
                postDataC.Add(new KeyValuePair<string, string>("PatientDOB", patientDetails["PatientDOB"]));
                postDataC.Add(new KeyValuePair<string, string>("RONumber", patientDetails["RONumber"]));
                postDataC.Add(new KeyValuePair<string, string>("ActivePatient", patientDetails["ActivePatient"]));

                StringContent stringContent = null;
                int counterC = 0;
                foreach (var keyValuePair in postDataC)
                {
                    stringContent = new StringContent(keyValuePair.Value == null ? "" : keyValuePair.Value, Encoding.UTF8);
                    stringContent.Headers.Remove("Content-Type");
                    content.Add(stringContent, keyValuePair.Key);
                    content.Headers.Remove("boundary");
                    counterC++;
                }


                var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, deletePatientUrl) { Content = content };
                responseResult = await WSClient.Client.PostAsync(deletePatientUrl, content);

                if (responseResult.IsSuccessStatusCode)
                {
                    responseContent = await responseResult.Content.ReadAsStringAsync();
                    // The body must be a JSON string literal: "Done" in quotes gives Done. An
                    // object or array body throws instead, so OKCommand is not run and the method
                    // returns null.
                    deletePatientResponse = JsonConvert.DeserializeObject<string>(responseContent);
                }
                content.Dispose();

                // On success OKCommand always receives true and the parsed string goes back to the
                // caller; a 500 or any other status returns an empty string.
                if (responseResult.IsSuccessStatusCode)
                {
                    OKCommand.Execute(true);
                    return deletePatientResponse;
                }
                else if(responseResult.StatusCode == HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                    return "";
                }
                else
                {
                    ConnectionErrorCommand.Execute(responseResult);
                    return "";
                }


            }
            catch (Exception ex)
            {
                deletePatientResponse = null;
                ExceptionCommand.Execute(ex.Message);
            }
            return deletePatientResponse;
        }
        /// <summary>
        /// Posts the patient's last-viewed and order-status fields as a multipart form and reports
        /// nothing back. It is declared async void, so callers cannot await it or observe its
        /// outcome, and both failing statuses and exceptions stay inside the method. patientDetails
        /// must hold all seven keys read below; a missing one throws inside the try and is caught
        /// there.
        /// </summary>
        public async void UpdatePatientViewedRecord(string sessionId, Dictionary<string, string> patientDetails)
        {

            try
            {
                var responseResult = new HttpResponseMessage();
                string responseContent = string.Empty;
                string updatePatientUrl = EnvironmentHelper.Configuration.APIBaseUrl + WSHelperHelper.Verbs.UPDATE_PATIENT;


                string boundString = "----WebKitFormBoundary7MA4YWxkTrZu0gW";
                var content = new MultipartFormDataContent(boundString);
                string boundaryString = "multipart/form-data; boundary=" + boundString;
                content.Headers.Remove("Content-Type");
                content.Headers.TryAddWithoutValidation("Content-Type", boundaryString);

                List<KeyValuePair<string, string>> postDataC = new List<KeyValuePair<string, string>>();
                // Fields go out in this order, with the session key first; the part-building loop
                // below matches the one in DeletePatientRecord.
                postDataC.Add(new KeyValuePair<string, string>("key", sessionId));
                postDataC.Add(new KeyValuePair<string, string>("PatientFirstName", patientDetails["PatientFirstName"]));
                postDataC.Add(new KeyValuePair<string, string>("PatientLastName", patientDetails["PatientLastName"]));
                postDataC.Add(new KeyValuePair<string, string>("PatientDOB", patientDetails["PatientDOB"]));
                postDataC.Add(new KeyValuePair<string, string>("RONumber", patientDetails["RONumber"]));
                postDataC.Add(new KeyValuePair<string, string>("LastViewedDate", patientDetails["LastViewedDate"]));
                postDataC.Add(new KeyValuePair<string, string>("OrderStatus", patientDetails["OrderStatus"]));
                postDataC.Add(new KeyValuePair<string, string>("OrderStatusDate", patientDetails["OrderStatusDate"]));
                StringContent stringContent = null;
                int counterC = 0;
                foreach (var keyValuePair in postDataC)
                {
                    stringContent = new StringContent(keyValuePair.Value == null ? "" : keyValuePair.Value, Encoding.UTF8);
                    stringContent.Headers.Remove("Content-Type");
                    content.Add(stringContent, keyValuePair.Key);
                    content.Headers.Remove("boundary");
                    counterC++;
                }

                var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, updatePatientUrl) { Content = content };
                responseResult = await WSClient.Client.PostAsync(updatePatientUrl, content);

                if (responseResult.IsSuccessStatusCode)
                {
                    responseContent = responseResult.Content.ReadAsStringAsync().Result;
                }
                content.Dispose();

                if (responseResult.IsSuccessStatusCode)
                {                    
                }
                else
                {
                    var statusCode = responseResult.StatusCode;
                }
            }
            catch (Exception ex)
            {
                var strError = ex.Message + "\n" + ex.StackTrace;
            }
        }

        /// <summary>
        /// Fetches an open rental order by ron and dob, passes the result to OKCommand on a 2xx
        /// status and also returns it. The returned value depends on the path: the parsed order on
        /// a 2xx status, null for an empty or {} 2xx body, and null on an exception. On 500 or any
        /// other status it is the empty MuleSupplyOrders created at the start, not null.
        /// </summary>
        public async Task<MuleSupplyOrders> getOpenRentalOrder(string ron, string dob, Command<MuleSupplyOrders> OKCommand, Command ErrorCommand,
            Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            MuleSupplyOrders orderResponse = new MuleSupplyOrders();
            try
            {
                var responseResult = new HttpResponseMessage();
                string responseContent = string.Empty;
                string orderSearchUrl = WSHelperHelper.GetAPIProviderServiceBaseUrl() + WSHelperHelper.Verbs.GET_OPEN_RENTALORDER;
                // The body is just {"ron": ..., "dob": ...}; dob is sent exactly as the caller
                // formatted it.
                string json = (new JObject { { "ron", ron }, { "dob", dob } }).ToString();

                var content = new StringContent(json, Encoding.UTF8, "application/json");
                // Here the session key travels as a content header named Key, so it applies to
                // this request only, unlike GetAllAddedPatientsList, which sets it on the shared
                // client.
                content.Headers.Add("Key", App.SessionState.Session.SessionID);
               
                var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, orderSearchUrl) { Content = content };
                if (Device.RuntimePlatform == "Android")
                {
                    responseResult = await WSClient.AndroidClient.SendAsync(httpRequestMessage, HttpCompletionOption.ResponseContentRead);
                }
                else
                {
                    responseResult = await WSClient.Client.SendAsync(httpRequestMessage, HttpCompletionOption.ResponseContentRead);
                }

                if (responseResult.IsSuccessStatusCode)
                {
                    responseContent = await responseResult.Content.ReadAsStringAsync();
                    // An empty body, such as a 200 with no content, and a body of exactly {} both
                    // give null without calling the deserializer.
                    if (string.IsNullOrEmpty(responseContent) || responseContent.Equals("{}"))
                    {
                        orderResponse = null;
                    }
                    else
                    {
                       orderResponse = JsonConvert.DeserializeObject<MuleSupplyOrders>(responseContent);
                    }
                }                    
                content.Dispose();

                if (responseResult.IsSuccessStatusCode)
                {
                    // OKCommand receives the same object that is returned, so the caller may see
                    // null here when no order was found.
                    OKCommand.Execute(orderResponse);
                    return orderResponse;
                }

                else if (responseResult.StatusCode == HttpStatusCode.NoContent)
                {
                    orderResponse = null;
                    OKCommand.Execute(orderResponse);
                    return orderResponse;
                }

                else if (responseResult.StatusCode == HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                    return orderResponse;
                }

                else
                {
                    ConnectionErrorCommand.Execute(responseResult);
                    return orderResponse;
                }


            }
            catch (Exception ex)
            {
                orderResponse = null;
                ExceptionCommand.Execute(ex.Message);
                return orderResponse;
            }
            return orderResponse;
        }
    }
}
