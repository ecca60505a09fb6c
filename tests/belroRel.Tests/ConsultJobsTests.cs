/*
 * Drives the Connect and Consult pages through a Phone and then checks the same data over the
 * backend's HTTP API. The posting helpers build form bodies that carry the app's current session
 * id from App.SessionState, so they work only after SignUpAndLogIn; SendConsult uses them to
 * create a consult without the form, and Api reads consults, messages and photos back as JSON
 * arrays. LogInOverHttp instead logs in with the stored device id and returns the body of the
 * response, which lists information requests. One test closes its Phone and opens another on the
 * same data folder with notifications off, standing for a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using beldeLin.Utilities.AppSettings;
using Newtonsoft.Json.Linq;
using Xunit;

namespace belroRel.Tests
{
    /// <summary>
    /// Connect and Consult: a wound consult with photos, its overview and chat, a request for a
    /// representative's contact, and the notifications reminder; then the rules these rest on.
    /// </summary>
    public class ConsultJobsTests
    {
        [Fact]
        public void AConsultIsSentWithItsPhotosAndNotesAndListed()
        {
            // Phone.Pictures(2) supplies the picture folder that the gallery picks below use.
            using (var phone = new Phone(picturesDir: Phone.Pictures(2)))
            {
                phone.SignUpAndLogIn("consult.j20@example.com");
                OpenConsultForm(phone);
                FillConsultForm(phone);
                // Pick indices are positions in each picker; the server check below expects index
                // 1 of Exudate Appearance to be Serous.
                phone.Pick("Exudate Amount", 4);
                phone.Pick("Exudate Appearance", 1);
                // E-mail is the contact method; the rules test shows the form is refused without
                // one.
                phone.Tap("label \"E-mail\"");
                for (int i = 0; i < 2; i++)
                {
                    phone.Tap("Attach wound photos");
                    phone.Tap("Choose from Gallery");
                }
                // Each attached photo adds one counter icon to the phone text.
                Assert.Equal(2, Count(phone.Text, "PhotoCounterYesConnect.png"));
                phone.Send("type " + phone.Number("editor") + " Heel wound since March");

                phone.Tap("button \"SEND CONSULT\"");
                phone.Shows("Please Confirm");
                phone.Tap("button \"OK\"");
                phone.Shows("Your consult request has been sent.");
                phone.Tap("button \"OK\"");
                phone.Shows("ConnectConsultPage");
                phone.Shows("label \"Wound consult request\"");
                // The list shows the last initial, then the first: Ann and Miller are cut to one
                // letter each, giving M, A, followed by the wound type.
                phone.Shows("label \"M, A - Pressure injury\"");

                // Single requires this provider to have exactly one consult; the server joins the
                // dimensions typed as 4.5, 3 and 0.5 into one string.
                var consult = (JObject)Api("consultations/get.json").Single();
                Assert.Equal("Heel", (string)consult["WoundLocationName"]);
                Assert.Equal("Serous", (string)consult["WoundExudateAppearanceName"]);
                Assert.Equal("4.5 x 3 x 0.5 cm", (string)consult["FormattedWoundDimensions"]);
                string id = (string)consult["ConsultationID"];
                // Photos and messages are fetched per consult id; the notes typed in the editor
                // became the consult's single message.
                Assert.Equal(2, Api("consultations/Photos/Get.json", id).Count);
                Assert.Equal("Heel wound since March", (string)Api("consultations/Messages/Get.json", id).Single()["MessageBody"]);
            }
        }

        [Fact]
        public void AConsultIsReadAndAMessageAndAPhotoAreSentInItsChat()
        {
            using (var phone = new Phone(picturesDir: Phone.Pictures(1)))
            {
                phone.SignUpAndLogIn("consult.j21@example.com");
                // Created over HTTP with one photo and a note as its first message, so the phone
                // only has to open it.
                string id = SendConsult("Please look at the edges");
                OpenConsult(phone);
                phone.Shows("label \"Open\"");
                phone.Shows("label \"Foot\"");
                Assert.DoesNotContain("Other Conditions", phone.Text);

                phone.Tap("image ChatCameraIcon.png");
                phone.Shows("ChatPage");
                phone.Shows("label \"Please look at the edges\"");
                // The consult's photo already shows once in the chat as a photo URL; the gallery
                // pick below adds a second.
                Assert.Equal(1, Count(phone.Text, "consultations/photo?photoId="));
                phone.Type("Type a message", "Is there any tunneling?");
                phone.Tap("image ChatSendConsult.png");
                phone.Shows("label \"Is there any tunneling?\"");
                phone.Tap("image ChatPlusConsult.png");
                phone.Tap("Choose from Gallery");
                Assert.Equal(2, Count(phone.Text, "consultations/photo?photoId="));

                // Messages come back in the order they were sent: the consult note, then the chat
                // message.
                Assert.Equal(new[] { "Please look at the edges", "Is there any tunneling?" },
                    Api("consultations/Messages/Get.json", id).Select(m => (string)m["MessageBody"]));
                Assert.Equal(2, Api("consultations/Photos/Get.json", id).Count);
            }
        }

        [Fact]
        public void ARepresentativeIsAskedToMakeContactAndTheRequestOpensReadOnly()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("connect.j22@example.com");
                phone.Tap("label \"Connect and Consult\"");
                phone.Tap("label \"Connect\"");
                // The e-mail entry is prefilled with the logged-in provider's address.
                phone.Shows("entry \"Email Address\" = \"connect.j22@example.com\"");
                phone.Type("Phone Number", "5557778888");
                phone.Type("ZIP Code", "60601");
                phone.Tap("[Chicago, IL]");
                // The switch is toggled by the number Number gives for switch off.
                phone.Send("toggle " + phone.Number("switch off"));
                phone.Tap("label \"Therapy unit trial\"");
                phone.Tap("label \"Visit my facility\"");
                phone.Send("type " + phone.Number("editor") + " Please bring samples");

                phone.Tap("button \"SEND REQUEST\"");
                phone.Shows("Your connect request has been sent.");
                phone.Tap("button \"OK\"");
                phone.Shows("label \"Connect request\"");
                phone.Shows("label \"Visit my facility\"");
                phone.Tap("label \"Connect request\"");
                phone.Shows("ConnectOverviewPage");
                phone.Shows("label \"Therapy unit trial\"");
                phone.Shows("label \"Please bring samples\"");
                phone.Shows("label \"(555) 777-8888\"");
                // No unfilled [type] placeholder may remain in the read-only overview.
                Assert.DoesNotContain("[type]", phone.Text);

                // Checked as a fresh log-in reports it, with Single requiring exactly one request;
                // the two chosen options come back as question codes in the order they were
                // tapped.
                var request = (JObject)LogInOverHttp()["InformationRequests"]["InformationRequest"].Single();
                Assert.Equal("Chicago", (string)request["CompanyCity"]);
                Assert.Equal(new[] { "VACOptionTrial", "FollowUpOptionVisit" },
                    request["Responses"]["Response"].Select(r => (string)r["QuestionCode"]));
            }
        }

        [Fact]
        public void TheConnectAndConsultPageRemindsOfNotificationsWhenTheyAreOff()
        {
            // The first run only leaves a data folder holding a signed-up account; with
            // notifications on, no reminder shows.
            string data;
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("reminder@example.com");
                phone.Tap("label \"Connect and Consult\"");
                Assert.DoesNotContain("PUSH NOTIFICATION REMINDER", phone.Text);
                data = phone.DataDir;
            }

            // The person turns the app's notifications off and starts the app again.
            using (var phone = new Phone(dataDir: data, notificationsOff: true))
            {
                // The same password as the account tests' shared constant, written out.
                phone.LogIn("secret123");
                phone.Tap("label \"Connect and Consult\"");
                phone.Shows("PUSH NOTIFICATION REMINDER");
                phone.Tap("button \"SETTINGS\"");
                // SETTINGS opens the app notification settings, which the phone records as an
                // open: line, and the consult page stays underneath.
                phone.Shows("> open: android.settings.APP_NOTIFICATION_SETTINGS");
                phone.Shows("ConnectConsultPage");
            }
        }

        // The consult form's validation: every wound field and a contact method are required; the
        // exudate appearance only when there is exudate, and "1" is sent in its place otherwise.
        [Fact]
        public void TheConsultFormNeedsAContactMethodButNoAppearanceWithoutExudate()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("consult.rules@example.com");
                OpenConsultForm(phone);
                // An empty form is refused.
                phone.Tap("button \"SEND CONSULT\"");
                phone.Shows("Missing Information");
                phone.Tap("button \"OK\"");

                FillConsultForm(phone);
                // With exudate amount index 1 the appearance picker is hidden, yet the form is
                // still refused because no contact method has been chosen.
                phone.Pick("Exudate Amount", 1);
                Assert.DoesNotContain("picker \"Exudate Appearance\"", phone.Text);
                phone.Tap("button \"SEND CONSULT\"");
                phone.Shows("Missing Information");
                phone.Tap("button \"OK\"");
                // Nothing reaches the server while the form is refused.
                Assert.Empty(Api("consultations/get.json"));

                phone.Tap("label \"Phone\"");
                phone.Tap("button \"SEND CONSULT\"");
                phone.Tap("button \"OK\"");
                phone.Shows("Your consult request has been sent.");
                var consult = Api("consultations/get.json").Single();
                // The amount, the hidden appearance and the Phone contact preference are all
                // stored as 1.
                Assert.Equal("1", (string)consult["WoundExudateAmount"]);
                Assert.Equal("1", (string)consult["WoundExudateAppearance"]);
                Assert.Equal("1", (string)consult["ContactPreference"]);
            }
        }

        [Fact]
        public void AConsultTakesAtMostFourPhotos()
        {
            using (var phone = new Phone(picturesDir: Phone.Pictures(1)))
            {
                phone.SignUpAndLogIn("consult.photos@example.com");
                OpenConsultForm(phone);
                for (int i = 0; i < 4; i++)
                {
                    phone.Tap("Attach wound photos");
                    phone.Tap("Take a Photo");
                }
                Assert.Equal(4, Count(phone.Text, "PhotoCounterYesConnect.png"));
                // At four photos the picture command image switches to its off state.
                phone.Shows("image PictureCommandOff.png");

                phone.Tap("Attach wound photos");
                // A fifth try gives the maximum-photos message instead of the camera popup and
                // leaves the count at four.
                phone.Shows("You have reached the maximum number of photos.");
                Assert.DoesNotContain("PopupCameraAlert", phone.Text);
                phone.Tap("button \"OK\"");
                Assert.Equal(4, Count(phone.Text, "PhotoCounterYesConnect.png"));
            }
        }

        [Fact]
        public void AClosedConsultsThreadIsReadOnly()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("consult.closed@example.com");
                string id = SendConsult("Thank you for the advice");
                // The consult is closed through a desk endpoint on the server, so the phone finds
                // it closed when it opens it.
                Post("desk/consultations/close", new Dictionary<string, string> { { "ConsultationID", id } });
                OpenConsult(phone);
                phone.Shows("This consult request is closed.");
                phone.Shows("label \"Closed\"");

                phone.Tap("image ChatCameraIcon.png");
                phone.Shows("label \"Thank you for the advice\"");
                // The closed thread still shows its messages but neither the message entry nor the
                // attach image.
                Assert.DoesNotContain("entry \"Type a message\"", phone.Text);
                Assert.DoesNotContain("ChatPlusConsult.png", phone.Text);
            }
        }

        static void OpenConsultForm(Phone phone)
        {
            phone.Tap("label \"Connect and Consult\"");
            phone.Tap("label \"Consult\"");
            phone.Shows("CreateConsultPage");
        }

        /// <summary>Fills the patient and wound fields, up to the exudate.</summary>
        static void FillConsultForm(Phone phone)
        {
            // The patient names take one letter each.
            phone.Type("Patient First Initial", "Ann");
            phone.Type("Patient Last Initial", "Miller");
            phone.Tap("[Pressure injury]");
            // Pick indices are positions in each list; the first test expects Wound Location index
            // 3 to be Heel.
            phone.Pick("Wound Location", 3);
            phone.Pick("Wound Age", 2);
            phone.Pick("Wound Appearance", 1);
            // These three values come back from the server as 4.5 x 3 x 0.5 cm.
            phone.Type("Length", "4.5");
            phone.Type("Width", "3");
            phone.Type("Depth", "0.5");
        }

        static void OpenConsult(Phone phone)
        {
            phone.Tap("label \"Connect and Consult\"");
            // Opens the consult by its list label, so the provider needs a wound consult to tap.
            phone.Tap("label \"Wound consult request\"");
            phone.Shows("ConsultOverviewPage");
        }

        /// <summary>A consult of the logged-in provider, with notes and one photo, as the app sends it.</summary>
        static string SendConsult(string notes)
        {
            // Mirrors the multipart form the app sends: the session id as key, numeric codes for
            // each wound field, the notes as MessageBody and one picture as Photo1.
            var form = new MultipartFormDataContent();
            var fields = new Dictionary<string, string>
            {
                { "key", App.SessionState.Session.SessionID }, { "PatientFirstName", "R" }, { "PatientLastName", "K" },
                { "WoundType", "2" }, { "WoundLocation", "3" }, { "WoundAge", "1" }, { "WoundBedAppearance", "1" },
                { "WoundLength", "2" }, { "WoundWidth", "1" }, { "WoundDepth", "0.5" }, { "WoundExudateAmount", "1" },
                { "WoundExudateAppearance", "1" }, { "ContactPreference", "1" }, { "MessageBody", notes }
            };
            foreach (var field in fields)
                form.Add(new StringContent(field.Value), field.Key);
            // The first file in the one-picture folder is attached under the field name Photo1.
            form.Add(new ByteArrayContent(File.ReadAllBytes(Directory.GetFiles(Phone.Pictures(1))[0])), "Photo1", "Photo1.jpg");
            // The new id is read from the Consultation object of the JSON reply.
            return (string)JObject.Parse(Post("api/consultations/InsertWithPhotos.json", form))["Consultation"]["ConsultationID"];
        }

        /// <summary>A consult list or a consult's messages or photos, read with the app's session.</summary>
        static JArray Api(string path, string consultationId = null)
        {
            // Every call carries the app's current session id, so it must run after log-in.
            var fields = new Dictionary<string, string> { { "key", App.SessionState.Session.SessionID } };
            if (consultationId != null)
                fields["ConsultationID"] = consultationId;
            // The reply is parsed as a JSON array, such as the list of consults or a consult's
            // messages.
            return JArray.Parse(Post("api/" + path, fields));
        }

        /// <summary>What the server gives the provider's device link on a new log-in.</summary>
        static JToken LogInOverHttp()
        {
            // Unlike Api, this logs in afresh with the stored device id and the password rather
            // than the session id.
            var fields = new Dictionary<string, string>
            {
                { "key", AppSettings.ProviderMobileDeviceID }, { "password", "secret123" }, { "version", "1.0.0" }, { "osversion", "14" }
            };
            // Only the Response part of the reply is returned.
            return JObject.Parse(Post("api/login.json", fields))["Response"];
        }

        static string Post(string path, Dictionary<string, string> fields)
        {
            return Post(path, new FormUrlEncodedContent(fields));
        }

        /// <summary>Posts to the server the phone's app talks to.</summary>
        static string Post(string path, HttpContent content)
        {
            // A new client for each call, from Phone.Http, disposed when the post ends.
            using (var http = Phone.Http())
            {
                // Blocks on the async calls because these tests are synchronous.
                var response = http.PostAsync(path, content).GetAwaiter().GetResult();
                // A non-success status throws HttpRequestException, so the test fails at the call.
                response.EnsureSuccessStatusCode();
                return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
        }

        /// <summary>A picture folder holding this many small JPEG pictures.</summary>
        static int Count(string text, string part)
        {
            // Regex.Escape makes the dots and the question mark in parts such as
            // consultations/photo?photoId= match literally; the result is the number of
            // non-overlapping matches, for example 2 for two photo counter icons.
            return Regex.Matches(text, Regex.Escape(part)).Count;
        }
    }
}
