// Stand-in for the app's backend web services: consults with their messages and photos, and
// connect (information) requests.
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
    public static class ConsultEndpoints
    {
        /// <summary>Who the app's own messages come from; the app shows them as outgoing.</summary>
        const string Clinician = "clinician";

        /// <summary>The form fields of a connect request that are not option codes.</summary>
        static readonly HashSet<string> RequestFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "key", "RequestorFirstName", "RequestorLastName", "RequestorFacilityName", "RequestorFacilityType", "RequestorPostalCode",
            "RequestorCity", "RequestorState", "RequestorEmail", "RequestorPhone", "RequestorLicenseType", "Notes", "EntityGUID"
        };

        static readonly string[] OptionTypes = { "VAC_OPTION", "ADVANCED_DRESSING_OPTION", "SERVICES_OPTION", "FOLLOWUP_OPTION" };

        public static void Map(WebApplication app, Store store)
        {
            // A8: a new consult with its photos; its notes become the first message.
            app.MapPost("/api/consultations/InsertWithPhotos.json", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.Unauthorized();
                    var data = store.Data;
                    var consult = Wire.Bind(form, new Consultation());
                    var now = DateTime.Now;
                    consult.ConsultationID = store.NewConsultId().ToString(CultureInfo.InvariantCulture);
                    consult.ProviderID = account.Profile.ProviderID.ToString(CultureInfo.InvariantCulture);
                    consult.ProviderDisplayName = account.Profile.LastName + ", " + account.Profile.FirstName;
                    consult.ProviderEmailAddress = account.Profile.EmailAddress;
                    consult.ProviderPhoneNo = account.Profile.PhoneNo;
                    consult.LicenseTypeName = account.Profile.LicenseTypeName;
                    consult.FacilityName = account.FacilityName;
                    consult.PatientDisplayName = consult.PatientLastName + ", " + consult.PatientFirstName;
                    consult.WoundTypeName = data.LookupDescription("WOUND_TYPE", consult.WoundType);
                    consult.WoundLocationName = data.LookupDescription("WOUND_LOCATION", consult.WoundLocation);
                    consult.WoundAgeName = data.LookupDescription("WOUND_AGE_TYPE", consult.WoundAge);
                    consult.WoundBedAppearanceName = data.LookupDescription("WOUND_BED_APPEARANCE", consult.WoundBedAppearance);
                    consult.WoundExudateAmountName = data.LookupDescription("WOUND_EXUDATE_AMOUNT_TYPE", consult.WoundExudateAmount);
                    consult.WoundExudateAppearanceName = data.LookupDescription("WOUND_EXUDATE_APPEARANCE_TYPE_XF", consult.WoundExudateAppearance);
                    consult.ContactPreferenceName = data.LookupDescription("COMMUNICATION_METHOD", consult.ContactPreference);
                    consult.FormattedWoundDimensions = string.Format("{0} x {1} x {2} cm", consult.WoundLength, consult.WoundWidth, consult.WoundDepth);
                    consult.Notes = form["MessageBody"];
                    consult.Status = "1";
                    consult.StatusName = "Open";
                    consult.CreatedOn = Wire.IsoDate(now);
                    consult.CreatedBy = Clinician;
                    consult.ModifiedOn = consult.CreatedOn;
                    var record = new ConsultRecord { Consult = consult, ProviderID = account.Profile.ProviderID };
                    store.Consults.Add(record);
                    if (!string.IsNullOrWhiteSpace(consult.Notes))
                        AddMessage(store, record, account, consult.Notes);
                    foreach (var photo in form.NumberedPhotos())
                        AddPhoto(store, record, photo, Wire.ServerBase(request));
                    return Wire.Json(new ConsultationResponse { Consultation = consult });
                }
            });

            // A10: the provider's consults, newest first.
            app.MapPost("/api/consultations/get.json", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.NoData();
                    var consults = store.Consults.Where(c => c.ProviderID == account.Profile.ProviderID)
                        .OrderByDescending(c => AccountEndpoints.ToInt(c.Consult.ConsultationID)).Select(c => c.Consult).ToList();
                    return Wire.Json(consults);
                }
            });

            // A11: one consult.
            app.MapPost("/api/consultations/id.json", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    ConsultRecord record;
                    var result = Find(store, form, out record, false);
                    return result ?? Wire.Json(record.Consult);
                }
            });

            // A12: the messages of a consult, oldest first.
            app.MapPost("/api/consultations/Messages/Get.json", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    ConsultRecord record;
                    var result = Find(store, form, out record, false);
                    if (result != null)
                        return result;
                    foreach (var message in record.Messages)
                        message.CreatedTimeAgo = TimeAgo(message.CreatedOnDATE);
                    return Wire.Json(record.Messages);
                }
            });

            // A13: the photos of a consult.
            app.MapPost("/api/consultations/Photos/Get.json", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    ConsultRecord record;
                    var result = Find(store, form, out record, false);
                    return result ?? Wire.Json(record.Photos.Select(p => p.Photo).ToList());
                }
            });

            // A14: a message added to a consult.
            app.MapPost("/api/consultations/Messages.json", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    ConsultRecord record;
                    var result = Find(store, form, out record, true);
                    if (result != null)
                        return result;
                    string body = form["MessageBody"];
                    if (string.IsNullOrWhiteSpace(body))
                        return Wire.Refused("A message needs a text.");
                    var account = store.Provider(record.ProviderID);
                    return Wire.Json(AddMessage(store, record, account, body));
                }
            });

            // A16: photos added to a consult (repeated parts named "Photo"); answers the last one.
            app.MapPost("/api/consultations/Photos.json", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    ConsultRecord record;
                    var result = Find(store, form, out record, true);
                    if (result != null)
                        return result;
                    var photos = form.Files("Photo");
                    if (photos.Count == 0)
                        return Wire.Refused("No photo was sent.");
                    ConsultationPhoto last = null;
                    foreach (var photo in photos)
                        last = AddPhoto(store, record, photo, Wire.ServerBase(request));
                    return Wire.Json(last);
                }
            });

            // A17: the provider has seen the consult's news.
            app.MapPost("/api/consultations/MarkRead", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    ConsultRecord record;
                    var result = Find(store, form, out record, true);
                    if (result != null)
                        return result;
                    record.Consult.NewActivityForClinician = 0;
                    return Results.Ok();
                }
            });

            // O2: a consult photo, by the address A13 and A16 give.
            app.MapGet("/api/consultations/photo", (HttpRequest request) =>
            {
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, request.Query["key"].ToString());
                    if (account == null)
                        return Results.Unauthorized();
                    string id = request.Query["photoId"].ToString();
                    var photo = store.Consults.Where(c => c.ProviderID == account.Profile.ProviderID)
                        .SelectMany(c => c.Photos).FirstOrDefault(p => p.Photo.ConsultationPhotoID == id);
                    if (photo == null)
                        return Results.NotFound();
                    return Results.File(photo.Bytes, "image/jpeg");
                }
            });

            // Not an app call: the wound care specialist closes a consult from their own desk
            // (form ConsultationID); the app then shows its thread read-only.
            app.MapPost("/desk/consultations/close", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    string id = (form["ConsultationID"] ?? "").Trim();
                    var record = store.Consults.FirstOrDefault(c => c.Consult.ConsultationID == id);
                    if (record == null)
                        return Results.NotFound();
                    record.Consult.Status = "0";
                    record.Consult.StatusName = "Closed";
                    record.Consult.ModifiedOn = Wire.IsoDate(DateTime.Now);
                    return Results.Ok();
                }
            });

            // A18: a connect (information) request, with the options ticked.
            app.MapPost("/api/informationrequests", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.Unauthorized();
                    var data = store.Data;
                    string now = Wire.IsoDate(DateTime.Now);
                    string id = store.NewInformationRequestId().ToString(CultureInfo.InvariantCulture);
                    var responses = new List<InformationRequestQuestionResponse>();
                    foreach (string name in form.Names.Where(n => !RequestFields.Contains(n) && form[n] == "1"))
                    {
                        var option = data.Lookups.FirstOrDefault(l => OptionTypes.Contains(l.LookupType) && l.LookupValue == name);
                        if (option == null)
                            continue;
                        responses.Add(new InformationRequestQuestionResponse
                        {
                            InformationRequestResponseID = id + "-" + (responses.Count + 1),
                            InformationRequestID = id,
                            QuestionCode = option.LookupValue,
                            QuestionType = option.LookupType,
                            QuestionText = option.LookupDescription,
                            Response = "1",
                            ResponseText = "Yes",
                            CreatedOn = now,
                            CreatedBy = account.Profile.EmailAddress
                        });
                    }
                    var informationRequest = new InformationRequest
                    {
                        InformationRequestID = id,
                        ProviderID = account.Profile.ProviderID.ToString(CultureInfo.InvariantCulture),
                        ProviderDisplayName = account.Profile.LastName + ", " + account.Profile.FirstName,
                        ProviderEmailAddress = account.Profile.EmailAddress,
                        ProviderPhoneNo = form["RequestorPhone"],
                        FirstName = form["RequestorFirstName"],
                        LastName = form["RequestorLastName"],
                        RequesterDisplayName = form["RequestorLastName"] + ", " + form["RequestorFirstName"],
                        CompanyName = form["RequestorFacilityName"],
                        CompanyType = form["RequestorFacilityType"],
                        CompanyTypeName = data.LookupDescription("COMPANY_TYPE", form["RequestorFacilityType"]),
                        CompanyPostalCode = form["RequestorPostalCode"],
                        CompanyCity = form["RequestorCity"],
                        CompanyState = form["RequestorState"],
                        EmailAddress = form["RequestorEmail"],
                        PhoneNo = form["RequestorPhone"],
                        LicenseType = form["RequestorLicenseType"],
                        LicenseTypeName = data.LookupDescription("LICENSE_TYPE", form["RequestorLicenseType"]),
                        Notes = form["Notes"],
                        Status = "1",
                        StatusName = "New",
                        CreatedOn = now,
                        CreatedBy = account.Profile.EmailAddress,
                        ModifiedOn = now,
                        Responses = new InformationRequestQuestionResponses { Response = responses }
                    };
                    store.InformationRequests.Add(new KeyValuePair<int, InformationRequest>(account.Profile.ProviderID, informationRequest));
                    return Wire.Json(new InformationRequestResponse { InformationRequest = informationRequest });
                }
            });
        }

        /// <summary>
        /// The provider's consult named by the form's ConsultationID; otherwise the answer to give
        /// (no data for a read, refused for a write).
        /// </summary>
        static IResult Find(Store store, RequestForm form, out ConsultRecord record, bool write)
        {
            record = null;
            var account = BackendServer.SessionProvider(store, form["key"]);
            if (account == null)
                return write ? Wire.Unauthorized() : Wire.NoData();
            string id = (form["ConsultationID"] ?? "").Trim();
            record = store.Consults.FirstOrDefault(c => c.ProviderID == account.Profile.ProviderID && c.Consult.ConsultationID == id);
            if (record == null)
                return Results.NotFound();
            return null;
        }

        static ConsultationMessage AddMessage(Store store, ConsultRecord record, ProviderAccount account, string body)
        {
            var now = DateTime.Now;
            var message = new ConsultationMessage
            {
                ConsultationMessageID = store.NewMessageId(),
                ConsultationID = AccountEndpoints.ToInt(record.Consult.ConsultationID),
                MessageDirection = 1,
                MessageFromType = Clinician,
                MessageFrom = account.Profile.ProviderID.ToString(CultureInfo.InvariantCulture),
                FromDisplayName = account.Profile.FirstName + " " + account.Profile.LastName,
                MessageToType = "user",
                MessageBody = body,
                CreatedTimeAgo = TimeAgo(now),
                Status = 1,
                CreatedOn = Wire.IsoDate(now),
                CreatedOnDATE = now,
                CreatedBy = Clinician
            };
            record.Messages.Add(message);
            record.Consult.ModifiedOn = message.CreatedOn;
            return message;
        }

        static ConsultationPhoto AddPhoto(Store store, ConsultRecord record, byte[] bytes, string serverBase)
        {
            var now = DateTime.Now;
            string id = store.NewPhotoId();
            var photo = new ConsultationPhoto
            {
                ConsultationPhotoID = id,
                ConsultationID = record.Consult.ConsultationID,
                DocumentID = id,
                DocumentName = "Photo" + id + ".jpg",
                DocumentTypeCode = "Photo",
                EntityID = record.Consult.ConsultationID,
                EntityType = "Consultation",
                StorageType = "DB",
                ContentType = "image/jpeg",
                Size = bytes.Length.ToString(CultureInfo.InvariantCulture),
                PhotoSource = 1,
                CreatedOn = Wire.IsoDate(now),
                CreatedOnDATE = now,
                CreatedBy = Clinician,
                // The app appends "&key=…&height=…&width=…" to this address.
                DocumentUrl = serverBase + "api/consultations/photo?photoId=" + id
            };
            record.Photos.Add(new ConsultPhotoRecord { Photo = photo, Bytes = bytes });
            record.Consult.ModifiedOn = photo.CreatedOn;
            return photo;
        }

        static string TimeAgo(DateTime when)
        {
            var age = DateTime.Now - when;
            if (age.TotalMinutes < 1)
                return "just now";
            if (age.TotalHours < 1)
                return (int)age.TotalMinutes + " min ago";
            if (age.TotalDays < 1)
                return (int)age.TotalHours + " h ago";
            return (int)age.TotalDays + " d ago";
        }
    }
}
