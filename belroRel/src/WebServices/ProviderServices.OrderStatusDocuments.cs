/*
 * Sends the app's HTTP requests for several tasks: order status lookup, sign-out, fetching
 * printable form and wound-type content, downloading PDFs, uploading clinical documents and
 * submitting re-supply orders. Each method builds its URL from a WSHelperHelper base URL plus a
 * Verbs constant and sends through WSClient.Client, or through WSClient.AndroidClient on Android
 * for two of the JSON calls. Most methods report back by executing the caller's Commands: OK on a
 * success status, Error on 500, ConnectionError for any other status, and in some methods
 * Exception when one is caught. Several methods swap the "key" default header on the shared client
 * to the current session ID, so that header is state shared across calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using beldeLin.Controls.iOnHealingDataEntities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using belroRel.Views.OrderSearch;

namespace belroRel.WebServices
{
    public partial class ProviderServices
    {
        /// <summary>
        /// Looks up one order by number and date of birth, and reports the outcome through the
        /// commands as well as the returned value. On a success status the command and the return
        /// value carry the deserialized response, or null when the body is "{}". On a 500 or
        /// another failure status the return value is still the empty instance created at the
        /// start, so the command that ran is the reliable signal. Any exception, including a null
        /// dateofBirth, runs ExceptionCommand and returns null.
        /// </summary>
        public async Task<OrderStatusResponse> GetOrderStatus(string orderNumber, string dateofBirth,
            Command<OrderStatusResponse> OKCommand, Command ErrorCommand,
            Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            // Starts as an empty instance, not null, and is only replaced on the success path, the
            // 204 branch or in the catch block.
            OrderStatusResponse orderResponse = new OrderStatusResponse();
            try
            {
                 HttpResponseMessage httpResponseMessage =
                    new HttpResponseMessage();
                var responseContent = string.Empty;

                // Keeps only the text before the first space, so a value like "01/02/1990
                // 00:00:00" becomes "01/02/1990"; a value with no space passes through whole as
                // parts[0].
                string[] parts = dateofBirth.Split(new string[] { " " }, StringSplitOptions.None);
                var url = string.Format("{0}{1}", WSHelperHelper.GetMulesoftServiceUrl(), WSHelperHelper.Verbs.MULESOFT_ORDER_STATUS);

                // The request body is a small JSON object with "ron" and "dob" keys, e.g. {"ron":
                // "12345", "dob": "01/02/1990"}.
                string paramData = new JObject { ["ron"] = orderNumber, ["dob"] = parts[0] }.ToString();
                var content = new StringContent(paramData, Encoding.UTF8, "application/json");
                
                // The identification headers come from configuration and WSClient and are attached
                // to the content rather than to the request, so they travel with this body only
                // and leave the shared client's default headers untouched.
                content.Headers.Add("client-id", EnvironmentHelper.Configuration.clientId);
                content.Headers.Add("client-secret", EnvironmentHelper.Configuration.clientSecret);
                content.Headers.Add("appId", WSClient.appId);
                content.Headers.Add("clientId", WSClient.clientId);
                var reqMessage = new HttpRequestMessage(HttpMethod.Post, url);
                reqMessage.Content = content;
                // Android requests go through a separate client instance; every other platform
                // uses WSClient.Client.
                if (Device.RuntimePlatform == "Android")
                {
                    httpResponseMessage = await WSClient.AndroidClient.SendAsync(reqMessage,
                        HttpCompletionOption.ResponseContentRead);
                }
                else
                {
                    httpResponseMessage = await WSClient.Client.SendAsync(reqMessage,
                        HttpCompletionOption.ResponseContentRead);
                }

                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    responseContent = await httpResponseMessage.Content.ReadAsStringAsync();
                    // An empty JSON object means the order was not found, and it maps to a null
                    // response instead of an empty instance.
                    if (responseContent.Equals("{}"))
                    {
                        orderResponse = null;
                    }
                    else
                    {
                          orderResponse =
                            JsonConvert.DeserializeObject<OrderStatusResponse>(responseContent);
                    }

                }
                // The request body is disposed once the response has been read; the response
                // message itself stays in use for the status checks below.
                content.Dispose();
                // Status is checked again here because the first block only parses the body; this
                // chain decides which caller command runs.
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    OKCommand.Execute(orderResponse);
                }
                else if (httpResponseMessage.StatusCode == HttpStatusCode.NoContent)
                {
                    orderResponse = null;
                    OKCommand.Execute(orderResponse);
                }
                else if (httpResponseMessage.StatusCode == HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                }
                else
                {
                    ConnectionErrorCommand.Execute(httpResponseMessage);
                }
                
            }
            catch (Exception exception)
            {
                // A caught exception clears the result so callers can tell it apart from a parsed
                // response.
                orderResponse=null;
                ExceptionCommand.Execute(exception.Message);
            }
            // Callers get the same object the OK command received on success, but on failure
            // statuses they get the initial empty instance.
            return orderResponse;
        }

        
        /// <summary>
        /// Posts the session ID as a form field to the sign-out endpoint and returns true only for
        /// a success status. Any other status returns false, and so does any exception, which is
        /// swallowed. It always uses WSClient.Client, even on Android.
        /// </summary>
        public async Task<bool> Signout(string sessionId)
        {

            HttpResponseMessage httpResponseMessage =
                new HttpResponseMessage();
            try
            {
                // The form-urlencoded body has one field, SessionID, e.g. "SessionID=abc".
                var formcontent = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("SessionID", sessionId)
                });
                var url = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.SIGNOUT);
                var reqMessage = new HttpRequestMessage(HttpMethod.Post, url);
                reqMessage.Content = formcontent;
                httpResponseMessage = await WSClient.Client.SendAsync(reqMessage,
                    HttpCompletionOption.ResponseContentRead);

                // The body is read but not inspected; the success status alone decides the result.
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    var userContent = httpResponseMessage.Content.ReadAsStringAsync().Result;
                    return true;
                }

                return false;
            }
            catch (Exception exception)
            {
                // Every exception maps to false, so a network failure and a rejected sign-out look
                // the same to the caller.
                return false;
            }
        }

        #region Printable Order Forms

        /// <summary>
        /// Fetches the printable order forms list with a GET and passes the parsed result, or null,
        /// to OKCommand. It always returns true, whatever happens. When an exception is caught, no
        /// command runs: the message and stack trace are only built into a local string, so the
        /// caller hears nothing in that case.
        /// </summary>
        public async Task<bool> GetFileInfo(Command<PrintableOrderFormsResponse> OKCommand, Command ErrorCommand,
            Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            PrintableOrderFormsResponse formDataResponse = null;
            try
            {
                HttpResponseMessage httpResponseMessage =
                    new HttpResponseMessage();
                var responseContent = string.Empty;

                var url = WSHelperHelper.GetAPIProviderServiceBaseUrl() +
                          WSHelperHelper.Verbs.SITECORE_CONTENT + WSHelperHelper.Verbs.SITECORE_ITEMS;
                // DefaultRequestHeaders on the shared client keep values between calls, so the old
                // "key" is removed before the current session ID is added; Add alone would leave
                // more than one value on the header.
                WSClient.Client.DefaultRequestHeaders.Remove("key");
                WSClient.Client.DefaultRequestHeaders.Add("key", App.SessionState.Session.SessionID);
                httpResponseMessage = await WSClient.Client.GetAsync(new Uri(url),
                    HttpCompletionOption.ResponseContentRead);
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    responseContent = await httpResponseMessage.Content.ReadAsStringAsync();

                    // A body that is "{}" or that contains the text "Message" or "Session"
                    // anywhere is treated as having no data, and null is passed on; the check is a
                    // plain substring match, so valid content holding either word is also
                    // discarded.
                    if (responseContent.Equals("{}") || responseContent.Contains("Message") ||
                        responseContent.Contains("Session"))
                    {
                        formDataResponse = null;
                    }
                    else
                    {
                        // The body is a JSON string whose value is itself JSON, so it is decoded
                        // twice. For example, a body of "\"{\\\"Items\\\":[]}\"" first yields the
                        // text {"Items":[]}, and that text then becomes the response object.
                        string val = JsonConvert.DeserializeObject<string>(responseContent);
                        formDataResponse = JsonConvert.DeserializeObject<PrintableOrderFormsResponse>(val);
                    }

                    // OK runs on every success status, with null when the marker check above
                    // matched.
                    OKCommand.Execute(formDataResponse);
                }
                else if (httpResponseMessage.StatusCode == HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                }
                else
                {
                    ConnectionErrorCommand.Execute(httpResponseMessage);
                }
            }
            catch (Exception exception)
            {
                // The error text is kept only in this local; the method goes on to return true.
                var error = $"{exception.Message}" + "\n" + $"{exception.StackTrace}";
            }
            return true;
        }

        /// <summary>
        /// Fetches wound-type display content for one item type and passes the parsed result, or
        /// null, to OKCommand. It always returns an empty string, so its result reaches the caller
        /// only through the commands. A caught exception runs no command.
        /// </summary>
        public async Task<string> GetWoundTypeInfoText(string itemType, Command<WoundTypeResponse> OKCommand, Command ErrorCommand,
            Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            WoundTypeResponse formDataResponse = null;
            try
            {
                HttpResponseMessage httpResponseMessage =
                    new HttpResponseMessage();
                var responseContent = string.Empty;
                String url;
                // Each known itemType picks its own Verbs constant; the comparisons are exact and
                // case-sensitive.
                if (itemType == "MWP")
                {
                    url = WSHelperHelper.GetAPIProviderServiceBaseUrl() +
                             WSHelperHelper.Verbs.SITECORE_CONTENT + WSHelperHelper.Verbs.SITECORE_ION_OMP_MWP;
                }
                else if (itemType == "MWPW")
                {
                    url = WSHelperHelper.GetAPIProviderServiceBaseUrl() +
                             WSHelperHelper.Verbs.SITECORE_CONTENT + WSHelperHelper.Verbs.SITECORE_ION_OMP_MWPW;
                }
                else if (itemType == "MWPB")
                {
                    url = WSHelperHelper.GetAPIProviderServiceBaseUrl() +
                             WSHelperHelper.Verbs.SITECORE_CONTENT + WSHelperHelper.Verbs.SITECORE_ION_OMP_MWPB;
                }
                else
                {
                    // Any other value, including null or a lowercase code, falls through to the
                    // MWPF constant.
                    url = WSHelperHelper.GetAPIProviderServiceBaseUrl() +
                              WSHelperHelper.Verbs.SITECORE_CONTENT + WSHelperHelper.Verbs.SITECORE_ION_OMP_MWPF;
                }
                WSClient.Client.DefaultRequestHeaders.Remove("key");
                WSClient.Client.DefaultRequestHeaders.Add("key", App.SessionState.Session.SessionID);
                httpResponseMessage = await WSClient.Client.GetAsync(new Uri(url),
                    HttpCompletionOption.ResponseContentRead);
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    responseContent = await httpResponseMessage.Content.ReadAsStringAsync();

                    // The same no-data markers as in GetFileInfo apply: "{}" or any occurrence of
                    // "Message" or "Session" gives null.
                    if (responseContent.Equals("{}") || responseContent.Contains("Message") ||
                        responseContent.Contains("Session"))
                    {
                        formDataResponse = null;
                    }
                    else
                    {
                        // The body is decoded twice, first to a string and then from that string
                        // to WoundTypeResponse.
                        string val = JsonConvert.DeserializeObject<string>(responseContent);
                        formDataResponse =
                            JsonConvert.DeserializeObject<WoundTypeResponse>(val);
                    }
                }

                // The status is checked a second time to pick the command, after the body has been
                // parsed in the block above.
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    OKCommand.Execute(formDataResponse);
                }
                else if (httpResponseMessage.StatusCode == HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                }
                else
                {
                    ConnectionErrorCommand.Execute(httpResponseMessage);
                }
            }
            catch (Exception exception)
            {
                // As in GetFileInfo, the exception details stay in a local and the caller is not
                // told.
                var error = $"{exception.Message}" + "\n" + $"{exception.StackTrace}";
            }
            return "";
        }

        /// <summary>
        /// Downloads a file's bytes by posting its path as JSON and decoding a Base64 string reply.
        /// It returns null when the status is not a success, when the body matches a no-data
        /// marker, or when any exception occurs, including a reply that is not valid Base64. No
        /// commands are involved.
        /// </summary>
        public async Task<byte[]> GetPDFFileData(string pdfURL)
        {
            byte[] formDataResponse = null;
            var responseContent = string.Empty;
            HttpResponseMessage httpResponseMessage = new HttpResponseMessage();
            try
            {

                // The path goes in a GetFileContentRequest serialized to JSON, e.g. {"Path":
                // "..."}.
                HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(new GetFileContentRequest
                {
                   Path = pdfURL
                }), Encoding.UTF8, "application/json");


                var url = string.Format("{0}{1}", WSHelperHelper.GetAPIProviderServiceBaseUrl(),
                    WSHelperHelper.Verbs.PROVIDERSERVICE_GETFILECONTENT);

                var reqMessage = new HttpRequestMessage(HttpMethod.Get, url);
                reqMessage.Content = httpContent;

                // The request is sent as a POST with the content held by reqMessage; reqMessage
                // itself is never sent, so its GET method has no effect.
                httpResponseMessage =
                    await WSClient.Client.PostAsync(url,
                        reqMessage.Content);
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    responseContent = await httpResponseMessage.Content.ReadAsStringAsync();

                    // The same marker check as the other content calls; here it returns null at
                    // once.
                    if (responseContent.Equals("{}") || responseContent.Contains("Message") ||
                        responseContent.Contains("Session"))
                    {
                        formDataResponse = null;
                        return formDataResponse;
                    }
                    else
                    {
                        string val = JsonConvert.DeserializeObject<string>(responseContent);
                        // The decoded string is Base64, so a 4-character value such as "AQID"
                        // becomes the 3 bytes 1, 2, 3.
                        formDataResponse = Convert.FromBase64String(val);
                    }
                }

            }
            catch (Exception exception)
            {
                // Exceptions are swallowed here and the method returns whatever formDataResponse
                // holds, which is null unless decoding had already finished.
                var error = $"{exception.Message}" + "\n" + $"{exception.StackTrace}";

            }
            return formDataResponse;
        }
        #endregion

        #region Clinical Documents

        /// <summary>
        /// Uploads photos and/or a PDF as one multipart form with metadata fields for an order. The
        /// parts are added in this order: metadata fields, then a "File" name field and the bytes
        /// for each photo, then the same pair for the PDF. OK, Error or ConnectionError runs
        /// according to the status, and the method returns whether the status was a success. When
        /// dictParams is given, it replaces the entity and document-type fields.
        /// </summary>
        public async Task<bool> AddClinicalDocs(string sessionId, List<byte[]> media,  byte[] pdffile, int orderid, Dictionary<string, string> dictParams,
            Command OKCommand, Command ErrorCommand,
            Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            bool success = false;
            OrderResponse responseData = new OrderResponse();

            HttpResponseMessage httpResponseMessage =
                new HttpResponseMessage();

            try
            {
                // The boundary is made unique per call from the clock, e.g. ticks
                // 638000000000000000 give "----------638000000000000000".
                string multipartBoundary = string.Format("----------{0}", DateTime.Now.Ticks.ToString());
                MultipartFormDataContent formData = new MultipartFormDataContent(multipartBoundary);
                string checkFormDataHeader = "multipart/form-data; boundary=" + multipartBoundary;
                // The default Content-Type is swapped for one set without validation, so the
                // header reads exactly "multipart/form-data; boundary=<boundary>" with no quoting
                // added.
                formData.Headers.Remove("Content-Type");
                formData.Headers.TryAddWithoutValidation("Content-Type", checkFormDataHeader);

                // The Size field stays "0" when neither a PDF nor any photo is given.
                string length = "0";

                String docType = "Scanbot";
                String fileName = "PDFDocumentID.pdf";

                // A PDF takes priority for the metadata: when both a PDF and photos are passed,
                // the type is "Scanbot" and Size is the PDF length, e.g. 2048 bytes gives "2048",
                // but the photos are still attached below.
                if (pdffile != null)
                {
                    docType = "Scanbot";
                    fileName = "PDFDocumentID.pdf";
                    length = pdffile?.Length.ToString();
                }
                else if (media != null)
                {
                    docType = "Photo";
                    fileName = "photo.jpg";
                    // Only the first photo's length is reported as Size; an empty list keeps "0"
                    // with type "Photo".
                    if (media.Count() > 0)
                        length = media[0].Length.ToString();
                }


                // These three pairs are kept in variables so the same values can be removed from
                // the list when dictParams is supplied.
                KeyValuePair<string, string> dataEntityID = new KeyValuePair<string, string>("EntityID", orderid.ToString());
                KeyValuePair<string, string> dataEntityType = new KeyValuePair<string, string>("EntityType", "Order");
                KeyValuePair<string, string> dataDocumentTypeCode =
                    new KeyValuePair<string, string>("DocumentTypeCode", docType);

                string FileArg = string.Empty;

                List<KeyValuePair<string, string>> dataArguments = new List<KeyValuePair<string, string>>()
                {
                    new KeyValuePair<string, string>("key", sessionId),
                    new KeyValuePair<string, string>("DocumentID", Guid.NewGuid().ToString()),
                    new KeyValuePair<string, string>("StorageType", "DB"),
                    dataEntityID,
                    dataEntityType,
                    dataDocumentTypeCode,
                    new KeyValuePair<string, string>("UploadedClinicalDocument", "1"),
                    new KeyValuePair<string, string>("ContentType", "application/octet-stream"),
                    new KeyValuePair<string, string>("Size", length),
                    new KeyValuePair<string, string>("status", "1"),
                    new KeyValuePair<string, string>("IsDefault", "false"),
                    new KeyValuePair<string, string>("DocumentName", fileName),
                    new KeyValuePair<string, string>("CreatedBy", "SYSTEM"),
                };

                // KeyValuePair compares by key and value, so Remove finds the pairs added above;
                // the caller's dictionary entries are then appended, and any that repeat an
                // existing key produce a second part with that name.
                if (dictParams != null)
                {
                    dataArguments.Remove(dataEntityID);
                    dataArguments.Remove(dataEntityType);
                    dataArguments.Remove(dataDocumentTypeCode);
                    foreach (var item in dictParams)
                    {

                        dataArguments.Add(new KeyValuePair<string, string>(item.Key, item.Value));

                    }
                }
                // A null media list becomes empty so the photo loops below can run without null
                // checks.
                if (media == null)
                    media = new List<byte[]>();
                string txt = "";
                // The numbering is one-based, so two photos add PhotoSource1, PhotoDate1,
                // PhotoSource2 and PhotoDate2, each source set to "1" and each date set to today.
                for (int i = 1; i <= media.Count(); i++)
                {
                    txt = $"{i}";
                    dataArguments.Add(new KeyValuePair<string, string>("PhotoSource" + txt, "1"));
                    dataArguments.Add(new KeyValuePair<string, string>("PhotoDate" + txt, DateTime.Today.ToString()));
                }

                StringContent contentToSend = null;
                var count = 0;
                // Each field becomes a text part named by its key; a null value is sent as an
                // empty string, and the part's Content-Type header is removed so only its name and
                // text are sent.
                foreach (KeyValuePair<string, string> value in dataArguments)
                {
                    contentToSend = new StringContent((value.Value == null) ? "" : value.Value, Encoding.UTF8);
                    contentToSend.Headers.Remove("Content-Type");
                    formData.Add(contentToSend, value.Key);
                    formData.Headers.Remove("boundary");
                    count++;
                }
                int i1 = 1;
                ByteArrayContent imageToSend = null;

                // Every photo adds two parts, both named "File": a text part holding the file
                // name, then the bytes part with that name as its filename.
                foreach (var item in media)
                {
                    var value = new KeyValuePair<string, string>("File", "photo.jpg");
                    contentToSend = new StringContent(value.Value, Encoding.UTF8);
                    contentToSend.Headers.Remove("Content-Type");
                    formData.Add(contentToSend, value.Key);
                    formData.Headers.Remove("boundary");

                    // The bytes part sets its own disposition and content type because it is added
                    // without a name argument.
                    imageToSend = new ByteArrayContent(item);
                    imageToSend.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                    {
                        FileName = "photo.jpg",
                        Name = "File"
                    };

                    imageToSend.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

                    formData.Add(imageToSend);
                    i1++;
                }

                // The PDF goes last, with the same pair of parts as a photo but with the PDF file
                // name.
                if (pdffile != null)
                {
                    var value = new KeyValuePair<string, string>("File", "PDFDocumentID.pdf");
                    contentToSend = new StringContent(value.Value, Encoding.UTF8);
                    contentToSend.Headers.Remove("Content-Type");
                    formData.Add(contentToSend, value.Key);
                    formData.Headers.Remove("boundary");

                   imageToSend = new ByteArrayContent(pdffile);
                    imageToSend.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                    {
                        FileName = "PDFDocumentID.pdf",
                        Name = "File"
                    };

                    imageToSend.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

                    formData.Add(imageToSend);
                }

                var url =
                    $"{WSHelperHelper.GetServiceUrl()}{WSHelperHelper.Verbs.CLINICAL_DOCUMENTS}";

                var reqMessage = new HttpRequestMessage(HttpMethod.Post, url);
                reqMessage.Content = formData;



                WSClient.Client = null;
               WSClient.Client.Timeout = TimeSpan.FromSeconds(600);
                httpResponseMessage = await WSClient.Client.SendAsync(reqMessage,
                    HttpCompletionOption.ResponseContentRead);
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    var userContent =
                        await httpResponseMessage.Content.ReadAsStringAsync();
                }

                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    // The service instance itself is passed as the command parameter, not the
                    // response.
                    OKCommand.Execute(this);
                }
                else if (httpResponseMessage.StatusCode == HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute(this);
                }
                else
                {
                    ConnectionErrorCommand.Execute(httpResponseMessage);
                }
                // The return value mirrors the status: true only for a 2xx reply, whichever
                // command ran.
                success = httpResponseMessage.IsSuccessStatusCode;
            }
            catch (Exception exception)
            {
                success = false;
                // The variable starts as a new message and is only replaced by a sent response, so
                // this branch hands ConnectionErrorCommand whatever message is held when the
                // exception occurs.
                if (httpResponseMessage != null)
                {
                    ConnectionErrorCommand.Execute(httpResponseMessage);
                }
                else
                {
                    ExceptionCommand.Execute(exception.Message);
                }
            }

            return success;
        }

        /// <summary>
        /// Uploads one clinical document as Base64 text inside multipart form fields for a rental
        /// order. The document type depends on orderid. OK, Error or ConnectionError runs according
        /// to the status, and the method returns whether the status was a success. A null appType
        /// throws inside the try block and goes to the catch path.
        /// </summary>
        public async Task<bool> SaveClinicalDocPDF(string RONumber,string sessionId, byte[] media, byte[] pdffile, int orderid, int docTypeID, int docCount, string appType,
            Command OKCommand, Command ErrorCommand,
            Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            bool success = false;
            OrderResponse responseData = new OrderResponse();

            HttpResponseMessage httpResponseMessage =
                new HttpResponseMessage();

            try
            {
                string multipartBoundary = string.Format("----------{0}", DateTime.Now.Ticks.ToString());
                MultipartFormDataContent formData = new MultipartFormDataContent(multipartBoundary);
                string checkFormDataHeader = "multipart/form-data; boundary=" + multipartBoundary;
                formData.Headers.Remove("Content-Type");
                formData.Headers.TryAddWithoutValidation("Content-Type", checkFormDataHeader);

                String docType = "Scanbot";
                // An orderid of -1 marks an external document ("ExtClinicalDoc"); any other value,
                // including 0, gives "ClinicalDoc".
                if (orderid == -1)
                {
                    docType = "ExtClinicalDoc";
                }
                else
                {
                    docType = "ClinicalDoc";
                }

                string FileArg = string.Empty;

                // All metadata travels as form text fields; numbers are sent as their decimal
                // strings, e.g. docTypeID 3 becomes "3".
                List<KeyValuePair<string, string>> dataArguments = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("RentalOrderNo", RONumber),
                    new KeyValuePair<string, string>("DocType", docType),
                    new KeyValuePair<string, string>("key", sessionId),
                    new KeyValuePair<string, string>("clinicalDocTypeID", docTypeID.ToString()),
                    new KeyValuePair<string, string>("DocCount", docCount.ToString()),
                    new KeyValuePair<string, string>("EntityId", orderid.ToString()),
                    new KeyValuePair<string, string>("appType", appType.ToString())
                };

                // Files are sent as Base64 text, not as binary parts, so 3 bytes become 4
                // characters and the size grows by about a third.
                if (pdffile != null)
                {
                    var filePDFDoc = System.Convert.ToBase64String(pdffile);
                    dataArguments.Add(new KeyValuePair<string, string>("ScannedDoc", filePDFDoc));
                }

                // The media bytes use the same "ScannedDoc" name, so passing both arrays sends two
                // fields with that name, the PDF first.
                if (media != null)
                {
                    var filePDFDoc = System.Convert.ToBase64String(media);
                    dataArguments.Add(new KeyValuePair<string, string>("ScannedDoc", filePDFDoc));
                }

                StringContent contentToSend = null;
                var count = 0;
                // Each field becomes an unnamed-type text part named by its key, with null values
                // sent as empty strings.
                foreach (KeyValuePair<string, string> value in dataArguments)
                {
                    contentToSend = new StringContent((value.Value == null) ? "" : value.Value, Encoding.UTF8);
                    contentToSend.Headers.Remove("Content-Type");
                    formData.Add(contentToSend, value.Key);
                    formData.Headers.Remove("boundary");
                    count++;
                }

                var url =
                    $"{WSHelperHelper.GetClinicalDocumentBaseUrl()}{WSHelperHelper.Verbs.SAVE_CLINICAL_DOCUMENTS}";

                var reqMessage = new HttpRequestMessage(HttpMethod.Post, url);
                reqMessage.Content = formData;


                WSClient.Client = null;
                WSClient.Client.Timeout = TimeSpan.FromSeconds(600);
                httpResponseMessage = await WSClient.Client.SendAsync(reqMessage,
                    HttpCompletionOption.ResponseContentRead);
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    var userContent =
                        await httpResponseMessage.Content.ReadAsStringAsync();
                }

                // As in AddClinicalDocs, the commands receive the service instance, not the
                // response body.
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    OKCommand.Execute(this);
                }
                else if (httpResponseMessage.StatusCode == HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute(this);
                }
                else
                {
                    ConnectionErrorCommand.Execute(httpResponseMessage);
                }
                success = httpResponseMessage.IsSuccessStatusCode;
            }
            catch (Exception exception)
            {
                success = false;
                // As in AddClinicalDocs, this hands ConnectionErrorCommand the message held when
                // the exception occurred, whether that is the initial new message or a received
                // response.
                if (httpResponseMessage != null)
                {
                    ConnectionErrorCommand.Execute(httpResponseMessage);
                }
                else
                {
                    ExceptionCommand.Execute(exception.Message);
                }
            }

            return success;
        }

        #endregion

        /// <summary>
        /// This method is used to Submit Re-supply Order by creating requisition through MuleSoft for Existing Order 
        /// </summary>
        /// <param name="reqObject"></param>
        /// <param name="OKCommand"></param>
        /// <param name="ErrorCommand"></param>
        /// <param name="ConnectionErrorCommand"></param>
        /// <param name="ExceptionCommand"></param>
        /// <returns></returns>
        public async Task<string> SubmitReSupplyOrderByMuleSoft(MuleReSupplyOrderRequestObject reqObject,
            Command<string> OKCommand, Command ErrorCommand,
            Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            // The OK command receives this value, which stays an empty string; it is set to null
            // only in the catch block.
            string versionResponse = "";
            try
            {
                HttpResponseMessage httpResponseMessage =
                    new HttpResponseMessage();
                var responseContent = string.Empty;
                var url = string.Format("{0}{1}", WSHelperHelper.GetMulesoftServiceUrl(), WSHelperHelper.Verbs.MULESOFT_SUBMIT_RE_SUPPLY_ORDER);
                // The whole request object is serialized to JSON as the body, and the
                // identification headers below are attached to that content.
                var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(reqObject), Encoding.UTF8, "application/json");
                content.Headers.Add("client-id", EnvironmentHelper.Configuration.clientId);
                content.Headers.Add("client-secret", EnvironmentHelper.Configuration.clientSecret);
                content.Headers.Add("appId", WSClient.appId);
                var reqMessage = new HttpRequestMessage(HttpMethod.Post, url);
                reqMessage.Content = content;
                if (Device.RuntimePlatform == "Android")
                {
                    httpResponseMessage = await WSClient.AndroidClient.SendAsync(reqMessage,
                        HttpCompletionOption.ResponseContentRead);
                }
                else
                {
                    httpResponseMessage = await WSClient.Client.SendAsync(reqMessage,
                        HttpCompletionOption.ResponseContentRead);
                }

                // On success the body is read into responseContent, but it is not parsed or passed
                // on.
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    responseContent = await httpResponseMessage.Content.ReadAsStringAsync();
                }
                else
                {
                    var data = httpResponseMessage.Content.ReadAsStringAsync().Result;
                }
                content.Dispose();
                // A 2xx status runs OK with the empty string, a 500 runs Error with a fixed
                // message, and any other status runs ConnectionError with the full response.
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    OKCommand.Execute(versionResponse);
                }
                else if (httpResponseMessage.StatusCode == HttpStatusCode.NoContent)
                {
                    OKCommand.Execute(versionResponse);
                }
                else if (httpResponseMessage.StatusCode == HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                }
                else
                {
                    ConnectionErrorCommand.Execute(httpResponseMessage);
                }
            }
            catch (Exception exception)
            {
                // Null separates an exception from the empty string returned on every path without
                // an exception.
                versionResponse=null;
                ExceptionCommand.Execute(exception.Message);
            }
            return versionResponse;
        }

        /// <summary>
        /// Requests a rental order's PDF content by posting the session key, order number and order
        /// ID as multipart fields. The reply is a JSON string, which is decoded and passed to
        /// OKCommand and also returned. The method returns an empty string on a failure status or
        /// an exception.
        /// </summary>
        public async Task<string> GetPDFFileContentByRONumber(string sessionId, string RONumber, string orderID, Command<string> OKCommand, Command ErrorCommand,
            Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            // Stays an empty string unless a success body decodes.
            string PDFContentResponse = "";
            try
            {
                HttpResponseMessage httpResponseMessage =
                    new HttpResponseMessage();
                var responseContent = string.Empty;

                var url = WSHelperHelper.GetPdfBaseUrl() + WSHelperHelper.Verbs.GET_PDF_FILE_CONTENT;

                // The boundary here is a fixed literal rather than a per-call value; the
                // Content-Type header is then rewritten to match it exactly.
                string multipartBoundary = "----WebKitFormBoundary7MA4YWxkTrZu0gW";
                MultipartFormDataContent formData = new MultipartFormDataContent(multipartBoundary);
                string checkFormDataHeader = "multipart/form-data; boundary=" + multipartBoundary;
                formData.Headers.Remove("Content-Type");
                formData.Headers.TryAddWithoutValidation("Content-Type", checkFormDataHeader);

                // Exactly three fields are sent; a null value is sent as an empty string by the
                // loop below.
                List<KeyValuePair<string, string>> dataArguments = new List<KeyValuePair<string, string>>();

                dataArguments.Add(new KeyValuePair<string, string>("key", sessionId));
                dataArguments.Add(new KeyValuePair<string, string>("RentalOrderNo", RONumber));
                dataArguments.Add(new KeyValuePair<string, string>("orderid", orderID));

                StringContent contentToSend = null;
                var count = 0;
                foreach (KeyValuePair<string, string> value in dataArguments)
                {
                    contentToSend = new StringContent((value.Value == null) ? "" : value.Value, Encoding.UTF8);
                    contentToSend.Headers.Remove("Content-Type");
                    formData.Add(contentToSend, value.Key);
                    formData.Headers.Remove("boundary");
                    count++;
                }
                var reqMessage = new HttpRequestMessage(HttpMethod.Post, url);
                reqMessage.Content = formData;

                // The form is posted straight from the content; reqMessage only holds it.
                httpResponseMessage = await WSClient.Client.PostAsync(url,
                    reqMessage.Content);
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    responseContent = await httpResponseMessage.Content.ReadAsStringAsync();
                    // The body is a JSON-encoded string, so it is decoded once; a body that is not
                    // a JSON string throws and goes to the catch path.
                    PDFContentResponse = JsonConvert.DeserializeObject<string>(responseContent);
                }
                else
                {
                    var data = httpResponseMessage.Content.ReadAsStringAsync().Result;
                }
                // The form content is disposed once the reply is in hand; the status checks below
                // only use the response.
                formData.Dispose();
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    OKCommand.Execute(PDFContentResponse);
                }
                else if (httpResponseMessage.StatusCode == HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                }
                else
                {
                    ConnectionErrorCommand.Execute(httpResponseMessage);
                }
            }
            catch (Exception exception)
            {
                // An exception resets the result to an empty string, the same value a failure
                // status returns.
                PDFContentResponse = "";
                ExceptionCommand.Execute(exception.Message);
            }
            return PDFContentResponse;
        }
    }
}
