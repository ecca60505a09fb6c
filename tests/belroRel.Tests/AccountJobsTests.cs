/*
 * Drives the app's account pages through a Phone by tapping, typing and sending raw commands, and
 * checks both the text the phone shows and the backend Store behind Phone.Server. Most tests begin
 * with SignUp or SignUpAndLogIn and the shared Password, so their later steps rely on a verified
 * account already existing. The first test closes one Phone and opens another on the same DataDir
 * to stand for a restart. Some steps reach into static or stored state directly, such as
 * AppSettings.LastInteraction, App.SessionState and the stored profile's licence date, to set up
 * times the screens can't. The helpers at the end find a stored account by e-mail, fill the
 * sign-up form with fixed values that later assertions expect back, and close a picker left open
 * after typing.
 */
using System;
using System.Globalization;
using System.Linq;
using beldeLin.Utilities.AppSettings;
using belroRel.Server;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace belroRel.Tests
{
    /// <summary>
    /// The account jobs as a person runs them on the device: start, sign up, verification codes,
    /// text message terms, log in, licence, onboarding, password reset, profile, rating and sign
    /// out; the idle logout, privacy cover and screenshot warning; then the rules they rest on.
    /// Menu jobs run on a tablet, where the menu shows beside the page.
    /// </summary>
    public class AccountJobsTests
    {
        /// <summary>
        /// ConsultJobsTests logs in with this same value written out as a literal, so the two must
        /// change together.
        /// </summary>
        const string Password = "secret123";

        [Fact]
        public void TheFirstRunOffersSignUpAndARestartAfterSignUpOffersThePassword()
        {
            // Keeps the first phone's data folder after it is disposed, so the second Phone below
            // starts over the same stored state, as a restart would.
            string data;
            using (var phone = new Phone())
            {
                // On a fresh data folder the login page offers sign-up and, as the next line
                // checks, no password reset link.
                phone.Shows("button \"SIGN UP\"");
                Assert.DoesNotContain("Forgot password?", phone.Text);
                phone.SignUp("open@example.com", Password);
                data = phone.DataDir;
            }
            // With dataDir reused the signed-up account is remembered: the password entry and
            // reset link appear and sign-up is gone.
            using (var phone = new Phone(dataDir: data))
            {
                phone.Shows("== LoginPage ==");
                phone.Shows("entry \"Password\"");
                phone.Shows("button \"Forgot password?\"");
                Assert.DoesNotContain("button \"SIGN UP\"", phone.Text);
            }
        }

        [Fact]
        public void ANewProviderSignsUpAndIsVerified()
        {
            using (var phone = new Phone())
            {
                phone.SignUp("signup@example.com", Password);
                phone.Shows("LoginPage");
                phone.Shows("entry \"Password\"");

                // Account reads the backend store directly, so these checks see what sign-up saved
                // rather than what the screen shows; the expected values are the ones FillSignUp
                // types.
                var account = Account("signup@example.com");
                Assert.True(account.Verified);
                Assert.Equal("signup@example.com", account.Profile.EmailAddress);
                Assert.Equal("Nurse Practitioner", account.Profile.LicenseTypeName);
                Assert.Equal("New York", account.Profile.CompanyCity);
                Assert.Equal("NY", account.Profile.CompanyStateCode);
                Assert.Equal("Main Street Clinic", account.FacilityName);
            }
        }

        [Fact]
        public void ANewVerificationCodeIsSentAndVerifies()
        {
            using (var phone = new Phone())
            {
                // FillSignUp only fills the form; the taps that follow walk the verification path
                // by hand so the issued codes can be read from the server.
                FillSignUp(phone, "newcode@example.com", Password);
                phone.Tap("button \"SIGN UP\"");
                phone.Tap("EMAIL TO");
                phone.Tap("button \"SEND CODE\"");
                phone.Tap("button \"ENTER CODE\"");
                // The code the backend last issued for this address, read on the server side
                // instead of from a message.
                string first = BackendServer.LastVerificationCode("newcode@example.com");

                // A wrong code is refused as such until the attempts run out.
                for (int attempt = 1; attempt <= 5; attempt++)
                {
                    // Whatever the real code is, the typed one differs from it: if the server
                    // issued 000000 the test types 111111, otherwise it types 000000.
                    phone.Type("Enter Verification Code", first == "000000" ? "111111" : "000000");
                    phone.Tap("button \"SUBMIT\"");
                    // Attempts 1 to 4 expect Invalid Code and attempt 5 expects Too Many Attempts,
                    // so the limit is reached on the fifth wrong entry.
                    phone.Shows(attempt < 5 ? "label \"Invalid Code\"" : "label \"Too Many Attempts\"");
                    phone.Tap("button \"OK\"");
                }

                phone.Tap("button \"Send me a new code\"");
                phone.Shows("label \"Code Sent\"");
                phone.Shows("newcode@example.com");
                string second = BackendServer.LastVerificationCode("newcode@example.com");
                // The resent code must differ from the first, or the successful check below would
                // say nothing about the resend.
                Assert.NotEqual(first, second);

                phone.Tap("button \"OK\"");
                phone.Type("Enter Verification Code", second);
                phone.Tap("button \"SUBMIT\"");
                // Success lands back on the login page with its password entry, and the store
                // marks the account verified.
                phone.Shows("entry \"Password\"");
                Assert.True(Account("newcode@example.com").Verified);
            }
        }

        [Fact]
        public void TheTextMessageTermsShowFromSignUpAndFromTheVerificationMethods()
        {
            using (var phone = new Phone())
            {
                phone.Tap("button \"SIGN UP\"");
                phone.Tap("Text Message Terms and Conditions");
                phone.Shows("EULAPage");
                phone.Shows("web page \"Text message terms");
                // The page's own back image returns from the terms to SignUpPage; the device back
                // command is checked separately below.
                phone.Tap("AndroidBackButton.png");
                phone.Shows("SignUpPage");

                // Back from SignUpPage returns to the login page, where FillSignUp taps SIGN UP
                // again.
                phone.Send("back");
                FillSignUp(phone, "terms@example.com", Password);
                phone.Tap("button \"SIGN UP\"");
                // Choosing text-message verification shows a second link to the same terms; back
                // from there must land on the method chooser, not the sign-up form.
                phone.Tap("TEXT TO");
                phone.Tap("Text Message Terms and Conditions");
                phone.Shows("web page \"Text message terms");
                phone.Send("back");
                phone.Shows("ChooseVerificationMethodPage");
            }
        }

        [Fact]
        public void AWrongPasswordIsRefusedAndTheRightOneOpensHome()
        {
            using (var phone = new Phone())
            {
                phone.SignUp("login@example.com", Password);
                // A wrong password shows Login Failed and, after OK, leaves the password entry
                // empty.
                phone.Type("Password", "wrong1234");
                phone.Tap("image GoArrow.png");
                phone.Shows("label \"Login Failed\"");
                phone.Tap("button \"OK\"");
                phone.Shows("entry \"Password\" = \"\"");

                phone.LogIn(Password);
                phone.Shows("HomePage");
                phone.Shows("label \"Orders\"");
            }
        }

        [Fact]
        public void TheLicenceIsAcceptedOnceScrolledAndTheNextLoginSkipsIt()
        {
            using (var phone = new Phone(idiom: "tablet"))
            {
                phone.SignUp("licence@example.com", Password);
                // Logged in by hand because the first log-in after sign-up stops on the licence
                // page instead of home.
                phone.Type("Password", Password);
                phone.Tap("image GoArrow.png");
                phone.Shows("EULAPage");
                // ACCEPT stays disabled until the web page is scrolled; the scroll command targets
                // the element number that Number reports for the web page.
                phone.Shows("button \"ACCEPT\" (disabled)");
                phone.Send("scroll " + phone.Number("web page"));
                phone.Tap("button \"ACCEPT\"");
                phone.Shows("OnboardingPage");
                // The store keeps the acceptance as a string; it is parsed with the invariant
                // culture and only its date part is compared with today.
                string accepted = Account("licence@example.com").Profile.EULAAcceptedDate;
                Assert.Equal(DateTime.Today, DateTime.Parse(accepted, CultureInfo.InvariantCulture).Date);

                // After closing the tour and signing out, the second log-in must skip the licence
                // because the stored acceptance is now current.
                phone.Tap("icon-close.svg");
                phone.Tap("label \"Sign Out\"");
                phone.Type("Password", Password);
                phone.Tap("image GoArrow.png");
                Assert.DoesNotContain("EULAPage", phone.Text);
                phone.Shows("Welcome back");
            }
        }

        [Fact]
        public void ThePhoneMenuSignsOut()
        {
            using (var phone = new Phone())
            {
                // On the default idiom the menu is hidden and is opened with the menu command
                // before Sign Out can be tapped.
                phone.SignUpAndLogIn("phonemenu@example.com");
                phone.Send("menu");
                phone.Tap("label \"Sign Out\"");
                phone.LogIn(Password);
                phone.Shows("HomePage");
            }
        }

        [Fact]
        public void TheTourGreetsTheProviderAfterTheLicenceAndFromTheMenu()
        {
            using (var phone = new Phone(idiom: "tablet"))
            {
                phone.SignUp("tour@example.com", Password);
                phone.Type("Password", Password);
                phone.Tap("image GoArrow.png");
                phone.Send("scroll " + phone.Number("web page"));
                phone.Tap("button \"ACCEPT\"");
                // Accepting the licence leads straight into the tour, which greets the provider by
                // first name and counts eight steps.
                phone.Shows("label \"HELLO JANE!\"");
                phone.Shows("label \"1 of 8\"");
                phone.Tap("icon-arrow-right.svg");
                phone.Shows("label \"2 of 8\"");
                // Closing from step two still goes home; the tour does not have to be finished.
                phone.Tap("icon-close.svg");
                phone.Shows("HomePage");

                // Get Started reopens the same tour with the same greeting.
                phone.Tap("label \"Get Started\"");
                phone.Shows("OnboardingPage");
                phone.Shows("label \"HELLO JANE!\"");
                phone.Tap("icon-close.svg");
                phone.Shows("HomePage");
            }
        }

        [Fact]
        public void AForgottenPasswordIsResetWithACode()
        {
            using (var phone = new Phone())
            {
                phone.SignUp("forgot@example.com", Password);
                phone.Tap("button \"Forgot password?\"");
                // Last name and e-mail identify the account whose password is reset.
                phone.Type("Last Name", "Doe");
                phone.Type("Email Address", "forgot@example.com");
                phone.Tap("button \"CONTINUE\"");
                phone.Tap("EMAIL TO");
                phone.Tap("button \"SEND CODE\"");
                phone.Tap("button \"ENTER CODE\"");
                // The code is read straight from the server, as in the verification test.
                phone.Type("Enter Verification Code", BackendServer.LastVerificationCode("forgot@example.com"));
                phone.Tap("button \"SUBMIT\"");
                phone.Type("New Password", "renewed456");
                phone.Type("Confirm New Password", "renewed456");
                phone.Tap("button \"RESET PASSWORD\"");
                phone.Shows("label \"Password Reset\"");
                phone.Tap("button \"LOG IN\"");

                // The old password must now fail and only the new one reach home.
                phone.Type("Password", Password);
                phone.Tap("image GoArrow.png");
                phone.Shows("label \"Login Failed\"");
                phone.Tap("button \"OK\"");
                phone.LogIn("renewed456");
                phone.Shows("HomePage");
            }
        }

        [Fact]
        public void TheProfileIsSavedAndAChangedPasswordLogsIn()
        {
            using (var phone = new Phone(idiom: "tablet"))
            {
                phone.SignUpAndLogIn("profile@example.com");
                phone.Tap("label \"My Profile\"");
                phone.Shows("entry \"First Name\" = \"Jane\"");
                phone.Shows("entry \"Facility Name\" = \"Main Street Clinic\"");
                phone.Shows("picker \"City\" = \"New York, NY\"");

                // Fill rather than Type is used where typing can leave a picker open on the next
                // field.
                Fill(phone, "Phone Number", "5550001111");
                // Picking index 8 and then typing a license type by hand: the reopened profile
                // below expects the picker to read Other and the text entry Podiatrist.
                phone.Pick("License Type", 8);
                Fill(phone, "License Type", "Podiatrist");
                Fill(phone, "Facility Name", "Harbor Clinic");
                // The password change rides on the same SAVE as the profile fields.
                phone.Type("Current Password", Password);
                phone.Type("New Password", "changed789");
                phone.Type("Confirm New Password", "changed789");
                phone.Tap("button \"SAVE\"");
                phone.Shows("label \"Your profile has been saved.\"");
                phone.Tap("button \"OK\"");
                phone.Shows("HomePage");

                var account = Account("profile@example.com");
                // The ten digits typed are stored formatted as (555) 000-1111.
                Assert.Equal("(555) 000-1111", account.Profile.PhoneNo);
                Assert.Equal("Harbor Clinic", account.FacilityName);
                phone.Tap("label \"My Profile\"");
                phone.Shows("picker \"License Type\" = \"Other\"");
                phone.Shows("entry \"License Type\" = \"Podiatrist\"");

                phone.Tap("label \"Sign Out\"");
                // Only the new password is tried after sign-out; the old one is not checked here.
                phone.LogIn("changed789");
                phone.Shows("HomePage");
            }
        }

        [Fact]
        public void ARatingAndACommentReachTheServer()
        {
            using (var phone = new Phone(idiom: "tablet"))
            {
                phone.SignUpAndLogIn("rating@example.com");
                phone.Tap("label \"Rate this App\"");
                // Dismissing with CLOSE returns home; because the check at the end uses Single, a
                // rating stored by this dismissal would fail the test.
                phone.Tap("button \"CLOSE\"");
                phone.Shows("HomePage");

                phone.Tap("label \"Rate this App\"");
                // SEND is disabled until a star is chosen.
                phone.Shows("button \"SEND\" (disabled)");
                // Taps the element numbered three past the one Number gives for the outline star,
                // so if Number returns 12 element 15 is tapped; the Very good label and the stored
                // Rating of 4 below are what tie this to the fourth star.
                phone.Send("tap " + (phone.Number("RatingStarOutline.png") + 3));
                phone.Shows("label \"Very good\"");
                phone.Tap("button \"SEND\"");
                phone.Shows("RatingCommentsPage");
                // The comments editor is typed into by its number through a raw type command.
                phone.Send("type " + phone.Number("editor") + " Easy to use");
                phone.Tap("button \"SEND\"");
                phone.Shows("HomePage");

                // Ratings are string dictionaries, so the provider id is turned into
                // invariant-culture text to match; Single fails if this provider has no rating or
                // more than one.
                var rating = StoreOf(phone).Ratings.Single(r => r["ProviderID"] == Account("rating@example.com").Profile.ProviderID.ToString(CultureInfo.InvariantCulture));
                Assert.Equal("4", rating["Rating"]);
                Assert.Equal("Easy to use", rating["Feedback"]);
            }
        }

        [Fact]
        public void SigningOutReturnsToLoginAndEndsTheSession()
        {
            using (var phone = new Phone(idiom: "tablet"))
            {
                phone.SignUpAndLogIn("signout@example.com");
                // The session id comes from the app's static session state, so it is read while
                // still logged in, before Sign Out.
                string session = App.SessionState.Session.SessionID;
                Assert.NotNull(StoreOf(phone).FindSession(session));
                phone.Tap("label \"Sign Out\"");
                phone.Shows("== LoginPage ==");
                phone.Shows("entry \"Password\"");
                // Signing out removes the session from the backend store, not just from the
                // screen.
                Assert.Null(StoreOf(phone).FindSession(session));
            }
        }

        [Fact]
        public void AfterThirtyIdleMinutesTheLoginPageReturns()
        {
            using (var phone = new Phone(idiom: "tablet"))
            {
                // After the first sign-up the sign-up pages, the licence and the tour lie under home.
                phone.SignUpAndLogIn("idle@example.com");
                // Backdating the last interaction past thirty minutes lets a short wait trigger
                // the idle logout without really waiting that long.
                AppSettings.LastInteraction = DateTime.UtcNow.AddMinutes(-31);
                phone.Send("wait 3");
                phone.Shows("== LoginPage ==");
                phone.LogIn(Password);

                // Twenty-nine minutes is under the limit, so home stays.
                AppSettings.LastInteraction = DateTime.UtcNow.AddMinutes(-29);
                phone.Send("wait 3");
                phone.Shows("HomePage");

                // A touch puts the timeout off, and so does flipping a switch.
                AppSettings.LastInteraction = DateTime.UtcNow.AddMinutes(-30).AddSeconds(2);
                phone.Tap("label \"Connect and Consult\"");
                phone.Tap("label \"Connect\"");
                phone.Send("wait 4");
                phone.Shows("CreateConnectPage");
                // The same margin again, this time with a switch toggle as the only interaction.
                AppSettings.LastInteraction = DateTime.UtcNow.AddMinutes(-30).AddSeconds(2);
                phone.Send("toggle " + phone.Number("switch off"));
                phone.Send("wait 4");
                phone.Shows("CreateConnectPage");

                AppSettings.LastInteraction = DateTime.UtcNow.AddMinutes(-31);
                phone.Send("wait 3");
                phone.Shows("== LoginPage ==");
                // Besides the page, the logged-in flag in AppSettings is cleared.
                Assert.False(AppSettings.LoggedIn);
            }
        }

        [Fact]
        public void TheAppIsCoveredInTheBackground()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("cover@example.com");
                // Sleep covers the app with the splash page so home content such as Orders is
                // absent; resume brings home back without a new log-in.
                phone.Send("sleep");
                phone.Shows("SplashPage");
                Assert.DoesNotContain("label \"Orders\"", phone.Text);
                phone.Send("resume");
                phone.Shows("HomePage");
                phone.Shows("label \"Orders\"");
            }
        }

        [Fact]
        public void AScreenshotBringsAWarning()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("screenshot@example.com");
                // A screenshot raises a warning dialog over home; OK dismisses it and home stays.
                phone.Send("screenshot");
                phone.Shows("label \"Screenshot Taken\"");
                phone.Tap("button \"OK\"");
                phone.Shows("HomePage");
            }
        }

        [Fact]
        public void TheSignUpFormHoldsBackAnInvalidEmailAndMismatchedPasswords()
        {
            using (var phone = new Phone())
            {
                // The invalid e-mail is refused with Missing Information, and the store gets no
                // provider for it.
                FillSignUp(phone, "not-an-email", Password);
                phone.Tap("button \"SIGN UP\"");
                phone.Shows("label \"Missing Information\"");
                phone.Tap("button \"OK\"");
                Assert.DoesNotContain(StoreOf(phone).Providers, p => p.Profile.EmailAddress == "not-an-email");

                // A valid e-mail with passwords one character apart is refused too, and both
                // password entries are cleared.
                phone.Type("Email Address", "rules@example.com");
                phone.Type("Password", Password);
                phone.Type("Confirm Password", "secret124");
                phone.Tap("button \"SIGN UP\"");
                phone.Shows("label \"Missing Information\"");
                phone.Tap("button \"OK\"");
                phone.Shows("entry \"Password\" = \"\"");
                phone.Shows("entry \"Confirm Password\" = \"\"");
                Assert.DoesNotContain(StoreOf(phone).Providers, p => p.Profile.EmailAddress == "rules@example.com");

                // With both passwords matching, the same form goes on to the verification method
                // page.
                phone.Type("Password", Password);
                phone.Type("Confirm Password", Password);
                phone.Tap("button \"SIGN UP\"");
                phone.Shows("ChooseVerificationMethodPage");
            }
        }

        [Fact]
        public void TheProfileFormHoldsBackABadPhoneAndMismatchedNewPasswords()
        {
            using (var phone = new Phone(idiom: "tablet"))
            {
                phone.SignUpAndLogIn("profilerules@example.com");
                phone.Tap("label \"My Profile\"");
                // Three digits are refused as a phone number.
                Fill(phone, "Phone Number", "555");
                phone.Tap("button \"SAVE\"");
                phone.Shows("label \"Missing Information\"");
                phone.Tap("button \"OK\"");

                Fill(phone, "Phone Number", "5550002222");
                // A correct current password with mismatched new ones is refused, and the current
                // and new entries are cleared.
                phone.Type("Current Password", Password);
                phone.Type("New Password", "changed789");
                phone.Type("Confirm New Password", "changed780");
                phone.Tap("button \"SAVE\"");
                phone.Shows("label \"Missing Information\"");
                phone.Tap("button \"OK\"");
                phone.Shows("entry \"Current Password\" = \"\"");
                phone.Shows("entry \"New Password\" = \"\"");

                // Neither refused save reaches the store: the phone is still the sign-up number
                // and the old password still matches.
                var account = Account("profilerules@example.com");
                Assert.Equal("(555) 123-4567", account.Profile.PhoneNo);
                Assert.True(Store.PasswordMatches(account, Password));
            }
        }

        [Fact]
        public void TheLicenceReturnsWhenAcceptedBeforeItsEffectiveDay()
        {
            using (var phone = new Phone(idiom: "tablet"))
            {
                phone.SignUpAndLogIn("licencedate@example.com");
                phone.Tap("label \"Sign Out\"");
                var store = StoreOf(phone);
                // Exactly one content item carries a licence effective date; Single throws if none
                // or several do.
                string effective = store.Data.ContentItems.Values.Select(c => (string)c["EULA_Effective_Date"]).Single(d => d != null);
                // Only the first eight characters are read, as year, month and day digits, which
                // gives midnight of the effective day.
                DateTime day = DateTime.ParseExact(effective.Substring(0, 8), "yyyyMMdd", CultureInfo.InvariantCulture);
                var profile = Account("licencedate@example.com").Profile;

                // An acceptance at 23:00 on the evening before the effective day is too old, so
                // the licence returns.
                profile.EULAAcceptedDate = Wire.IsoDate(day.AddDays(-1).AddHours(23));
                phone.Type("Password", Password);
                phone.Tap("image GoArrow.png");
                phone.Shows("EULAPage");
                // Back from the licence returns to the login page for the next try.
                phone.Tap("AndroidBackButton.png");

                // Midnight of the effective day itself is enough: the licence is skipped, so an
                // acceptance at the very start of that day counts.
                profile.EULAAcceptedDate = Wire.IsoDate(day);
                phone.Type("Password", Password);
                phone.Tap("image GoArrow.png");
                Assert.DoesNotContain("EULAPage", phone.Text);
                phone.Shows("Welcome back");
            }
        }

        /// <summary>The provider signed up with the e-mail address.</summary>
        static ProviderAccount Account(string email)
        {
            // Resolves the Store from the shared Phone.Server's services; Single throws when no
            // provider, or more than one, has the address.
            return Phone.Server.Services.GetRequiredService<Store>().Providers.Single(p => p.Profile.EmailAddress == email);
        }

        /// <summary>The backend's state behind the phone.</summary>
        static Store StoreOf(Phone phone)
        {
            // Returns the same Store that Account uses, taken from the shared Phone.Server rather
            // than from the given phone.
            return Phone.Server.Services.GetRequiredService<Store>();
        }

        /// <summary>Types into a field; a picker the focus moves on to is left closed.</summary>
        static void Fill(Phone phone, string field, string text)
        {
            phone.Type(field, text);
            // A picker left open shows in the phone text as a -- picker: section; sending back
            // closes it before the next field is touched.
            if (phone.Text.Contains("-- picker:"))
                phone.Send("back");
        }

        /// <summary>Opens the sign-up form from the first-run login page and fills it in.</summary>
        static void FillSignUp(Phone phone, string email, string password)
        {
            // Starts from the login page's SIGN UP; the fixed values here are the ones the sign-up
            // and profile tests expect to read back.
            phone.Tap("button \"SIGN UP\"");
            phone.Type("First Name", "Jane");
            phone.Type("Last Name", "Doe");
            phone.Tap("[Nurse Practitioner]");
            phone.Type("Email Address", email);
            // Ten plain digits; the profile rules test expects them stored as (555) 123-4567.
            phone.Type("Phone Number", "5551234567");
            phone.Type("Mobile Phone Number", "5559876543");
            phone.Type("Facility Name", "Main Street Clinic");
            phone.Tap("[Wound Care Clinic]");
            phone.Type("Address Line 1", "1 Main Street");
            phone.Type("ZIP Code", "10001");
            // This choice gives the city New York and state code NY that
            // ANewProviderSignsUpAndIsVerified reads back from the store.
            phone.Tap("[New York, NY]");
            phone.Type("Password", password);
            phone.Type("Confirm Password", password);
        }
    }
}
