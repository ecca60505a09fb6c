// Stand-in for the app's backend web services: finding patients in the order system, and each
// provider's patient list (add, remove, update, list by pages, find-a-patient lockout).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using beldeLin.Controls.iOnHealingDataEntities;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace belroRel.Server
{
    public static class PatientEndpoints
    {
        public static void Map(WebApplication app, Store store)
        {
            // M7: the patients of the order system matching a rental order number and birth date,
            // or a last name, birth date and ZIP code; "{}" when none does.
            app.MapPost("/mulesoft/GetPatientInfo", async (HttpRequest request) =>
            {
                if (!BackendServer.ClientAllowed(store, request))
                    return Results.Unauthorized();
                var body = await Wire.ReadJsonObjectAsync(request);
                string ron = (Wire.Text(body, "ron") ?? "").Trim();
                string lastName = (Wire.Text(body, "lastName") ?? "").Trim();
                string zip = (Wire.Text(body, "zipCode") ?? "").Trim();
                var dob = Wire.ParseDate(Wire.Text(body, "dob"));
                if (!dob.HasValue || (ron.Length == 0 && (lastName.Length == 0 || zip.Length == 0)))
                    return Wire.RawJson("{}");
                lock (store.Gate)
                {
                    var orders = store.Orders.Where(o => o.IsTherapy && o.Order.CustomerDOB.Date == dob.Value.Date
                        && (ron.Length > 0
                            ? o.Ron == ron
                            : string.Equals(o.Order.CustomerLastName.Trim(), lastName, StringComparison.OrdinalIgnoreCase)
                                && (Zip5(o.Order.CustomerPostalCode) == Zip5(zip) || Zip5(o.Order.ShippingPostalCode) == Zip5(zip))))
                        .OrderByDescending(o => o.Created).ToList();
                    if (orders.Count == 0)
                        return Wire.RawJson("{}");
                    var patients = orders.Select(o => new Patient
                    {
                        patientID = o.PatientID.ToString(CultureInfo.InvariantCulture),
                        patientName = new PatientName { firstName = o.Order.CustomerFirstName, lastName = o.Order.CustomerLastName, middleName = "" },
                        dob = Wire.DayDate(o.Order.CustomerDOB),
                        phone = o.Order.CustomerPhoneNo,
                        ron = o.Ron,
                        addresses = Addresses(o.Order)
                    }).ToList();
                    return Wire.Json(new GetPatientInfoIfAvailableResp { patients = patients });
                }
            });

            // A42: a patient added to the provider's list (again active if removed before).
            app.MapPost("/api/patient", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.Unauthorized();
                    string first = (form["PatientFirstName"] ?? "").Trim();
                    string last = (form["PatientLastName"] ?? "").Trim();
                    var dob = Wire.ParseDate(form["PatientDOB"]);
                    string ron = (form["RONumber"] ?? form["RentalOrderNo"] ?? "").Trim();
                    if (first.Length == 0 || last.Length == 0 || !dob.HasValue)
                        return Wire.Refused("The patient's name and date of birth are required.");
                    var order = store.RentalOrder(ron);
                    if (ron.Length > 0 && (order == null || order.Order.CustomerDOB.Date != dob.Value.Date))
                        return Wire.Refused("No rental order matches this patient.");
                    var patient = order != null ? store.Patients.First(p => p.PatientID == order.PatientID) : store.FindOrAddPatient(first, last, dob.Value);
                    var now = DateTime.Now;
                    var row = store.PatientRows.FirstOrDefault(r => r.ProviderID == account.Profile.ProviderID && r.Info.PatientID == patient.PatientID && r.Info.RONumber == ron);
                    if (row == null)
                    {
                        row = new PatientRow { ProviderID = account.Profile.ProviderID, Info = new GetPatientInfo() };
                        store.PatientRows.Add(row);
                    }
                    var info = row.Info;
                    row.Active = true;
                    info.PatientID = patient.PatientID;
                    info.ProviderID = account.Profile.ProviderID;
                    info.PatientFirstName = first;
                    info.PatientLastName = last;
                    info.PatientDOB = dob.Value.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                    info.RONumber = ron;
                    info.RentalOrderNo = ron;
                    info.OrderID = order != null ? order.Order.OrderID : "";
                    info.IsLinked = order != null ? "1" : "0";
                    info.Status = 1;
                    info.ActivePatient = "Y";
                    info.OrderStatus = form["OrderStatus"] ?? (order != null ? OrderProgress.StatusName(store, order) : "");
                    info.OrderStatusDate = form["OrderStatusDate"];
                    info.OrderCreationDate = form["OrderCreationDate"] ?? (order != null ? Wire.IsoDate(order.Created) : null);
                    info.OrderEntrySource = form["OrderEntrySource"];
                    info.LastViewedDate = form["LastViewedDate"];
                    info.AddedDate = Wire.IsoDate(now);
                    info.RemovedDate = null;
                    info.ProviderEmail = account.Profile.EmailAddress;
                    info.UserEmail = form["EmailId"] ?? account.Profile.EmailAddress;
                    info.IsClinicalInfoExist = order != null && order.Clinical != null ? "1" : null;
                    info.ModifiedOn = now;
                    info.address = order != null ? Addresses(order.Order).First() : new Address { type = "Home", postalCode = form["PatientZipCode"] ?? "" };
                    return Wire.Json(new AddPatientInfoResp
                    {
                        PatientID = patient.PatientID.ToString(CultureInfo.InvariantCulture),
                        EntityGUID = form["EntityGUID"],
                        ProviderID = account.Profile.ProviderID.ToString(CultureInfo.InvariantCulture),
                        ProviderFirstname = account.Profile.FirstName,
                        ProviderLastname = account.Profile.LastName,
                        ProviderDisplayName = account.Profile.LastName + ", " + account.Profile.FirstName,
                        ProviderEmail = account.Profile.EmailAddress,
                        ProviderCell = account.Profile.MobilePhoneNo,
                        LicenseType = account.Profile.LicenseType.ToString(CultureInfo.InvariantCulture),
                        LicenseTypeName = account.Profile.LicenseTypeName,
                        FacilityName = account.FacilityName,
                        PatientFirstName = first,
                        PatientLastName = last,
                        PatientFullName = first + " " + last,
                        PatientDisplayName = last + ", " + first,
                        PatientDOB = info.PatientDOB,
                        PatientAge = Age(dob.Value).ToString(CultureInfo.InvariantCulture),
                        Status = "1",
                        CreatedOn = info.AddedDate,
                        CreatedBy = form["CreatedBy"] ?? account.Profile.EmailAddress,
                        ModifiedOn = Wire.IsoDate(now),
                        PatientZipCode = info.address.postalCode,
                        VACTherapySerialNo = form["VACTherapySerialNo"] ?? (order != null ? order.Order.SerialNumber : null),
                        RentalOrderNo = ron,
                        IsLinked = info.IsLinked
                    });
                }
            });

            // P7: the provider's patient list by pages (headers Key, Page from 0, Size), most
            // recently changed first; each row says how many rows there are in all.
            app.MapPost("/providerservice/Provider/RetrievePatient", (HttpRequest request) =>
            {
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, Wire.Header(request, "Key"));
                    if (account == null)
                        return Wire.NoData();
                    int page = Math.Max(0, AccountEndpoints.ToInt(Wire.Header(request, "Page")));
                    int size = AccountEndpoints.ToInt(Wire.Header(request, "Size"));
                    if (size <= 0)
                        size = 10;
                    var rows = store.PatientRows.Where(r => r.ProviderID == account.Profile.ProviderID && r.Active)
                        .OrderByDescending(r => r.Info.ModifiedOn).ToList();
                    var pageRows = rows.Skip(page * size).Take(size).ToList();
                    foreach (var row in pageRows)
                    {
                        row.Info.totalCount = rows.Count;
                        OrderProgress.FillPending(store, row.Info);
                    }
                    return Wire.Json(new ResponseData { Data = pageRows.Count > 0 ? pageRows.Select(r => r.Info).ToList() : null, Succeeded = true });
                }
            });

            // P2: the row of the provider's list for a rental order number, if any.
            app.MapGet("/providerservice/provider/GetPatientByRO/{ron}", (HttpRequest request, string ron) =>
            {
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, Wire.Header(request, "key"));
                    if (account == null)
                        return Wire.NoData();
                    var row = store.PatientRow(account.Profile.ProviderID, ron);
                    if (row != null)
                        OrderProgress.FillPending(store, row.Info);
                    return Wire.Json(new CheckPatientResponse { data = row != null ? row.Info : null, succeeded = true });
                }
            });

            // P3: whether a rental order's wounds are due an assessment, and for which cycles.
            app.MapGet("/providerservice/provider/GetPatientAssessmentInfoByRO/{ron}", (HttpRequest request, string ron) =>
            {
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, Wire.Header(request, "key"));
                    if (account == null)
                        return Wire.NoData();
                    var order = store.RentalOrder(ron);
                    var info = new GetPatientInfo { RONumber = ron, RentalOrderNo = ron };
                    if (order != null)
                    {
                        info.PatientID = order.PatientID;
                        info.OrderID = order.Order.OrderID;
                        info.PatientFirstName = order.Order.CustomerFirstName;
                        info.PatientLastName = order.Order.CustomerLastName;
                        info.PatientDOB = order.Order.CustomerDOB.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                    }
                    OrderProgress.FillPending(store, info);
                    return Wire.Json(new ResponseData { Data = new List<GetPatientInfo> { info }, Succeeded = true });
                }
            });

            // A43: a patient removed from the provider's list; answers a JSON string literal.
            app.MapPost("/api/Removepatient", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.Unauthorized();
                    var row = FindRow(store, account, form);
                    if (row == null)
                        return Wire.Refused("The patient is not on the list.");
                    row.Active = false;
                    row.Info.ActivePatient = form["ActivePatient"] ?? "N";
                    row.Info.RemovedDate = Wire.IsoDate(DateTime.Now);
                    return Wire.JsonStringLiteral("Removed");
                }
            });

            // A44: the provider viewed a patient; the row keeps the status the app saw.
            app.MapPost("/api/Updatepatient", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.Unauthorized();
                    var row = FindRow(store, account, form);
                    if (row == null)
                        return Results.NotFound();
                    row.Info.LastViewedDate = form["LastViewedDate"];
                    if (!string.IsNullOrEmpty(form["OrderStatus"]))
                    {
                        row.Info.OrderStatus = form["OrderStatus"];
                        row.Info.OrderStatusDate = form["OrderStatusDate"];
                    }
                    row.Info.ModifiedOn = DateTime.Now;
                    return Results.Ok();
                }
            });

            // A45: the find-a-patient lockout: STATUS asks, FAILURE counts a search that found no
            // one, SUCCESS clears the count. Past the day's limit the feature is not available
            // until the next day.
            app.MapPost("/api/FindPatientLockout", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.Unauthorized();
                    if (account.FindPatientDay != DateTime.Today)
                    {
                        account.FindPatientDay = DateTime.Today;
                        account.FindPatientFailures = 0;
                    }
                    string requestType = (form["RequestType"] ?? "STATUS").ToUpperInvariant();
                    int limit = store.Data.Settings.FindPatientAttemptLimit;
                    if (requestType == "FAILURE")
                        account.FindPatientFailures++;
                    else if (requestType == "SUCCESS")
                        account.FindPatientFailures = 0;
                    return Wire.Json(new List<LockoutResponse>
                    {
                        new LockoutResponse
                        {
                            UnsuccessfulAttempts = account.FindPatientFailures.ToString(CultureInfo.InvariantCulture),
                            Limit = limit.ToString(CultureInfo.InvariantCulture),
                            IsFeatureAvailable = account.FindPatientFailures >= limit ? "FALSE" : "TRUE"
                        }
                    });
                }
            });
        }

        /// <summary>The active row of the provider's list named by the form (rental order number,
        /// or name and birth date).</summary>
        static PatientRow FindRow(Store store, ProviderAccount account, RequestForm form)
        {
            string ron = (form["RONumber"] ?? "").Trim();
            var dob = Wire.ParseDate(form["PatientDOB"]);
            return store.PatientRows.FirstOrDefault(r => r.ProviderID == account.Profile.ProviderID && r.Active
                && (ron.Length > 0
                    ? r.Info.RONumber == ron
                    : string.Equals(r.Info.PatientLastName, (form["PatientLastName"] ?? "").Trim(), StringComparison.OrdinalIgnoreCase)
                        && string.Equals(r.Info.PatientFirstName, (form["PatientFirstName"] ?? "").Trim(), StringComparison.OrdinalIgnoreCase)
                        && dob.HasValue && Wire.SameDay(r.Info.PatientDOB, dob.Value)));
        }

        /// <summary>The shipping address first, then the patient's home address.</summary>
        internal static List<Address> Addresses(Order order)
        {
            var addresses = new List<Address>();
            if (!string.IsNullOrWhiteSpace(order.ShippingAddressLine1) || !string.IsNullOrWhiteSpace(order.ShippingPostalCode))
                addresses.Add(new Address { type = "Shipping", streetAddress1 = order.ShippingAddressLine1, streetAddress2 = order.ShippingAddressLine2, city = order.ShippingCity, state = order.ShippingStateCode, postalCode = order.ShippingPostalCode ?? "" });
            addresses.Add(new Address { type = "Home", streetAddress1 = order.CustomerAddressLine1, streetAddress2 = order.CustomerAddressLine2, city = order.CustomerCity, state = order.CustomerStateCode, postalCode = order.CustomerPostalCode ?? "" });
            return addresses;
        }

        static string Zip5(string zip)
        {
            zip = (zip ?? "").Trim();
            return zip.Length > 5 ? zip.Substring(0, 5) : zip;
        }

        static int Age(DateTime dob)
        {
            int age = DateTime.Today.Year - dob.Year;
            return dob.Date > DateTime.Today.AddYears(-age) ? age - 1 : age;
        }
    }
}
