// Stand-in for the app's backend web services: providers and their devices, sign-up,
// verification codes, log-in and sessions, profile and password, licence acceptance, ratings,
// lookups and cities by ZIP code.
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
    public static class AccountEndpoints
    {
        public static void Map(WebApplication app, Store store)
        {
            // A1: whether a ZIP code lies outside the competitive bidding areas.
            app.MapPost("/api/zipcode_isnotcba.json", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                string zip = (form["zip"] ?? "").Trim();
                bool inArea = store.Data.Cities.Any(c => c.Zip == zip && c.InBiddingArea);
                return Wire.Json(new IsNotCBAResponse { IsCBA = inArea ? "Y" : "N" });
            });

            // A2: the cities of a ZIP code.
            app.MapPost("/api/cities.json", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                string zip = (form["zip"] ?? "").Trim();
                if (zip.Length > 5)
                    zip = zip.Substring(0, 5);
                int id = 1;
                var cities = store.Data.Cities.Where(c => c.Zip == zip).Select(c => new City
                {
                    CityID = id++,
                    CityName = c.CityName,
                    StateCode = c.StateCode,
                    StateName = c.StateName,
                    FromZip = c.Zip,
                    ToZip = c.Zip
                }).ToList();
                return Wire.Json(cities);
            });

            // A3: the lookups of the listed types.
            app.MapPost("/api/lookups.json", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                var types = (form["LookupTypes"] ?? "").Split(',').Select(t => t.Trim()).Where(t => t.Length > 0).ToList();
                var items = store.Data.Lookups.Where(l => types.Any(t => string.Equals(t, l.LookupType, StringComparison.OrdinalIgnoreCase))).ToList();
                return Wire.Json(items);
            });

            // A4: sign-up. Creates the provider (or, for an e-mail address already signed up,
            // takes the same password and links the device to that provider), opens a session.
            app.MapPost("/api/providers.json", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                string email = (form["EmailAddress"] ?? "").Trim();
                string password = form["Password"];
                if (email.Length == 0 || !email.Contains("@") || string.IsNullOrEmpty(password) || string.IsNullOrWhiteSpace(form["LastName"]))
                    return Wire.Refused("E-mail address, last name and password are required.");
                lock (store.Gate)
                {
                    var account = store.Providers.FirstOrDefault(p => string.Equals(p.Profile.EmailAddress, email, StringComparison.OrdinalIgnoreCase));
                    if (account != null && account.Verified && !Store.PasswordMatches(account, password))
                        return Wire.Refused("This e-mail address is already signed up.");
                    if (account == null)
                    {
                        account = new ProviderAccount { Profile = new Profile { ProviderID = store.NewProviderId(), EmailAddress = email } };
                        store.Providers.Add(account);
                    }
                    if (!account.Verified)
                        store.SetPassword(account, password);
                    var profile = account.Profile;
                    profile.FirstName = form["FirstName"];
                    profile.LastName = form["LastName"];
                    profile.PhoneNo = form["PhoneNo"];
                    profile.MobilePhoneNo = form["MobilePhoneNo"];
                    profile.LicenseType = ToInt(form["LicenseType"]);
                    profile.AdditionalLicenseTypeOrJobRole = form["AdditionalLicenseTypeOrJobRole"];
                    profile.LicenseTypeName = LicenseTypeName(store, form["LicenseType"], profile.AdditionalLicenseTypeOrJobRole);
                    profile.ProviderNPI = form["ProviderNPI"];
                    profile.CompanyType = ToInt(form["FacilityType"]);
                    profile.CompanyAddressLine1 = form["CompanyAddressLine1"];
                    profile.CompanyAddressLine2 = form["CompanyAddressLine2"];
                    profile.CompanyCity = form["CompanyCity"];
                    profile.CompanyStateCode = form["CompanyStateCode"];
                    profile.CompanyZIP = form["FacilityZip"];
                    account.FacilityName = form["FacilityName"];
                    account.FacilityZip = form["FacilityZip"];
                    account.FacilityType = form["FacilityType"];
                    account.ContactPreference = form["ContactPreference"];

                    var device = RegisterDevice(store, form);
                    var link = new DeviceLink { ProviderMobileDeviceID = store.NewToken(), ProviderID = profile.ProviderID, MobileDeviceID = device.MobileDeviceID };
                    store.DeviceLinks.Add(link);
                    var session = store.OpenSession(account, link);
                    return Wire.Json(LoginAnswer(store, account, session, device, Wire.ServerBase(request)));
                }
            });

            // A5: device registration.
            app.MapPost("/api/devices.json", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var device = RegisterDevice(store, form);
                    return Wire.Json(new MobileDevice { MobileDeviceID = device.MobileDeviceID });
                }
            });

            // A6: push registration of a device.
            app.MapPost("/api/devices/{mobileDeviceId}/PushNotification.json", async (HttpRequest request, string mobileDeviceId) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var device = store.Devices.FirstOrDefault(d => d.MobileDeviceID == mobileDeviceId);
                    if (device == null)
                        return Results.NotFound();
                    device.PushNotificationService = form["PushNotificationService"];
                    device.PushNotificationAppID = form["PushNotificationAppID"];
                    device.PushNotificationID = form["PushNotificationID"];
                    return Wire.Json(new MobileDevice { MobileDeviceID = device.MobileDeviceID });
                }
            });

            // A7: log-in with the provider's device link id and a password or fingerprint. Any
            // refusal is a 500 with ErrorCode "100".
            app.MapPost("/api/login.json", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var link = store.DeviceLinks.FirstOrDefault(l => l.ProviderMobileDeviceID == (form["key"] ?? "").Trim());
                    var account = link != null ? store.Provider(link.ProviderID) : null;
                    bool accepted = account != null && account.Verified
                        && (!string.IsNullOrEmpty(form["fingerprint"])
                            ? form["fingerprint"] == account.Profile.Fingerprint
                            : Store.PasswordMatches(account, form["password"]));
                    if (!accepted)
                        return Results.Content(Wire.Serialize(new WEB500Response { ErrorCode = "100" }), "application/json", System.Text.Encoding.UTF8, StatusCodes.Status500InternalServerError);
                    var device = store.Devices.First(d => d.MobileDeviceID == link.MobileDeviceID);
                    var session = store.OpenSession(account, link);
                    return Wire.Json(LoginAnswer(store, account, session, device, Wire.ServerBase(request)));
                }
            });

            // A40: sign-out.
            app.MapPost("/api/ExpireSession.json", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var session = store.FindSession(form["SessionID"]);
                    if (session == null)
                        return Wire.Unauthorized();
                    session.Ended = true;
                    return Wire.Json(new { SessionID = session.Session.SessionID, Ended = true });
                }
            });

            // A23: a sign-up verification code, sent by e-mail (1) or text message (2).
            app.MapPost("/api/providers/verificationcode/request", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.Unauthorized();
                    account.VerificationCode = NewCode(store);
                    BackendServer.SendCode("verification code", account, form["DeliveryMethod"], account.VerificationCode.Code);
                    return Results.Ok();
                }
            });

            // A21: checks a sign-up verification code; the provider can log in once it is verified.
            app.MapPost("/api/ProviderAuthentication", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = store.Provider(ToInt(form["ProviderID"]));
                    string type = CheckCode(store, account != null ? account.VerificationCode : null, form["VerificationCode"]);
                    if (type == "Valid")
                    {
                        account.Verified = true;
                        account.VerificationCode = null;
                    }
                    return Wire.Json(new List<ValidateEmailResponse>
                    {
                        new ValidateEmailResponse { IsVerified = type == "Valid" ? "true" : "false", Type = type }
                    });
                }
            });

            // P5: where a provider who forgot the password can get a code.
            app.MapPost("/providerservice/provider/GetVerificationOptions", async (HttpRequest request) =>
            {
                var body = await Wire.ReadJsonObjectAsync(request);
                lock (store.Gate)
                {
                    var account = Identify(store, Wire.Text(body, "MobileDeviceID"), Wire.Text(body, "LastName"), Wire.Text(body, "Email"));
                    if (account == null)
                        return Wire.Refused("No provider matches these details.");
                    return Wire.Json(new VerificationOptionResponse { email = account.Profile.EmailAddress, mobile = account.Profile.MobilePhoneNo ?? "" });
                }
            });

            // A22: a password recovery code.
            app.MapPost("/api/providers/password/request.json", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = Identify(store, form["ProviderMobileDeviceID"], form["LastName"], form["EmailAddress"]);
                    if (account == null)
                        return Wire.Refused("No provider matches these details.");
                    account.RecoveryCode = NewCode(store);
                    BackendServer.SendCode("password recovery code", account, form["DeliveryMethod"], account.RecoveryCode.Code);
                    return Results.Ok();
                }
            });

            // A24: a new password set with the recovery code.
            app.MapPost("/api/providers/password/reset.json", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var link = store.DeviceLinks.FirstOrDefault(l => l.ProviderMobileDeviceID == (form["ProviderMobileDeviceID"] ?? "").Trim());
                    var account = link != null ? store.Provider(link.ProviderID) : null;
                    if (account == null || CheckCode(store, account.RecoveryCode, form["PasswordRecoveryCode"]) != "Valid")
                        return Wire.Refused("The recovery code is not valid.");
                    if (string.IsNullOrEmpty(form["Password"]))
                        return Wire.Refused("A new password is required.");
                    account.RecoveryCode = null;
                    store.SetPassword(account, form["Password"]);
                    // A code that reached the provider proves the address as well.
                    account.Verified = true;
                    return Wire.Json(account.Profile);
                }
            });

            // A20: the profile, and the password when the current one is given.
            app.MapPost("/api/profile.json", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.Unauthorized();
                    string current = form["CurrentPassword"];
                    string next = form["Password"];
                    if ((!string.IsNullOrEmpty(next) || !string.IsNullOrEmpty(current)) && !Store.PasswordMatches(account, current))
                        return Wire.Refused("The current password is not right.");
                    var profile = account.Profile;
                    profile.FirstName = form["FirstName"] ?? profile.FirstName;
                    profile.LastName = form["LastName"] ?? profile.LastName;
                    if (!string.IsNullOrWhiteSpace(form["EmailAddress"]))
                        profile.EmailAddress = form["EmailAddress"].Trim();
                    profile.PhoneNo = form["PhoneNo"] ?? profile.PhoneNo;
                    profile.AdditionalLicenseTypeOrJobRole = form["AdditionalLicenseTypeOrJobRole"] ?? profile.AdditionalLicenseTypeOrJobRole;
                    if (form["LicenseType"] != null)
                    {
                        profile.LicenseType = ToInt(form["LicenseType"]);
                        profile.LicenseTypeName = LicenseTypeName(store, form["LicenseType"], profile.AdditionalLicenseTypeOrJobRole);
                    }
                    profile.ProviderNPI = form["ProviderNPI"] ?? profile.ProviderNPI;
                    profile.CompanyAddressLine1 = form["CompanyAddressLine1"] ?? profile.CompanyAddressLine1;
                    profile.CompanyAddressLine2 = form["CompanyAddressLine2"] ?? profile.CompanyAddressLine2;
                    profile.CompanyCity = form["CompanyCity"] ?? profile.CompanyCity;
                    profile.CompanyStateCode = form["CompanyStateCode"] ?? profile.CompanyStateCode;
                    profile.CompanyZIP = form["CompanyZIP"] ?? profile.CompanyZIP;
                    if (!string.IsNullOrEmpty(form["FacilityType"]))
                    {
                        account.FacilityType = form["FacilityType"];
                        profile.CompanyType = ToInt(form["FacilityType"]);
                    }
                    account.FacilityName = form["FacilityName"] ?? account.FacilityName;
                    account.FacilityZip = form["FacilityZip"] ?? account.FacilityZip;
                    if (!string.IsNullOrEmpty(next))
                        store.SetPassword(account, next);
                    return Wire.Json(profile);
                }
            });

            // P4: the provider accepted the licence agreement today.
            app.MapPost("/providerservice/account/UpdateEulaAcceptedDate", (HttpRequest request) =>
            {
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, Wire.Header(request, "key"));
                    if (account == null)
                        return Wire.NoData();
                    account.Profile.EULAAcceptedDate = Wire.IsoDate(DateTime.Now);
                    return Wire.Json(new { account.Profile.ProviderID, account.Profile.EULAAcceptedDate });
                }
            });

            // A25: a rating of the app.
            app.MapPost("/api/ratings.json", async (HttpRequest request) =>
            {
                var form = await RequestForm.ReadAsync(request);
                lock (store.Gate)
                {
                    var account = BackendServer.SessionProvider(store, form["key"]);
                    if (account == null)
                        return Wire.Unauthorized();
                    int rating = ToInt(form["Rating"]);
                    if (rating < 1 || rating > 5)
                        return Wire.Refused("A rating is 1 to 5.");
                    store.Ratings.Add(new Dictionary<string, string>
                    {
                        { "ProviderID", account.Profile.ProviderID.ToString(CultureInfo.InvariantCulture) },
                        { "Rating", rating.ToString(CultureInfo.InvariantCulture) },
                        { "Feedback", form["Feedback"] ?? "" },
                        { "CreatedOn", Wire.IsoDate(DateTime.Now) }
                    });
                    return Results.Ok();
                }
            });
        }

        /// <summary>The answer to sign-up and log-in: the session and all the provider's app data.</summary>
        static LoginResponse LoginAnswer(Store store, ProviderAccount account, SessionRecord session, DeviceRecord device, string serverBase)
        {
            int providerId = account.Profile.ProviderID;
            var data = store.Data;
            var permissions = new AccessPermissions { Permission = data.Settings.Permissions.Select(p => new AccessPermission { PermissionName = p }).ToList() };
            return new LoginResponse
            {
                Response = new Response
                {
                    Session = session.Session,
                    Profile = account.Profile,
                    MobileDevice = new MobileDevice { MobileDeviceID = device.MobileDeviceID },
                    Lookups = new Lookups { Lookup = data.Lookups },
                    ScrollingOptions = new ScrollingOptions { ScrollingOption = data.ScrollingOptions },
                    Products = data.Products,
                    ProductLinks = new ProductLinks
                    {
                        ProductLink = data.ProductLinks.Select(l => new ProductLink
                        {
                            Type = l.Type,
                            Category = l.Category,
                            Image = l.Image,
                            Label = l.Label,
                            Order = l.Order,
                            Url = (l.Url ?? "").Replace(ReferenceData.ServerToken, serverBase)
                        }).ToList()
                    },
                    ClinicalDocumentTypes = new ClinicalDocumentTypes { ClinicalDocumentType = data.ClinicalDocumentTypes },
                    InformationRequests = new InformationRequests { InformationRequest = store.InformationRequests.Where(r => r.Key == providerId).Select(r => r.Value).ToList() },
                    Assessments = new Assessments { Assessment = store.Assessments.Where(a => a.ProviderID == providerId).Select(a => a.Assessment).ToList() },
                    Permissions = permissions,
                    ProductSamples = new ProductSamples()
                }
            };
        }

        /// <summary>The device with the form's vendor id (or token), registered anew when unknown.</summary>
        static DeviceRecord RegisterDevice(Store store, RequestForm form)
        {
            string vendor = form["DeviceVendorID"];
            string token = form["DeviceToken"];
            var device = store.Devices.FirstOrDefault(d => !string.IsNullOrEmpty(vendor) && d.DeviceVendorID == vendor)
                ?? store.Devices.FirstOrDefault(d => string.IsNullOrEmpty(vendor) && !string.IsNullOrEmpty(token) && d.DeviceToken == token);
            if (device == null)
            {
                device = new DeviceRecord { MobileDeviceID = store.NewDeviceId() };
                store.Devices.Add(device);
            }
            device.DeviceToken = token;
            device.DeviceType = form["DeviceType"];
            device.DeviceVersion = form["DeviceVersion"];
            device.DeviceVendorID = vendor;
            device.DeviceModel = form["DeviceModel"];
            return device;
        }

        /// <summary>The provider of a device link whose last name and e-mail address match.</summary>
        static ProviderAccount Identify(Store store, string providerMobileDeviceId, string lastName, string email)
        {
            var link = store.DeviceLinks.FirstOrDefault(l => l.ProviderMobileDeviceID == (providerMobileDeviceId ?? "").Trim());
            var account = link != null ? store.Provider(link.ProviderID) : null;
            if (account == null
                || !string.Equals((lastName ?? "").Trim(), account.Profile.LastName, StringComparison.OrdinalIgnoreCase)
                || !string.Equals((email ?? "").Trim(), account.Profile.EmailAddress, StringComparison.OrdinalIgnoreCase))
                return null;
            return account;
        }

        /// <summary>
        /// The licence type's name; the "Other" licence is named "Other - " and the provider's own
        /// text, which the app's forms read back after those eight characters.
        /// </summary>
        static string LicenseTypeName(Store store, string licenseType, string additional)
        {
            string name = store.Data.LookupDescription("LICENSE_TYPE", licenseType);
            return name == "Other" ? name + " - " + additional : name;
        }

        static OneTimeCode NewCode(Store store)
        {
            return new OneTimeCode { Code = store.NewCode(), Expires = DateTime.Now.AddMinutes(store.Data.Settings.CodeMinutes) };
        }

        /// <summary>
        /// "Valid"; "Incorrect" for a wrong code; "Invalid" for an expired or missing one; or
        /// "LimitReached" once too many wrong codes were tried (the code is then spent and a new
        /// one must be requested).
        /// </summary>
        static string CheckCode(Store store, OneTimeCode code, string given)
        {
            if (code == null || code.Expires < DateTime.Now)
                return "Invalid";
            if (code.Failures >= store.Data.Settings.VerificationAttemptLimit)
                return "LimitReached";
            if ((given ?? "").Trim() == code.Code)
                return "Valid";
            code.Failures++;
            return code.Failures >= store.Data.Settings.VerificationAttemptLimit ? "LimitReached" : "Incorrect";
        }

        internal static int ToInt(string text)
        {
            int value;
            return int.TryParse((text ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}
