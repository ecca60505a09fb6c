/*
 * Sends wound consultations and consultation messages to a web service, and reads consultations,
 * their messages and their photos back. Every request goes through the shared WSClient.Client, to
 * a URL built from WSHelperHelper.GetServiceUrl() plus a route, and carries the session ID in the
 * form field "key". The three consultation submit methods build a multipart form with a tick-based
 * boundary, add one text part per consultation field, optionally add numbered photo parts, post
 * the form and report the outcome through caller-supplied commands. GetConsultByID and the first
 * SubmitConsultMessage overload also use commands. The other readers, and the second message
 * overload, give no command callbacks; on failure they return an empty list, a null list or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using beldeLin.Controls.iOnHealingDataEntities;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace belroRel.WebServices
{
    public partial class ProviderServices
    {
        /// <summary>
        /// Posts a consultation and its photos to the CONSULT_WITH_PHOTOS route and returns the
        /// parsed server reply. If the call does not succeed, it returns the fresh
        /// ConsultationResponse created below. Compared with SubmitConsultationWithPhotos, it also
        /// sends consult.Notes as MessageBody and sends consult.EntityGUID, and it takes image
        /// bytes from each BasePhoto.ByteArray. The outcome is routed to OKCommand, ErrorCommand,
        /// ConnectionErrorCommand or ExceptionCommand.
        /// </summary>
        public async Task<ConsultationResponse> SubmitConsultation(Session session, Consultation consult, List<BasePhoto> photos, List<ConsultationMessage> messages, Command<ConsultationResponse> OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            ConsultationResponse consultationResponse = new ConsultationResponse();
            // The response starts as null. So in the catch block an exception thrown before a
            // response arrives reaches ExceptionCommand instead of ConnectionErrorCommand.
            HttpResponseMessage response = null;
            try
            {
                // The boundary is ten dashes followed by the current tick count, so it changes
                // between calls. For example, a tick count of 12345 gives "----------12345".
                string boundary = string.Format("----------{0}", DateTime.Now.Ticks.ToString());
                MultipartFormDataContent form = new MultipartFormDataContent(boundary);
                string contentType = "multipart/form-data; boundary=" + boundary;
                // This drops the Content-Type header the library built and writes one verbatim, so
                // the header's boundary is exactly the string used to construct the form.
                form.Headers.Remove("Content-Type");
                form.Headers.TryAddWithoutValidation("Content-Type", contentType);

                // The keys are the field names the server receives, so they must not be renamed on
                // this side alone. A null value, for example an unset consult.WoundAge, makes the
                // StringContent constructor below throw. Because no response exists yet at that
                // point, the failure reaches ExceptionCommand.
                List<KeyValuePair<string, string>> data = new List<KeyValuePair<string, string>>() {
                        new KeyValuePair<string, string>("key", session.SessionID),
                        new KeyValuePair<string, string>("PatientLastName", consult.PatientLastName),
                        new KeyValuePair<string, string>("PatientFirstName", consult.PatientFirstName),
                        new KeyValuePair<string, string>("WoundAge", consult.WoundAge),
                        new KeyValuePair<string, string>("WoundType", consult.WoundType),
                        new KeyValuePair<string, string>("WoundLocation", consult.WoundLocation),
                        new KeyValuePair<string, string>("WoundLength", consult.WoundLength),
                        new KeyValuePair<string, string>("WoundWidth", consult.WoundWidth),
                        new KeyValuePair<string, string>("WoundDepth", consult.WoundDepth),
                        new KeyValuePair<string, string>("WoundTissueDamage", consult.WoundTissueDamage),
                        new KeyValuePair<string, string>("WoundExposedStructures", consult.WoundExposedStructures),
                        new KeyValuePair<string, string>("WoundTunneling", consult.WoundTunneling),
                        new KeyValuePair<string, string>("WoundUndermining", consult.WoundUndermining),
                        new KeyValuePair<string, string>("WoundEschar", consult.WoundEschar),
                        new KeyValuePair<string, string>("WoundNecroticTissue", consult.WoundNecroticTissue),
                        new KeyValuePair<string, string>("WoundInfection", consult.WoundInfection),
                        new KeyValuePair<string, string>("WoundExudateAmount", consult.WoundExudateAmount),
                        new KeyValuePair<string, string>("WoundExudateAppearance", consult.WoundExudateAppearance),
                        new KeyValuePair<string, string>("WoundBedAppearance", consult.WoundBedAppearance),
                        new KeyValuePair<string, string>("ContactPreference", consult.ContactPreference),
                        new KeyValuePair<string, string>("MessageBody", consult.Notes),
                        new KeyValuePair<string, string>("EntityGUID", consult.EntityGUID)
                    };
                string photonumber = "";
                // Adds a PhotoSource and PhotoDate pair for each photo, numbered from 1 so the
                // numbers line up with the Photo1, Photo2 part names added further down. With two
                // photos this appends PhotoSource1, PhotoDate1, PhotoSource2 and PhotoDate2. With
                // an empty list it adds nothing.
                for (int counter = 1; counter <= photos.Count(); counter++)
                {
                    photonumber = counter.ToString();
                    data.Add(new KeyValuePair<string, string>($"PhotoSource{photonumber}", "1"));
                    // The date is today's date with no time-of-day part, formatted by the device's
                    // current culture. The same value is used for every photo.
                    data.Add(new KeyValuePair<string, string>($"PhotoDate{photonumber}", DateTime.Today.ToString()));
                }
                StringContent content = null;
                foreach (var keyValue in data)
                {
                    // Each field becomes its own form-data part named by its key. Removing the
                    // part's Content-Type leaves only the Content-Disposition header on each text
                    // part.
                    content = new StringContent(keyValue.Value, Encoding.UTF8);
                    content.Headers.Remove("Content-Type");
                    form.Add(content, keyValue.Key);
                    form.Headers.Remove("boundary");
                }
                int fileCounter = 1;
                HttpContent photocontent = null;
                // Each photo becomes a binary part whose Content-Disposition is set by hand,
                // because form.Add is called without a name. The first photo is sent as name
                // Photo1 with file name Photo1.jpg, the second as Photo2 with Photo2.jpg, and so
                // on, all typed application/octet-stream.
                foreach (BasePhoto photo in photos)
                {
                    photocontent = new ByteArrayContent(photo.ByteArray);
                    photocontent.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data")
                    {
                        FileName = string.Format("Photo{0}.jpg", fileCounter),
                        Name = string.Format("Photo{0}", fileCounter)
                    };
                    photocontent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
                    form.Add(photocontent);
                    fileCounter++;
                }
                string verboRoute = $@"{WSHelperHelper.GetServiceUrl()}{WSHelperHelper.Verbs.CONSULT_WITH_PHOTOS}";
                // The response is assigned only once the post completes. From this point on, a
                // failure in the catch block is reported through ConnectionErrorCommand.
                response = await WSClient.Client.PostAsync(verboRoute, form);
                // The body is read and parsed only on a success status. On any other status, the
                // returned object stays the empty instance created at the start.
                if (response.IsSuccessStatusCode)
                {
                    string result = await response.Content.ReadAsStringAsync();
                    consultationResponse = JsonConvert.DeserializeObject<ConsultationResponse>(result);
                }
                form.Dispose();
                // A 500 status calls ErrorCommand with this service instance as the parameter. Any
                // other non-success status, such as 401 or 404, passes the whole response to
                // ConnectionErrorCommand so the caller can inspect it.
                if (response.IsSuccessStatusCode)
                {
                    OKCommand.Execute(consultationResponse);
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute(this);
                }
                else
                {
                    ConnectionErrorCommand.Execute(response);
                }
            }
            catch (Exception ex)
            {
                // If the failure happened after the response arrived, ConnectionErrorCommand
                // receives that response even when its status was a success. For example, a 200
                // reply whose body is not valid JSON throws in DeserializeObject and lands here
                // with a 200 response.
                if (response != null)
                {
                    ConnectionErrorCommand.Execute(response);
                }
                else
                {
                    ExceptionCommand.Execute(ex.Message);
                }
            }
            // The caller gets the same object that OKCommand received when the call succeeded, or
            // the empty default otherwise.
            return consultationResponse;
        }

        /// <summary>
        /// Does the same work as SubmitConsultation for photos already held as raw byte arrays,
        /// posting to the same CONSULT_WITH_PHOTOS route. It sends no MessageBody or EntityGUID
        /// field. The order of the byte arrays decides the numbering: element 0 becomes Photo1.
        /// </summary>
        public async Task<ConsultationResponse> SubmitConsultationWithPhotos(Session session, Consultation consult, List<byte[]> photos, Command<ConsultationResponse> OKCommand, Command ErrorCommand,Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            ConsultationResponse consultationResponse = new ConsultationResponse();
            // The response stays null until the post returns, so failures before that reach
            // ExceptionCommand.
            HttpResponseMessage response = null;
            try
            {
                string boundary = string.Format("----------{0}", DateTime.Now.Ticks.ToString());
                MultipartFormDataContent form = new MultipartFormDataContent(boundary);
                string contentType = "multipart/form-data; boundary=" + boundary;
                form.Headers.Remove("Content-Type");
                form.Headers.TryAddWithoutValidation("Content-Type", contentType);

                // Same field names as SubmitConsultation up to ContactPreference. This form
                // carries no MessageBody or EntityGUID part.
                List<KeyValuePair<string, string>> data = new List<KeyValuePair<string, string>>() {
                        new KeyValuePair<string, string>("key", session.SessionID),
                        new KeyValuePair<string, string>("PatientLastName", consult.PatientLastName),
                        new KeyValuePair<string, string>("PatientFirstName", consult.PatientFirstName),
                        new KeyValuePair<string, string>("WoundAge", consult.WoundAge),
                        new KeyValuePair<string, string>("WoundType", consult.WoundType),
                        new KeyValuePair<string, string>("WoundLocation", consult.WoundLocation),
                        new KeyValuePair<string, string>("WoundLength", consult.WoundLength),
                        new KeyValuePair<string, string>("WoundWidth", consult.WoundWidth),
                        new KeyValuePair<string, string>("WoundDepth", consult.WoundDepth),
                        new KeyValuePair<string, string>("WoundTissueDamage", consult.WoundTissueDamage),
                        new KeyValuePair<string, string>("WoundExposedStructures", consult.WoundExposedStructures),
                        new KeyValuePair<string, string>("WoundTunneling", consult.WoundTunneling),
                        new KeyValuePair<string, string>("WoundUndermining", consult.WoundUndermining),
                        new KeyValuePair<string, string>("WoundEschar", consult.WoundEschar),
                        new KeyValuePair<string, string>("WoundNecroticTissue", consult.WoundNecroticTissue),
                        new KeyValuePair<string, string>("WoundInfection", consult.WoundInfection),
                        new KeyValuePair<string, string>("WoundExudateAmount", consult.WoundExudateAmount),
                        new KeyValuePair<string, string>("WoundExudateAppearance", consult.WoundExudateAppearance),
                        new KeyValuePair<string, string>("WoundBedAppearance", consult.WoundBedAppearance),
                        new KeyValuePair<string, string>("ContactPreference", consult.ContactPreference)
                    };
                string photonumber = "";
                // One PhotoSource and PhotoDate pair is added per byte array, counted from 1,
                // matching the Photo parts built in the loop below.
                for (int counter = 1; counter <= photos.Count(); counter++)
                {
                    photonumber = counter.ToString();
                    data.Add(new KeyValuePair<string, string>($"PhotoSource{photonumber}", "1"));
                    data.Add(new KeyValuePair<string, string>($"PhotoDate{photonumber}", DateTime.Today.ToString()));
                }
                StringContent content = null;
                foreach (var keyValue in data)
                {
                    content = new StringContent(keyValue.Value, Encoding.UTF8);
                    content.Headers.Remove("Content-Type");
                    form.Add(content, keyValue.Key);
                    form.Headers.Remove("boundary");
                }
                int fileCounter = 1;
                HttpContent photocontent = null;
                // Each byte array is wrapped as-is; nothing here checks that the bytes are a JPEG,
                // despite the .jpg file name.
                foreach (byte[] photo in photos)
                {
                    photocontent = new ByteArrayContent(photo);
                    photocontent.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data")
                    {
                        FileName = string.Format("Photo{0}.jpg", fileCounter),
                        Name = string.Format("Photo{0}", fileCounter)
                    };
                    photocontent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
                    form.Add(photocontent);
                    fileCounter++;
                }
                string verboRoute = $@"{WSHelperHelper.GetServiceUrl()}{WSHelperHelper.Verbs.CONSULT_WITH_PHOTOS}";
                response = await WSClient.Client.PostAsync(verboRoute, form);
                if (response.IsSuccessStatusCode)
                {
                    string result = await response.Content.ReadAsStringAsync();
                    // The reply is parsed into ConsultationResponse only on a success status. The
                    // status checks below then choose which command runs.
                    consultationResponse = JsonConvert.DeserializeObject<ConsultationResponse>(result);
                }
                form.Dispose();
                if (response.IsSuccessStatusCode)
                {
                    OKCommand.Execute(consultationResponse);
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute(this);
                }
                else
                {
                    ConnectionErrorCommand.Execute(response);
                }
            }
            catch (Exception ex)
            {
                // As in SubmitConsultation, having a response decides between
                // ConnectionErrorCommand and ExceptionCommand, whatever that response's status
                // was.
                if (response != null)
                {
                    ConnectionErrorCommand.Execute(response);
                }
                else
                {
                    ExceptionCommand.Execute(ex.Message);
                }
            }
            return consultationResponse;
        }

        /// <summary>
        /// Posts a consultation with only its text fields to the CONSULT_WITH_OUT_PHOTOS route. It
        /// follows the same command routing and return rules as the photo variants. It sends no
        /// PhotoSource, PhotoDate, MessageBody or EntityGUID fields.
        /// </summary>
        public async Task<ConsultationResponse> SubmitConsultationWithOutPhotos(Session session, Consultation consult, Command<ConsultationResponse> OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            ConsultationResponse consultationResponse = new ConsultationResponse();
            // Because this starts null, exceptions before a response reach ExceptionCommand rather
            // than ConnectionErrorCommand.
            HttpResponseMessage response = null;
            try
            {
                string boundary = string.Format("----------{0}", DateTime.Now.Ticks.ToString());
                MultipartFormDataContent form = new MultipartFormDataContent(boundary);
                string contentType = "multipart/form-data; boundary=" + boundary;
                form.Headers.Remove("Content-Type");
                form.Headers.TryAddWithoutValidation("Content-Type", contentType);
                // A fixed array is enough here, because no per-photo fields are appended
                // afterwards.
                KeyValuePair<string, string>[] data = new KeyValuePair<string, string>[] {
                    new KeyValuePair<string, string>("key", session.SessionID),
                    new KeyValuePair<string, string>("PatientLastName", consult.PatientLastName),
                    new KeyValuePair<string, string>("PatientFirstName", consult.PatientFirstName),
                    new KeyValuePair<string, string>("WoundAge", consult.WoundAge),
                    new KeyValuePair<string, string>("WoundType", consult.WoundType),
                    new KeyValuePair<string, string>("WoundLocation", consult.WoundLocation),
                    new KeyValuePair<string, string>("WoundLength", consult.WoundLength),
                    new KeyValuePair<string, string>("WoundWidth", consult.WoundWidth),
                    new KeyValuePair<string, string>("WoundDepth", consult.WoundDepth),
                    new KeyValuePair<string, string>("WoundTissueDamage", consult.WoundTissueDamage),
                    new KeyValuePair<string, string>("WoundExposedStructures", consult.WoundExposedStructures),
                    new KeyValuePair<string, string>("WoundTunneling", consult.WoundTunneling),
                    new KeyValuePair<string, string>("WoundUndermining", consult.WoundUndermining),
                    new KeyValuePair<string, string>("WoundEschar", consult.WoundEschar),
                    new KeyValuePair<string, string>("WoundNecroticTissue", consult.WoundNecroticTissue),
                    new KeyValuePair<string, string>("WoundInfection", consult.WoundInfection),
                    new KeyValuePair<string, string>("WoundExudateAmount", consult.WoundExudateAmount),
                    new KeyValuePair<string, string>("WoundExudateAppearance", consult.WoundExudateAppearance),
                    new KeyValuePair<string, string>("WoundBedAppearance", consult.WoundBedAppearance),
                    new KeyValuePair<string, string>("ContactPreference", consult.ContactPreference)
                    };

                StringContent content = null;
                // As in the other submit methods, a null field value throws while its part is
                // built, before any request is sent.
                foreach (var keyValue in data)
                {
                    content = new StringContent(keyValue.Value, Encoding.UTF8);
                    content.Headers.Remove("Content-Type");
                    form.Add(content, keyValue.Key);
                    form.Headers.Remove("boundary");
                }
                string verboRoute = $@"{WSHelperHelper.GetServiceUrl()}{WSHelperHelper.Verbs.CONSULT_WITH_OUT_PHOTOS}";
                // The route differs from the photo variants, but the multipart framing and the
                // boundary header are built the same way.
                response = await WSClient.Client.PostAsync(verboRoute, form);
                if (response.IsSuccessStatusCode)
                {
                    string result = await response.Content.ReadAsStringAsync();
                    consultationResponse = JsonConvert.DeserializeObject<ConsultationResponse>(result);
                }
                form.Dispose();
                if (response.IsSuccessStatusCode)
                {
                    OKCommand.Execute(consultationResponse);
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute(this);
                }
                else
                {
                    ConnectionErrorCommand.Execute(response);
                }
            }
            catch (Exception ex)
            {
                if (response != null)
                {
                    ConnectionErrorCommand.Execute(response);
                }
                else
                {
                    ExceptionCommand.Execute(ex.Message);
                }
            }
            return consultationResponse;
        }

        /// <summary>
        /// Fetches the latest consultations for a session and wraps them in a
        /// GetLatestConsultationsResponse, without command callbacks. On an exception,
        /// Consultations is set to null. On a non-success status, Consultations keeps whatever
        /// value the new response object was constructed with.
        /// </summary>
        public async Task<GetLatestConsultationsResponse> GetConsults(string sessionId)
        {
            GetLatestConsultationsResponse consultationResponse = new GetLatestConsultationsResponse();
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                // The session ID is sent as a URL-encoded form body containing only the "key"
                // field.
                var value = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("key", sessionId)
                });
                string url = $@"{WSHelperHelper.GetServiceUrl()}{WSHelperHelper.Verbs.CONSULTS_GET_LATEST}";
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = value;
                // ResponseContentRead makes SendAsync finish only after the body has been
                // buffered. The later .Result read therefore reads content that is already in
                // memory.
                response = await WSClient.Client.SendAsync(request, HttpCompletionOption.ResponseContentRead);
                if (response.IsSuccessStatusCode)
                {
                    // The body must be a JSON array of consultations. A literal null body yields a
                    // null list here, and malformed JSON throws into the catch below.
                    List<Consultation> consultations = JsonConvert.DeserializeObject<List<Consultation>>(response.Content.ReadAsStringAsync().Result);
                    consultationResponse.Consultations = consultations;
                }

            }
            catch (Exception)
            {
                consultationResponse.Consultations = null;
            }
            return consultationResponse;
        }

        /// <summary>
        /// Loads one consultation by its ID. It returns the parsed Consultation on a success status
        /// and an empty Consultation otherwise. The routing rules match the submit methods: 500
        /// calls ErrorCommand with this instance, other failure statuses call
        /// ConnectionErrorCommand with the response, and exceptions are handled in the catch block.
        /// </summary>
        public async Task<Consultation> GetConsultByID(string sessionId,string consultID, Command<Consultation> OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            Consultation consult = new Consultation();
            HttpResponseMessage response = null;
            try
            {
                // The consultation ID is passed through as a string, unlike the message and photo
                // readers, which take an int.
                var data = new FormUrlEncodedContent(new[]
               {
                    new KeyValuePair<string, string>("key", sessionId),
                    new KeyValuePair<string, string>("ConsultationID", consultID)
                });
                string url = $@"{WSHelperHelper.GetServiceUrl()}{WSHelperHelper.Verbs.GET_CONSULT_BYID}";
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = data;
                response = await WSClient.Client.SendAsync(request, HttpCompletionOption.ResponseContentRead);
                if (response.IsSuccessStatusCode)
                {
                    string result = response.Content.ReadAsStringAsync().Result;
                    consult = JsonConvert.DeserializeObject<Consultation>(result);
                }
                // The request body is disposed before any command runs. On the exception path it
                // is left to be collected.
                data.Dispose();
                if (response.IsSuccessStatusCode)
                {
                    OKCommand.Execute(consult);
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute(this);
                }
                else
                {
                    ConnectionErrorCommand.Execute(response);
                }

            }
            catch (Exception ex)
            {
                // This branch is taken only when a non-success response was received.
                if (response != null && !response.IsSuccessStatusCode)
                {
                    ConnectionErrorCommand.Execute(response);
                }
                else
                {
                    // Reached when no response arrived, or when the failure came after a success
                    // status. For example, a 200 reply with unparsable JSON, or an exception
                    // thrown from OKCommand, ends up here.
                    ExceptionCommand.Execute(ex.Message);
                }
            }
            return consult;
        }

        /// <summary>
        /// Returns the messages of one consultation, parsed from a JSON array. Every failure,
        /// whether a bad status, a network error or bad JSON, is swallowed and yields the empty
        /// list created first. A caller therefore cannot tell a failed call from a consultation
        /// with no messages.
        /// </summary>
        public async Task<List<ConsultationMessage>> GetConsultMessages(string sessionId, int consultId)
        {
            var consultMessages = new List<ConsultationMessage>();
            try
            {
                var data = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("key", sessionId),
                    new KeyValuePair<string, string>("ConsultationID", consultId.ToString())
                });
                string url = $@"{WSHelperHelper.GetServiceUrl()}{WSHelperHelper.Verbs.GET_CONSULT_MESSAGES}";
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = data;
                var response = await WSClient.Client.SendAsync(request, HttpCompletionOption.ResponseContentRead);
                if (response.IsSuccessStatusCode)
                {
                    // A success reply whose body is the JSON literal null makes this assignment
                    // null, so the caller can receive null rather than an empty list.
                    consultMessages = JsonConvert.DeserializeObject<List<ConsultationMessage>>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception)
            {

            }
            return consultMessages;
        }

        /// <summary>
        /// Returns the photo records of one consultation, with the same rules as
        /// GetConsultMessages: any failure yields the initial empty list, and a JSON null body
        /// yields null.
        /// </summary>
        public async Task<List<ConsultationPhoto>> GetConsultPhotos(string sessionId, int consultId)
        {
            var consultationPhotos = new List<ConsultationPhoto>();
            try
            {
                var data = new FormUrlEncodedContent(new[]
               {
                    new KeyValuePair<string, string>("key", sessionId),
                    new KeyValuePair<string, string>("ConsultationID", consultId.ToString())
                });
                string url = $@"{WSHelperHelper.GetServiceUrl()}{WSHelperHelper.Verbs.GET_CONSULT_PHOTOS}";
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = data;
                // The request carries the session key and the consultation ID as URL-encoded form
                // fields, sent to the GET_CONSULT_PHOTOS route.
                var response = await WSClient.Client.SendAsync(request, HttpCompletionOption.ResponseContentRead);
                if (response.IsSuccessStatusCode)
                {
                    consultationPhotos = JsonConvert.DeserializeObject<List<ConsultationPhoto>>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception)
            {

            }
            return consultationPhotos;
        }

        /// <summary>
        /// Posts one message body to a consultation through the SUBMIT_CONSULT_MESSAGES route. It
        /// returns true only when the status is a success. successCommand receives true, a 500
        /// status calls failureCommand with false, and any other status hands the response to
        /// httpResponseCommand.
        /// </summary>
        public async Task<bool> SubmitConsultMessage(string sessionId, int consultationID, string message, Command<bool> successCommand, Command<bool> failureCommand, Command<HttpResponseMessage> httpResponseCommand, Command<string> exceptionCommand)
        {
            bool messageSent = false;
            try
            {
                string result = string.Empty;
                var data = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("key", sessionId),
                    new KeyValuePair<string, string>("ConsultationID", consultationID.ToString()),
                    new KeyValuePair<string, string>("MessageBody", message)
                });
                string url = $@"{WSHelperHelper.GetServiceUrl()}{WSHelperHelper.Verbs.SUBMIT_CONSULT_MESSAGES}";
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = data;
                var response = await WSClient.Client.SendAsync(request, HttpCompletionOption.ResponseContentRead);
                // The return value is fixed from the status before any command runs. An exception
                // thrown inside a command afterwards does not change it.
                messageSent = response.IsSuccessStatusCode;
                if (response.IsSuccessStatusCode)
                {
                    successCommand.Execute(true);
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    failureCommand.Execute(false);
                }
                else
                {
                    httpResponseCommand.Execute(response);
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods with commands, this catch does not look at whether a
                // response exists. Every exception, including one raised after a reply, goes to
                // exceptionCommand as its message text.
                exceptionCommand.Execute(ex.Message);
            }
            return messageSent;
        }

        /// <summary>
        /// Posts each message as a separate request to consultations/{consultationID}/Messages, a
        /// path built directly rather than taken from WSHelperHelper.Verbs. The messages are sent
        /// one after another in list order.
        /// </summary>
        public async Task<bool> SubmitConsultMessage(string sessionId, int consultationID, List<ConsultationMessage> messages)
        {
            bool sent = false;
            string result = string.Empty;
            FormUrlEncodedContent data = null;
            string url = $@"{WSHelperHelper.GetServiceUrl()}consultations/{consultationID}/Messages";
            HttpRequestMessage request = null;
            try
            {
                // The flag is overwritten on every pass, so the result reflects only the last
                // message sent. For example, statuses 200, 500, 200 return true, and 500, 200, 500
                // return false. An empty list sends nothing and returns false.
                foreach (ConsultationMessage message in messages)
                {
                    data = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>("key", sessionId),
                        new KeyValuePair<string, string>("ConsultationID", consultationID.ToString()),
                        new KeyValuePair<string, string>("MessageBody", message.MessageBody)
                    });
                    // A new HttpRequestMessage is built for each message, because a request
                    // message cannot be sent twice by HttpClient.
                    request = new HttpRequestMessage(HttpMethod.Post, url);
                    request.Content = data;
                    var response = await WSClient.Client.SendAsync(request, HttpCompletionOption.ResponseContentRead);
                    sent = response.IsSuccessStatusCode;
                }
            }
            catch (Exception)
            {
                // An exception stops the loop, so messages after the failing one are not sent. The
                // method returns false even if earlier messages were posted successfully.
                sent = false;
            }
            return sent;
        }
    }
}
