/*
 * Builds and posts order-related requests to the provider web service, and reads order and
 * distributor lists back from it. Each method follows the same path: it assembles form fields
 * (multipart for the clinical forms, URL-encoded for the rest), prefixes the service address from
 * WSHelperHelper, and sends a POST through the shared WSClient.Client. The submit methods report
 * their outcome by executing the caller's Command objects rather than through their return value.
 * The read methods parse the JSON body into Order or Distributor lists. The clinical methods carry
 * no session key field in their bodies, while the supply order and read methods send it as "key".
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Http;
using System.Threading.Tasks;
using System.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using beldeLin.Controls.iOnHealingDataEntities;
using Xamarin.Forms;
using System.Net.Http.Headers;
using System.Net;


namespace belroRel.WebServices
{
    public partial class ProviderServices
    {

        /// <summary>
        /// Sends one multipart request to "VACOrderClinicalInformation" holding the order's fields,
        /// photo metadata, the second form's values, the photos and an optional PDF. Parts go out
        /// in that order, so a maintainer adding fields should keep photo metadata and photo parts
        /// numbered alike. Success, server error and other statuses each trigger a different
        /// command; the returned OrderResponse is the instance created at the start.
        /// </summary>
        public async Task<OrderResponse> SubmitCombinedForm(string sessionId, List<byte[]> media, byte[] pdffile, Order order, List<KeyValuePair<string, string>> secondFormValues , Command OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            // Nothing below assigns into this object, so callers get it back empty and must rely
            // on the commands for the result.
            OrderResponse orderResponse = new OrderResponse();
            HttpResponseMessage responseMessage = new HttpResponseMessage();
            // Everything from building the form to reading the reply sits in one try, so a bad
            // input such as a null media list ends in the catch handler instead of propagating to
            // the caller.
            try
            {
                // Create the form data content.
                string stringBoundary = string.Format("----------{0}", DateTime.Now.Ticks.ToString());
                // The boundary is ten dashes plus the current tick count, for example "----------"
                // followed by an 18-digit number, about 28 characters made only of dashes and
                // digits, which stays within multipart's boundary rules.
                MultipartFormDataContent content = new MultipartFormDataContent(stringBoundary);
                string contentType = "multipart/form-data; boundary=" + stringBoundary;
                // The default Content-Type set by MultipartFormDataContent is swapped for one
                // written here as plain text, so the header shows the boundary exactly as built
                // above.
                content.Headers.Remove("Content-Type");
                content.Headers.TryAddWithoutValidation("Content-Type", contentType);

                string mime = string.Empty;

                //prepare the request object

                 var ClinicalInfoContent = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair< string, string>(nameof(order.EntityGUID),order.EntityGUID),
                    new KeyValuePair< string, string>(nameof(order.CustomerFirstName),order.CustomerFirstName),
                    new KeyValuePair< string, string>(nameof(order.CustomerLastName),order.CustomerLastName),
                    new KeyValuePair< string, string>(nameof(order.CustomerDOB),order.CustomerDOB.ToString()),
                    new KeyValuePair< string, string>(nameof(order.CustomerPhoneNo),order.CustomerPhoneNo),
                     new KeyValuePair< string, string>(nameof(order.InsuranceProviderType),order.InsuranceProviderType),
                      new KeyValuePair< string, string>(nameof(order.InsuranceProviderName),order.InsuranceProviderName),
                      new KeyValuePair< string, string>(nameof(order.InsurancePolicyNumber),order.InsurancePolicyNumber),
                     new KeyValuePair< string, string>(nameof(order.ShippingAddressType),order.ShippingAddressType),
                    new KeyValuePair< string, string>(nameof(order.OrderType),order.OrderType.ToString()),
                    new KeyValuePair< string, string>(nameof(order.IsTransition),order.IsTransition),
                     new KeyValuePair< string, string>(nameof(order.TransitionReason),order.TransitionReason),
                      new KeyValuePair< string, string>(nameof(order.TransitionFromFacilityName),order.TransitionFromFacilityName),
                       new KeyValuePair< string, string>(nameof(order.TransitionFromContactName),order.TransitionFromContactName),
                        new KeyValuePair< string, string>(nameof(order.TransitionFromContactPhoneNumber),order.TransitionFromContactPhoneNumber),
                         new KeyValuePair< string, string>(nameof(order.TransitionFromFacilityAddress1),order.TransitionFromFacilityAddress1),
                          new KeyValuePair< string, string>(nameof(order.TransitionFromFacilityAddress2),order.TransitionFromFacilityAddress2),
                           new KeyValuePair< string, string>(nameof(order.TransitionFromFacilityPostalCode),order.TransitionFromFacilityPostalCode),
                            new KeyValuePair< string, string>(nameof(order.TransitionFromFacilityCity),order.TransitionFromFacilityCity),
                             new KeyValuePair< string, string>(nameof(order.TransitionFromFacilityStateCode),order.TransitionFromFacilityStateCode),
                    new KeyValuePair< string, string>(nameof(order.ShippingShipToName),order.ShippingShipToName),
                    new KeyValuePair< string, string>(nameof(order.TherapyDueDate),order.TherapyDueDate.ToString()),

                    new KeyValuePair< string, string>(nameof(order.TherapyDuration),order.TherapyDuration),
                    new KeyValuePair< string, string>(nameof(order.SerialNumber),order.SerialNumber),

                    new KeyValuePair< string, string>(nameof(order.PrescriptionMethod),order.PrescriptionMethod.ToString()),
                    new KeyValuePair< string, string>(nameof(order.PrescriberNPI),order.PrescriberNPI),
                    new KeyValuePair< string, string>(nameof(order.PrescriberFirstName),order.PrescriberFirstName),
                    new KeyValuePair< string, string>(nameof(order.PrescriberLastName),order.PrescriberLastName),
                    new KeyValuePair< string, string>(nameof(order.PrescriberEmailAddress),order.PrescriberEmailAddress),
                    new KeyValuePair< string, string>(nameof(order.IsNonLinked),order.IsNonLinked.ToString()),

                    //additional fields for future use
                    new KeyValuePair< string, string>("TherapyGoal","0"),
                    new KeyValuePair< string, string>("IsRequesterPrescriber","false"),

                    new KeyValuePair< string, string>("CustomerAddressLine1",(string.IsNullOrWhiteSpace(order.CustomerAddressLine1)?"":order.CustomerAddressLine1 )),
                    new KeyValuePair< string, string>("CustomerAddressLine2", (string.IsNullOrWhiteSpace(order.CustomerAddressLine2)?"":order.CustomerAddressLine2 )),
                    new KeyValuePair< string, string>("CustomerCity",(string.IsNullOrWhiteSpace(order.CustomerCity)?"":order.CustomerCity)),
                    new KeyValuePair< string, string>("CustomerStateCode",( string.IsNullOrWhiteSpace(order.CustomerStateCode)?"":order.CustomerStateCode)),
                    new KeyValuePair< string, string>("CustomerPostalCode", (string.IsNullOrWhiteSpace(order.CustomerPostalCode)?"":order.CustomerPostalCode) ),
                    new KeyValuePair< string, string>("ShippingAddressLine1",(string.IsNullOrWhiteSpace(order.ShippingAddressLine1)?"":order.ShippingAddressLine1 )),
                    new KeyValuePair< string, string>("ShippingAddressLine2",(string.IsNullOrWhiteSpace(order.ShippingAddressLine2)?"":order.ShippingAddressLine2)),
                    new KeyValuePair< string, string>("ShippingCity",(string.IsNullOrWhiteSpace(order.ShippingCity)?"":order.ShippingCity)),
                    new KeyValuePair< string, string>("ShippingStateCode",(string.IsNullOrWhiteSpace(order.ShippingStateCode)?"":order.ShippingStateCode)),
                    new KeyValuePair< string, string>("ShippingPostalCode",(string.IsNullOrWhiteSpace(order.ShippingPostalCode)?"":order.ShippingPostalCode)),
                    new KeyValuePair< string, string>("DeliveryDueDate",(!order.DeliveryDueDate.HasValue?"":order.DeliveryDueDate.ToString())),
                    new KeyValuePair< string, string>("HCPAdministeringDressingChanges",(string.IsNullOrWhiteSpace(order.HCPAdministeringDressingChanges)?"":order.HCPAdministeringDressingChanges)),
                    new KeyValuePair< string, string>("HCPDressingFacilityName",(string.IsNullOrWhiteSpace(order.HCPDressingFacilityName)?"":order.HCPDressingFacilityName)),
                    new KeyValuePair< string, string>("HCPDressingPhoneNo",(string.IsNullOrWhiteSpace(order.HCPDressingPhoneNo)?"":order.HCPDressingPhoneNo)),
                    new KeyValuePair< string, string>("HCPDressingStreetAddress1",(string.IsNullOrWhiteSpace(order.HCPDressingStreetAddress1)?"":order.HCPDressingStreetAddress1)),
                    new KeyValuePair< string, string>("HCPDressingStreetAddress2",(string.IsNullOrWhiteSpace(order.HCPDressingStreetAddress2)?"":order.HCPDressingStreetAddress2)),
                    new KeyValuePair< string, string>("HCPDressingZipCode",(string.IsNullOrWhiteSpace(order.HCPDressingZipCode)?"":order.HCPDressingZipCode)),
                    new KeyValuePair< string, string>("HCPDressingCity",(string.IsNullOrWhiteSpace(order.HCPDressingCity)?"":order.HCPDressingCity)),
                    new KeyValuePair< string, string>("HCPDressingState",(string.IsNullOrWhiteSpace(order.HCPDressingState)?"":order.HCPDressingState)),
                    new KeyValuePair< string, string>("CustomerEmail",(string.IsNullOrWhiteSpace(order.CustomerEmail)?"":order.CustomerEmail)),
                    new KeyValuePair< string, string>("NeedByTime",(string.IsNullOrWhiteSpace(order.NeedByTime)?"":order.NeedByTime)),
                    new KeyValuePair< string, string>("OrderNotes", order.OrderNotes),




                };

                var filesPhotoId = "";
                // Adds a PhotoSource and PhotoDate pair per photo, counting from 1; with three
                // photos this yields PhotoSource1..PhotoSource3, each "1", and
                // PhotoDate1..PhotoDate3, each today's date formatted in the current culture. The
                // numbering matches the Photo1..Photo3 file parts added later.
                for (int i = 1; i <= media.Count(); i++)
                {
                    filesPhotoId = i.ToString();
                    ClinicalInfoContent.Add(new KeyValuePair<string, string>("PhotoSource" + filesPhotoId, "1"));
                    ClinicalInfoContent.Add(new KeyValuePair<string, string>("PhotoDate" + filesPhotoId, DateTime.Today.ToString()));
                }

                // The second form's pairs go after the order fields without any check for repeated
                // keys, so a key already present is sent twice as two separate parts.
                ClinicalInfoContent.AddRange(secondFormValues);

                var fieldsList = "";
                for (int i = 0; i < ClinicalInfoContent.Count; i++)
                {
                    fieldsList += "\n" + ClinicalInfoContent[i].Key + ":" + ClinicalInfoContent[i].Value;
                }

                //add normal data to the multipart form object
                StringContent stContent = null;
                var count = 0;
                foreach (var kvp in ClinicalInfoContent)
                {
                    // StringContent rejects a null string, so null values are sent as empty text;
                    // this covers fields such as OrderNotes that are not normalised when the list
                    // is built.
                    stContent = new StringContent(kvp.Value == null ? "" : kvp.Value, Encoding.UTF8);
                    // Removing the per-part Content-Type leaves each text field with only its
                    // form-data disposition naming the key.
                    stContent.Headers.Remove("Content-Type");
                    content.Add(stContent, kvp.Key);
                    content.Headers.Remove("boundary");
                    count++;
                }

                // Starts at 1 so file part names line up with the PhotoSource/PhotoDate numbering
                // built earlier.
                var counterFiles = 1;
                //set the picture parameter
                ByteArrayContent fileStreamContentPhotos = null;
                // Each byte array becomes one file part; an empty media list sends no photo parts,
                // and a null entry makes ByteArrayContent throw into the catch handler.
                foreach (var pic in media)
                {
                    fileStreamContentPhotos = new ByteArrayContent(pic);
                    // The disposition is set before adding, so the part keeps these names; for the
                    // second photo this gives name "Photo2" and filename "Photo2.jpg".
                    fileStreamContentPhotos.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                    {
                        FileName = string.Format("Photo{0}.jpg", counterFiles),
                        Name = string.Format("Photo{0}",counterFiles)
                    };
                    // Photos are labelled as generic binary data even though their file names end
                    // in .jpg.
                    fileStreamContentPhotos.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

                    //add the picture to the multipart form object
                    content.Add(fileStreamContentPhotos);
                    counterFiles++;
                }

                // When a PDF is given, two parts share the name PDFDocumentID: first a text field
                // whose value is the file name, then the file part itself. With no PDF, neither
                // part is sent.
                if(pdffile != null)
                {
                    {
                        // The pair only packages the fixed name and value; it is added as a text
                        // part exactly like the clinical fields above.
                        var pdfId = new KeyValuePair<string, string>("PDFDocumentID", "PDFDocumentID.pdf");
                        stContent = new StringContent(pdfId.Value, Encoding.UTF8);
                        stContent.Headers.Remove("Content-Type");
                        content.Add(stContent, pdfId.Key);
                        content.Headers.Remove("boundary");

                        // Reuses the photo variable for the PDF part; the earlier photo parts are
                        // already in the form, so reassigning it does not affect them.
                        fileStreamContentPhotos = new ByteArrayContent(pdffile);
                        fileStreamContentPhotos.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                        {
                            FileName = "PDFDocumentID.pdf",
                            Name = "PDFDocumentID"
                        };
                        fileStreamContentPhotos.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

                        content.Add(fileStreamContentPhotos);
                    }
                }

                
               


            
                //create a send request to api object
                var serviceUrl = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), "VACOrderClinicalInformation");
                // The request is always a POST to the service base address with the endpoint name
                // appended directly, so the base address must end where the name can follow.
                var request = new HttpRequestMessage(HttpMethod.Post, serviceUrl);
                request.Content = content;
                // ResponseContentRead makes the call wait until the whole reply body is buffered
                // before the status checks run.
                responseMessage = await WSClient.Client.SendAsync(request, HttpCompletionOption.ResponseContentRead);

                if (responseMessage.IsSuccessStatusCode)
                {
                   
                    var responsestring = await responseMessage.Content.ReadAsStringAsync();
                }

                // Any 2xx status runs OKCommand with this service as parameter; exactly 500 runs
                // ErrorCommand; every other status, such as 401, 404 or 503, hands the whole
                // response to ConnectionErrorCommand so the caller can inspect it.
                if (responseMessage.IsSuccessStatusCode)
                {
                    OKCommand.Execute(this);
                }
                else if (responseMessage.StatusCode == HttpStatusCode.InternalServerError)
                {
                    // Receives the service instance, not a message; the caller decides what to
                    // show.
                    ErrorCommand.Execute(this);
                }
                else
                {
                    // The response object is passed so the caller can read its status code or
                    // body.
                    ConnectionErrorCommand.Execute(responseMessage);
                }

            }
            catch (Exception ex)
            {
                // Exceptions from building, sending or reading land here; nothing is rethrown, and
                // the method still returns the empty OrderResponse below.
                if (responseMessage != null)
                {
                    ConnectionErrorCommand.Execute(responseMessage);
                }
                else
                {
                    ExceptionCommand.Execute(ex.Message);
                }
            }
            // The outcome has already been signalled through one of the commands by the time this
            // value is returned.
            return orderResponse;
        }

        /// <summary>
        /// Posts a caller-built list of fields as a multipart form to "clinicalInformation", using
        /// the same boundary setup, null-to-empty handling and command dispatch as the combined
        /// form. No files are attached, and an empty list sends a form with no parts.
        /// </summary>
        public async Task<OrderResponse> SubmitClinicalInfoForm(List<KeyValuePair<string,string>> values, Command OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            OrderResponse orderResponse = new OrderResponse();
            HttpResponseMessage responseMessage = new HttpResponseMessage();
            try
            {
                // Create the form data content.
                string stringBoundary = string.Format("----------{0}", DateTime.Now.Ticks.ToString());
                MultipartFormDataContent content = new MultipartFormDataContent(stringBoundary);
                string contentType = "multipart/form-data; boundary=" + stringBoundary;
                content.Headers.Remove("Content-Type");
                content.Headers.TryAddWithoutValidation("Content-Type", contentType);

                string mime = string.Empty;

                //add normal data to the multipart form object
                StringContent stContent = null;
                var count = 0;
                // Keys are sent in list order and duplicates are kept, each becoming its own
                // form-data part.
                foreach (var kvp in values)
                {
                    stContent = new StringContent(kvp.Value == null ? "" : kvp.Value, Encoding.UTF8);
                    stContent.Headers.Remove("Content-Type");
                    content.Add(stContent, kvp.Key);
                    content.Headers.Remove("boundary");
                    count++;
                }
                //create a send request to api object
                var serviceUrl = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), "clinicalInformation");
                var request = new HttpRequestMessage(HttpMethod.Post, serviceUrl);
                request.Content = content;
                responseMessage = await WSClient.Client.SendAsync(request, HttpCompletionOption.ResponseContentRead);

                if (responseMessage.IsSuccessStatusCode)
                {
                    var responsestring = await responseMessage.Content.ReadAsStringAsync();
                }

                // Same dispatch as the combined form: 2xx runs OKCommand with this service, 500
                // runs ErrorCommand, and any other status passes the response to
                // ConnectionErrorCommand.
                if (responseMessage.IsSuccessStatusCode)
                {
                    OKCommand.Execute(this);
                }
                else if (responseMessage.StatusCode == HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute(this);
                }
                else
                {
                    ConnectionErrorCommand.Execute(responseMessage);
                }

            }
            catch (Exception ex)
            {
                if (responseMessage != null)
                {
                    ConnectionErrorCommand.Execute(responseMessage);
                }
                else
                {
                    ExceptionCommand.Execute(ex.Message);
                }
            }
            return orderResponse;
        }

        /// <summary>
        /// Posts a supply order as URL-encoded fields to the POST_ORDER endpoint, combining order
        /// details with the main and additional dressing choices and the canister count. On success
        /// it passes the server's OrderID string to OKCommand; on a 500 it passes a fixed message
        /// to ErrorCommand; other statuses and exceptions go to ConnectionErrorCommand or
        /// ExceptionCommand.
        /// </summary>
        public async Task<OrderResponse> SubmitSupplyOrder(string sessionId, Order order, string mainDressingId,string mainDrssingSizeId,int mainDressingQty, string additionalDressingId, string additionalDrssingSizeId, int additionalDressingQty, int CanisterQty, Command<string> OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            // As with the clinical forms, this object is returned unchanged; the new order's id
            // reaches the caller only through OKCommand.
            OrderResponse orderResponse = new OrderResponse();
            HttpResponseMessage responseMessage = new HttpResponseMessage();
            try
            {
                //prepare the request object
                var content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair< string, string>("key",sessionId),
                    new KeyValuePair< string, string>(nameof(order.EntityGUID),order.EntityGUID),
                    new KeyValuePair< string, string>(nameof(order.CustomerFirstName),order.CustomerFirstName),
                    new KeyValuePair< string, string>(nameof(order.CustomerLastName),order.CustomerLastName),
                    new KeyValuePair< string, string>(nameof(order.CustomerDOB),order.CustomerDOB.ToString()),
                    new KeyValuePair< string, string>(nameof(order.HCPName),order.HCPName),
                    new KeyValuePair< string, string>(nameof(order.HCPLicenseType),order.HCPLicenseType.ToString()),
                    new KeyValuePair< string, string>(nameof(order.HCPAdditionalLicenseTypeOrJobRole),order.HCPAdditionalLicenseTypeOrJobRole.ToString()),
                    new KeyValuePair< string, string>(nameof(order.HCPFacilityName),order.HCPFacilityName),
                    new KeyValuePair< string, string>(nameof(order.HCPFacilityType),order.HCPFacilityType.ToString()),
                    new KeyValuePair< string, string>(nameof(order.HCPPhoneNo),order.HCPPhoneNo),
                    new KeyValuePair< string, string>(nameof(order.VacUnit),order.VacUnit),
                    new KeyValuePair< string, string>(nameof(order.VacUnitDescription),order.VacUnitDescription),
                    new KeyValuePair< string, string>(nameof(order.ReplenishmentPeriod),order.ReplenishmentPeriod),
                    new KeyValuePair< string, string>(nameof(order.ReplenishmentOption),order.ReplenishmentOption),
                    new KeyValuePair< string, string>(nameof(order.InventoryFrequencyOfChanges),order.InventoryFrequencyOfChanges),
                    new KeyValuePair< string, string>(nameof(order.InventoryDressingKits),order.InventoryDressingKits),
                    new KeyValuePair< string, string>(nameof(order.InventoryCanisters),order.InventoryCanisters),
                    new KeyValuePair< string, string>(nameof(order.ResupplyJustification),order.ResupplyJustification.ToString()),
                    new KeyValuePair< string, string>(nameof(order.OrderNotes),order.OrderNotes),
                    new KeyValuePair< string, string>(nameof(order.OrderType),order.OrderType.ToString()),
                    new KeyValuePair< string, string>("CustomerRentalOrderNo",order.CustomerRentalOrderNo),
                    new KeyValuePair< string, string>("MainProductID",mainDressingId),
                    new KeyValuePair< string, string>("MainProductSizeID",mainDrssingSizeId),
                    new KeyValuePair< string, string>("MainProductQuantity",mainDressingQty.ToString()),
                    new KeyValuePair< string, string>("AdditionalProductID",additionalDressingId),
                    new KeyValuePair< string, string>("AdditionalProductSizeID",additionalDrssingSizeId),
                    new KeyValuePair< string, string>("AdditionalProductQuantity",additionalDressingQty.ToString()),
                    new KeyValuePair< string, string>("CanisterQuantity",CanisterQty.ToString()),
                    new KeyValuePair< string, string>("IsNonLinked",order.IsNonLinked.ToString()),
                    new KeyValuePair< string, string>("CustomerAddressLine1",(string.IsNullOrWhiteSpace(order.CustomerAddressLine1)?"":order.CustomerAddressLine1 )),
                    new KeyValuePair< string, string>("CustomerAddressLine2", (string.IsNullOrWhiteSpace(order.CustomerAddressLine2)?"":order.CustomerAddressLine2 )),
                    new KeyValuePair< string, string>("CustomerCity",(string.IsNullOrWhiteSpace(order.CustomerCity)?"":order.CustomerCity)),
                    new KeyValuePair< string, string>("CustomerStateCode",( string.IsNullOrWhiteSpace(order.CustomerStateCode)?"":order.CustomerStateCode)),
                    new KeyValuePair< string, string>("CustomerPostalCode", (string.IsNullOrWhiteSpace(order.CustomerPostalCode)?"":order.CustomerPostalCode) )

                });

                //create a send request to api object
                var serviceUrl = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.POST_ORDER);
                // The URL-encoded body carries the session id under the field name "key", which
                // the read methods below also use.
                var request = new HttpRequestMessage(HttpMethod.Post, serviceUrl);
                request.Content = content;

                //send request to api
                responseMessage = await WSClient.Client.SendAsync(request, HttpCompletionOption.ResponseContentRead);
                // Stays empty unless a 2xx reply is parsed, and is read only in the success branch
                // that follows.
                string OrderID = "";

                if (responseMessage.IsSuccessStatusCode)
                {
                    var responsestring = await responseMessage.Content.ReadAsStringAsync();
                    // The reply body must be a JSON object; an array or invalid JSON makes the
                    // conversion throw into the catch handler.
                    JObject Jobject = JsonConvert.DeserializeObject<JObject>(responsestring);

                    // A reply like {"OrderID": 1234} gives "1234"; if the OrderID property is
                    // absent the indexer returns null and ToString throws, so a 2xx reply without
                    // an id ends in the catch handler rather than OKCommand.
                    OrderID = Jobject["OrderID"].ToString();                
                }
                if (responseMessage.IsSuccessStatusCode)
                {
                    // This command takes a string, unlike the clinical submit methods whose
                    // OKCommand receives the service instance.
                    OKCommand.Execute(OrderID);
                }
                else if(responseMessage.StatusCode == HttpStatusCode.InternalServerError)
                {
                    // The non-generic ErrorCommand receives a fixed message here, whereas the
                    // clinical methods pass the service instance.
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                }
                else
                {
                    // Statuses other than 2xx and 500 reach here with the full response attached.
                    ConnectionErrorCommand.Execute(responseMessage);
                }

            }
            catch (Exception ex)
            {
                if (responseMessage != null)
                {
                    ConnectionErrorCommand.Execute(responseMessage);
                }
                else
                {
                    ExceptionCommand.Execute(ex.Message);
                }
            }
            return orderResponse;
        }

        /// <summary>
        /// Fetches the latest orders for a session from ORDERS_GET_LATEST. The result separates
        /// failure from absence: Orders is null after an exception, but an empty list when the call
        /// returns a non-success status or the body holds no orders.
        /// </summary>
        public async Task<GetLatestOrdersResponse > GetOrders(string sessionId)
        {
            GetLatestOrdersResponse orderResponse = new GetLatestOrdersResponse();
            HttpResponseMessage response = new HttpResponseMessage();
            List<Order> listOrders = new List<Order>();
            try
            {
                //prepare the request object
                var content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair< string, string>("key",sessionId),
                });

                //create a send request to api object
                var serviceUrl = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.ORDERS_GET_LATEST);
                var request = new HttpRequestMessage(HttpMethod.Post, serviceUrl);
                request.Content = content;

                //send request to api
                response = await WSClient.Client.SendAsync(request);

                if (response.IsSuccessStatusCode)
                {
                    // The body is read by blocking on the task's Result inside this async method
                    // before parsing it as a JSON object.
                    var jsonResp = JObject.Parse(response.Content.ReadAsStringAsync().Result);
                    var orders = jsonResp["Orders"];
                    if (orders != null)
                    {
                        // The body nests orders as Orders.Order; a missing Orders or Order
                        // property leaves the list empty without error.
                        var order = orders["Order"];
                        if(order != null)
                        {
                            // The service may return Order as an array or as one object; for
                            // example {"Orders":{"Order":[{...},{...}]}} yields two orders, while
                            // {"Orders":{"Order":{...}}} yields a list of one.
                            if (order is JArray)
                            {
                                listOrders = JsonConvert.DeserializeObject<List<Order>>(order.ToString());
                            }
                            else {
                                 // A lone order is wrapped in the list so callers handle both
                                 // reply shapes the same way.
                                 var objOrder = JsonConvert.DeserializeObject<Order>(order.ToString());
                                 listOrders.Add(objOrder);
                            }
                        }
                    }
                    
                }
                    // Runs after any non-throwing path, including non-success statuses, so Orders
                    // is set to a list, possibly empty.
                    orderResponse.Orders = listOrders;
                
                
            }
            catch (Exception ex)
            {
                // Null here is how callers can tell a failed call or unparseable body from a reply
                // with no orders.
                orderResponse.Orders = null;
            }
            return orderResponse;
        }

        /// <summary>
        /// Looks up orders for one rental order number through the same ORDERS_GET_LATEST endpoint,
        /// adding RentalOrderNo to the request. Whatever the reply shape, at most one order is
        /// returned, and only one whose OrderType equals 1; failure again gives null Orders and no
        /// match gives an empty list.
        /// </summary>
        public async Task<GetLatestOrdersResponse> GetOrderByRON(string sessionId,string RONumber)
        {
            GetLatestOrdersResponse orderResponse = new GetLatestOrdersResponse();
            HttpResponseMessage response = new HttpResponseMessage();
            List<Order> listOrders = new List<Order>();
            try
            {
                //prepare the request object
                var content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair< string, string>("key",sessionId),
                    new KeyValuePair< string, string>("RentalOrderNo",RONumber),
                });

                //create a send request to api object
                var serviceUrl = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.ORDERS_GET_LATEST);
                var request = new HttpRequestMessage(HttpMethod.Post, serviceUrl);
                request.Content = content;

                //send request to api
                response = await WSClient.Client.SendAsync(request);

                if (response.IsSuccessStatusCode)
                {
                    var jsonResp = JObject.Parse(response.Content.ReadAsStringAsync().Result);
                    var orders = jsonResp["Orders"];
                    if (orders != null)
                    {
                        var order = orders["Order"];
                        if (order != null)
                        {
                            // Same array-or-object handling as GetOrders, but each branch filters
                            // by OrderType before adding.
                            if (order is JArray)
                            {
                                var OrderArray = JsonConvert.DeserializeObject<List<Order>>(order.ToString());
                                // Only the first order with OrderType 1 is taken. If none matches,
                                // FirstOrDefault returns null, and the list is left empty.
                                var objOrder = OrderArray.FirstOrDefault(x => x.OrderType.Equals(1));
                                if (objOrder != null)
                                    listOrders.Add(objOrder);
                            }
                            else
                            {
                                // A single returned order that fails the OrderType check is
                                // dropped, leaving the list empty.
                                var objorder = JsonConvert.DeserializeObject<Order>(order.ToString());
                                if (objorder.OrderType.Equals(1))
                                { 
                                    listOrders.Add(objorder);
                                }

                            }
                        }
                    }

                }
                // Set on every path that did not throw, so a non-success status yields an empty
                // list rather than null.
                orderResponse.Orders = listOrders;
            }
            catch (Exception ex)
            {
                orderResponse.Orders = null;
            }
            return orderResponse;
        }

        /// <summary>
        /// Posts the session id to ACTIVE_DISTRIBUTORS and deserializes the JSON array reply into
        /// distributors. A non-success status or any exception returns the empty list created at
        /// the start, so callers cannot tell a failure from no distributors; a body of literally
        /// null deserializes to null and is returned as such.
        /// </summary>
        public async Task<List<Distributor>> GetQUATALIXDistributors(string sessionId)
        {
            HttpResponseMessage response = new HttpResponseMessage();
            List<Distributor> listDistributors = new List<Distributor>();
            try
            {
                //prepare the request object
                var content = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair< string, string>("key",sessionId),
                });

                //create a send request to api object
                var serviceUrl = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.ACTIVE_DISTRIBUTORS);
                var request = new HttpRequestMessage(HttpMethod.Post, serviceUrl);
                request.Content = content;

                //send request to api
                response = await WSClient.Client.SendAsync(request);

                // Only a 2xx reply is parsed; the body must be a JSON array of distributor objects
                // or deserialization throws into the empty catch.
                if (response.IsSuccessStatusCode)
                {
                    var result = response.Content.ReadAsStringAsync().Result;
                    var responsestring = response.Content.ReadAsStringAsync().Result;
                    // Replaces the initial empty list with the parsed one; if this throws, the
                    // earlier empty list is what the method returns.
                    listDistributors = JsonConvert.DeserializeObject<List<Distributor>>(responsestring);
                }
            }
            catch (Exception ex)
            {

            }
            // The caller receives either the parsed list or the empty list from the start,
            // depending on whether the request and parsing succeeded.
            return listDistributors;
        }



    }
}
