/*
 * Sends provider requests to a web service: consultation photos, read marks, information requests,
 * assessments with signatures, photos and a PDF, profile updates, email verification codes and
 * verification option lookups. Each method builds a form-urlencoded, multipart or JSON body and
 * posts it through the shared WSClient.Client to a URL made from WSHelperHelper. Most methods
 * route the outcome to caller-supplied commands: a success command with the deserialized result,
 * an error command for InternalServerError, a connection-error command carrying the response for
 * other statuses, and an exception command or the connection-error command when something throws.
 * The multipart methods share one pattern: a timestamp boundary, a Content-Type header rewritten
 * to name it, text fields as parts with their own Content-Type removed, then file parts typed
 * application/octet-stream. When a call fails, each method returns the default object it created
 * at the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using beldeLin.Controls.lanlaLioDataEntities;
using beldeLin.Controls.iOnHealingDataEntities;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace belroRel.WebServices
{
    public partial class ProviderServices
    {
        /// <summary>
        /// Posts session key, position, consultation ID and photo source as text parts, then the
        /// images, and returns the deserialized ConsultationPhoto, or the empty one made first when
        /// the status is not a success or anything throws. For each image a text part named
        /// "Photo.jpeg" with the value "Photo" is added, and all of those come before any image
        /// bytes because two separate loops build them. Every image part has the same name, Photo,
        /// and file name Photo.jpg, so the server receives them in list order under one field name.
        /// The post uses ConfigureAwait(false), so the commands may run off the calling thread.
        /// </summary>
        public async Task<ConsultationPhoto> SubmitConsultPhoto(string sessionId, int consultationID, double latitude, double longitude, List<byte[]> images, int photoSource, Command<ConsultationPhoto> successCommand, Command<bool> failureCommand, Command<HttpResponseMessage> httpResponseCommand, Command<string> exceptionCommand)
        {
            ConsultationPhoto result = new ConsultationPhoto();

            try
            {
                // The boundary is ten dashes plus the current tick count, for example ticks 12345
                // give "----------12345"; the same string goes into the header below so body and
                // header agree.
                var boundary = string.Format("----------{0}", DateTime.Now.Ticks.ToString());
                var content = new MultipartFormDataContent(boundary);
                var contentType = "multipart/form-data; boundary=" + boundary;

                //remove default header as it doesn't specify the boundary
                //which is specified in contentType
                content.Headers.Remove("Content-Type");

                // TryAddWithoutValidation stores the header string as written, including its
                // boundary parameter, without the parser checking it.
                content.Headers.TryAddWithoutValidation("Content-Type", contentType);

                var parameters = new[]
                {

                    new KeyValuePair<string, string>("key", sessionId),
                    new KeyValuePair<string, string>("Latitude", latitude.ToString(System.Globalization.CultureInfo.InvariantCulture)),
                    new KeyValuePair<string, string>("Longitude", longitude.ToString(System.Globalization.CultureInfo.InvariantCulture)),
                    new KeyValuePair<string, string>("ConsultationID", consultationID.ToString()),
                    new KeyValuePair<string, string>("PhotoSource", photoSource.ToString())
                };

                StringContent stringContent = null;
                // Each field becomes a text part that carries only a Content-Disposition name. The
                // Content-Type of each part is removed so the server reads it as a plain form
                // value. Latitude and longitude are formatted with the invariant culture, so the
                // decimal separator does not follow the device locale.
                foreach (var param in parameters)
                {

                    stringContent = new StringContent(param.Value, Encoding.UTF8);
                    stringContent.Headers.Remove("Content-Type");

                    //Add content 
                    content.Add(stringContent, param.Key);
                    content.Headers.Remove("boundary");
                }

                string imageName = "Photo";
                KeyValuePair<string, string> parameter = new KeyValuePair<string, string>();

                // With two images this adds two identical "Photo.jpeg" = "Photo" text parts; an
                // empty list adds none and the request carries only the five fields.
                foreach (var image in images)
                {
                    parameter = new KeyValuePair<string, string>(imageName + ".jpeg", imageName);
                    stringContent = new StringContent(parameter.Value, Encoding.UTF8);
                    stringContent.Headers.Remove("Content-Type");
                    content.Add(stringContent, parameter.Key);
                    content.Headers.Remove("boundary");
                }

                HttpContent httpContent = null;
                // Each byte array becomes one file part; the arrays are wrapped as given and are
                // not compressed or re-encoded here.
                foreach (var image in images)
                {
                    httpContent = new ByteArrayContent(image);
                    httpContent.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data")
                    {
                        FileName = string.Format("{0}.jpg", imageName),
                        Name = string.Format("{0}", imageName)
                    };

                    httpContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");

                    content.Add(httpContent);
                }

                // The URL is the service base from GetServiceUrl with the photo verb appended
                // directly, so the base must end where the verb can follow it.
                var uri = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.SUBMIT_CONSULT_PHOTOS);
                var response = await WSClient.Client.PostAsync(uri, content).ConfigureAwait(false);

                // Only a 2xx status leads to deserialization; InternalServerError goes to
                // failureCommand with false, and any other status hands the raw response to
                // httpResponseCommand.
                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<ConsultationPhoto>(await response.Content.ReadAsStringAsync());
                    successCommand.Execute(result);
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    //there's a problem on the application server side
                    failureCommand.Execute(false);

                }
                else
                {
                    //there's a problem on our side
                    httpResponseCommand.Execute(response);

                }
            }
            catch (Exception e)
            {
                // Only the message text reaches the caller. An exception thrown inside
                // successCommand also lands here, so both the success and the exception command
                // can fire, and the method then returns the deserialized result.
                exceptionCommand.Execute(e.Message);
            }
            return result;
        }

        /// <summary>
        /// Posts the session key and consultation ID as a form to the "consultations/MarkRead" path
        /// and returns the response as received. No commands are used: on any exception the blank
        /// HttpResponseMessage created first is returned, and its StatusCode defaults to OK, so the
        /// returned status alone does not show whether the send happened.
        /// </summary>
        public async Task<HttpResponseMessage> MarkConsultationAsRead(string SessionID, string ConsultationID)
        {
            var ionrestResponse = new HttpResponseMessage();

            try
            {
                var uri = WSHelperHelper.GetServiceUrl() + "consultations/MarkRead";

                var content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("key", SessionID),
                    new KeyValuePair<string, string>("ConsultationID", ConsultationID.ToString()),
                });

                content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/x-www-form-urlencoded");

                var request = new HttpRequestMessage(HttpMethod.Post, new Uri(uri));

                ionrestResponse = await WSClient.Client.PostAsync(uri, content);
            }
            catch (Exception e)
            {

            }

            return ionrestResponse;
        }

        /// <summary>
        /// Posts the dictionary as a form to the information-request verb and returns the
        /// deserialized InformationRequestResponse, or the empty one created first on any
        /// non-success or exception. ResponseContentRead makes SendAsync finish only after the
        /// whole body is buffered, and the body is read and deserialized before the request content
        /// is disposed and before any command runs.
        /// </summary>
        public async Task<InformationRequestResponse> SubmitConnect(Dictionary<string, string> parameters, Command<InformationRequestResponse> OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {

            var informationRequestResponse = new InformationRequestResponse();
            HttpResponseMessage response = null;

            var retVal = string.Empty;

            try
            {
                // Keys and values are sent in the dictionary's enumeration order.
                var content = new FormUrlEncodedContent(parameters);

                var uri = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.POST_INFORMATIONREQUEST);

                var request = new HttpRequestMessage(HttpMethod.Post, uri);

                request.Content = content;

                response = await WSClient.Client.SendAsync(request, HttpCompletionOption.ResponseContentRead);

                if (response.IsSuccessStatusCode)
                {
                    retVal = await response.Content.ReadAsStringAsync();

                    informationRequestResponse = JsonConvert.DeserializeObject<InformationRequestResponse>(retVal);
                }

                // Disposal happens here only on the normal path; the commands below run after it,
                // so they never see the request body.
                content.Dispose();

                if (response.IsSuccessStatusCode)
                {
                    OKCommand.Execute(informationRequestResponse);
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    //there's a problem on the application server side
                    ErrorCommand.Execute(this);
                }
                else
                {
                    ConnectionErrorCommand.Execute(response);
                }

            }
            catch (Exception e)
            {
                // The response variable starts as null and is only set by a completed send. An
                // exception before that reaches ExceptionCommand; one after it reaches
                // ConnectionErrorCommand with the response received.
                if (response != null)
                {
                    ConnectionErrorCommand.Execute(response);
                }
                else
                {
                    ExceptionCommand.Execute(e.Message);
                }
            }

            return informationRequestResponse;

        }

        /// <summary>
        /// Posts the dictionary fields, then the signature images, as multipart to the assessments
        /// verb and returns the deserialized AssessmentResponse, or the empty one on failure. A
        /// null value in the dictionary makes StringContent throw ArgumentNullException before the
        /// send, which reaches ExceptionCommand because no response exists yet.
        /// </summary>
        public async Task<AssessmentResponse> SubmitAssessment(Dictionary<string, string> parameters, List<byte[]> signature, Command<AssessmentResponse> OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            var assessmentResponse = new AssessmentResponse();
            HttpResponseMessage httpResponse = null;

            try
            {

                var boundary = string.Format("----------{0}", DateTime.Now.Ticks.ToString());
                var content = new MultipartFormDataContent(boundary);
                var contentType = "multipart/form-data; boundary=" + boundary;

                //remove default header as it doesn't specify the boundary
                //which is specified in contentType
                content.Headers.Remove("Content-Type");

                content.Headers.TryAddWithoutValidation("Content-Type", contentType);

                StringContent stringContent = null;

                foreach (var param in parameters)
                {

                    stringContent = new StringContent(param.Value, Encoding.UTF8);
                    stringContent.Headers.Remove("Content-Type");

                    //Add content 
                    content.Add(stringContent, param.Key);
                    content.Headers.Remove("boundary");
                }

                KeyValuePair<string, string> parameter = new KeyValuePair<string, string>();

                // For each signature a text part SignatureDocumentID = "SignatureDocumentID.jpg"
                // is added first, then a second loop adds the signature bytes under the same name,
                // so with two signatures the body holds two text parts followed by two file parts.
                foreach (var item in signature)
                {
                    parameter = new KeyValuePair<string, string>("SignatureDocumentID", "SignatureDocumentID.jpg");
                    stringContent = new StringContent(parameter.Value, Encoding.UTF8);
                    stringContent.Headers.Remove("Content-Type");
                    content.Add(stringContent, parameter.Key);
                    content.Headers.Remove("boundary");
                }

                HttpContent httpContent = null;

                foreach (var item in signature)
                {
                    httpContent = new ByteArrayContent(item);
                    httpContent.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data")
                    {
                        FileName = "SignatureDocumentID.jpg",
                        Name = "SignatureDocumentID"
                    };

                    httpContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");


                    //Add content 
                    content.Add(httpContent);
                }

                var uri = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.POST_ASSESSMENTS);


                // Without ConfigureAwait(false) the continuation returns to the captured context,
                // so the commands run on the calling thread, unlike SubmitConsultPhoto.
                httpResponse = await WSClient.Client.PostAsync(uri, content);

                if (httpResponse.IsSuccessStatusCode)
                {
                    var assessmentResponseJSON = await httpResponse.Content.ReadAsStringAsync();

                    assessmentResponse = JsonConvert.DeserializeObject<AssessmentResponse>(assessmentResponseJSON);
                }

                content.Dispose();

                if (httpResponse.IsSuccessStatusCode)
                {
                    OKCommand.Execute(assessmentResponse);
                }
                else if (httpResponse.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    //there's a problem on the application server side
                    ErrorCommand.Execute(this);
                }
                else
                {
                    ConnectionErrorCommand.Execute(httpResponse);
                }
            }
            catch (Exception e)
            {
                // A non-null response means the post finished and the failure came later, while
                // reading or deserializing the body or inside a command; that response is passed
                // on instead of the message.
                if (httpResponse != null)
                {
                    ConnectionErrorCommand.Execute(httpResponse);
                }
                else
                {
                    ExceptionCommand.Execute(e.Message);
                }
            }

            return assessmentResponse;
        }

        /// <summary>
        /// Builds one multipart assessment holding the dictionary fields, generated photo fields,
        /// numbered photos, signatures and an optional PDF, and posts it to the same assessments
        /// verb as SubmitAssessment. The caller's dictionary is changed in place, so calling again
        /// with the same dictionary and any media makes Add throw ArgumentException on the repeated
        /// PhotoSource1 key, and that reaches ExceptionCommand before any send.
        /// </summary>
        public async Task<AssessmentResponse> SubmitAssessmentWithPhotos(Dictionary<string, string> parameters, List<byte[]> signatures, List<byte[]> media, byte[] pdffile, Command<AssessmentResponse> OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            var assessmentResponse = new AssessmentResponse();
            HttpResponseMessage httpResponse = null;

            try
            {

                var boundary = string.Format("----------{0}", DateTime.Now.Ticks.ToString());
                var content = new MultipartFormDataContent(boundary);
                var contentType = "multipart/form-data; boundary=" + boundary;

                //remove default header as it doesn't specify the boundary
                //which is specified in contentType
                content.Headers.Remove("Content-Type");

                content.Headers.TryAddWithoutValidation("Content-Type", contentType);

                String count = "";
                // Numbering starts at 1; with two media items this adds PhotoSource1 = "1",
                // PhotoDate1, PhotoSource2 = "1" and PhotoDate2. The dates use today's date
                // formatted with the current culture, so the text, including its midnight time
                // part, follows the device locale.
                for (int i = 1; i <= media.Count(); i++)
                {
                    count = i.ToString();
                    parameters.Add("PhotoSource" + count, "1");
                    parameters.Add("PhotoDate" + count, DateTime.Today.ToString());
                }

                StringContent stringContent = null;

                // The generated photo fields are added before this loop, so they are sent together
                // with the caller's fields as text parts.
                foreach (var param in parameters)
                {

                    stringContent = new StringContent(param.Value, Encoding.UTF8);
                    stringContent.Headers.Remove("Content-Type");

                    //Add content 
                    content.Add(stringContent, param.Key);
                    content.Headers.Remove("boundary");
                }

                // i2 counts from 1 in step with the loop above, so the first media item becomes
                // part Photo1 with file Photo1.jpg and matches PhotoSource1 and PhotoDate1.
                int i2 = 1;
                HttpContent httpContent = null;
                //Add media
                foreach (var item in media)
                {
                    httpContent = new ByteArrayContent(item);
                    httpContent.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data")
                    {
                        FileName = string.Format("Photo{0}.jpg", i2),
                        Name = string.Format("Photo{0}", i2)
                    };

                    httpContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");

                    content.Add(httpContent);
                    i2 += 1;
                }

                // Signatures follow the photos and use the same two-loop layout as
                // SubmitAssessment: one SignatureDocumentID text part per signature, then the
                // signature bytes, all under one name.
                foreach (var item in signatures)
                {

                    var parameter = new KeyValuePair<string, string>("SignatureDocumentID", "SignatureDocumentID.jpg");

                    stringContent = new StringContent(parameter.Value, Encoding.UTF8);
                    stringContent.Headers.Remove("Content-Type");
                    content.Add(stringContent, parameter.Key);
                    content.Headers.Remove("boundary");
                }

                httpContent = null;

                foreach (var item in signatures)
                {
                    httpContent = new ByteArrayContent(item);
                    httpContent.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data")
                    {
                        FileName = "SignatureDocumentID.jpg",
                        Name = "SignatureDocumentID"
                    };

                    httpContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");

                    //Add content 
                    content.Add(httpContent);
                }

                // With a null pdffile both the PDFDocumentID text part and the file part are left
                // out; otherwise the text part comes directly before the file bytes.
                if (pdffile != null)
                {
                    var parameter = new KeyValuePair<string, string>("PDFDocumentID", "PDFDocumentID.pdf");
                    stringContent = new StringContent(parameter.Value, Encoding.UTF8);
                    stringContent.Headers.Remove("Content-Type");
                    content.Add(stringContent, parameter.Key);
                    content.Headers.Remove("boundary");

                    httpContent = new ByteArrayContent(pdffile);
                    httpContent.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data")
                    {
                        FileName = "PDFDocumentID.pdf",
                        Name = "PDFDocumentID"
                    };

                    httpContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");

                    content.Add(httpContent);
                }

                var uri = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.POST_ASSESSMENTS);

                httpResponse = await WSClient.Client.PostAsync(uri, content);

                if (httpResponse.IsSuccessStatusCode)
                {
                    var assessmentResponseJSON = await httpResponse.Content.ReadAsStringAsync();

                    assessmentResponse = JsonConvert.DeserializeObject<AssessmentResponse>(assessmentResponseJSON);
                }

                content.Dispose();

                if (httpResponse.IsSuccessStatusCode)
                {
                    OKCommand.Execute(assessmentResponse);
                }
                else if (httpResponse.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    //there's a problem on the application server side
                    ErrorCommand.Execute(this);
                }
                else
                {
                    ConnectionErrorCommand.Execute(httpResponse);
                }
            }
            catch (Exception e)
            {
                // As in SubmitAssessment, a completed post routes the failure to
                // ConnectionErrorCommand; only a failure before the response arrives reaches
                // ExceptionCommand.
                if (httpResponse != null)
                {
                    ConnectionErrorCommand.Execute(httpResponse);
                }
                else
                {
                    ExceptionCommand.Execute(e.Message);
                }
            }

            return assessmentResponse;
        }

        /// <summary>
        /// Posts the session key, profile fields, current and new password and facility values as a
        /// form to the manage-profile verb. On success the deserialized Profile goes to OKCommand
        /// and the method then returns null, so the profile reaches the caller only through the
        /// command. On any other outcome it returns the ProfileResponse created first.
        /// </summary>
        public async Task<ProfileResponse> ManageProfile(Session session, Profile profile, string currentPassword, string newPassword, string facilityName, string facilityZip, string facilityType, Command<Profile> OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            var retVal = new ProfileResponse();

            var response = new HttpResponseMessage();

            try
            {
                var content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("key", session.SessionID),
                    new KeyValuePair<string, string>("FirstName", profile.FirstName),
                    new KeyValuePair<string, string>("LastName", profile.LastName),
                    new KeyValuePair<string, string>("EmailAddress", profile.EmailAddress),
                    new KeyValuePair<string, string>("CurrentPassword", currentPassword),
                    new KeyValuePair<string, string>("Password", newPassword),
                    new KeyValuePair<string, string>("PhoneNo", profile.PhoneNo),
                    new KeyValuePair<string, string>("LicenseType", profile.LicenseType.ToString()),
                    new KeyValuePair<string, string>("AdditionalLicenseTypeOrJobRole", profile.AdditionalLicenseTypeOrJobRole),
                    new KeyValuePair<string, string>("FacilityName", facilityName),
                    new KeyValuePair<string, string>("FacilityZip", facilityZip),
                    new KeyValuePair<string, string>("FacilityType", facilityType),
                    new KeyValuePair<string, string>("ProviderNPI", profile.ProviderNPI),
                    new KeyValuePair<string, string>("CompanyAddressLine1", profile.CompanyAddressLine1),
                    new KeyValuePair<string, string>("CompanyAddressLine2", profile.CompanyAddressLine2),
                    new KeyValuePair<string, string>("CompanyCity", profile.CompanyCity),
                    new KeyValuePair<string, string>("CompanyStateCode", profile.CompanyStateCode),
                    new KeyValuePair<string, string>("CompanyZIP ", profile.CompanyZIP),
                });

                var uri = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.MANAGE_PROFILE);

                // The using block disposes the request at its end; the response stays usable
                // afterwards, so the status checks below still work.
                using (var request = new HttpRequestMessage(HttpMethod.Post, uri))
                {
                    request.Content = content;

                    response = await WSClient.Client.SendAsync(request, HttpCompletionOption.ResponseContentRead);

                    if (response.IsSuccessStatusCode)
                    {
                        var json = response.Content.ReadAsStringAsync().Result;

                        // The profile is stored on retVal.Response so it can be passed to
                        // OKCommand after the request is disposed.
                        retVal.Response.Profile = JsonConvert.DeserializeObject<Profile>(json);
                    }

                    content.Dispose();
                }

                // The branch on status runs outside the using block, after the request content is
                // already disposed.
                if (response.IsSuccessStatusCode)
                {
                    OKCommand.Execute(retVal.Response.Profile);
                    // Clearing both references makes the success return value null, which callers
                    // must handle instead of expecting a populated response.
                    retVal.Response = null;
                    retVal = null;
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    //there's a problem on the application server side
                    ErrorCommand.Execute(this);
                }
                else
                {
                    //there's a problem on our side
                    ConnectionErrorCommand.Execute(response);
                }
            }

            catch (Exception e)
            {
                // Response starts as a blank message, not null, so this check holds for every
                // exception. All failures here reach ConnectionErrorCommand, with the blank
                // message (status OK by default) when the send itself threw.
                if (response != null)
                {
                    ConnectionErrorCommand.Execute(response);
                }
                else
                {
                    ExceptionCommand.Execute(e.Message);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Sends the provider ID, verification code and the session's delivery method as multipart
        /// text parts to the email-verification verb and returns the deserialized list, or an empty
        /// list on failure. Unlike the assessment methods, OKCommand runs inside the success branch
        /// right after deserialization, and no content is disposed.
        /// </summary>
        public async Task<List<ValidateEmailResponse>> EmailVerification(string providerId, string verificationCode, Command<List<ValidateEmailResponse>> OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            var response = new HttpResponseMessage();

            var retVal = new List<ValidateEmailResponse>();

            try
            {
                var boundary = string.Format("----------{0}", DateTime.Now.Ticks.ToString());
                var content = new MultipartFormDataContent(boundary);
                var contentType = "multipart/form-data; boundary=" + boundary;

                //remove default header as it doesn't specify the boundary
                //which is specified in contentType
                content.Headers.Remove("Content-Type");

                content.Headers.TryAddWithoutValidation("Content-Type", contentType);

                List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();

                parameters.Add(new KeyValuePair<string, string>("ProviderID", providerId));
                parameters.Add(new KeyValuePair<string, string>("VerificationCode", verificationCode));
                // The delivery method comes from the app-wide App.SessionState, so it must be set
                // before this call.
                parameters.Add(new KeyValuePair<string, string>("DeliveryMethod", App.SessionState.VerificationCodeDeliveryTpe));

                StringContent stringContent = null;
                foreach (var param in parameters)
                {
                    // A null value is replaced by an empty string because StringContent throws on
                    // null; the part is still sent, with no text.
                    stringContent = new StringContent(param.Value == null ? "" : param.Value, Encoding.UTF8);
                    stringContent.Headers.Remove("Content-Type");

                    //Add content 
                    content.Add(stringContent, param.Key);
                    content.Headers.Remove("boundary");
                }

                var uri = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.EMAIL_VERIFICATION);

                var request = new HttpRequestMessage(HttpMethod.Post, uri);

                request.Content = content;

                response = await WSClient.Client.SendAsync(request, HttpCompletionOption.ResponseContentRead);

                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();

                    retVal = JsonConvert.DeserializeObject<List<ValidateEmailResponse>>(json);

                    OKCommand.Execute(retVal);
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    //there's a problem on the application server side
                    ErrorCommand.Execute(this);
                }
                else
                {
                    ConnectionErrorCommand.Execute(response);
                }

            }
            catch (Exception e)
            {
                // Response is created as a blank message at the start and is never null here, so
                // exceptions go to ConnectionErrorCommand with either the blank message or the one
                // received.
                if (response != null)
                {
                    ConnectionErrorCommand.Execute(response);
                }
                else
                {
                    ExceptionCommand.Execute(e.Message);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Sends the caller's JSON string unchanged as an application/json body to the
        /// verification-options verb, which uses the API provider base URL rather than the service
        /// URL used elsewhere. It returns the deserialized VerificationOptionResponse, or the empty
        /// one created first when the status is not a success or something throws.
        /// </summary>
        public async Task<VerificationOptionResponse> GetVerificationOptions(string verificationOptionsRequest, Command OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            var retVal = new VerificationOptionResponse();

            var httpResponse = new HttpResponseMessage();

            try
            {
                // The string is not checked or serialized here; the caller must supply complete
                // JSON text.
                var content = new StringContent(verificationOptionsRequest, Encoding.UTF8, "application/json");

                var uri = string.Format("{0}{1}", WSHelperHelper.GetAPIProviderServiceBaseUrl(), WSHelperHelper.Verbs.REQUEST_VERIFICATION_OPTIONS);

                var request = new HttpRequestMessage(HttpMethod.Post, uri);

                request.Content = content;

                httpResponse = await WSClient.Client.SendAsync(request, HttpCompletionOption.ResponseContentRead);

                if (httpResponse.IsSuccessStatusCode)
                {
                    // The body is already buffered because SendAsync was called with
                    // ResponseContentRead.
                    var json = httpResponse.Content.ReadAsStringAsync().Result;

                    retVal = JsonConvert.DeserializeObject<VerificationOptionResponse>(json);
                }

                content.Dispose();

                if (httpResponse.IsSuccessStatusCode)
                {
                    // OKCommand is a plain Command, so the result is passed as its untyped
                    // parameter and the handler must cast it.
                    OKCommand.Execute(retVal);
                }
                else if (httpResponse.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    //there's a problem on the application server side
                    ErrorCommand.Execute(this);
                }
                else
                {
                    ConnectionErrorCommand.Execute(httpResponse);
                }
            }

            catch (Exception e)
            {
                // HttpResponse starts as a blank message and is never null, so every exception is
                // sent to ConnectionErrorCommand, with the blank message when the send threw.
                if (httpResponse != null)
                {
                    ConnectionErrorCommand.Execute(httpResponse);
                }
                else
                {
                    ExceptionCommand.Execute(e.Message);
                }
            }

            return retVal;
        }
    }

}
