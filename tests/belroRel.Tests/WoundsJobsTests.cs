/*
 * Drives the phone app end to end through wound-assessment flows and checks both what the screens
 * show and what the server stores. Each test logs a provider in on a Phone, then uses a Backend on
 * the same in-process server to place a backdated therapy order with two wounds, add the patient
 * to the provider's list, and optionally seed order-system assessments or a discharge. The test
 * then moves through the screens by tapping labels, typing into entries and sending raw commands
 * whose element numbers After finds in the phone's text dump. Backend touches the shared Store
 * only while holding Store.Gate, and reaches everything else through HTTP calls shaped as the app
 * or the order system makes them. Session, and so every Backend call that takes a session key,
 * needs the provider to have signed up and logged in first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using beldeLin.Controls.iOnHealingDataEntities;
using belroRel.Server;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;

namespace belroRel.Tests
{
    /// <summary>
    /// Wounds and assessments: a provider reviews and assesses the wounds of a patient
    /// on the list, assesses a wound of a patient not in the system, sends therapy-status
    /// assessments and discharges a wound. The patient's rental order, placed with clinical
    /// information for two wounds and in therapy, is set up through the server as the order
    /// system would hold it.
    /// </summary>
    public class WoundsJobsTests
    {
        /// <summary>
        /// Month/day/year birth date sent with both the order and the patient-list entry; the
        /// discontinue test types the same day as 1950-03-15, and the order-status lookup sends it
        /// as 15-Mar-1950.
        /// </summary>
        const string PatientDob = "03/15/1950";

        [Fact]
        public void ReviewsAPatientsWoundsAndAssessments()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("review.wounds@example.com");
                var backend = new Backend();
                // Eight days in therapy gives the order a first seven-day cycle that begins eight
                // days back, and a second cycle that begins yesterday.
                string ron = backend.PlaceTherapyOrder("review.wounds@example.com", 8);
                var wounds = backend.Wounds(ron);
                // A solid-colour PNG that is later compared byte for byte with what the image URL
                // serves.
                byte[] photo = Picture(200, 60, 60);
                // The assessment falls in the first cycle, so the overview should list only the
                // cycle that begins yesterday as open.
                backend.OrderSystemAssessment(ron, wounds[0], DateTime.Today.AddDays(-8), photo);

                OpenWounds(phone, 2);
                // The wound list shows the last assessment date in the current culture's "MMM dd,
                // yyyy" form.
                Assert.Contains("label \"Assessed on " + DateTime.Today.AddDays(-8).ToString("MMM dd, yyyy", CultureInfo.CurrentCulture), phone.Text);
                // Both wounds are still due: the primary one because its new cycle began
                // yesterday, and the secondary one because it has never been assessed.
                Assert.Equal(2, Regex.Matches(phone.Text, "ASSESSMENT DUE").Count);

                phone.Tap("label \"Pressure ulcer, stage 3\"");
                phone.Shows("SolreVexPatientWoundOverviewPage");
                phone.Shows(Cycle(DateTime.Today.AddDays(-1)));
                Assert.DoesNotContain(Cycle(DateTime.Today.AddDays(-8)), phone.Text);
                phone.Shows("chart [pick]");
                phone.Shows(": 12\" [tap]");
                // The row element is followed by a numbered label whose volume, 4 x 3 x 1 = 12
                // cm³, is worked out from the seeded dimensions.
                Assert.Matches(@"row 1 \[tap\]\n\s*\d+\s+label ""Wound Volume: 12cm³""", phone.Text);
                // The overview renders the stored photo as an image element whose URL points at
                // GetImageByKey, and that URL is captured from the dump.
                var image = Regex.Match(phone.Text, @"image (http://\S+/woundimages/GetImageByKey\?\S+)");
                Assert.True(image.Success, phone.Text);
                // Fetching the URL with the backend's client must return the uploaded PNG
                // unchanged.
                Assert.Equal(photo, backend.Http.GetByteArrayAsync(image.Groups[1].Value).GetAwaiter().GetResult());

                // Tapping the row opens the assessment detail, which shows the dimensions and the
                // exudate amount and appearance joined with "- ".
                phone.Tap("Wound Volume: 12cm³");
                phone.Shows("SolreVexPatientWoundAssessmentOverviewPage");
                phone.Shows("4 x 3 x 1 cm");
                phone.Shows("Small- Serous");
            }
        }

        [Fact]
        public void AssessesADueWoundWithAPhotoAndTheDueCountDrops()
        {
            // A fresh folder for each run, so the gallery picker finds only this one picture.
            string pictures = Path.Combine(Path.GetTempPath(), "belroRel-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pictures);
            File.WriteAllBytes(Path.Combine(pictures, "wound.png"), Picture(160, 80, 80));
            using (var phone = new Phone(picturesDir: pictures))
            {
                phone.SignUpAndLogIn("assess.wound@example.com");
                var backend = new Backend();
                // With zero days in therapy, the first cycle starts now and both wounds are due,
                // so the button reads (2).
                string ron = backend.PlaceTherapyOrder("assess.wound@example.com", 0);
                int woundId = backend.Wounds(ron)[0];

                OpenWounds(phone, 2);
                phone.Tap("label \"Pressure ulcer, stage 3\"");
                phone.Tap("label \"Assessment due\"");
                // At 100% bright red tissue the wound bed adds up, so only the debridement answers
                // can still stop the send.
                AnswerInUse(phone, 100);
                MarkDebrided(phone);
                phone.Tap("Attach wound photos");
                phone.Tap("Choose from Gallery");
                SignAndSend(phone);
                phone.Shows("Thank You");
                phone.Tap("button \"OK\"");

                phone.Send("back");
                phone.Shows("SolreVexPatientWoundOverviewPage");
                // The new volume is 4.3 x 2.1 x 1.2 = 10.836 cm³, taken from the lengths typed in
                // AnswerInUse.
                phone.Shows("Wound Volume: 10.836cm³");
                Assert.DoesNotContain("ASSESSMENTS DUE", phone.Text);
                phone.Send("back");
                phone.Send("back");
                // Assessing the primary wound lowers the due count on the patient page from 2 to
                // 1.
                phone.Shows("button \"MANAGE WOUND ASSESSMENTS (1)\"");

                // Single checks that the order system holds exactly one assessment for this wound.
                var stored = backend.WoundAssessments(ron).Wound.Single(w => w.waWoundID == woundId).assessments.Single();
                Assert.Equal(4.3, stored.waWoundLength);
                // Option 3 of Exudate Amount is expected to be stored as "Small".
                Assert.Equal("Small", stored.waWoundexuDateVolume);
                var images = backend.ImageList(backend.Session("assess.wound@example.com"), ron, woundId);
                // Images are grouped by sequence, and the sequence whose id equals the assessment
                // id should hold exactly one file.
                var key = images.Sequence.Single(s => s.SequenceID == stored.assessmentsId).BlobFiles.Single().ImageKey;
                // GetImageByKey takes the image key and the session key as query parameters.
                byte[] served = backend.Http.GetByteArrayAsync("woundimages/GetImageByKey?imageKey=" + key + "&key=" + backend.Session("assess.wound@example.com")).GetAwaiter().GetResult();
                // The check only needs the bytes to be a recognisable image format, not the exact
                // picture from the gallery.
                Assert.NotNull(Image.DetectFormat(served));
            }
        }

        [Fact]
        public void AssessesAWoundForAPatientNotInTheSystem()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("manual.wound@example.com");
                phone.Tap("label \"Manage Outcomes\"");
                phone.Tap("button \"FIND A PATIENT\"");
                // This birth date and order number match no placed order, so the search finds no
                // patient.
                phone.Type("Date of Birth (MM/DD/YYYY)", "01/02/1960");
                phone.Type("Rental Order Number", "12345678");
                phone.Tap("button \"SEARCH\"");
                phone.Shows("PATIENT NOT FOUND");
                phone.Tap("SUBMIT MANUAL WOUND ASSESSEMENT");
                // Pauses before typing into the manual assessment form's fields.
                phone.Send("wait 1");

                phone.Type("Patient First Name", "Grace");
                phone.Type("Patient Last Name", "Hopper");
                phone.Type("Date of Birth (MM/DD/YYYY)", "01/02/1960");
                // Option 4 of Wound Location is checked later as "Foot" on the stored wound.
                phone.Pick("Wound Location", 4);
                phone.Type("Orientation", "Left");
                phone.Type("Direction", "Medial");
                phone.Tap("[Diabetic foot ulcer]");

                // With the unit in use, a wound bed that does not add up to 100% stops the send.
                AnswerInUse(phone, 50);
                phone.Tap("button \"SIGN AND SUBMIT\"");
                phone.Shows("Missing Information");
                phone.Tap("button \"OK\"");

                // Option 2 marks the unit as not in use, which brings up the discontinue date and
                // the measurement question.
                phone.Pick("PLEASE SELECT:", 2);
                Date(phone, "label \"Discontinue Date\" [tap]", DateTime.Today.AddDays(-2));
                // Option 2 answers that no measurements were taken; the send still stops because
                // no discontinue reason has been picked.
                phone.Send("pick " + After(phone, "Were wound measurements taken?", "picker") + " 2");
                phone.Tap("button \"SIGN AND SUBMIT\"");
                phone.Shows("Missing Information");
                phone.Tap("button \"OK\"");
                // Option 3 of Discontinue Reason is stored as "Wound not improving".
                phone.Pick("Discontinue Reason", 3);
                SignAndSend(phone);
                phone.Shows("Thank You");
                phone.Tap("button \"OK\"");
                phone.Shows("== Manage Outcomes (PatientsPage)");

                var backend = new Backend();
                // The manual submission creates its own patient and wound records in the store,
                // and these are read under the gate.
                lock (backend.Store.Gate)
                {
                    // The patient is matched by last name and birth date, since no rental order
                    // ties it to the list.
                    var patient = backend.Store.Patients.Single(p => p.LastName == "Hopper" && p.DOB == new DateTime(1960, 1, 2));
                    var wound = backend.Store.Wounds.Single(w => w.PatientID == patient.PatientID);
                    Assert.Equal("Diabetic foot ulcer", wound.TypeDescription);
                    Assert.Equal("Foot", wound.LocationDescription);
                    Assert.Equal("Wound not improving", wound.DischargeReason);
                    // A signed send leaves a signature on the wound's single assessment.
                    Assert.NotNull(wound.Assessments.Single().Signature);
                }
            }
        }

        [Fact]
        public void DiscontinuesTherapyFromTheManageOutcomesLinkAndThePatientIsDischarged()
        {
            // The deep link opens the app on Manage Outcomes' assessments page once login is done.
            using (var phone = new Phone(link: "belrorel://open/manageoutcomes"))
            {
                phone.SignUpAndLogIn("therapy.status@example.com");
                phone.Shows("== Manage Outcomes (AssessmentsPage)");
                var backend = new Backend();
                // The order carries serial number SN1001, the same value typed into the form's
                // Therapy Unit Serial Number.
                string ron = backend.PlaceTherapyOrder("therapy.status@example.com", 0, "SN1001");

                phone.Tap("label \"Discontinue Therapy\"");
                phone.Tap("label \"Discontinue Therapy\"");
                phone.Shows("CreateAssessmentPage");
                phone.Shows("Discontinue Reason");
                // The discontinue form asks for a discontinue reason and shows no hold questions.
                Assert.DoesNotContain("Hold Reason", phone.Text);
                phone.Type("Patient First Name", "Ada");
                phone.Type("Patient Last Name", "Lovelace");
                // Answers a date dialog that is already on the screen, here with the birth date in
                // ISO form.
                Dialog(phone, "1950-03-15");
                phone.Type("Therapy Unit Serial Number", "SN1001");
                // A second dialog takes today's date once the serial number is in.
                Dialog(phone, DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                phone.Pick("Discontinue Reason", 2);
                phone.Pick("Wound Location", 1);
                Date(phone, "label \"Wound Measurement Date\" [tap]", DateTime.Today);
                phone.Type("Length", "1");
                phone.Type("Width", "1");
                phone.Type("Depth", "1");
                SignAndSend(phone);
                phone.Shows("Your assessment has been submitted.");
                phone.Tap("button \"OK\"");

                phone.Shows("== Manage Outcomes (AssessmentsPage)");
                // The sent assessment shows up in the list as a row named after the therapy action
                // and wound location option 1.
                phone.Tap("Discontinue therapy - Sacrum / coccyx");
                phone.Shows("THERAPY DISCONTINUED");
                // Option 2 of Discontinue Reason is shown as "Treatment goals met".
                phone.Shows("Treatment goals met");

                // The order-status call takes the order number and a dd-MMM-yyyy birth date, and
                // after the discontinuation the order should report status CLO.
                var status = JObject.Parse(backend.Mule("OrderStatusTracking", new JObject { ["ron"] = ron, ["dob"] = "15-Mar-1950" }.ToString()));
                Assert.Equal("CLO", (string)status["OrderStatus"]["Order"]["StatusCode"]);
            }
        }

        [Fact]
        public void DischargesAWoundWithItsReason()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("discharge.wound@example.com");
                var backend = new Backend();
                string ron = backend.PlaceTherapyOrder("discharge.wound@example.com", 0);
                // Index 1 is the secondary wound, which the list shows as "Diabetic ulcer".
                int woundId = backend.Wounds(ron)[1];

                OpenWounds(phone, 2);
                phone.Tap("label \"Diabetic ulcer\"");
                phone.Tap("button \"NEW ASSESSMENT\"");
                phone.Tap("Create New Assessment");
                phone.Pick("PLEASE SELECT:", 2);
                Date(phone, "label \"Discontinue Date\" [tap]", DateTime.Today.AddDays(-1));
                // Option 1 of Discontinue Reason is "Wound healed", both on screen and in the
                // stored record.
                phone.Pick("Discontinue Reason", 1);
                phone.Send("pick " + After(phone, "Were wound measurements taken?", "picker") + " 2");
                SignAndSend(phone);
                phone.Shows("Thank You");
                phone.Tap("button \"OK\"");
                phone.Send("back");

                // A discharge without measurements lists its volume as "--".
                phone.Tap("Wound Volume: --");
                phone.Shows("THERAPY DISCONTINUED");
                phone.Shows("Wound healed");

                var stored = backend.WoundAssessments(ron).Wound.Single(w => w.waWoundID == woundId).assessments.Single();
                // The order system keeps the discontinuation as therapy status "3", with the
                // reason text beside it.
                Assert.Equal("3", stored.waTherapyStatus);
                Assert.Equal("Wound healed", stored.waTherapyResonOfDiscontinu);
                // After this discharge the provider service reports no assessment pending for the
                // order.
                Assert.Equal("0", backend.PendingInfo(backend.Session("discharge.wound@example.com"), ron).isAssessmentPending);
            }
        }

        [Fact]
        public void EachWoundProgramAsksItsOwnQuestions()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("wound.programs@example.com");
                var backend = new Backend();
                backend.PlaceTherapyOrder("wound.programs@example.com", 0);
                // Switching the program code in the store settings changes which questions the
                // form asks.
                lock (backend.Store.Gate)
                    backend.Store.Data.Settings.AssessmentProgramCode = "MWP";

                // The monthly program: the therapy unit's measurements, eschar and holds.
                OpenWounds(phone, 2);
                NewAssessment(phone);
                // Option 1 marks the unit as in use, which shows the chosen program's measurement
                // questions.
                phone.Pick("PLEASE SELECT:", 1);
                phone.Shows("Is eschar present?");
                phone.Shows("entry \"Length\"");
                Assert.DoesNotContain("WOUND BED APPEARANCE", phone.Text);
                Assert.DoesNotContain("EXUDATE", phone.Text);

                // Put on hold and resumed, with the wound marked debrided.
                Date(phone, "label \"Wound Measurement Date\" [tap]", DateTime.Today);
                phone.Type("Length", "4.3");
                phone.Type("Width", "2.1");
                phone.Type("Depth", "1.2");
                phone.Send("pick " + After(phone, "Is eschar present?", "picker") + " 2");
                // Option 1 says therapy was put on hold, which brings up the hold date and reason
                // and then the resumption questions.
                phone.Send("pick " + After(phone, "put on hold since the last assessment", "picker") + " 1");
                Date(phone, "label \"Hold Date\" [tap]", DateTime.Today.AddDays(-1));
                phone.Pick("Hold Reason", 1);
                phone.Send("pick " + After(phone, "Has therapy been resumed?", "picker") + " 1");
                Date(phone, "label \"Therapy Resumption Date\" [tap]", DateTime.Today);
                // Option 2 says no measurements were taken at resumption.
                phone.Send("pick " + After(phone, "Were measurements taken at resumption?", "picker") + " 2");
                MarkDebrided(phone);
                // Reaching SignaturePage proves that every required answer of this program is
                // given; Cancel leaves without sending.
                phone.Tap("button \"SIGN AND SUBMIT\"");
                phone.Shows("SignaturePage");
                phone.Tap("button \"Cancel\"");

                // The weekly program: measurements, wound bed, tunneling, exudate, comorbidities.
                lock (backend.Store.Gate)
                    backend.Store.Data.Settings.AssessmentProgramCode = "MWPW";
                phone.Send("back");
                phone.Send("back");
                phone.Send("back");
                phone.Tap("MANAGE WOUND ASSESSMENTS");
                NewAssessment(phone);
                phone.Pick("PLEASE SELECT:", 1);
                phone.Shows("WOUND BED APPEARANCE");
                phone.Shows("Is there tunneling?");
                phone.Shows("picker \"Exudate Amount\"");
                phone.Shows("COMORBIDITIES");

                // Either program, the unit no longer in use: the discontinuation and whether
                // the wound was measured.
                phone.Pick("PLEASE SELECT:", 2);
                phone.Shows("picker \"Discontinue Reason\"");
                phone.Shows("Were wound measurements taken?");
                Assert.DoesNotContain("WOUND BED APPEARANCE", phone.Text);
            }
        }

        [Fact]
        public void AWoundIsDueInEachCycleWithoutAnAssessmentUntilItIsDischarged()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("due.cycles@example.com");
                var backend = new Backend();
                // Fifteen days in therapy gives cycles that begin 15, 8 and 1 days back.
                string ron = backend.PlaceTherapyOrder("due.cycles@example.com", 15);
                var wounds = backend.Wounds(ron);
                // A null photo sends an empty photo list, and this assessment covers the cycle
                // that began eight days back.
                backend.OrderSystemAssessment(ron, wounds[0], DateTime.Today.AddDays(-8), null);
                // The secondary wound is discharged through the app's backend, so only the primary
                // wound counts as due.
                backend.DischargeWound(backend.Session("due.cycles@example.com"), ron, wounds[1]);

                OpenWounds(phone, 1);
                Assert.Single(Regex.Matches(phone.Text, "ASSESSMENT DUE"));
                phone.Tap("label \"Pressure ulcer, stage 3\"");
                phone.Shows(Cycle(DateTime.Today.AddDays(-15)));
                phone.Shows(Cycle(DateTime.Today.AddDays(-1)));
                Assert.DoesNotContain(Cycle(DateTime.Today.AddDays(-8)), phone.Text);
                // The two uncovered cycles, 15 days back and yesterday, each show an "Assessment
                // due" label.
                Assert.Equal(2, Regex.Matches(phone.Text, "label \"Assessment due\"").Count);
            }
        }

        [Fact]
        public void AnAssessmentIsSignedOnlyOnceItsRequiredAnswersAreGiven()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("required.answers@example.com");
                new Backend().PlaceTherapyOrder("required.answers@example.com", 0);
                OpenWounds(phone, 2);
                NewAssessment(phone);

                // An empty form stops at Missing Information before any signature is asked for.
                phone.Tap("button \"SIGN AND SUBMIT\"");
                phone.Shows("Missing Information");
                phone.Tap("button \"OK\"");

                phone.Pick("PLEASE SELECT:", 2);
                Date(phone, "label \"Discontinue Date\" [tap]", DateTime.Today);
                // Without a discontinue reason the send still stops.
                phone.Send("pick " + After(phone, "Were wound measurements taken?", "picker") + " 2");
                phone.Tap("button \"SIGN AND SUBMIT\"");
                phone.Shows("Missing Information");
                phone.Tap("button \"OK\"");

                phone.Pick("Discontinue Reason", 1);
                // Answering option 1, that measurements were taken, brings in further required
                // answers, so the send stops again; switching back to option 2 lets it reach the
                // signature page.
                phone.Send("pick " + After(phone, "Were wound measurements taken?", "picker") + " 1");
                phone.Tap("button \"SIGN AND SUBMIT\"");
                phone.Shows("Missing Information");
                phone.Tap("button \"OK\"");

                phone.Send("pick " + After(phone, "Were wound measurements taken?", "picker") + " 2");
                phone.Tap("button \"SIGN AND SUBMIT\"");
                phone.Shows("SignaturePage");
            }
        }

        /// <summary>From home to the wound list of the patient on the provider's list.</summary>
        static void OpenWounds(Phone phone, int due)
        {
            // The due count is part of the button text, so this tap also checks how many wounds
            // are due.
            phone.Tap("label \"Manage Outcomes\"");
            phone.Tap("label \"Lovelace, Ada\"");
            phone.Tap("button \"MANAGE WOUND ASSESSMENTS (" + due + ")\"");
            phone.Shows("ManageWoundAssessmentsPage");
        }

        /// <summary>From the wound list to the first wound's assessment form, without a cycle.</summary>
        static void NewAssessment(Phone phone)
        {
            // The first wound on the list is the primary one, shown as "Pressure ulcer, stage 3".
            phone.Tap("label \"Pressure ulcer, stage 3\"");
            phone.Tap("button \"NEW ASSESSMENT\"");
            phone.Tap("Create New Assessment");
            phone.Shows("SolreVexCreatePatientWoundPage");
        }

        /// <summary>Answers the required questions of a unit in use, the bright red tissue at a percentage.</summary>
        static void AnswerInUse(Phone phone, int brightRed)
        {
            // Option 1 marks the unit as in use; the slider, eschar and hold pickers have no label
            // of their own, so their numbers come from After.
            phone.Pick("PLEASE SELECT:", 1);
            Date(phone, "label \"Wound Measurement Date\" [tap]", DateTime.Today);
            phone.Type("Length", "4.3");
            phone.Type("Width", "2.1");
            phone.Type("Depth", "1.2");
            phone.Send("type " + After(phone, "label \"Bright red tissue\"", "slider") + " " + brightRed);
            phone.Pick("Exudate Amount", 3);
            phone.Pick("Exudate Appearance", 1);
            phone.Send("pick " + After(phone, "Is eschar present?", "picker") + " 2");
            // Option 2 on the hold question leaves out the hold date and reason.
            phone.Send("pick " + After(phone, "put on hold since the last assessment", "picker") + " 2");
        }

        /// <summary>Marks the wound debrided: the send stops until the debridement date and type are given.</summary>
        static void MarkDebrided(Phone phone)
        {
            // Switching the debrided toggle on makes the date and type required, and the blocked
            // send proves it before they are filled in.
            phone.Send("toggle " + After(phone, "Wound debrided since the last assessment", "switch"));
            phone.Tap("button \"SIGN AND SUBMIT\"");
            phone.Shows("Missing Information");
            phone.Tap("button \"OK\"");
            Date(phone, "label \"Debridement Date\" [tap]", DateTime.Today);
            phone.Pick("Debridement Type", 1);
        }

        /// <summary>
        /// Sends the form, draws on the signature pad found by its element number, sends the
        /// signature and accepts the confirmation, so the caller only checks the final message.
        /// </summary>
        static void SignAndSend(Phone phone)
        {
            phone.Tap("button \"SIGN AND SUBMIT\"");
            phone.Shows("SignaturePage");
            phone.Send("draw " + phone.Number("signature pad"));
            phone.Tap("button \"SEND\"");
            phone.Shows("Please Confirm");
            phone.Tap("button \"OK\"");
        }

        /// <summary>Opens a date field's dialog and sets the day.</summary>
        static void Date(Phone phone, string field, DateTime day)
        {
            // Tapping the field opens the date dialog, which is answered in ISO form so the entry
            // does not depend on the culture.
            phone.Tap(field);
            Dialog(phone, day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        }

        /// <summary>Answers the date dialog on the screen.</summary>
        static void Dialog(Phone phone, string day)
        {
            // The dialog's first input is set, as element 1, to the day string before OK is
            // tapped.
            phone.Shows("-- date --");
            phone.Send("type 1 " + day);
            phone.Tap("[OK]");
        }

        /// <summary>The number of the first element of a kind that follows a label.</summary>
        static int After(Phone phone, string label, string element)
        {
            // Each dump line that starts with a number and an element kind, such as "  8 picker
            // ...", names an element the phone can address.
            var lines = phone.Text.Split('\n').ToList();
            // If the label is missing, FindIndex gives -1, and the scan then starts at the first
            // line.
            int start = lines.FindIndex(l => l.Contains(label));
            // With "7 label \"Is eschar present?\"" followed by "8 picker ...", the picker search
            // returns 8; First throws when no element of that kind follows.
            var line = lines.Skip(start + 1).Select(l => Regex.Match(l, @"^\s*(\d+) (.*)$")).First(m => m.Success && m.Groups[2].Value.StartsWith(element));
            return int.Parse(line.Groups[1].Value);
        }

        /// <summary>The due cycle that starts on a day, as the wound overview shows it.</summary>
        static string Cycle(DateTime from)
        {
            // The end date is six days after the start, so a cycle starting on the 1st of a month
            // ends on the 7th, and both dates are written with spaces instead of slashes.
            return from.ToString("dd/MMM/yyyy").Replace("/", " ") + " - " + from.AddDays(6).ToString("dd/MMM/yyyy").Replace("/", " ");
        }

        static byte[] Picture(byte red, byte green, byte blue)
        {
            // A 64 x 48 PNG filled with one colour, so different colours give different bytes.
            using (var picture = new Image<Rgba32>(64, 48, new Rgba32(red, green, blue)))
            using (var stream = new MemoryStream())
            {
                picture.SaveAsPng(stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The phone's backend: its store, and calls over HTTP made as the app or the order system
        /// makes them.
        /// </summary>
        sealed class Backend
        {
            /// <summary>
            /// The server's Store, taken from its service provider; tests read and change it while
            /// holding Store.Gate.
            /// </summary>
            public Store Store { get; }
            public HttpClient Http { get; }

            public Backend()
            {
                Store = Phone.Server.Services.GetRequiredService<Store>();
                // A client to the same in-process server, used for app and order-system calls.
                Http = Phone.Http();
            }

            /// <summary>The session the provider's app logged in with.</summary>
            public string Session(string email)
            {
                lock (Store.Gate)
                {
                    // Single throws unless exactly one provider has this email, and Last picks the
                    // newest session of theirs that has not ended.
                    var account = Store.Providers.Single(p => p.Profile.EmailAddress == email);
                    return Store.Sessions.Last(s => s.ProviderID == account.Profile.ProviderID && !s.Ended).Session.SessionID;
                }
            }

            /// <summary>
            /// A therapy order for Ada Lovelace with clinical information for two wounds, placed by
            /// the provider, in therapy since that many days, and the patient on the provider's
            /// list; gives the rental order number.
            /// </summary>
            public string PlaceTherapyOrder(string email, int therapyDays, string serialNumber = "")
            {
                // Both the order and the patient-list entry are sent under the provider's current
                // session key.
                string key = Session(email);
                // The primary wound uses type 17 at location 1 and the secondary wound type 7 at
                // location 4; these appear on the list as "Pressure ulcer, stage 3" and "Diabetic
                // ulcer".
                var placed = Http.PostAsync("api/VACOrderClinicalInformation", Form(("key", key), ("EntityGUID", Guid.NewGuid().ToString()),
                    ("CustomerFirstName", "Ada"), ("CustomerLastName", "Lovelace"), ("CustomerDOB", PatientDob), ("CustomerPhoneNo", "5550101234"),
                    ("OrderType", "1"), ("SerialNumber", serialNumber), ("CustomerAddressLine1", "1 Main Street"), ("CustomerCity", "Austin"),
                    ("CustomerStateCode", "TX"), ("CustomerPostalCode", "78701"), ("ShippingAddressLine1", "1 Main Street"), ("ShippingCity", "Austin"),
                    ("ShippingStateCode", "TX"), ("ShippingPostalCode", "78701"), ("MainProductID", "D100"), ("MainProductSizeID", "D100-2"),
                    ("PrimaryWoundType", "17"), ("WoundLocation", "1"), ("SecondaryWoundType", "7"), ("SecondaryWoundLocation", "4"))).GetAwaiter().GetResult();
                Assert.True(placed.IsSuccessStatusCode);
                string ron = (string)JObject.Parse(placed.Content.ReadAsStringAsync().GetAwaiter().GetResult())["CustomerRentalOrderNo"];
                lock (Store.Gate)
                {
                    var order = Store.RentalOrder(ron);
                    // Created moves back by therapyDays and by five OrderStageSeconds plus one
                    // second; with 8 days and a 10-second setting, that is eight days and 51
                    // seconds before now.
                    order.Created = DateTime.Now.AddDays(-therapyDays).AddSeconds(-5 * Store.Data.Settings.OrderStageSeconds - 1);
                }
                // The patient is put on the provider's list with the same name, birth date and
                // order number, which is how the app finds the order's wounds.
                var added = Http.PostAsync("api/patient", Form(("key", key), ("PatientFirstName", "Ada"), ("PatientLastName", "Lovelace"),
                    ("PatientDOB", PatientDob), ("RONumber", ron))).GetAwaiter().GetResult();
                Assert.True(added.IsSuccessStatusCode);
                return ron;
            }

            /// <summary>The ids of the rental order's wounds, primary first.</summary>
            public List<int> Wounds(string ron)
            {
                lock (Store.Gate)
                    return Store.Wounds.Where(w => w.Ron == ron).OrderBy(w => w.WoundID).Select(w => w.WoundID).ToList();
            }

            /// <summary>An assessment of a wound in the order system, 4 x 3 x 1 cm, with a photo.</summary>
            public void OrderSystemAssessment(string ron, int woundId, DateTime evaluated, byte[] photo)
            {
                // The order system takes the order number as an integer, the date as dd-MMM-yyyy,
                // photos in Base64, and the weekly program code with the unit in use.
                var assessment = new JObject
                {
                    ["ron"] = int.Parse(ron, CultureInfo.InvariantCulture),
                    ["waWoundID"] = woundId,
                    ["waEvaluationDate"] = evaluated.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture),
                    ["waWoundLength"] = 4,
                    ["waWoundWidth"] = 3,
                    ["waWoundDepth"] = 1,
                    ["waWoundExudateVolume"] = "Small",
                    ["waExudateApp"] = "Serous",
                    ["isTherapyInuse"] = "Y",
                    ["assessType"] = "MWPW",
                    ["woundPhotos"] = photo == null ? new JArray() : new JArray(new JObject { ["photo"] = Convert.ToBase64String(photo) })
                };
                Mule("submitWoundAssessment", assessment.ToString());
            }

            /// <summary>A wound discharged by an assessment kept by the app's backend.</summary>
            public void DischargeWound(string key, string ron, int woundId)
            {
                // A discharge with the unit not in use, dated three days back in the invariant
                // culture's default date-time form.
                var sent = Http.PostAsync("api/WoundAssessment", Form(("key", key), ("PatientRentalOrderNo", ron), ("WoundID", woundId.ToString(CultureInfo.InvariantCulture)),
                    ("isTherapyInuse", "False"), ("DiscontinuationDate", DateTime.Today.AddDays(-3).ToString(CultureInfo.InvariantCulture)),
                    ("DiscontinuationReason", "Wound healed"))).GetAwaiter().GetResult();
                Assert.True(sent.IsSuccessStatusCode);
            }

            public GetWoundAssessmentMuleResponse WoundAssessments(string ron)
            {
                // Reads the order system's wounds and their assessments for the order, as the
                // typed response.
                return JsonConvert.DeserializeObject<GetWoundAssessmentMuleResponse>(Mule("getWoundAssessmentsInfo", new JObject { ["ron"] = ron }.ToString()));
            }

            public GetWoundAssessmentImageResponse ImageList(string key, string ron, int woundId)
            {
                // The image list needs the wound, the order and the session key as form fields.
                var response = Http.PostAsync("woundimages/GetImageList", Form(("WoundID", woundId.ToString(CultureInfo.InvariantCulture)), ("RentalOrderNo", ron), ("key", key))).GetAwaiter().GetResult();
                return JsonConvert.DeserializeObject<GetWoundAssessmentImageResponse>(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            }

            /// <summary>Whether the rental order's wounds are due an assessment.</summary>
            public GetPatientInfo PendingInfo(string key, string ron)
            {
                // The provider service takes the session key as a request header, not as a form
                // field.
                var request = new HttpRequestMessage(HttpMethod.Get, "providerservice/provider/GetPatientAssessmentInfoByRO/" + ron);
                request.Headers.Add("key", key);
                string body = Http.SendAsync(request).GetAwaiter().GetResult().Content.ReadAsStringAsync().GetAwaiter().GetResult();
                // Single asserts that the order yields exactly one patient entry.
                return JsonConvert.DeserializeObject<ResponseData>(body).Data.Single();
            }

            /// <summary>An order system call: JSON with the client credentials as content headers.</summary>
            public string Mule(string verb, string json)
            {
                // The client credentials go on the JSON body's content headers, and the call fails
                // the test on any non-success status.
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                content.Headers.Add("client-id", "belroRel");
                content.Headers.Add("client-secret", "belroRel-LocalDev");
                var response = Http.PostAsync("mulesoft/" + verb, content).GetAwaiter().GetResult();
                Assert.True(response.IsSuccessStatusCode);
                return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }

            static FormUrlEncodedContent Form(params (string name, string value)[] fields)
            {
                // Keeps the fields in the given order, and a repeated name is sent twice.
                return new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.name, f.value)));
            }
        }
    }
}
