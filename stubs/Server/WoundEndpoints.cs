// Stand-in for the app's backend web services: wounds and their assessments (with photos and
// signatures), wound cycles, assessment images, therapy assessments, patient profiles, and the
// discharge of wounds and of a patient's therapy.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Controls.lanlaLioDataEntities;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace belroRel.Server
{
    public static class WoundEndpoints
    {
        /// <summary>The therapy status of an assessment that discontinues the therapy.</summary>
        const string Discontinue = "3";

        public static void Map(WebApplication app, Store store)
        {
            // M2: a wound assessment sent to the order system (a new wound when its id is 0 or
            // unknown), with Base64 photos and signature. A discontinuation date closes the
            // rental order.
            app.MapPost("/mulesoft/submitWoundAssessment", async (HttpRequest request) =>
            {
                if (!BackendServer.ClientAllowed(store, request))
                    return Results.Unauthorized();
                var body = await Wire.ReadJsonObjectAsync(request);
                var submitted = body.ToObject<MuleSubmitAssessmentRequest>();
                lock (store.Gate)
                {
                    var order = store.RentalOrder(submitted.ron.ToString(CultureInfo.InvariantCulture));
                    if (order == null)
                        return Wire.Refused("No such rental order.");
                    var wound = store.Wounds.FirstOrDefault(w => w.Ron == order.Ron && w.WoundID == submitted.waWoundID);
                    if (wound == null)
                    {
                        wound = new WoundRecord { WoundID = store.NewWoundId(), Ron = order.Ron, PatientID = order.PatientID, Created = DateTime.Now };
                        store.Wounds.Add(wound);
                    }
                    wound.TypeDescription = submitted.waWoundTypeDescription ?? wound.TypeDescription;
                    wound.LocationDescription = submitted.waWoundLocationDescription ?? wound.LocationDescription;
                    wound.Orientation = submitted.orientation ?? wound.Orientation;
                    wound.Direction = submitted.direction ?? wound.Direction;
                    var images = new List<byte[]>();
                    foreach (var photo in submitted.woundPhotos ?? new List<WoundPhoto>())
                    {
                        try
                        {
                            images.Add(Convert.FromBase64String(photo.photo ?? ""));
                        }
                        catch (FormatException)
                        {
                            return Wire.Refused("A photo is not Base64 text.");
                        }
                    }
                    var assessment = new WoundAssessmentRecord
                    {
                        Submitted = DateTime.Now,
                        Data = Assessment(store.NewWoundAssessmentId(), submitted),
                        CoveredDay = Wire.ParseDate(submitted.cycleDateRangeFrom) ?? Wire.ParseDate(submitted.waEvaluationDate) ?? DateTime.Today,
                        AwaitingBackendRecord = true
                    };
                    if (!string.IsNullOrEmpty(submitted.signature))
                    {
                        try
                        {
                            assessment.Signature = Convert.FromBase64String(submitted.signature);
                        }
                        catch (FormatException)
                        {
                            return Wire.Refused("The signature is not Base64 text.");
                        }
                    }
                    foreach (var image in images)
                        assessment.ImageKeys.Add(store.SaveImage(image));
                    wound.Assessments.Add(assessment);
                    if (!string.IsNullOrWhiteSpace(submitted.waTherapyDiscontinueDate) && !order.ClosedOn.HasValue)
                        order.ClosedOn = DateTime.Now;
                    submitted.waWoundID = wound.WoundID;
                    submitted.woundPhotos = null;
                    submitted.signature = null;
                    return Wire.Json(submitted);
                }
            });

            // M5: the assessment cycles of a rental order in therapy, one entry a cycle so far.
            app.MapPost("/mulesoft/getWoundCycleInfo", async (HttpRequest request) =>
            {
                if (!BackendServer.ClientAllowed(store, request))
                    return Results.Unauthorized();
                var body = await Wire.ReadJsonObjectAsync(request);
                lock (store.Gate)
                {
                    var order = store.RentalOrder(Wire.Text(body, "ron"), Wire.Text(body, "dob"));
                    var cycles = new List<WoundCycleInfoResponse>();
                    var therapyDate = order != null ? OrderProgress.TherapyDate(store, order) : null;
                    if (therapyDate.HasValue)
                    {
                        int days = Math.Max(1, store.Data.Settings.AssessmentCycleDays);
                        var end = order.ClosedOn ?? DateTime.Today;
                        for (var from = therapyDate.Value.Date; from <= end.Date; from = from.AddDays(days))
                            cycles.Add(new WoundCycleInfoResponse
                            {
                                ron = order.Ron,
                                patientId = order.PatientID.ToString(CultureInfo.InvariantCulture),
                                code = store.Data.Settings.AssessmentProgramCode,
                                noteCode = store.Data.Settings.AssessmentProgramCode,
                                fromDT = from,
                                thruDT = from.AddDays(days - 1),
                                receivedDT = Wire.IsoDate(therapyDate.Value)
                            });
                    }
                    return Wire.Json(cycles);
                }
            });

            // M8: the wounds of a rental order with their assessments; "{}" for an unknown order.
            app.MapPost("/mulesoft/getWoundAssessmentsInfo", async (HttpRequest request) =>
            {
                if (!BackendServer.ClientAllowed(store, request))
                    return Results.Unauthorized();
                var body = await Wire.ReadJsonObjectAsync(request);
                lock (store.Gate)
                {
                    var order = store.RentalOrder(Wire.Text(body, "ron"));
                    if (order == null)
                        return Wire.RawJson("{}");
                    var answer = new GetWoundAssessmentMuleResponse
                    {
                        ron = order.Ron,
                        waPatientFirstName = order.Order.CustomerFirstName,
                        waPatientLastName = order.Order.CustomerLastName,
                        waPatientDob = Wire.DayDate(order.Order.CustomerDOB),
                        waPatientZipCode = order.Order.CustomerPostalCode,
                        Wound = store.Wounds.Where(w => w.Ron == order.Ron).OrderBy(w => w.WoundID).Select(w => new GetWound
                        {
                            waWoundID = w.WoundID,
                            waWoundTypeDescription = w.TypeDescription,
                            waWoundLocationDescription = w.LocationDescription,
                            orientation = w.Orientation,
                            direction = w.Direction,
                            assessments = w.Assessments.OrderByDescending(a => a.Submitted).Select(a => a.Data).ToList()
                        }).ToList()
                    };
                    return Wire.Json(answer);
                }
            });

            // I2: the image keys of a wound's assessments, one sequence an assessment.
            app.MapPost("/woundimages/GetImageList", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.NoData();
                    int woundId = AccountEndpoints.ToInt(form["WoundID"]);
                    var wound = store.Wounds.FirstOrDefault(w => w.WoundID == woundId && w.Ron == (form["RentalOrderNo"] ?? "").Trim());
                    var order = wound != null ? store.RentalOrder(wound.Ron) : null;
                    if (order == null || !OrderEndpoints.CanSee(store, account, order))
                        return Results.NotFound();
                    var sequences = wound.Assessments.Where(a => a.ImageKeys.Count > 0).Select(a => new Sequence
                    {
                        SequenceID = a.Data.assessmentsId,
                        BlobFiles = a.ImageKeys.Select(k => new BlobFile { File = "Photo" + k + ".jpg", ImageKey = k }).ToList(),
                        BlobFileCount = a.ImageKeys.Count
                    }).ToList();
                    return Wire.Json(new GetWoundAssessmentImageResponse
                    {
                        WoundID = wound.WoundID,
                        RentalOrderNumber = AccountEndpoints.ToInt(wound.Ron),
                        Sequence = sequences,
                        SequenceCount = sequences.Count
                    });
                }
            });

            // I3: an assessment image by its key.
            app.MapGet("/woundimages/GetImageByKey", (HttpRequest request) =>
            {
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, request.Query["key"].ToString());
                    if (account == null)
                        return Results.Unauthorized();
                    int key = AccountEndpoints.ToInt(request.Query["imageKey"].ToString());
                    var wound = store.Wounds.FirstOrDefault(w => w.Assessments.Any(a => a.ImageKeys.Contains(key)));
                    var order = wound != null ? store.RentalOrder(wound.Ron) : null;
                    byte[] bytes;
                    if (order == null || !OrderEndpoints.CanSee(store, account, order) || !store.Images.TryGetValue(key, out bytes))
                        return Results.NotFound();
                    return Results.File(bytes, "image/jpeg");
                }
            });

            // A19: a therapy assessment with photos, signatures and a PDF. Status 3 discontinues
            // the therapy: the patient's rental order (by serial number and birth date) is closed.
            app.MapPost("/api/assessments", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.Unauthorized();
                    var assessment = Wire.Bind(form, new Assessment());
                    if (string.IsNullOrWhiteSpace(assessment.PatientLastName) || string.IsNullOrWhiteSpace(assessment.TherapyStatus))
                        return Wire.Refused("The patient and the therapy status are required.");
                    var data = store.Data;
                    var now = DateTime.Now;
                    assessment.AssessmentID = store.NewAssessmentId();
                    assessment.PatientDisplayName = assessment.PatientLastName + ", " + assessment.PatientFirstName;
                    assessment.TherapyStatusName = data.LookupDescription("ASSESSMENT_THERAPY_STATUS", assessment.TherapyStatus);
                    assessment.TherapyHoldReasonName = data.LookupDescription("ASSESSMENT_HOLD_REASON", assessment.TherapyHoldReasonCode);
                    assessment.TherapyDischargeReasonCodeName = data.LookupDescription("ASSESSMENT_DISCHARGE_REASON", assessment.TherapyDischargeReasonCode);
                    assessment.WoundLocationName = data.LookupDescription("WOUND_LOCATION", assessment.WoundLocation);
                    assessment.WoundExudateAmountName = data.LookupDescription("WOUND_EXUDATE_AMOUNT_TYPE", assessment.WoundExudateAmount);
                    assessment.WoundExudateAppearanceName = data.LookupDescription("WOUND_EXUDATE_APPEARANCE_TYPE_XF", assessment.WoundExudateAppearance);
                    assessment.DebridementTypeName = data.LookupDescription("DEBRIDEMENT_TYPE", assessment.DebridementType);
                    if (!string.IsNullOrEmpty(assessment.WoundLength))
                        assessment.FormattedWoundDimensions = string.Format("{0} x {1} x {2} cm", assessment.WoundLength, assessment.WoundWidth, assessment.WoundDepth);
                    assessment.CreatedOn = now;
                    assessment.ModifiedOn = now;
                    assessment.CreatedBy = account.Profile.EmailAddress;
                    assessment.ModifiedBy = account.Profile.EmailAddress;
                    store.Assessments.Add(new AssessmentRecord
                    {
                        Assessment = assessment,
                        ProviderID = account.Profile.ProviderID,
                        Photos = form.NumberedPhotos(),
                        Signatures = form.Files("SignatureDocumentID"),
                        Pdf = form.Files("PDFDocumentID").FirstOrDefault()
                    });
                    if (assessment.TherapyStatus == Discontinue)
                    {
                        var order = store.Orders.FirstOrDefault(o => o.IsTherapy && !o.ClosedOn.HasValue
                            && !string.IsNullOrEmpty(assessment.SerialNumber) && o.Order.SerialNumber == assessment.SerialNumber
                            && o.Order.CustomerDOB.Date == assessment.PatientDOB.Date);
                        var discharged = Wire.ParseDate(assessment.TherapyDischargeDate);
                        if (order != null)
                            order.ClosedOn = discharged.HasValue && discharged.Value >= order.Created.Date ? discharged.Value : now;
                    }
                    return Wire.Json(new AssessmentResponse { Assessment = assessment });
                }
            });

            // A36: a wound assessment kept by the app's backend, with photos, signature and PDF;
            // a discontinuation date discharges the wound. For a wound of a rental order it joins
            // the assessment just sent to the order system, if any; without a known rental order
            // it is the assessment of a patient not in the system (a new patient and wound).
            app.MapPost("/api/WoundAssessment", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.Unauthorized();
                    string ron = (form["PatientRentalOrderNo"] ?? "").Trim();
                    var order = store.RentalOrder(ron);
                    if (order != null && !OrderEndpoints.CanSee(store, account, order))
                        return Wire.Refused("No such rental order.");
                    var dob = Wire.ParseDate(form["PatientDOB"]);
                    if (order == null && (string.IsNullOrWhiteSpace(form["PatientFirstName"]) || string.IsNullOrWhiteSpace(form["PatientLastName"]) || !dob.HasValue))
                        return Wire.Refused("The patient's name and date of birth are required.");
                    int woundId = AccountEndpoints.ToInt(form["WoundID"] ?? form["SolreVexWoundId"]);
                    var wound = store.Wounds.FirstOrDefault(w => order != null && w.Ron == ron && w.WoundID == woundId);
                    var data = store.Data;
                    if (wound == null)
                    {
                        int patientId = order != null ? order.PatientID : store.FindOrAddPatient(form["PatientFirstName"].Trim(), form["PatientLastName"].Trim(), dob.Value).PatientID;
                        wound = new WoundRecord { WoundID = store.NewWoundId(), Ron = ron, PatientID = patientId, Created = DateTime.Now };
                        store.Wounds.Add(wound);
                    }
                    if (!string.IsNullOrEmpty(form["WoundType"]))
                        wound.TypeDescription = data.LookupDescription(order != null ? "WOUND_TYPE_THERAPY" : "WOUND_TYPE", form["WoundType"]);
                    if (!string.IsNullOrEmpty(form["WoundLocation"]))
                        wound.LocationDescription = data.LookupDescription(order != null ? "WOUND_LOCATION_THERAPY" : "WOUND_LOCATION", form["WoundLocation"]);
                    wound.Orientation = form["WoundOrientation"] ?? wound.Orientation;
                    wound.Direction = form["WoundDirection"] ?? wound.Direction;
                    var assessment = wound.Assessments.LastOrDefault(a => a.AwaitingBackendRecord);
                    if (assessment == null)
                    {
                        assessment = new WoundAssessmentRecord
                        {
                            Submitted = DateTime.Now,
                            Data = Assessment(store.NewWoundAssessmentId(), form, account),
                            CoveredDay = Wire.ParseDate(form["WoundMeasurementDate"]) ?? DateTime.Today
                        };
                        wound.Assessments.Add(assessment);
                    }
                    assessment.AwaitingBackendRecord = false;
                    assessment.Signature = form.Files("SignatureDocumentID").FirstOrDefault() ?? assessment.Signature;
                    assessment.Pdf = form.Files("PDFDocumentID").FirstOrDefault() ?? assessment.Pdf;
                    if (assessment.ImageKeys.Count == 0)
                        foreach (var photo in form.NumberedPhotos())
                            assessment.ImageKeys.Add(store.SaveImage(photo));
                    if (!string.IsNullOrWhiteSpace(form["DiscontinuationDate"]))
                    {
                        wound.DischargedOn = Wire.ParseDate(form["DiscontinuationDate"]) ?? DateTime.Now;
                        wound.DischargeReason = form["DiscontinuationReason"];
                    }
                    return Wire.Json(new GetSolreVexPatientWoundResponse { Wound = PatientWound(wound, assessment) });
                }
            });

            // A37: the provider has seen a patient's profile.
            app.MapPost("/api/apluspatients/MarkRead", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.Unauthorized();
                    int patientId = AccountEndpoints.ToInt(form["PatientID"]);
                    var rows = store.PatientRows.Where(r => r.ProviderID == account.Profile.ProviderID && r.Info.PatientID == patientId).ToList();
                    if (rows.Count == 0)
                        return Results.NotFound();
                    foreach (var row in rows)
                        row.Seen = true;
                    return Results.Ok();
                }
            });

            // A38: a patient's profile with the wounds of the patient's rental orders.
            app.MapPost("/api/apluspatients/assessment.json", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.NoData();
                    int patientId = AccountEndpoints.ToInt(form["PatientID"]);
                    var row = store.PatientRows.FirstOrDefault(r => r.ProviderID == account.Profile.ProviderID && r.Active && r.Info.PatientID == patientId);
                    var patient = store.Patients.FirstOrDefault(p => p.PatientID == patientId);
                    if (row == null || patient == null)
                        return Results.NotFound();
                    var rons = store.Orders.Where(o => o.IsTherapy && o.PatientID == patientId).Select(o => o.Ron).ToList();
                    var wounds = store.Wounds.Where(w => rons.Contains(w.Ron)).OrderBy(w => w.WoundID)
                        .Select(w => PatientWound(w, w.Assessments.LastOrDefault())).ToList();
                    var profile = new SolreVexPatient
                    {
                        PatientID = patient.PatientID,
                        PatientFirstName = patient.FirstName,
                        PatientLastName = patient.LastName,
                        PatientDOB = patient.DOB,
                        NewActivityForClinician = row.Seen ? 0 : 1,
                        Status = "1",
                        StatusName = "Active",
                        CreatedOn = Wire.ParseDate(row.Info.AddedDate) ?? DateTime.Now,
                        ModifiedOn = row.Info.ModifiedOn,
                        CreatedBy = account.Profile.EmailAddress,
                        Wounds = new PatientWounds { Wound = wounds }
                    };
                    return Wire.Json(new GetSolreVexPatientDetailResponse { Patient = profile });
                }
            });
        }

        static GetAssessment Assessment(int id, MuleSubmitAssessmentRequest s)
        {
            return new GetAssessment
            {
                assessmentsId = id,
                waDeridementLast10Days = s.waDebridementLast10Days,
                waWoundDebriDate = s.waWoundDebriDate,
                waWoundDebriType = s.waWoundDebriType,
                waDebriReqrd = s.waDebriReqrd,
                waEvaluationDate = s.waEvaluationDate,
                waWoundLength = s.waWoundLength,
                waWoundWidth = s.waWoundWidth,
                waWoundDepth = s.waWoundDepth,
                waBeefyWoundApp = s.waBeefyWoundApp,
                waDullWoundApp = s.waDullWoundApp,
                waWhiteWoundApp = s.waWhiteWoundAPP,
                waYellowWoundApp = s.waYellowWoundAPP,
                waEscharWoundApp = s.waEscharWoundAPP.ToString(CultureInfo.InvariantCulture),
                waWoundexuDateVolume = s.waWoundExudateVolume,
                waExuDateApp = s.waExudateApp,
                waFullThickNess = s.waFullThickness,
                waTissueExposed = s.waTissueExposed,
                waSubcutaneousTissueExposed = s.waSubcutaneousTissueExposed,
                waMuscleExposed = s.waMuscleExposed,
                waBoneExposed = s.waBoneExposed,
                waUnderMining = s.waUnderMining,
                waWoundUndmSize = s.waWoundUndmSize,
                waWoundUndmFrom = s.waWoundUndmFrom,
                waWoundUndmTo = s.waWoundUndmTo,
                waWoundUndm2Size = s.waWoundUndm2Size,
                waWoundUndm2From = s.waWoundUndm2_From,
                waWoundUndm2To = s.waWoundUndm2_To,
                waTunneling = s.waTunneling,
                waWoundTunLength = s.waWoundTunLength,
                waWoundTunLocation = s.waWoundTunLocation,
                waWoundTun2Length = s.waWoundTun2Length,
                waWoundTun2Location = s.waWoundTun2Location,
                waTherapyStatus = s.waTherapyStatus ?? TherapyStatus(s.isTherapyInuse, s.isVactherapyOnhold, s.isVactherapyResumed),
                waTherapyResumptionDate = s.waTherapyResumptionDate,
                waTherpyReasonForResume = s.waTherpyReasonForResume,
                waTherapyDiscontinueDate = s.waTherapyDiscontinueDate,
                waTherapyResonOfDiscontinu = s.waTherapyResonOfDiscontinu,
                waTherapyDateOfHold = s.waTherapyDateOfHold,
                waTherapyReasonForHold = s.waTherapyReasonForHold,
                waVacSerialNo = s.waVacSerialNo,
                waProviderID = s.waProviderID,
                WA_PROVIDER_NAME = s.waProviderName,
                waProviderFacilityName = s.waProviderFacilityName,
                waProviderLicenseType = s.waProviderLicenseType,
                waProviderPhoneNo = s.waProviderPhoneNumber,
                waProviderEmailAddress = s.waProviderEmailId,
                assessmentPerformByOthers = s.assessmentPerformByOthers,
                woundAssessorName = s.woundAssessorName,
                woundAssessorLicenseTypeJobRole = s.woundAssessorLicenseTypeJobRole,
                woundAssessorFacilityName = s.woundAssessorFacilityName,
                woundAssessorPhoneNumber = s.woundAssessorPhoneNumber,
                notes = s.notes,
                assessType = s.assessType,
                cycleDateRangeFrom = s.cycleDateRangeFrom,
                cycleDateRangeTo = s.cycleDateRangeTo,
                comorbidities = s.comorbidities,
                OtherComorbidities = s.OtherComorbidities,
                resumedWoundLength = s.resumedWoundLength,
                resumedWoundWidth = s.resumedWoundWidth,
                resumedWoundDepth = s.resumedWoundDepth,
                isEscharPresent = s.isEscharPresent,
                isNoMeasurements = s.isNoMeasurements,
                isTherapyInuse = s.isTherapyInuse,
                isVactherapyOnhold = s.isVactherapyOnhold,
                isVactherapyResumed = s.isVactherapyResumed
            };
        }

        static GetAssessment Assessment(int id, RequestForm form, ProviderAccount account)
        {
            Func<string, double?> number = name =>
            {
                double value;
                return double.TryParse(form[name], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : (double?)null;
            };
            Func<string, int?> whole = name =>
            {
                var value = number(name);
                return value.HasValue ? (int)value.Value : (int?)null;
            };
            return new GetAssessment
            {
                assessmentsId = id,
                waDeridementLast10Days = form["DebridementDone"],
                waWoundDebriDate = form["DebridementDate"],
                waWoundDebriType = form["DebridementType"],
                waEvaluationDate = form["WoundMeasurementDate"],
                waWoundLength = number("WoundLength"),
                waWoundWidth = number("WoundWidth"),
                waWoundDepth = number("WoundDepth"),
                waBeefyWoundApp = whole("WoundBrightRedTissue"),
                waDullWoundApp = whole("WoundDullTissue"),
                waWhiteWoundApp = whole("WoundWhiteTissue"),
                waYellowWoundApp = whole("WoundYellowSlough"),
                waEscharWoundApp = form["WoundBlackEschar"],
                waWoundexuDateVolume = form["WoundExudateAmount"],
                waExuDateApp = form["WoundExudateAppearance"],
                waTherapyStatus = TherapyStatus(form["isTherapyInuse"], form["isVactherapyOnhold"], form["isVactherapyResumed"]),
                waTherapyDateOfHold = form["HoldDate"],
                waTherapyReasonForHold = form["HoldReason"],
                waTherapyResumptionDate = form["ResumeDate"],
                waTherapyDiscontinueDate = form["DiscontinuationDate"],
                waTherapyResonOfDiscontinu = form["DiscontinuationReason"],
                waVacSerialNo = form["VACSerialNo"],
                waProviderID = account.Profile.ProviderID,
                WA_PROVIDER_NAME = form["ProviderName"],
                waProviderFacilityName = form["ProviderFacilityName"],
                waProviderLicenseType = form["ProviderLicenseType"],
                waProviderPhoneNo = form["ProviderPhoneNo"],
                waProviderEmailAddress = form["ProviderEmail"],
                assessmentPerformByOthers = form["PerformAssessmentBySomeOne"],
                woundAssessorName = form["WoundAssessor"],
                woundAssessorLicenseTypeJobRole = form["WoundAssessorLicenseType"],
                woundAssessorFacilityName = form["WoundAssessorFacilityName"],
                woundAssessorPhoneNumber = form["WoundAssessorPhoneNumber"],
                notes = form["Notes"],
                assessType = form["AssessmentType"],
                resumedWoundLength = number("resumedWoundLength"),
                resumedWoundWidth = number("resumedWoundWidth"),
                resumedWoundDepth = number("resumedWoundDepth"),
                isEscharPresent = form["isEscharPresent"],
                isNoMeasurements = form["isNoMeasurements"],
                isTherapyInuse = form["isTherapyInuse"],
                isVactherapyOnhold = form["isVactherapyOnhold"],
                isVactherapyResumed = form["isVactherapyResumed"],
                comorbidities = string.IsNullOrEmpty(form["Comorbidities"]) ? new List<string>() : form["Comorbidities"].Split(',').Select(c => c.Trim()).ToList()
            };
        }

        /// <summary>
        /// The therapy status the order system records for a wound assessment from its answers
        /// (Y/N from the order system call, True/False from the app's backend call): 3 the therapy
        /// unit is no longer in use (discontinued), 2 resumed after a hold, 4 on hold, else 1.
        /// </summary>
        static string TherapyStatus(string inUse, string onHold, string resumed)
        {
            Func<string, bool> yes = answer => answer == "Y" || string.Equals(answer, "True", StringComparison.OrdinalIgnoreCase);
            Func<string, bool> no = answer => answer == "N" || string.Equals(answer, "False", StringComparison.OrdinalIgnoreCase);
            if (no(inUse))
                return Discontinue;
            if (yes(resumed))
                return "2";
            if (yes(onHold))
                return "4";
            return "1";
        }

        static SolreVexPatientWound PatientWound(WoundRecord wound, WoundAssessmentRecord last)
        {
            return new SolreVexPatientWound
            {
                WoundID = wound.WoundID,
                PatientID = wound.PatientID,
                AssessmentID = last != null ? last.Data.assessmentsId.ToString(CultureInfo.InvariantCulture) : null,
                WoundTypeName = wound.TypeDescription,
                WoundLocationName = wound.LocationDescription,
                DischargeDate = wound.DischargedOn,
                WoundOpen = wound.DischargedOn.HasValue ? "0" : "1",
                WoundDischargeReason = wound.DischargeReason,
                Status = wound.DischargedOn.HasValue ? "2" : "1",
                StatusName = wound.DischargedOn.HasValue ? "Discharged" : "Open",
                CreatedOn = wound.Created,
                ModifiedOn = last != null ? last.Submitted : wound.Created,
                TherapyStatus = last != null ? last.Data.waTherapyStatus : null
            };
        }

        /// <summary>The lines of a wound assessment's document.</summary>
        internal static List<string> AssessmentLines(WoundRecord wound, WoundAssessmentRecord assessment)
        {
            var a = assessment.Data;
            var lines = new List<string>
            {
                "Rental order number: " + wound.Ron,
                "Wound: " + wound.WoundID + " " + wound.TypeDescription + ", " + wound.LocationDescription,
                "Submitted: " + Wire.IsoDate(assessment.Submitted),
                "Evaluation date: " + a.waEvaluationDate,
                "Dimensions: " + a.FormattedWoundDimensions,
                "Exudate: " + a.waWoundexuDateVolume + " " + a.waExuDateApp,
                "Assessed by: " + (string.IsNullOrEmpty(a.woundAssessorName) ? a.WA_PROVIDER_NAME : a.woundAssessorName),
                "Photos: " + assessment.ImageKeys.Count
            };
            if (!string.IsNullOrEmpty(a.waTherapyDiscontinueDate))
                lines.Add("Therapy discontinued: " + a.waTherapyDiscontinueDate + " " + a.waTherapyResonOfDiscontinu);
            if (!string.IsNullOrEmpty(a.notes))
                lines.Add("Notes: " + a.notes);
            return lines;
        }
    }
}
