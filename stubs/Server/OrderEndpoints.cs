// Stand-in for the app's backend web services: therapy and supply orders, the order system's
// status, resupply and clinical information calls, order documents and clinical documents.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using beldeLin.Controls.iOnHealingDataEntities;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace belroRel.Server
{
    public static class OrderEndpoints
    {
        /// <summary>The fields of a therapy order form; the other text fields of a combined form
        /// are the order's clinical information.</summary>
        static readonly HashSet<string> TherapyOrderFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "key", "EntityGUID", "CustomerFirstName", "CustomerLastName", "CustomerDOB", "CustomerPhoneNo", "InsuranceProviderType",
            "InsuranceProviderName", "InsurancePolicyNumber", "ShippingAddressType", "OrderType", "IsTransition", "TransitionReason",
            "TransitionFromFacilityName", "TransitionFromContactName", "TransitionFromContactPhoneNumber", "TransitionFromFacilityAddress1",
            "TransitionFromFacilityAddress2", "TransitionFromFacilityPostalCode", "TransitionFromFacilityCity", "TransitionFromFacilityStateCode",
            "IsNonLinked", "ShippingShipToName", "TherapyDueDate", "TherapyDuration", "SerialNumber", "PrescriptionMethod", "PrescriberNPI",
            "PrescriberFirstName", "PrescriberLastName", "PrescriberEmailAddress", "MainProductID", "MainProductSizeID", "AdditionalProductID",
            "AdditionalProductSizeID", "TherapyGoal", "IsRequesterPrescriber", "CustomerAddressLine1", "CustomerAddressLine2", "CustomerCity",
            "CustomerStateCode", "CustomerPostalCode", "ShippingAddressLine1", "ShippingAddressLine2", "ShippingCity", "ShippingStateCode",
            "ShippingPostalCode", "DeliveryDueDate", "HCPAdministeringDressingChanges", "HCPDressingFacilityName", "HCPDressingPhoneNo",
            "HCPDressingStreetAddress1", "HCPDressingStreetAddress2", "HCPDressingZipCode", "HCPDressingCity", "HCPDressingState",
            "CustomerEmail", "NeedByTime", "OrderNotes", "OrderID", "PDFDocumentID"
        };

        public static void Map(WebApplication app, Store store)
        {
            // A26: an order. (a) Multipart: a therapy (rental) order with photos and a
            // prescription PDF. (b) URL-encoded: a supply order, answered with its OrderID.
            app.MapPost("/api/orders", async (HttpRequest request) =>
            {
                bool therapy = request.ContentType != null && request.ContentType.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase);
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.Unauthorized();
                    if (therapy)
                    {
                        OrderRecord record;
                        var refused = PlaceTherapyOrder(store, account, form, false, out record);
                        return refused ?? Wire.Json(new { record.Order.OrderID, record.Order.CustomerRentalOrderNo });
                    }
                    return PlaceSupplyOrder(store, account, form);
                }
            });

            // A27: a therapy order together with its clinical information.
            app.MapPost("/api/VACOrderClinicalInformation", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.Unauthorized();
                    OrderRecord record;
                    var refused = PlaceTherapyOrder(store, account, form, true, out record);
                    return refused ?? Wire.Json(new { record.Order.OrderID, record.Order.CustomerRentalOrderNo });
                }
            });

            // A28: clinical information for an order already placed.
            app.MapPost("/api/clinicalInformation", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.Unauthorized();
                    var record = store.Orders.FirstOrDefault(o => o.IsTherapy && o.Order.OrderID == (form["OrderID"] ?? "").Trim());
                    if (record == null || !CanSee(store, account, record))
                        return Wire.Refused("No such order.");
                    SetClinical(store, record, form);
                    return Wire.Json(new { record.Order.OrderID, record.Order.CustomerRentalOrderNo });
                }
            });

            // A29: the provider's orders, newest first; with RentalOrderNo, the orders of that
            // rental order (also those placed by others for a patient on the provider's list).
            app.MapPost("/api/orders/get.json", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.NoData();
                    string ron = form["RentalOrderNo"];
                    var orders = store.Orders.Where(o => ron == null
                            ? o.ProviderID == account.Profile.ProviderID
                            : o.Ron == ron.Trim() && CanSee(store, account, o))
                        .OrderByDescending(o => o.Created).ToList();
                    foreach (var order in orders)
                        OrderProgress.Refresh(store, order);
                    var body = new JObject();
                    var list = new JObject();
                    if (orders.Count > 0)
                        list["Order"] = JArray.Parse(Wire.Serialize(orders.Select(o => o.Order).ToList()));
                    body["Orders"] = list;
                    return Wire.RawJson(body.ToString(Formatting.None));
                }
            });

            // M1: status and tracking of a rental order, by its number and the patient's birth date.
            app.MapPost("/mulesoft/OrderStatusTracking", async (HttpRequest request) =>
            {
                if (!BackendServer.ClientAllowed(store, request))
                    return Results.Unauthorized();
                var body = await Wire.ReadJsonObjectAsync(request);
                lock (store.Gate)
                {
                    var order = store.RentalOrder(Wire.Text(body, "ron"), Wire.Text(body, "dob"));
                    return order == null ? Wire.RawJson("{}") : Wire.Json(OrderProgress.Status(store, order, Wire.ServerBase(request)));
                }
            });

            // M3: a resupply on a rental order.
            app.MapPost("/mulesoft/SubmitReSupplyOrder", async (HttpRequest request) =>
            {
                if (!BackendServer.ClientAllowed(store, request))
                    return Results.Unauthorized();
                var body = await Wire.ReadJsonObjectAsync(request);
                var resupply = body.ToObject<MuleReSupplyOrderRequestObject>();
                lock (store.Gate)
                {
                    var order = store.RentalOrder(resupply.ron);
                    if (order == null)
                        return Wire.Refused("No such rental order.");
                    if (order.ClosedOn.HasValue)
                        return Wire.Refused("The rental order is closed.");
                    var record = new ResupplyRecord
                    {
                        Ropn = order.Ron + (order.Resupplies.Count + 1).ToString("D2", CultureInfo.InvariantCulture),
                        Created = DateTime.Now,
                        Request = resupply
                    };
                    order.Resupplies.Add(record);
                    return Wire.Json(new { ron = order.Ron, ropn = record.Ropn });
                }
            });

            // M4: the clinical information of a rental order.
            app.MapPost("/mulesoft/getClinicalInformation", async (HttpRequest request) =>
            {
                if (!BackendServer.ClientAllowed(store, request))
                    return Results.Unauthorized();
                var body = await Wire.ReadJsonObjectAsync(request);
                lock (store.Gate)
                {
                    return Wire.Json(OrderProgress.ClinicalInformation(store, store.RentalOrder(Wire.Text(body, "ron"))));
                }
            });

            // P8: the open rental order of a patient, with its resupplies.
            app.MapPost("/providerservice/order/getOpenRentalOrder", async (HttpRequest request) =>
            {
                var body = await Wire.ReadJsonObjectAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, Wire.Header(request, "Key"));
                    if (account == null)
                        return Wire.Unauthorized();
                    var order = store.RentalOrder(Wire.Text(body, "ron"), Wire.Text(body, "dob"));
                    if (order == null || order.ClosedOn.HasValue || !CanSee(store, account, order))
                        return Wire.RawJson("{}");
                    return Wire.Json(OrderProgress.OpenRentalOrder(store, order));
                }
            });

            // F1: an order's summary document, as a JSON string literal of the PDF's Base64 text.
            app.MapPost("/pdf/GetPDFFileContent", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.Unauthorized();
                    var order = FindOrder(store, form["orderid"], form["RentalOrderNo"]);
                    if (order == null || !CanSee(store, account, order))
                        return Wire.Refused("No such order.");
                    var pdf = PdfText.Write("Order " + order.Order.OrderID, OrderProgress.SummaryLines(store, order));
                    return Wire.JsonStringLiteral(Convert.ToBase64String(pdf));
                }
            });

            // M6: a PDF filed with a rental order's documents.
            app.MapPost("/mulesoft/uploadPDF2FileNet", async (HttpRequest request) =>
            {
                if (!BackendServer.ClientAllowed(store, request))
                    return Results.Unauthorized();
                var body = await Wire.ReadJsonObjectAsync(request);
                byte[] pdf;
                try
                {
                    pdf = Convert.FromBase64String(Wire.Text(body, "pdfByteArray") ?? "");
                }
                catch (FormatException)
                {
                    return Wire.Refused("The document is not Base64 text.");
                }
                if (pdf.Length < 5 || pdf[0] != '%' || pdf[1] != 'P' || pdf[2] != 'D' || pdf[3] != 'F')
                    return Wire.Refused("The document is not a PDF.");
                lock (store.Gate)
                {
                    var order = store.RentalOrder(Wire.Text(body, "ron"));
                    if (order == null)
                        return Wire.Refused("No such rental order.");
                    order.Documents.Add(new StoredDocument { DocType = "FileNet", Created = DateTime.Now, Content = pdf });
                    return Results.Ok();
                }
            });

            // F2: the backend files the document of an entity (supply order, clinical
            // information, wound assessment) with the rental order.
            app.MapPost("/pdf/SavePDFFileContent", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.Unauthorized();
                    string docType = form["DocType"];
                    string entityId = form["EntityId"];
                    var rental = store.RentalOrder(form["RentalOrderNo"]);
                    byte[] pdf;
                    if (docType == "WoundAssessment")
                    {
                        var assessment = store.Wounds.SelectMany(w => w.Assessments.Select(a => new { Wound = w, Assessment = a }))
                            .FirstOrDefault(x => x.Assessment.Data.assessmentsId.ToString(CultureInfo.InvariantCulture) == entityId);
                        if (assessment == null)
                            return Wire.Refused("No such assessment.");
                        rental = rental ?? store.RentalOrder(assessment.Wound.Ron);
                        pdf = assessment.Assessment.Pdf ?? PdfText.Write("Wound assessment " + entityId, WoundEndpoints.AssessmentLines(assessment.Wound, assessment.Assessment));
                    }
                    else
                    {
                        var order = FindOrder(store, entityId, form["RentalOrderNo"]);
                        if (order == null)
                            return Wire.Refused("No such order.");
                        rental = rental ?? store.RentalOrder(order.Ron) ?? order;
                        pdf = PdfText.Write((docType == "ClinicalInfo" ? "Clinical information, order " : "Order ") + order.Order.OrderID, OrderProgress.SummaryLines(store, order));
                    }
                    if (rental == null || !CanSee(store, account, rental))
                        return Wire.Refused("No such rental order.");
                    rental.Documents.Add(new StoredDocument { DocType = docType, EntityId = entityId, Created = DateTime.Now, Content = pdf });
                    return Results.Ok();
                }
            });

            // C1: scanned clinical documents (Base64 text fields ScannedDoc) filed with an order.
            app.MapPost("/clinicaldocuments/SaveClinicalDocPDF", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.Unauthorized();
                    var order = store.RentalOrder(form["RentalOrderNo"]) ?? FindOrder(store, form["EntityId"], null);
                    if (order == null || !CanSee(store, account, order))
                        return Wire.Refused("No such order.");
                    var documents = new List<byte[]>();
                    foreach (string text in form.All("ScannedDoc"))
                    {
                        try
                        {
                            documents.Add(Convert.FromBase64String(text));
                        }
                        catch (FormatException)
                        {
                            return Wire.Refused("A document is not Base64 text.");
                        }
                    }
                    if (documents.Count == 0)
                        return Wire.Refused("No document was sent.");
                    foreach (var content in documents)
                        order.Documents.Add(new StoredDocument
                        {
                            DocType = form["DocType"],
                            EntityId = form["EntityId"],
                            ClinicalDocTypeID = form["clinicalDocTypeID"],
                            Created = DateTime.Now,
                            Content = content
                        });
                    return Results.Ok();
                }
            });
        }

        /// <summary>Whether the provider placed the order or has its patient on the list.</summary>
        internal static bool CanSee(Store store, ProviderAccount account, OrderRecord order)
        {
            return order.ProviderID == account.Profile.ProviderID || store.PatientRow(account.Profile.ProviderID, order.Ron) != null;
        }

        static OrderRecord FindOrder(Store store, string orderId, string ron)
        {
            orderId = (orderId ?? "").Trim();
            return store.Orders.FirstOrDefault(o => orderId.Length > 0 && o.Order.OrderID == orderId) ?? store.RentalOrder(ron);
        }

        static IResult PlaceTherapyOrder(Store store, ProviderAccount account, RequestForm form, bool withClinical, out OrderRecord record)
        {
            record = null;
            var order = Wire.Bind(form, new Order());
            if (string.IsNullOrWhiteSpace(order.CustomerFirstName) || string.IsNullOrWhiteSpace(order.CustomerLastName) || order.CustomerDOB == default(DateTime))
                return Wire.Refused("The patient's name and date of birth are required.");
            Describe(store, account, order, form);
            order.OrderID = store.NewOrderId().ToString(CultureInfo.InvariantCulture);
            order.CustomerRentalOrderNo = store.NewRon();
            order.OrderType = order.OrderType ?? 1;
            var patient = store.FindOrAddPatient(order.CustomerFirstName.Trim(), order.CustomerLastName.Trim(), order.CustomerDOB);
            record = new OrderRecord { Order = order, ProviderID = account.Profile.ProviderID, PatientID = patient.PatientID, Created = DateTime.Now, IsTherapy = true };
            record.Photos.AddRange(form.NumberedPhotos());
            record.Prescription = form.Files("PDFDocumentID").FirstOrDefault();
            order.CreatedOn = record.Created;
            store.Orders.Add(record);
            if (withClinical)
                SetClinical(store, record, form);
            OrderProgress.Refresh(store, record);
            return null;
        }

        static IResult PlaceSupplyOrder(Store store, ProviderAccount account, RequestForm form)
        {
            var order = Wire.Bind(form, new Order());
            if (string.IsNullOrWhiteSpace(order.CustomerFirstName) || string.IsNullOrWhiteSpace(order.CustomerLastName))
                return Wire.Refused("The patient's name is required.");
            Describe(store, account, order, form);
            var data = store.Data;
            order.OrderID = store.NewOrderId().ToString(CultureInfo.InvariantCulture);
            order.MainDressingQuantity = form["MainProductQuantity"];
            order.AdditionalDressingQuantity = form["AdditionalProductQuantity"];
            order.CanisterQuantity = form["CanisterQuantity"];
            order.VacUnitName = data.LookupDescription("VAC_THERAPY_UNIT_XF", order.VacUnit);
            order.ReplenishmentPeriodName = data.LookupDescription("THERAPY_REPLENISHMENT_PERIOD_XF", order.ReplenishmentPeriod);
            order.ReplenishmentOptionName = data.LookupDescription("THERAPY_REPLENISHMENT_OPTION", order.ReplenishmentOption);
            // The app sends the count on hand, one below its lookup value (0 is lookup 1, sent 0).
            order.InventoryDressingKitsName = data.LookupDescription("INVENTORY_DRESSINGKITS", NextValue(order.InventoryDressingKits));
            order.InventoryCanistersName = data.LookupDescription("INVENTORY_CANISTERS", NextValue(order.InventoryCanisters));
            order.InventoryFrequencyOfChangesName = order.InventoryFrequencyOfChanges;
            order.ResupplyJustificationName = data.LookupDescription("RESUPPLY_JUSTIFICATIONS", Convert.ToString(order.ResupplyJustification, CultureInfo.InvariantCulture));
            order.HCPLicenseTypeName = data.LookupDescription("LICENSE_TYPE", Convert.ToString(order.HCPLicenseType, CultureInfo.InvariantCulture));
            order.HCPFacilityTypeName = data.LookupDescription("COMPANY_TYPE", Convert.ToString(order.HCPFacilityType, CultureInfo.InvariantCulture));
            var rental = store.RentalOrder(order.CustomerRentalOrderNo);
            var patient = rental != null ? store.Patients.FirstOrDefault(p => p.PatientID == rental.PatientID)
                : order.CustomerDOB != default(DateTime) ? store.FindOrAddPatient(order.CustomerFirstName.Trim(), order.CustomerLastName.Trim(), order.CustomerDOB) : null;
            var record = new OrderRecord { Order = order, ProviderID = account.Profile.ProviderID, PatientID = patient != null ? patient.PatientID : 0, Created = DateTime.Now, IsTherapy = false };
            order.CreatedOn = record.Created;
            store.Orders.Add(record);
            OrderProgress.Refresh(store, record);
            return Wire.Json(new { OrderID = order.OrderID });
        }

        static string NextValue(string value)
        {
            int number;
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? (number + 1).ToString(CultureInfo.InvariantCulture) : value;
        }

        /// <summary>The names the order lists show, and who placed the order.</summary>
        static void Describe(Store store, ProviderAccount account, Order order, RequestForm form)
        {
            var data = store.Data;
            order.MainDressingName = data.ProductName(form["MainProductID"], form["MainProductSizeID"]);
            order.AdditionalDressingName = data.ProductName(form["AdditionalProductID"], form["AdditionalProductSizeID"]);
            order.TherapyDurationName = data.LookupDescription("THERAPY_DURATION", order.TherapyDuration);
            order.InsuranceProviderTypeName = data.LookupDescription("INSURANCE_PROVIDER_TYPE", order.InsuranceProviderType);
            order.ShippingAddressTypeName = data.LookupDescription("SITE_TYPE", order.ShippingAddressType);
            order.TransitionReasonName = data.LookupDescription("TRANSITION_REASON_TYPE", order.TransitionReason);
            order.PrescriptionMethodName = data.LookupDescription("PRESCRIPTION_METHOD_TYPE_XF_SCANNER", Convert.ToString(order.PrescriptionMethod, CultureInfo.InvariantCulture));
            order.CustomerStateName = data.Cities.Where(c => c.StateCode == order.CustomerStateCode).Select(c => c.StateName).FirstOrDefault();
            order.ShippingStateName = data.Cities.Where(c => c.StateCode == order.ShippingStateCode).Select(c => c.StateName).FirstOrDefault();
            order.CompanyName = account.FacilityName;
            order.HCPName = string.IsNullOrEmpty(order.HCPName) ? account.Profile.FirstName + " " + account.Profile.LastName : order.HCPName;
            order.HCPFacilityName = string.IsNullOrEmpty(order.HCPFacilityName) ? account.FacilityName : order.HCPFacilityName;
            order.HCPPhoneNo = string.IsNullOrEmpty(order.HCPPhoneNo) ? account.Profile.PhoneNo : order.HCPPhoneNo;
            order.Status = 1;
            order.CreatedBy = account.Profile.EmailAddress;
            order.ModifiedBy = account.Profile.EmailAddress;
        }

        /// <summary>
        /// Keeps the clinical information of a form on the order (the text fields that are not
        /// order fields) and opens the order's wounds it describes: the primary wound, and the
        /// secondary one when it has a type.
        /// </summary>
        static void SetClinical(Store store, OrderRecord record, RequestForm form)
        {
            var clinical = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string name in form.Names)
            {
                if (TherapyOrderFields.Contains(name) || name.StartsWith("PhotoSource", StringComparison.OrdinalIgnoreCase) || name.StartsWith("PhotoDate", StringComparison.OrdinalIgnoreCase))
                    continue;
                clinical[name] = form[name];
            }
            record.Clinical = clinical;
            foreach (var row in store.PatientRows.Where(r => r.Info.RONumber == record.Ron))
                row.Info.IsClinicalInfoExist = "1";
            Wire.Bind(form, record.Order);
            var data = store.Data;
            var wounds = store.Wounds.Where(w => w.Ron == record.Ron).OrderBy(w => w.WoundID).ToList();
            var described = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>(OrderProgress.Value(clinical, "PrimaryWoundType"), OrderProgress.Value(clinical, "WoundLocation")),
                new KeyValuePair<string, string>(OrderProgress.Value(clinical, "SecondaryWoundType"), OrderProgress.Value(clinical, "SecondaryWoundLocation"))
            };
            for (int i = 0; i < described.Count; i++)
            {
                if (string.IsNullOrWhiteSpace(described[i].Key))
                    continue;
                var wound = i < wounds.Count ? wounds[i] : null;
                if (wound == null)
                {
                    wound = new WoundRecord { WoundID = store.NewWoundId(), Ron = record.Ron, PatientID = record.PatientID, Created = DateTime.Now };
                    store.Wounds.Add(wound);
                }
                wound.TypeDescription = data.LookupDescription("WOUND_TYPE_THERAPY", described[i].Key);
                wound.LocationDescription = data.LookupDescription("WOUND_LOCATION_THERAPY", described[i].Value);
            }
        }
    }
}
