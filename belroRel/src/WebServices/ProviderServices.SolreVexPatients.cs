/*
 * Sends patient-related requests to the web service and turns each HTTP result into a return
 * value, a callback, or both. Each method builds a POST body, which is form-url-encoded, multipart
 * or JSON, and sends it to the base service URL plus a verb path. In most methods the outcome is
 * routed through four Xamarin.Forms commands: OKCommand on a 2xx status, ErrorCommand on 500,
 * ConnectionErrorCommand on any other status or on a caught exception while a response object
 * exists, and ExceptionCommand otherwise. All calls share WSClient.Client, except the Mulesoft
 * call on Android, which uses WSClient.AndroidClient. Callbacks run before the method returns, so
 * a caller gets both the callback and the returned object. GetSolreVexPatients and
 * MarkPatientProfileAsRead take no commands and report only through their return value.
 */
using FreshMvvm;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace belroRel.WebServices
{
    /// <summary>
    /// A Plus Related Classes..
    /// </summary>
    public partial class ProviderServices
    {
        /// <summary>
        /// Submit Distributor Request for Patients....
        /// </summary>
        /// <param name="parameters"></param>
        public async Task<HttpResponseMessage> SubmitDistributorRequest(Dictionary<string, string> parameters, Xamarin.Forms.Command OKCommand, Xamarin.Forms.Command ErrorCommand, Xamarin.Forms.Command<HttpResponseMessage> ConnectionErrorCommand, Xamarin.Forms.Command<string> ExceptionCommand)
        {
            // Starts as a new, non-null response, so if anything throws before SendAsync
            // completes, this placeholder (default status 200 OK) is what the catch passes to
            // ConnectionErrorCommand and what the method returns.
            HttpResponseMessage ionrestResponse = new HttpResponseMessage();
            try
            {
                // Each dictionary entry becomes one key=value pair of an
                // application/x-www-form-urlencoded body.
                var content = new FormUrlEncodedContent(parameters);
                // The URL is a plain concatenation of base URL and verb path, so any separating
                // slash must already be in one of the two values.
                var url = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.POST_DISTRIBUTOR_REQUEST);
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = content;
                // With ResponseContentRead, the await completes only after the whole body is
                // buffered.
                ionrestResponse = await WSClient.Client.SendAsync(request, HttpCompletionOption.ResponseContentRead);

                // Statuses 200 to 299 go to OKCommand and 500 goes to ErrorCommand, both receiving
                // this service instance rather than response data. Every other status, such as 401
                // or 404, goes to ConnectionErrorCommand with the response so its handler can
                // inspect it.
                if (ionrestResponse.IsSuccessStatusCode)
                    OKCommand.Execute(this);
                else if (ionrestResponse.StatusCode == HttpStatusCode.InternalServerError)
                    ErrorCommand.Execute(this);
                else
                    ConnectionErrorCommand.Execute(ionrestResponse);

            }
            catch (Exception ionRestException)
            {
                // The catch also receives exceptions thrown by a command's Execute inside the try,
                // so a throwing handler leads to a second callback. ExceptionCommand runs only if
                // ionrestResponse is null at this point.
                if (ionrestResponse != null)
                    ConnectionErrorCommand.Execute(ionrestResponse);
                else
                    ExceptionCommand.Execute(ionRestException.Message);
            }
            // Callers receive the raw response even after a callback has already handled it.
            return ionrestResponse;
        }

        #region A Plus Module Web Services
        /// <summary>
        /// SolreVex Request Registration Code
        /// </summary>
        /// <param name="parameters"></param>
        public async Task<HttpResponseMessage> SolreVexRequestRegistrationCode(Dictionary<string, string> parameters, Xamarin.Forms.Command OKCommand, Xamarin.Forms.Command ErrorCommand, Xamarin.Forms.Command<HttpResponseMessage> ConnectionErrorCommand, Xamarin.Forms.Command<string> ExceptionCommand)
        {
            // Same flow as SubmitDistributorRequest; only the verb differs, and the response body
            // is never read.
            HttpResponseMessage ionrestResponse = new HttpResponseMessage();
            try
            {
                var content = new FormUrlEncodedContent(parameters);
                // Only this verb distinguishes the request from the distributor submission.
                var url = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.SOLREVEX_REQUEST_REGISTRATION_CODE);
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = content;
                // The body is buffered but ignored; callers needing the result must read it from
                // the returned response.
                ionrestResponse = await WSClient.Client.SendAsync(request, HttpCompletionOption.ResponseContentRead);

                // On 2xx, OKCommand gets this service instance, not a parsed result.
                if (ionrestResponse.IsSuccessStatusCode)
                    OKCommand.Execute(this);
                else if (ionrestResponse.StatusCode == HttpStatusCode.InternalServerError)
                    ErrorCommand.Execute(this);
                else
                    ConnectionErrorCommand.Execute(ionrestResponse);

            }
            catch (Exception ionRestException)
            {
                // A throwing callback or network failure both arrive here and are reported as a
                // connection error while the placeholder response is non-null.
                if (ionrestResponse != null)
                    ConnectionErrorCommand.Execute(ionrestResponse);
                else
                    ExceptionCommand.Execute(ionRestException.Message);
            }
            // The response is returned for every path, including the placeholder after an
            // exception.
            return ionrestResponse;
        }

        /// <summary>
        /// SolreVex Validate Access Code
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="OKCommand"></param>
        /// <param name="ErrorCommand"></param>
        /// <param name="ConnectionErrorCommand"></param>
        /// <param name="ExceptionCommand"></param>
        /// <returns></returns>
        public async Task<PermissionsResponse> SolreVexValidateAccessCode(Dictionary<string, string> parameters, Xamarin.Forms.Command<PermissionsResponse> OKCommand, Xamarin.Forms.Command ErrorCommand, Xamarin.Forms.Command<HttpResponseMessage> ConnectionErrorCommand, Xamarin.Forms.Command<string> ExceptionCommand)
        {
            // Stays an empty PermissionsResponse on any non-2xx status or exception, so the
            // returned object alone cannot tell those cases apart.
            PermissionsResponse accessResponse = new PermissionsResponse();
            HttpResponseMessage ionrestResponse = new HttpResponseMessage();
            try
            {
                var content = new FormUrlEncodedContent(parameters);
                var url = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.SOLREVEX_VALIDATE_ACCESS_CODE);
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = content;
                // The parameters dictionary is sent as-is; the keys it must contain are decided by
                // the caller.
                ionrestResponse = await WSClient.Client.SendAsync(request, HttpCompletionOption.ResponseContentRead);

                // The body is parsed only on 2xx; malformed JSON throws into the catch, which
                // calls ConnectionErrorCommand instead of OKCommand.
                if (ionrestResponse.IsSuccessStatusCode)
                    accessResponse = JsonConvert.DeserializeObject<PermissionsResponse>(await ionrestResponse.Content.ReadAsStringAsync());

                // Parsing happens before this check, so a parse failure prevents OKCommand from
                // ever seeing a half-built object.
                if (ionrestResponse.IsSuccessStatusCode)
                    OKCommand.Execute(accessResponse);
                else if (ionrestResponse.StatusCode == HttpStatusCode.InternalServerError)
                    ErrorCommand.Execute(this);
                else
                    ConnectionErrorCommand.Execute(ionrestResponse);

            }
            catch (Exception ionRestException)
            {
                // Same exception routing as the other form-posting methods.
                if (ionrestResponse != null)
                    ConnectionErrorCommand.Execute(ionrestResponse);
                else
                    ExceptionCommand.Execute(ionRestException.Message);
            }
            // Returns the parsed permissions, or the empty default from the top on failure.
            return accessResponse;
        }


        public async Task<GetLatestSolreVexPatientsResponse> GetSolreVexPatients(string sessionId)
        {
            // This method takes no callbacks. The caller inspects SolreVexPatients on the returned
            // object instead.
            GetLatestSolreVexPatientsResponse apluspatientResponse = new GetLatestSolreVexPatientsResponse();
            HttpResponseMessage ionrestResponse = new HttpResponseMessage();
            try
            {
                // The session id travels in the form field named "key", the same field
                // MarkPatientProfileAsRead and GetSolreVexPatientProfileByID use.
                var parameters = new[]
                {
                    new KeyValuePair<string, string>("key", sessionId)
                };
                var content = new FormUrlEncodedContent(parameters);
                var url = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.SOLREVEX_PATIENTS_GET_LATEST);
                var request = new HttpRequestMessage(HttpMethod.Post, url);

                request.Content = content;
                ionrestResponse = await WSClient.Client.SendAsync(request, HttpCompletionOption.ResponseContentRead);

                // On a non-success status, SolreVexPatients keeps whatever the new response object
                // starts with. Only an exception sets it to null, so callers see two different "no
                // data" shapes.
                if (ionrestResponse.IsSuccessStatusCode)
                {
                    // The body must be a JSON array of patients. Reading through Result blocks
                    // until the buffered string is produced, and a body of "null" yields a null
                    // list here.
                    var apluspatients = JsonConvert.DeserializeObject<List<SolreVexPatient>>(ionrestResponse.Content.ReadAsStringAsync().Result);
                    apluspatientResponse.SolreVexPatients = apluspatients;
                }
            }
            catch (Exception)
            {
                // Network errors, URL errors and malformed JSON all end here, and the exception
                // itself is dropped.
                apluspatientResponse.SolreVexPatients = null;
            }
            // Never null; only its SolreVexPatients property varies.
            return apluspatientResponse;
        }



        /// <summary>
        /// Create A Plus Patient Profile....
        /// </summary>
        /// <param name="parameters"></param>
        public async Task<SolreVexPatient> CreateSolreVexPatientProfile(Dictionary<string, string> parameters, Xamarin.Forms.Command<SolreVexPatient> OKCommand, Xamarin.Forms.Command ErrorCommand, Xamarin.Forms.Command<HttpResponseMessage> ConnectionErrorCommand, Xamarin.Forms.Command<string> ExceptionCommand)
        {
            // Returned as an empty patient whenever the status is not 2xx or an exception occurs.
            SolreVexPatient patientprofileResponse = new SolreVexPatient();
            HttpResponseMessage ionrestResponse = new HttpResponseMessage();
            string ionrestJson = string.Empty;
            try
            {
                var content = new FormUrlEncodedContent(parameters);
                var url = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.SOLREVEX_PATIENT_CREATE);
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = content;
                ionrestResponse = await WSClient.Client.SendAsync(request, HttpCompletionOption.ResponseContentRead);

                if (ionrestResponse.IsSuccessStatusCode)
                {
                    // The body is read as text first so it can be deserialized into a single
                    // patient object.
                    ionrestJson = await ionrestResponse.Content.ReadAsStringAsync();
                    patientprofileResponse = JsonConvert.DeserializeObject<SolreVexPatient>(ionrestJson);
                }

                // Disposes the form content after the response is handled and before any callback
                // runs.
                content.Dispose();

                // On 2xx, OKCommand receives the same patient object that is returned.
                if (ionrestResponse.IsSuccessStatusCode)
                    OKCommand.Execute(patientprofileResponse);
                else if (ionrestResponse.StatusCode == HttpStatusCode.InternalServerError)
                    ErrorCommand.Execute(this);
                else
                    ConnectionErrorCommand.Execute(ionrestResponse);

            }
            catch (Exception ionRestException)
            {
                // Parse errors and exceptions from callbacks are both routed to
                // ConnectionErrorCommand here.
                if (ionrestResponse != null)
                    ConnectionErrorCommand.Execute(ionrestResponse);
                else
                    ExceptionCommand.Execute(ionRestException.Message);
            }

            // The parsed patient, or the empty default on failure.
            return patientprofileResponse;
        }


        /// <summary>
        /// Create A Plus Patient Wound....
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="signatures"></param>
        /// <param name="media"></param>
        /// <param name="pdffile"></param>
        public async Task<GetSolreVexPatientWoundResponse> CreateSolreVexPatientWound(Dictionary<string, string> parameters, List<Byte[]> signatures, List<Byte[]> media, Byte[] pdffile, Xamarin.Forms.Command<GetSolreVexPatientWoundResponse> OKCommand, Xamarin.Forms.Command ErrorCommand, Xamarin.Forms.Command<HttpResponseMessage> ConnectionErrorCommand, Xamarin.Forms.Command<string> ExceptionCommand)
        {
            // Returned as an empty response object on any non-2xx status or exception.
            GetSolreVexPatientWoundResponse patientwoundResponse = new GetSolreVexPatientWoundResponse();
            HttpResponseMessage ionrestResponse = new HttpResponseMessage();
            string ionrestJson = string.Empty;
            try
            {
                // Adds two fields per image to the caller's dictionary, which is mutated since the
                // same reference is used. Two images add PhotoSource1, PhotoDate1, PhotoSource2
                // and PhotoDate2, with each date taken from DateTime.Today in the current
                // culture's format. Dictionary.Add throws if a key already exists, for example
                // when the same dictionary is passed twice, and that goes to the catch.
                var i = "";
                // A null media list throws here, before anything is sent.
                for (int x = 1; x <= media.Count(); x++)
                {
                    i = x.ToString();
                    parameters.Add("PhotoSource" + i, "1");
                    parameters.Add("PhotoDate" + i, DateTime.Today.ToString());
                }


                // The boundary is derived from the current tick count, so each call gets a new
                // one.
                var boundary = string.Format("----------{0}", DateTime.Now.Ticks.ToString());
                var content = new MultipartFormDataContent(boundary);

                // Replaces the Content-Type set by MultipartFormDataContent with a header written
                // exactly as this string, skipping header validation.
                var boundaryValue = "multipart/form-data; boundary=" + boundary;
                content.Headers.Remove("Content-Type");
                content.Headers.TryAddWithoutValidation("Content-Type", boundaryValue);
                StringContent stringContent = null;

                // Each parameter becomes a part with Content-Disposition form-data and name=key;
                // its own text/plain Content-Type is removed, so the part carries only that
                // disposition.
                foreach (var postParameter in parameters)
                {
                    stringContent = new StringContent(postParameter.Value, Encoding.UTF8);
                    stringContent.Headers.Remove("Content-Type");
                    content.Add(stringContent, postParameter.Key);
                    // Removes any header named boundary from the outer content; the boundary
                    // parameter inside Content-Type is not affected.
                    content.Headers.Remove("boundary");
                }


                // Adds one text part per signature, all named SignatureDocumentID with the same
                // literal value. Two signatures give two identical text parts, all placed before
                // any file part.
                foreach (var s in signatures)
                {
                    var pair = new KeyValuePair<string, string>("SignatureDocumentID", "SignatureDocumentID.jpg");
                    stringContent = new StringContent(pair.Value, Encoding.UTF8);
                    stringContent.Headers.Remove("Content-Type");
                    content.Add(stringContent, pair.Key);
                    content.Headers.Remove("boundary");
                }


                ByteArrayContent fileContent = null;
                // Every signature file part has the same name and file name, so the parts can only
                // be told apart by their order in the list.
                foreach (var s in signatures)
                {
                    fileContent = new ByteArrayContent(s);
                    fileContent.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data")
                    {
                        FileName = string.Format("SignatureDocumentID.jpg"),
                        Name = string.Format("SignatureDocumentID")
                    };
                    fileContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
                    content.Add(fileContent);
                }


                // Numbering starts at 1 to match the PhotoSource and PhotoDate keys above. The
                // second image becomes part Photo2 with file name Photo2.jpg, paired with
                // PhotoSource2 and PhotoDate2.
                int cnt = 1;
                foreach (var m in media)
                {
                    fileContent = new ByteArrayContent(m);
                    fileContent.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data")
                    {
                        FileName = string.Format("Photo{0}.jpg", cnt),
                        Name = string.Format("Photo{0}", cnt)
                    };
                    fileContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
                    content.Add(fileContent);
                    cnt++;
                }


                // A PDF adds a text part and a file part, both named PDFDocumentID; a null pdffile
                // adds neither.
                if (pdffile != null)
                {
                    var pair = new KeyValuePair<string, string>("PDFDocumentID", "PDFDocumentID.pdf");
                    stringContent = new StringContent(pair.Value, Encoding.UTF8);
                    stringContent.Headers.Remove("Content-Type");
                    content.Add(stringContent, pair.Key);
                    content.Headers.Remove("boundary");

                    fileContent = new ByteArrayContent(pdffile);
                    fileContent.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data")
                    {
                        FileName = string.Format("PDFDocumentID.pdf"),
                        Name = string.Format("PDFDocumentID")
                    };
                    fileContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
                    content.Add(fileContent);
                }



                // The URL is built only after the whole body is assembled; part order is
                // parameters, signature names, signature files, photos, then PDF.
                var url = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.SOLREVEX_PATIENTWOUND_CREATE);
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = content;
                // A null signatures list throws earlier, in the first signatures loop, so this
                // send is never reached in that case.
                ionrestResponse = await WSClient.Client.SendAsync(request, HttpCompletionOption.ResponseContentRead);

                // On 2xx, the JSON body is parsed into the wound response passed to OKCommand.
                if (ionrestResponse.IsSuccessStatusCode)
                {
                    ionrestJson = await ionrestResponse.Content.ReadAsStringAsync();
                    patientwoundResponse = JsonConvert.DeserializeObject<GetSolreVexPatientWoundResponse>(ionrestJson);
                }

                // Disposing the multipart content also disposes the parts added to it.
                content.Dispose();

                // The status is checked again after disposal, so callbacks see the parsed result
                // or the raw response.
                if (ionrestResponse.IsSuccessStatusCode)
                    OKCommand.Execute(patientwoundResponse);
                else if (ionrestResponse.StatusCode == HttpStatusCode.InternalServerError)
                    ErrorCommand.Execute(this);
                else
                    ConnectionErrorCommand.Execute(ionrestResponse);

            }
            catch (Exception ionRestException)
            {
                // Exceptions from building parts, sending, parsing or callbacks all arrive here.
                if (ionrestResponse != null)
                    ConnectionErrorCommand.Execute(ionrestResponse);
                else
                    ExceptionCommand.Execute(ionRestException.Message);
            }

            // The parsed wound response, or the empty default on failure.
            return patientwoundResponse;
        }


        /// <summary>
        /// A Plus Mulesoft Create Patient Wound
        /// </summary>
        /// <param name="assessmentRequest"></param>
        public async Task<MuleSubmitAssessmentRequest> CreateMulePatientWound(string assessmentRequest, Xamarin.Forms.Command<MuleSubmitAssessmentRequest> OKCommand, Xamarin.Forms.Command ErrorCommand, Xamarin.Forms.Command<HttpResponseMessage> ConnectionErrorCommand, Xamarin.Forms.Command<string> ExceptionCommand)
        {
            // Becomes null for a "{}" body or an exception; otherwise it is the parsed object, or
            // stays an empty new object when the status is not 2xx.
            MuleSubmitAssessmentRequest response = new MuleSubmitAssessmentRequest();
            try
            {
                // Declared inside the try, so the catch cannot see it and reports every exception
                // through ExceptionCommand only.
                HttpResponseMessage apiresponse = new HttpResponseMessage();
                string result = string.Empty;

                // Uses a separate base URL from the other methods in this class.
                var url = WSHelperHelper.GetMulesoftServiceUrl() + WSHelperHelper.Verbs.MULESOFT_CREATE_ASSESSMENT;

                // The caller supplies the request as an already serialized JSON string.
                var content = new StringContent(assessmentRequest, Encoding.UTF8, "application/json");
                // The credentials and ids are added to this content's headers, so they travel with
                // this request body only.
                content.Headers.Add("client-id", EnvironmentHelper.Configuration.clientId);
                content.Headers.Add("client-secret", EnvironmentHelper.Configuration.clientSecret);
                content.Headers.Add("appId", WSClient.appId);
                content.Headers.Add("clientId", WSClient.clientId);

                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = content;

                // Android sends through WSClient.AndroidClient; every other platform uses the
                // shared client.
                if (Device.RuntimePlatform == Device.Android)
                {
                    apiresponse = await WSClient.AndroidClient.SendAsync(request, HttpCompletionOption.ResponseContentRead);
                }
                else
                {
                    apiresponse = await WSClient.Client.SendAsync(request,HttpCompletionOption.ResponseContentRead);
                }

                if (apiresponse.IsSuccessStatusCode)
                {
                    result = await apiresponse.Content.ReadAsStringAsync();
                    // Only the exact text "{}" maps to null; any other body, including "{ }" with
                    // a space, goes to the deserializer.
                    if (result.Equals("{}"))
                        response = null;
                    else
                        response = JsonConvert.DeserializeObject<MuleSubmitAssessmentRequest>(result);
                }

                content.Dispose();

                // OKCommand may receive null. Unlike the other methods, ErrorCommand here gets a
                // message string rather than this instance.
                if (apiresponse.IsSuccessStatusCode)
                    OKCommand.Execute(response);
                else if (apiresponse.StatusCode == HttpStatusCode.NoContent)
                {
                    response = null;
                    OKCommand.Execute(response);
                }
                else if (apiresponse.StatusCode == HttpStatusCode.InternalServerError)
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                else
                    ConnectionErrorCommand.Execute(apiresponse);
                    
            }
            catch (Exception exc)
            {
                // Any failure, including a throwing handler, yields a null return plus
                // ExceptionCommand with the message.
                response = null;
                ExceptionCommand.Execute(exc.Message);
            }
            // Null, an empty object, or the parsed result, depending on the path taken.
            return response;
        }




        /// <summary>
        /// Mark A Plus Patient Profile As Read....
        /// </summary>
        /// <param name="SessionID"></param>
        /// <param name="SolreVexPatientProfileId"></param>
        public async Task<HttpResponseMessage> MarkPatientProfileAsRead(string SessionID, string SolreVexPatientProfileId)
        {
            // This placeholder is returned when anything throws, because the catch below swallows
            // every exception.
            HttpResponseMessage ionrestResponse = new HttpResponseMessage();
            try
            {
                // The path is a literal joined to the base URL rather than an entry from
                // WSHelperHelper.Verbs.
                var url = WSHelperHelper.GetServiceUrl() + "apluspatients/MarkRead";

                // Sends the session id as "key" and the profile id as "PatientID".
                FormUrlEncodedContent parameters = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("key", SessionID),
                    new KeyValuePair<string, string>("PatientID",SolreVexPatientProfileId)
                    });
                // Sets the Content-Type of the form body explicitly.
                parameters.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/x-www-form-urlencoded");
                var request = new HttpRequestMessage(HttpMethod.Post, new Uri(url));
                // PostAsync sends the form directly to the URL string.
                ionrestResponse = await WSClient.Client.PostAsync(url, parameters);

            }
            catch (Exception)
            {

            }
            // No callback runs, so callers must check the returned status themselves.
            return ionrestResponse;
        }


        /// <summary>
        /// GetPatientProfile by Id...
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="solrevexPatientProfileId"></param>
        public async Task<SolreVexPatient> GetSolreVexPatientProfileByID(string sessionId, string solrevexPatientProfileId, Xamarin.Forms.Command<SolreVexPatient> OKCommand, Xamarin.Forms.Command ErrorCommand, Xamarin.Forms.Command<HttpResponseMessage> ConnectionErrorCommand, Xamarin.Forms.Command<string> ExceptionCommand)
        {
            // Returned as an empty patient whenever the status is not 2xx or an exception occurs.
            SolreVexPatient patient = new SolreVexPatient();
            HttpResponseMessage ionrestResponse = new HttpResponseMessage();
            try
            {
                var parameters = new[]
                {
                    new KeyValuePair<string, string>("key", sessionId),
                    new KeyValuePair<string, string>("PatientID", solrevexPatientProfileId)
                };
                // Sends the session id and profile id as two form fields.
                var content = new FormUrlEncodedContent(parameters);
                var url = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.SOLREVEX_GETPATIENT_BYID);
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = content;

                ionrestResponse = await WSClient.Client.SendAsync(request, HttpCompletionOption.ResponseContentRead);

                if (ionrestResponse.IsSuccessStatusCode)
                {
                    // Blocks on Result until the buffered body string is available.
                    var responsejson = ionrestResponse.Content.ReadAsStringAsync().Result;
                    // The server wraps the patient in a detail response, and only its Patient
                    // property is kept. A top-level "null" body makes this line throw, which the
                    // catch reports through ConnectionErrorCommand.
                    patient = JsonConvert.DeserializeObject<beldeLin.Controls.iOnHealingDataEntities.GetSolreVexPatientDetailResponse>(responsejson).Patient;
                }

                // On 2xx, OKCommand receives the unwrapped patient, which may be null if the
                // wrapper had no Patient.
                if (ionrestResponse.IsSuccessStatusCode)
                    OKCommand.Execute(patient);
                else if (ionrestResponse.StatusCode == HttpStatusCode.InternalServerError)
                    ErrorCommand.Execute(this);
                else
                    ConnectionErrorCommand.Execute(ionrestResponse);

            }
            catch (Exception ionRestException)
            {
                // Same exception routing as the other form-posting methods.
                if (ionrestResponse != null)
                    ConnectionErrorCommand.Execute(ionrestResponse);
                else
                    ExceptionCommand.Execute(ionRestException.Message);
            }
            // The unwrapped patient, or the empty default on failure.
            return patient;
        }



        /// <summary>
        /// Discharge A Plus Patient....
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="signatures"></param>
        public async Task<SolreVexPatient> DischargeSolreVexPatient(Dictionary<string,string> parameters, List<Byte[]> signatures, Xamarin.Forms.Command<SolreVexPatient> OKCommand, Xamarin.Forms.Command ErrorCommand, Xamarin.Forms.Command<HttpResponseMessage> ConnectionErrorCommand, Xamarin.Forms.Command<string> ExceptionCommand)
        {
            // Same multipart flow as CreateSolreVexPatientWound, without photos or a PDF.
            SolreVexPatient patientprofileResponse = new SolreVexPatient();
            HttpResponseMessage ionrestResponse = new HttpResponseMessage();
            string ionrestJson = string.Empty;
            try
            {
                // The boundary comes from the current tick count, and the Content-Type is
                // rewritten without validation, as in the wound upload.
                var boundary = string.Format("----------{0}", DateTime.Now.Ticks.ToString());
                var content = new MultipartFormDataContent(boundary);

                var boundaryValue = "multipart/form-data; boundary=" + boundary;
                content.Headers.Remove("Content-Type");
                content.Headers.TryAddWithoutValidation("Content-Type", boundaryValue);
                StringContent stringContent = null;

                // Each parameter becomes a form-data part named by its key, with its own
                // Content-Type removed.
                foreach (var postParameter in parameters)
                {
                    stringContent = new StringContent(postParameter.Value, Encoding.UTF8);
                    stringContent.Headers.Remove("Content-Type");
                    content.Add(stringContent, postParameter.Key);
                    content.Headers.Remove("boundary");
                }


                // One SignatureDocumentID text part is added per signature, before any file part;
                // a null list throws here and is caught below.
                foreach (var s in signatures)
                {
                    var pair = new KeyValuePair<string, string>("SignatureDocumentID", "SignatureDocumentID.jpg");
                    stringContent = new StringContent(pair.Value, Encoding.UTF8);
                    stringContent.Headers.Remove("Content-Type");
                    content.Add(stringContent, pair.Key);
                    content.Headers.Remove("boundary");
                }


                ByteArrayContent fileContent = null;
                // Each signature file shares the same part name and file name, in list order.
                foreach (var s in signatures)
                {
                    fileContent = new ByteArrayContent(s);
                    fileContent.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data")
                    {
                        FileName = string.Format("SignatureDocumentID.jpg"),
                        Name = string.Format("SignatureDocumentID")
                    };
                    fileContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
                    content.Add(fileContent);
                }


                // Posts to the discharge verb once the body is fully built.
                var url = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.SOLREVEX_PATIENT_DISCHARGE);
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = content;
                ionrestResponse = await WSClient.Client.SendAsync(request, HttpCompletionOption.ResponseContentRead);

                // The updated patient is deserialized only on success. Otherwise the default empty
                // SolreVexPatient is returned.
                if (ionrestResponse.IsSuccessStatusCode)
                {
                    ionrestJson = await ionrestResponse.Content.ReadAsStringAsync();
                    patientprofileResponse = JsonConvert.DeserializeObject<SolreVexPatient>(ionrestJson);
                }

                // Disposes the multipart content and its parts before the callbacks run.
                content.Dispose();

                // On 2xx, OKCommand receives the parsed patient that is also returned.
                if (ionrestResponse.IsSuccessStatusCode)
                    OKCommand.Execute(patientprofileResponse);
                else if (ionrestResponse.StatusCode == HttpStatusCode.InternalServerError)
                    ErrorCommand.Execute(this);
                else
                    ConnectionErrorCommand.Execute(ionrestResponse);

            }
            catch (Exception ionRestException)
            {
                // Parse errors and exceptions from callbacks both end up at ConnectionErrorCommand
                // while the response is non-null.
                if (ionrestResponse != null)
                    ConnectionErrorCommand.Execute(ionrestResponse);
                else
                    ExceptionCommand.Execute(ionRestException.Message);
            }

            // The discharged patient on success, otherwise the empty default.
            return patientprofileResponse;
        }
        #endregion
      }
}
