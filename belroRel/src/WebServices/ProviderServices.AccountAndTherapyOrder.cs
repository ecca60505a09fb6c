/*
 * Sends provider account requests (asking for a code, asking for an email verification code,
 * resetting a password, posting a rating) and therapy orders to a web service, each as one HTTP
 * POST to WSHelperHelper.GetServiceUrl() followed by a verb. None of the methods lets an exception
 * reach the caller; each reports its result through the commands passed in. OKCommand runs on a
 * 2xx status, ErrorCommand on 500, and ConnectionErrorCommand, given the response, on any other
 * status. ExceptionCommand gets the message when something throws. RequestCode, ResetPassword and
 * PostRating send form-urlencoded bodies. RequestEmailVerificationCode and SubmitTherapyOrder
 * build multipart/form-data with a boundary taken from the clock. ResetPassword reads its delivery
 * method from App.SessionState, and SubmitTherapyOrder sets a 600 second timeout on the client it
 * sends through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Xamarin.Forms;
using beldeLin.Controls.lanlaLioDataEntities;
using beldeLin.Controls.iOnHealingDataEntities;

namespace belroRel.WebServices
{
    public partial class ProviderServices
    {
        /// <summary>
        /// Posts the device ID, last name, email address and delivery method, with PhoneNo always
        /// sent as an empty field. OKCommand and ErrorCommand are given this ProviderServices
        /// instance, not the response. The method returns the server's response, or the initial
        /// empty message if sending threw.
        /// </summary>
        public async Task<HttpResponseMessage> RequestCode(string providerMobileDeviceId, string lastName, string emailAddress, string deliveryMethod,
            Command OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<String> ExceptionCommand)
        {
            // Because this starts as a non-null message, the method never returns null. When
            // SendAsync throws, a caller that checks only the returned status sees 200 OK, so
            // failures must be detected through ExceptionCommand.
            HttpResponseMessage response = new HttpResponseMessage();

            try
            {

                string logstring = string.Empty;

                // FormUrlEncodedContent joins the pairs as key=value&key=value and escapes each
                // value, so a last name "Van Dyke" is sent as LastName=Van+Dyke.
                var content = new FormUrlEncodedContent(new[]
                {
    				new KeyValuePair<string, string>("ProviderMobileDeviceID", providerMobileDeviceId),
                    new KeyValuePair<string, string>("LastName", lastName),
                    new KeyValuePair<string, string>("EmailAddress", emailAddress),
                    new KeyValuePair<string, string>("PhoneNo", ""),
                    new KeyValuePair<string, string>("DeliveryMethod", deliveryMethod),
                });

                // The verb is concatenated directly onto the service URL with no separator added
                // here, so the base URL must already end where the verb can follow.
                var contentString = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.REQUEST_CODE);

                var msg = new HttpRequestMessage(HttpMethod.Post, contentString);

                msg.Content = content;

                // ResponseContentRead makes the awaited task complete only after the whole
                // response body has been buffered.
                response = await WSClient.Client.SendAsync(msg, HttpCompletionOption.ResponseContentRead);

                if (response.IsSuccessStatusCode)
                {
                    OKCommand.Execute(this);
                }
                else
                {

                    // Only a 500 status goes to ErrorCommand; for example a 404 or 401 goes to
                    // ConnectionErrorCommand, together with the response so the caller can inspect
                    // it.
                    if (response.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        ErrorCommand.Execute(this);
                    }
                    else
                    {
                        ConnectionErrorCommand.Execute(response);
                    }
                }

            }

            catch (Exception e)
            {
                // The response starts as a new empty HttpResponseMessage, whose status is 200 OK.
                // So if SendAsync throws, the exception message goes to ExceptionCommand
                // rather than that empty message to ConnectionErrorCommand.
                if (response != null && !response.IsSuccessStatusCode)
                {
                    ConnectionErrorCommand.Execute(response);
                }
                else
                {
                    ExceptionCommand.Execute(e.Message);
                }

            }
            return response;
        }

        /// <summary>
        /// Sends the session key and delivery method as multipart form parts instead of a
        /// urlencoded body. It then dispatches to the commands in the same way as RequestCode.
        /// </summary>
        public async Task<HttpResponseMessage> RequestEmailVerificationCode(string sessionId, string deliveryType,
            Command OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<String> ExceptionCommand)
        {
            HttpResponseMessage response = new HttpResponseMessage();

            try
            {
                // The boundary is ten dashes followed by the current tick count; a clock reading
                // of 637500000000000000 ticks gives "----------637500000000000000". The same
                // string is given to MultipartFormDataContent and written into the header below,
                // so the two always match.
                var boundary = $"----------{DateTime.Now.Ticks.ToString()}";
                var multipart = new MultipartFormDataContent(boundary);
                var multipartContentType = "multipart/form-data; boundary=" + boundary;

                // The default Content-Type is replaced by one written by hand, so the header
                // carries exactly "multipart/form-data; boundary=" plus the boundary, without
                // quotes around the boundary value.
                multipart.Headers.Remove("Content-Type");
                multipart.Headers.TryAddWithoutValidation("Content-Type", multipartContentType);

                string logstring = string.Empty;

                // Parts are added to the body in list order, so the session key always comes
                // before DeliveryMethod.
                var formdata = new List<KeyValuePair<string, string>>();
                {
                    formdata.Add(new KeyValuePair<string, string>("key", sessionId));
                    formdata.Add(new KeyValuePair<string, string>("DeliveryMethod", deliveryType));
                }

                StringContent strContent = null;
                int intFormDataCount = 0;

                foreach (KeyValuePair<string, string> oKeyValue in formdata)
                {
                    // A null value is sent as an empty part rather than skipped, so the server
                    // always receives both keys.
                    strContent = new StringContent((oKeyValue.Value == null ? "" : oKeyValue.Value), Encoding.UTF8);
                    // Removing each part's own Content-Type leaves only its Content-Disposition
                    // with the form field name.
                    strContent.Headers.Remove("Content-Type");
                    multipart.Add(strContent, oKeyValue.Key);
                    multipart.Headers.Remove("boundary");
                    intFormDataCount = intFormDataCount + 1;
                }

                var contentString = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.REQUEST_EMAILVerification_CODE);

                var msg = new HttpRequestMessage(HttpMethod.Post, contentString);

                msg.Content = multipart;

                response = await WSClient.Client.SendAsync(msg, HttpCompletionOption.ResponseContentRead);

                if (response.IsSuccessStatusCode)
                {
                    OKCommand.Execute(this);
                }
                else
                {

                    if (response.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        ErrorCommand.Execute(this);
                    }
                    else
                    {
                        ConnectionErrorCommand.Execute(response);
                    }
                }

            }

            catch (Exception e)
            {
                // The response starts as a new empty HttpResponseMessage, so an exception during
                // sending is reported through ExceptionCommand rather than with that empty 200 OK
                // message.
                if (response != null && !response.IsSuccessStatusCode)
                {
                    ConnectionErrorCommand.Execute(response);
                }
                else
                {
                    ExceptionCommand.Execute(e.Message);
                }

            }
            return response;
        }

        /// <summary>
        /// Posts the device ID, recovery code and new password, taking the delivery method from
        /// App.SessionState.VerificationCodeDeliveryTpe rather than from a parameter. On success
        /// the JSON body is parsed into a Profile, and that Profile, not this instance, is what
        /// OKCommand receives.
        /// </summary>
        public async Task<HttpResponseMessage> ResetPassword(string providerMobileDeviceId, string passwordRecoveryCode, string newPassword,
            Command OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<String> ExceptionCommand)
        {
            // Used only to carry the parsed Profile from the parsing step to OKCommand; its
            // Response is set to null once the command has run.
            ProfileResponse profileResponse = new ProfileResponse();
            HttpResponseMessage response = new HttpResponseMessage();

            try
            {

                string logstring = string.Empty;

                var content = new FormUrlEncodedContent(new[]
                {
    				new KeyValuePair<string, string>("ProviderMobileDeviceID", providerMobileDeviceId),
                    new KeyValuePair<string, string>("PasswordRecoveryCode", passwordRecoveryCode),
                    new KeyValuePair<string, string>("Password", newPassword),
                    new KeyValuePair<string, string>("DeliveryMethod", App.SessionState.VerificationCodeDeliveryTpe),
                });


                var contentString = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.RESET_PASSWORD);

                var msg = new HttpRequestMessage(HttpMethod.Post, contentString);

                msg.Content = content;

                response = await WSClient.Client.SendAsync(msg, HttpCompletionOption.ResponseContentRead);

                if (response.IsSuccessStatusCode)
                {
                    // Since SendAsync used ResponseContentRead, the body is already buffered when
                    // this read runs.
                    string jsonstr = response.Content.ReadAsStringAsync().Result;

                    // A success response is expected to be a JSON Profile. If it cannot be
                    // deserialized, the exception is caught below and reported through
                    // ExceptionCommand.
                    profileResponse.Response.Profile = JsonConvert.DeserializeObject<Profile>(jsonstr);

                }

                // The form content is disposed only on the path where sending and parsing
                // completed; the command dispatch below does not need it.
                content.Dispose();

                // This is a second success check, reached only if parsing did not throw. OKCommand
                // therefore runs only when a Profile was produced; a parse failure goes to
                // ExceptionCommand instead.
                if (response.IsSuccessStatusCode)
                {
                    OKCommand.Execute(profileResponse.Response.Profile);
                    profileResponse.Response = null;
                }
                else
                {

                    if (response.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        ErrorCommand.Execute(this);
                    }
                    else
                    {
                        ConnectionErrorCommand.Execute(response);
                    }
                }

            }

            catch (Exception e)
            {
                // If SendAsync or the Profile parsing throws, ExceptionCommand receives the
                // exception message, since the response then holds either the empty initial
                // message or the server's success response.
                if (response != null && !response.IsSuccessStatusCode)
                {
                    ConnectionErrorCommand.Execute(response);
                }
                else
                {
                    ExceptionCommand.Execute(e.Message);
                }

            }
            return response;
        }

        /// <summary>
        /// Posts the session key, the rating as a decimal string and the feedback text; a rating of
        /// 4 with feedback "ok" is sent as key=...&amp;Rating=4&amp;Feedback=ok. Commands are
        /// dispatched as in RequestCode.
        /// </summary>
        public async Task<HttpResponseMessage> PostRating(string sessionId, int rating, string feedBack,
            Command OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<String> ExceptionCommand)
        {

            HttpResponseMessage response = new HttpResponseMessage();

            try
            {

                string logstring = string.Empty;

                var content = new FormUrlEncodedContent(new[]
                {
    				new KeyValuePair<string, string>("key", sessionId),
    				new KeyValuePair<string, string>("Rating", rating.ToString()),
    				new KeyValuePair<string, string>("Feedback", feedBack)
                });


                var contentString = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.RATING);

                var msg = new HttpRequestMessage(HttpMethod.Post, contentString);

                msg.Content = content;

                response = await WSClient.Client.SendAsync(msg, HttpCompletionOption.ResponseContentRead);

                response = response;

                if (response.IsSuccessStatusCode)
                {
                    OKCommand.Execute(this);
                }
                else
                {

                    if (response.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        ErrorCommand.Execute(this);
                    }
                    else
                    {
                        ConnectionErrorCommand.Execute(response);
                    }
                }

            }

            catch (Exception e)
            {
                // The response starts as a new empty HttpResponseMessage, so an exception during
                // sending is reported through ExceptionCommand rather than with that empty message.
                if (response != null && !response.IsSuccessStatusCode)
                {
                    ConnectionErrorCommand.Execute(response);
                }
                else
                {
                    ExceptionCommand.Execute(e.Message);
                }

            }
            return response;
        }

        /// <summary>
        /// Sends a therapy order as multipart form data. The body holds the order's fields, one
        /// photo part per entry in media, and optionally a PDF part. The result is reported only
        /// through the commands; the returned value is the OrderResponse created at the start,
        /// whatever the outcome.
        /// </summary>
        public async Task<OrderResponse> SubmitTherapyOrder(string sessionId, List<byte[]> media,byte[] pdffile, Order order,
                                                    string mainDressingId, string mainDrssingSizeId, string additionalDressingId, String additionalDrssingSizeId,
                                                     Command OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<String> ExceptionCommand)
        {

            OrderResponse orderResponse = new OrderResponse();

            HttpResponseMessage Httpresponse = new HttpResponseMessage();

            try
            {

                // Same tick-based boundary and hand-written Content-Type header as in
                // RequestEmailVerificationCode.
                var boundary = $"----------{DateTime.Now.Ticks.ToString()}";
                var multipart = new MultipartFormDataContent(boundary);
                var multipartContentType = "multipart/form-data; boundary=" + boundary;

                multipart.Headers.Remove("Content-Type");
                multipart.Headers.TryAddWithoutValidation("Content-Type", multipartContentType);

                string logstring = string.Empty;




                // Most values come from order, the product and size IDs come from the parameters,
                // and TherapyGoal "0" and IsRequesterPrescriber "false" are always fixed. Address,
                // HCP, email and NeedByTime fields turn null or whitespace into "", so "   " is
                // sent empty. Other string fields pass null through, and the loop below sends that
                // null as "". DeliveryDueDate is empty when it has no value.
                var formdata = new List<KeyValuePair<string, string>>()
                {
                    new KeyValuePair<string, string>("key", sessionId),
                    new KeyValuePair<string, string>("EntityGUID", order.EntityGUID),
                    new KeyValuePair<string, string>("CustomerFirstName", order.CustomerFirstName),
                    new KeyValuePair<string, string>("CustomerLastName", order.CustomerLastName),
                    new KeyValuePair<string, string>("CustomerDOB", order.CustomerDOB.ToString()),
                    new KeyValuePair<string, string>("CustomerPhoneNo", order.CustomerPhoneNo),
                    new KeyValuePair<string, string>("InsuranceProviderType", order.InsuranceProviderType),
                    new KeyValuePair<string, string>("InsuranceProviderName", order.InsuranceProviderName),
                    new KeyValuePair<string, string>("InsurancePolicyNumber", order.InsurancePolicyNumber),
                    new KeyValuePair<string, string>("ShippingAddressType", order.ShippingAddressType),
                    new KeyValuePair<string, string>("OrderType", order.OrderType.ToString()),
                    new KeyValuePair<string, string>("IsTransition", order.IsTransition),
                    new KeyValuePair<string, string>("TransitionReason", order.TransitionReason),
                    new KeyValuePair<string, string>("TransitionFromFacilityName", order.TransitionFromFacilityName),
                    new KeyValuePair<string, string>("TransitionFromContactName", order.TransitionFromContactName),
                    new KeyValuePair<string, string>("TransitionFromContactPhoneNumber", order.TransitionFromContactPhoneNumber),
                    new KeyValuePair<string, string>("TransitionFromFacilityAddress1",order.TransitionFromFacilityAddress1),
                    new KeyValuePair<string, string>("TransitionFromFacilityAddress2",order.TransitionFromFacilityAddress2),
                    new KeyValuePair<string, string>("TransitionFromFacilityPostalCode",order.TransitionFromFacilityPostalCode),
                    new KeyValuePair<string, string>("TransitionFromFacilityCity", order.TransitionFromFacilityCity),
                    new KeyValuePair<string, string>("TransitionFromFacilityStateCode", order.TransitionFromFacilityStateCode),
                    new KeyValuePair<string, string>("IsNonLinked", order.IsNonLinked.ToString()),
                    new KeyValuePair<string, string>("ShippingShipToName", order.ShippingShipToName),
                    new KeyValuePair<string, string>("TherapyDueDate", order.TherapyDueDate.ToString()),
                    new KeyValuePair<string, string>("TherapyDuration", order.TherapyDuration),
                    new KeyValuePair<string, string>("SerialNumber", order.SerialNumber),
                    new KeyValuePair<string, string>("PrescriptionMethod", order.PrescriptionMethod.ToString()),
                    new KeyValuePair<string, string>("PrescriberNPI", order.PrescriberNPI),
                    new KeyValuePair<string, string>("PrescriberFirstName", order.PrescriberFirstName),
                    new KeyValuePair<string, string>("PrescriberLastName", order.PrescriberLastName),
                    new KeyValuePair<string, string>("PrescriberEmailAddress", order.PrescriberEmailAddress),
                    new KeyValuePair<string, string>("MainProductID", mainDressingId),
                    new KeyValuePair<string, string>("MainProductSizeID", mainDrssingSizeId),
                    new KeyValuePair<string, string>("AdditionalProductID", additionalDressingId),
                    new KeyValuePair<string, string>("AdditionalProductSizeID", additionalDrssingSizeId),
                    new KeyValuePair<string, string>("TherapyGoal", "0"),
                    new KeyValuePair<string, string>("IsRequesterPrescriber", "false"),
                    new KeyValuePair<string, string>("CustomerAddressLine1", string.IsNullOrWhiteSpace(order.CustomerAddressLine1) ? "" : order.CustomerAddressLine1),
                    new KeyValuePair<string, string>("CustomerAddressLine2", string.IsNullOrWhiteSpace(order.CustomerAddressLine2) ? "" : order.CustomerAddressLine2),
                    new KeyValuePair<string, string>("CustomerCity", string.IsNullOrWhiteSpace(order.CustomerCity)?"": order.CustomerCity),
                    new KeyValuePair<string, string>("CustomerStateCode", string.IsNullOrWhiteSpace(order.CustomerStateCode)?"": order.CustomerStateCode),
                    new KeyValuePair<string, string>("CustomerPostalCode", string.IsNullOrWhiteSpace(order.CustomerPostalCode)?"": order.CustomerPostalCode),
                    new KeyValuePair<string, string>("ShippingAddressLine1", string.IsNullOrWhiteSpace(order.ShippingAddressLine1) ? "" : order.ShippingAddressLine1),
                    new KeyValuePair<string, string>("ShippingAddressLine2", string.IsNullOrWhiteSpace(order.ShippingAddressLine2) ? "" : order.ShippingAddressLine2),
                    new KeyValuePair<string, string>("ShippingCity", string.IsNullOrWhiteSpace(order.ShippingCity)?"": order.ShippingCity),
                    new KeyValuePair<string, string>("ShippingStateCode", string.IsNullOrWhiteSpace(order.ShippingStateCode)?"": order.ShippingStateCode),
                    new KeyValuePair<string, string>("ShippingPostalCode", string.IsNullOrWhiteSpace(order.ShippingPostalCode)?"": order.ShippingPostalCode),
                    new KeyValuePair<string, string>("DeliveryDueDate", !order.DeliveryDueDate.HasValue? "" : order.DeliveryDueDate.ToString()),
                    new KeyValuePair<string, string>("HCPAdministeringDressingChanges", string.IsNullOrWhiteSpace(order.HCPAdministeringDressingChanges)? "": order.HCPAdministeringDressingChanges),
                    new KeyValuePair<string, string>("HCPDressingFacilityName", string.IsNullOrWhiteSpace(order.HCPDressingFacilityName)?"": order.HCPDressingFacilityName),
                    new KeyValuePair<string, string>("HCPDressingPhoneNo", string.IsNullOrWhiteSpace(order.HCPDressingPhoneNo)? "": order.HCPDressingPhoneNo),
                    new KeyValuePair<string, string>("HCPDressingStreetAddress1", string.IsNullOrWhiteSpace(order.HCPDressingStreetAddress1)?"": order.HCPDressingStreetAddress1),
                    new KeyValuePair<string, string>("HCPDressingStreetAddress2", string.IsNullOrWhiteSpace(order.HCPDressingStreetAddress2) ? "" : order.HCPDressingStreetAddress2),
                    new KeyValuePair<string, string>("HCPDressingZipCode", string.IsNullOrWhiteSpace(order.HCPDressingZipCode)?"" : order.HCPDressingZipCode),
                    new KeyValuePair<string, string>("HCPDressingCity", string.IsNullOrWhiteSpace(order.HCPDressingCity)?"": order.HCPDressingCity),
                    new KeyValuePair<string, string>("HCPDressingState", string.IsNullOrWhiteSpace(order.HCPDressingState)? "" : order.HCPDressingState),
                    new KeyValuePair<string, string>("CustomerEmail", string.IsNullOrWhiteSpace(order.CustomerEmail)?"":order.CustomerEmail),
                    new KeyValuePair<string, string>("NeedByTime", string.IsNullOrWhiteSpace(order.NeedByTime)?"":order.NeedByTime),
                    new KeyValuePair<string, string>("OrderNotes", order.OrderNotes),
                };

                // Adds PhotoSource{i} = "1" and PhotoDate{i} for each photo, counting from 1. With
                // two photos the fields are PhotoSource1, PhotoDate1, PhotoSource2 and PhotoDate2,
                // matching the Photo1 and Photo2 file parts added later. If media is null, Count()
                // throws and the message goes to ExceptionCommand.
                string sIndex = "";
                for (var i = 1; i <= media.Count(); i++)
                {
                    sIndex = i.ToString();
                    formdata.Add(new KeyValuePair<string, string>("PhotoSource" + sIndex, "1"));
                    // DateTime.Today is the device's local date at midnight, formatted with the
                    // current culture, so the text sent differs between device locales.
                    formdata.Add(new KeyValuePair<string, string>("PhotoDate" + sIndex, DateTime.Today.ToString()));
                }


                StringContent strContent = null;
                int intFormDataCount = 0;

                // Every text field becomes one untyped part, with null values sent as empty
                // strings, as in RequestEmailVerificationCode.
                foreach (KeyValuePair<string, string> oKeyValue in formdata)
                {
                    strContent = new StringContent((oKeyValue.Value == null ? "" : oKeyValue.Value), Encoding.UTF8);
                    strContent.Headers.Remove("Content-Type");
                    multipart.Add(strContent, oKeyValue.Key);
                    multipart.Headers.Remove("boundary");
                    intFormDataCount = intFormDataCount + 1;
                }

                // Media
                int mediaCount = 1;
                // Each photo becomes a part named Photo{n} with the file name Photo{n}.jpg and
                // type application/octet-stream, with n counting from 1 in list order. The third
                // photo in media is therefore Photo3, and an empty list adds no photo parts at
                // all.
                System.Net.Http.HttpContent bytesContent = null;
                foreach (byte[] photo in media)
                {
                    bytesContent = new ByteArrayContent(photo);
                    bytesContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                    {
                        FileName = string.Format("Photo{0}.jpg", mediaCount),
                        Name = string.Format("Photo{0}", mediaCount)
                    };
                    bytesContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                    multipart.Add(bytesContent);
                    mediaCount = mediaCount + 1;
                }

                // When a PDF is given, two parts named PDFDocumentID are added. The first is a
                // text field whose value is the file name, and the second is the file part
                // carrying the bytes. When pdffile is null, neither part is sent.
                if (pdffile != null)
                {
                    var filename = new KeyValuePair<string, string>("PDFDocumentID", "PDFDocumentID.pdf");
                    strContent = new StringContent(filename.Value, Encoding.UTF8);
                    strContent.Headers.Remove("Content-Type");
                    multipart.Add(strContent, filename.Key);
                    multipart.Headers.Remove("boundary");
                    bytesContent = new ByteArrayContent(pdffile);
                    bytesContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                    {
                        FileName = "PDFDocumentID.pdf",
                        Name = "PDFDocumentID"
                    };
                    bytesContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                    multipart.Add(bytesContent);

                }

                var contentString = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.POST_ORDER);

                var msg = new HttpRequestMessage(HttpMethod.Post, contentString);


                msg.Content = multipart;

                // The request goes through the client read back right after WSClient.Client is set
                // to null. That client's timeout is set to 600 seconds, which is ten minutes,
                // before sending.
                WSClient.Client = null;
                var client = WSClient.Client;
                client.Timeout = TimeSpan.FromSeconds(600);

                Httpresponse = await client.SendAsync(msg, HttpCompletionOption.ResponseContentRead);



                if (Httpresponse.IsSuccessStatusCode)
                {
                    string right = await Httpresponse.Content.ReadAsStringAsync();
                }



                // Dispatches as in the other methods: 2xx goes to OKCommand, 500 to ErrorCommand,
                // and any other status to ConnectionErrorCommand with the response.
                if (Httpresponse.IsSuccessStatusCode)
                {
                    OKCommand.Execute(this);
                }
                else
                {

                    if (Httpresponse.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        ErrorCommand.Execute(this);
                    }
                    else
                    {
                        ConnectionErrorCommand.Execute(Httpresponse);
                    }
                }

            }

            catch (Exception e)
            {
                // Httpresponse starts as a new empty 200 OK message, so exceptions are reported
                // through ConnectionErrorCommand only when a failing server reply is held.
                if (Httpresponse != null && !Httpresponse.IsSuccessStatusCode)
                {
                    ConnectionErrorCommand.Execute(Httpresponse);
                }
                else
                {
                    ExceptionCommand.Execute(e.Message);
                }

            }
            // Returned on every path, whether the send succeeded, failed or threw.
            return orderResponse;
        }

    }

}
