using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using beldeLin.Controls.iOnHealingDataEntities;
using belroRel.Server;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace belroRel.Tests
{
    /// <summary>
    /// The rules of the backend stand-in that the app's jobs rest on, through HTTP sent the way
    /// the app's ProviderServices sends it. Each test has its own server on a free port.
    /// </summary>
    public class ServerTests : IAsyncLifetime
    {
        WebApplication app;
        HttpClient http;
        string api;

        public async Task InitializeAsync()
        {
            var started = await BackendServer.StartAsync();
            app = started.app;
            http = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + started.port + "/") };
            api = "api/";
        }

        public async Task DisposeAsync()
        {
            http.Dispose();
            await app.StopAsync();
            await app.DisposeAsync();
        }

        [Fact]
        public async Task NoSessionGivesNoData()
        {
            var session = await SignedUpAndLoggedIn("nosession@clinic.example");

            // The patient list, with no Key header and with an unknown one: a 2xx body the app
            // reads as no data (it holds "Message" or "Session").
            string missing = await (await http.PostAsync("providerservice/Provider/RetrievePatient", null)).Content.ReadAsStringAsync();
            Assert.True(missing.Contains("Message") || missing.Contains("Session"));
            var request = new HttpRequestMessage(HttpMethod.Post, "providerservice/Provider/RetrievePatient");
            request.Headers.Add("Key", "not-a-session");
            string unknown = await (await http.SendAsync(request)).Content.ReadAsStringAsync();
            Assert.True(unknown.Contains("Message") || unknown.Contains("Session"));

            // The consult list with an unknown key is not a list; with the session it is.
            string consults = await (await http.PostAsync(api + "consultations/get.json", Form(("key", "not-a-session")))).Content.ReadAsStringAsync();
            Assert.Throws<JsonSerializationException>(() => JsonConvert.DeserializeObject<List<Consultation>>(consults));
            var own = await (await http.PostAsync(api + "consultations/get.json", Form(("key", session.SessionID)))).Content.ReadAsStringAsync();
            Assert.Empty(JsonConvert.DeserializeObject<List<Consultation>>(own));

            // A write without a session stores nothing.
            var rating = await http.PostAsync(api + "ratings.json", Form(("key", ""), ("Rating", "5"), ("Feedback", "good")));
            Assert.False(rating.IsSuccessStatusCode);

            // After sign-out the session gives no data either.
            Assert.True((await http.PostAsync(api + "ExpireSession.json", Form(("SessionID", session.SessionID)))).IsSuccessStatusCode);
            string after = await (await http.PostAsync(api + "orders/get.json", Form(("key", session.SessionID)))).Content.ReadAsStringAsync();
            Assert.Contains("Session", after);
        }

        [Fact]
        public async Task WrongPasswordOrCodeIsRefused()
        {
            var signup = await SignUp("refused@clinic.example", "Secret#123");
            string link = signup.Response.Session.MobileDeviceID;

            // The provider cannot log in before the code is verified.
            Assert.Equal(HttpStatusCode.InternalServerError, (await LogIn(link, "Secret#123")).StatusCode);

            await RequestCode(signup.Response.Session.SessionID);
            string code = BackendServer.LastVerificationCode("refused@clinic.example");
            Assert.Matches("^[0-9]{6}$", code);
            string wrong = code == "000000" ? "111111" : "000000";
            var refused = await Verify(signup.Response.Profile.ProviderID, wrong);
            Assert.Equal("false", refused[0].IsVerified);
            Assert.Equal("Incorrect", refused[0].Type);
            Assert.Equal("true", (await Verify(signup.Response.Profile.ProviderID, code))[0].IsVerified);

            var badLogin = await LogIn(link, "Wrong#123");
            Assert.Equal(HttpStatusCode.InternalServerError, badLogin.StatusCode);
            Assert.Equal("100", JsonConvert.DeserializeObject<WEB500Response>(await badLogin.Content.ReadAsStringAsync()).ErrorCode);

            var goodLogin = await LogIn(link, "Secret#123");
            Assert.Equal(HttpStatusCode.OK, goodLogin.StatusCode);
            var login = JsonConvert.DeserializeObject<LoginResponse>(await goodLogin.Content.ReadAsStringAsync());
            Assert.NotNull(login.Response.Session.SessionID);
            Assert.Contains(login.Response.Lookups.Lookup, l => l.LookupType == "SITECORE_PASSWORD");
            Assert.Contains(login.Response.Lookups.Lookup, l => l.LookupValue == "EULA");

            // A password reset needs the recovery code that was sent.
            Assert.True((await http.PostAsync(api + "providers/password/request.json", Form(("ProviderMobileDeviceID", link), ("LastName", "Tester"),
                ("EmailAddress", "refused@clinic.example"), ("PhoneNo", ""), ("DeliveryMethod", "1")))).IsSuccessStatusCode);
            string recovery = BackendServer.LastVerificationCode("refused@clinic.example");
            var badReset = await http.PostAsync(api + "providers/password/reset.json", Form(("ProviderMobileDeviceID", link),
                ("PasswordRecoveryCode", recovery == "000000" ? "111111" : "000000"), ("Password", "Other#456"), ("DeliveryMethod", "1")));
            Assert.Equal(HttpStatusCode.InternalServerError, badReset.StatusCode);
        }

        [Fact]
        public async Task SubmittedOrderIsFoundByNumberAndBirthDate()
        {
            var session = await SignedUpAndLoggedIn("orders@clinic.example");
            var birth = new DateTime(1950, 3, 15);
            var fields = new List<(string, string)>
            {
                ("key", session.SessionID), ("EntityGUID", Guid.NewGuid().ToString()), ("CustomerFirstName", "Ada"), ("CustomerLastName", "Lovelace"),
                ("CustomerDOB", birth.ToString(CultureInfo.InvariantCulture)), ("CustomerPhoneNo", "5550101234"), ("OrderType", "1"),
                ("ShippingAddressLine1", "1 Main Street"), ("ShippingCity", "Austin"), ("ShippingStateCode", "TX"), ("ShippingPostalCode", "78701"),
                ("CustomerAddressLine1", "1 Main Street"), ("CustomerCity", "Austin"), ("CustomerStateCode", "TX"), ("CustomerPostalCode", "78701"),
                ("MainProductID", "D100"), ("MainProductSizeID", "D100-2"), ("AdditionalProductID", ""), ("AdditionalProductSizeID", ""),
                ("OrderNotes", ""), ("PhotoSource1", "1"), ("PhotoDate1", DateTime.Today.ToString(CultureInfo.InvariantCulture))
            };
            var placed = await http.PostAsync(api + "orders", Multipart(fields, ("Photo1", "Photo1.jpg", new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 })));
            Assert.Equal(HttpStatusCode.OK, placed.StatusCode);

            var orders = JObject.Parse(await (await http.PostAsync(api + "orders/get.json", Form(("key", session.SessionID)))).Content.ReadAsStringAsync());
            var order = orders["Orders"]["Order"].ToObject<List<Order>>().Single();
            Assert.Equal("Lovelace", order.CustomerLastName);
            Assert.Equal("Received", order.RentalOrderStatusName);
            string ron = order.CustomerRentalOrderNo;

            var status = JObject.Parse(await OrderStatus(ron, birth.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture)));
            Assert.Equal(ron, (string)status["OrderStatus"]["Order"]["OrderNumber"]);
            Assert.Equal(order.OrderID, (string)status["OrderStatus"]["Order"]["OrderID"]);
            Assert.Equal("Y", (string)status["OrderStatus"]["Order"]["ReceivedFlag"]);
            Assert.Equal("{}", await OrderStatus(ron, "16-Mar-1950"));
            Assert.Equal("{}", await OrderStatus("99999999", "15-Mar-1950"));

            // The patient is found in the order system by number and birth date.
            var found = JsonConvert.DeserializeObject<GetPatientInfoIfAvailableResp>(await Mule("GetPatientInfo",
                new JObject { ["lastName"] = "", ["ron"] = ron, ["dob"] = "15-Mar-1950", ["zipCode"] = "" }.ToString()));
            Assert.Equal("Ada", found.patients.Single().patientName.firstName);
        }

        [Fact]
        public async Task MessageAddedToConsultIsReadBack()
        {
            var session = await SignedUpAndLoggedIn("consults@clinic.example");
            var fields = new List<(string, string)>
            {
                ("key", session.SessionID), ("PatientLastName", "Doe"), ("PatientFirstName", "Jane"), ("WoundAge", "1"), ("WoundType", "2"),
                ("WoundLocation", "2"), ("WoundLength", "3"), ("WoundWidth", "2"), ("WoundDepth", "1"), ("WoundTissueDamage", ""),
                ("WoundExposedStructures", ""), ("WoundTunneling", ""), ("WoundUndermining", ""), ("WoundEschar", ""), ("WoundNecroticTissue", ""),
                ("WoundInfection", ""), ("WoundExudateAmount", "3"), ("WoundExudateAppearance", "1"), ("WoundBedAppearance", "1"),
                ("ContactPreference", "2"), ("MessageBody", "Please advise on dressing."), ("EntityGUID", Guid.NewGuid().ToString())
            };
            var created = await http.PostAsync(api + "consultations/InsertWithPhotos.json", Multipart(fields));
            var consult = JsonConvert.DeserializeObject<ConsultationResponse>(await created.Content.ReadAsStringAsync()).Consultation;
            Assert.Equal("Doe, Jane", consult.PatientDisplayName);

            var sent = await http.PostAsync(api + "consultations/Messages.json", Form(("key", session.SessionID), ("ConsultationID", consult.ConsultationID), ("MessageBody", "The wound looks better today.")));
            Assert.True(sent.IsSuccessStatusCode);

            string body = await (await http.PostAsync(api + "consultations/Messages/Get.json", Form(("key", session.SessionID), ("ConsultationID", consult.ConsultationID)))).Content.ReadAsStringAsync();
            var messages = JsonConvert.DeserializeObject<List<ConsultationMessage>>(body);
            Assert.Equal(new[] { "Please advise on dressing.", "The wound looks better today." }, messages.Select(m => m.MessageBody).ToArray());
            Assert.All(messages, m => Assert.Equal("clinician", m.CreatedBy));
            DateTime.Parse(messages[1].CreatedOn, CultureInfo.InvariantCulture);

            // Another provider does not see it.
            var other = await SignedUpAndLoggedIn("other@clinic.example");
            string foreign = await (await http.PostAsync(api + "consultations/Messages/Get.json", Form(("key", other.SessionID), ("ConsultationID", consult.ConsultationID)))).Content.ReadAsStringAsync();
            Assert.DoesNotContain("The wound looks better today.", foreign);
        }

        async Task<LoginResponse> SignUp(string email, string password)
        {
            var response = await http.PostAsync(api + "providers.json", Form(("MobileDeviceID", "1"), ("FirstName", "Terry"), ("LastName", "Tester"),
                ("EmailAddress", email), ("Password", password), ("PhoneNo", "5550100000"), ("MobilePhoneNo", "5550100001"), ("LicenseType", "4"),
                ("AdditionalLicenseTypeOrJobRole", "Registered Nurse"), ("ContactPreference", "1"), ("FacilityName", "Riverside Clinic"),
                ("FacilityZip", "78701"), ("FacilityType", "4"), ("DeviceToken", "app-" + email), ("DeviceType", "Android"), ("DeviceVersion", "13"),
                ("DeviceVendorID", "phone-" + email), ("DeviceModel", "Test phone"), ("ProviderNPI", ""), ("CompanyAddressLine1", "5 River Road"),
                ("CompanyAddressLine2", ""), ("CompanyCity", "Austin"), ("CompanyStateCode", "TX")));
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JsonConvert.DeserializeObject<LoginResponse>(await response.Content.ReadAsStringAsync());
        }

        async Task<Session> SignedUpAndLoggedIn(string email)
        {
            var signup = await SignUp(email, "Secret#123");
            await RequestCode(signup.Response.Session.SessionID);
            Assert.Equal("true", (await Verify(signup.Response.Profile.ProviderID, BackendServer.LastVerificationCode(email)))[0].IsVerified);
            var login = await LogIn(signup.Response.Session.MobileDeviceID, "Secret#123");
            Assert.Equal(HttpStatusCode.OK, login.StatusCode);
            return JsonConvert.DeserializeObject<LoginResponse>(await login.Content.ReadAsStringAsync()).Response.Session;
        }

        async Task RequestCode(string sessionId)
        {
            var response = await http.PostAsync(api + "providers/verificationcode/request", Multipart(new List<(string, string)> { ("key", sessionId), ("DeliveryMethod", "1") }));
            Assert.True(response.IsSuccessStatusCode);
        }

        async Task<List<ValidateEmailResponse>> Verify(int providerId, string code)
        {
            var response = await http.PostAsync(api + "ProviderAuthentication", Multipart(new List<(string, string)>
            {
                ("ProviderID", providerId.ToString(CultureInfo.InvariantCulture)), ("VerificationCode", code), ("DeliveryMethod", "1")
            }));
            return JsonConvert.DeserializeObject<List<ValidateEmailResponse>>(await response.Content.ReadAsStringAsync());
        }

        Task<HttpResponseMessage> LogIn(string providerMobileDeviceId, string password)
        {
            return http.PostAsync(api + "login.json", Form(("key", providerMobileDeviceId), ("password", password), ("version", "1.0.0"), ("osversion", "13")));
        }

        Task<string> OrderStatus(string ron, string dob)
        {
            return Mule("OrderStatusTracking", new JObject { ["ron"] = ron, ["dob"] = dob }.ToString());
        }

        /// <summary>An order system call: JSON with the client credentials as content headers.</summary>
        async Task<string> Mule(string verb, string json)
        {
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            content.Headers.Add("client-id", "belroRel");
            content.Headers.Add("client-secret", "belroRel-LocalDev");
            content.Headers.Add("appId", "IOH");
            content.Headers.Add("clientId", "IOH");
            var response = await http.PostAsync("mulesoft/" + verb, content);
            Assert.True(response.IsSuccessStatusCode);
            return await response.Content.ReadAsStringAsync();
        }

        static FormUrlEncodedContent Form(params (string name, string value)[] fields)
        {
            return new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.name, f.value)));
        }

        /// <summary>Multipart as the app builds it: an unquoted boundary in the Content-Type, text
        /// parts without a Content-Type, then the file parts.</summary>
        static MultipartFormDataContent Multipart(List<(string name, string value)> fields, params (string name, string fileName, byte[] bytes)[] files)
        {
            string boundary = "----------" + DateTime.Now.Ticks;
            var form = new MultipartFormDataContent(boundary);
            form.Headers.Remove("Content-Type");
            form.Headers.TryAddWithoutValidation("Content-Type", "multipart/form-data; boundary=" + boundary);
            foreach (var field in fields)
            {
                var part = new StringContent(field.value, Encoding.UTF8);
                part.Headers.Remove("Content-Type");
                form.Add(part, field.name);
            }
            foreach (var file in files)
            {
                var part = new ByteArrayContent(file.bytes);
                part.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = file.name, FileName = file.fileName };
                part.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                form.Add(part);
            }
            return form;
        }
    }
}
