using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace belroRel.Tests
{
    /// <summary>
    /// The product, treatment guide, web tool, distributor, printable form, about, shortcut, push
    /// and support jobs, run on the device against the backend stand-in.
    /// </summary>
    public class ProductsJobsTests
    {
        [Fact]
        public void TheWebToolTilesShowTheDisclaimerOnceAndOpenTheToolForTheUser()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("webtools@example.com");
                string user = HttpUtility.UrlEncode(Convert.ToBase64String(Encoding.ASCII.GetBytes("webtools@example.com")));

                phone.Tap("label \"Treatment Guide\"");
                phone.Shows("The treatment guide suggests therapy options");
                phone.Tap("button \"OK\"");
                // A trailing newline anchors the end of the address, so a longer query string
                // after the user ID would fail the match.
                Assert.Matches(@"> open: VIEW http://127\.0\.0\.1:\d+/wtg/home\?userID=" + Regex.Escape(user) + "\n", phone.Text);

                phone.Tap("label \"Products\"");
                // The Products tile shows its disclaimer once too, even though the Treatment Guide
                // one has already been accepted in this login.
                phone.Tap("button \"OK\"");
                Assert.Matches(@"> open: VIEW http://127\.0\.0\.1:\d+/wtg/allTherapies\?userID=" + Regex.Escape(user) + "\n", phone.Text);

                // The second time in the same login the tool opens without the disclaimer.
                phone.Tap("label \"Treatment Guide\"");
                // Any popup on the screen would mean the disclaimer came back, since the dump
                // shows an open popup as a "popup" line.
                Assert.DoesNotContain("popup", phone.Text);
                phone.Shows("/wtg/home?userID=");
            }
        }

        [Fact]
        public void ProductVideosOpenPdfWebAndDocumentItemsOfTheChosenCategory()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("videos@example.com");
                phone.Tap("label \"Product Videos\"");
                phone.Tap("button \"OK\"");
                phone.Shows("== Product Videos (ProductsPage)");
                phone.Shows("label \"Applying a foam dressing\"");
                phone.Shows("label \"Foam dressing application guide\"");
                // Items of the other categories stay off the list until their category is chosen.
                Assert.DoesNotContain("Starting the therapy unit", phone.Text);

                // A fresh page has the first category selected, as its list shows.
                phone.Tap("label \"Foam dressing application guide\"");
                phone.Shows("== Dressing application (PDFViewerProducts)");
                phone.Shows("pdf viewer page 1 of 1");
                phone.Shows("Foam dressing kit Sizes: small, medium, large");
                phone.Tap("pdf viewer");
                // The PDF is copied out to external storage and offered to other apps through the
                // file provider, with the space in its name encoded as %20 in the content URI.
                phone.Shows("> open (chooser \"Choose App\"): VIEW content://belrorel.droid.fileprovider/external_files/IOnHealing/Dressing%20application.pdf type=application/pdf");
                // The device keeps its "external" storage under the phone's data folder, so the
                // copy can be checked on disk.
                Assert.True(File.Exists(Path.Combine(phone.DataDir, "external", "IOnHealing", "Dressing application.pdf")));

                phone.Send("back");
                phone.Tap("label \"Applying a foam dressing\"");
                phone.Shows("== Dressing application (WebViewerPage)");
                // A web item opens inside the app's own web viewer page, unlike the web tools,
                // which are handed to another app with "> open".
                Assert.Matches(@"web page http://127\.0\.0\.1:\d+/files/videos/applying-a-foam-dressing\.html", phone.Text);

                phone.Send("back");
                // A tap centres a category; a tap on the centred one lists its items.
                phone.Tap("label \"Therapy units\"");
                // The second tap is on the now centred category, which opens its item list.
                phone.Tap("label \"Therapy units\"");
                phone.Shows("label \"Starting the therapy unit\"");
                phone.Tap("label \"Therapy unit quick reference\"");
                // A document item of this category is opened outside the app, and its address
                // keeps the docid query.
                Assert.Matches(@"> open: VIEW http://127\.0\.0\.1:\d+/files/products/therapy-unit-quick-reference\.html\?docid=TU-QR-1", phone.Text);
            }
        }

        [Fact]
        public void TheTreatmentGuideShortcutAsksForAGoalRecommendsProductsAndSaysWhenNoneMatch()
        {
            // The link starts the app as a shortcut would, so after login the treatment guide
            // opens instead of the home page.
            using (var phone = new Phone(link: "belrorel://open/productnavigator"))
            {
                phone.SignUpAndLogIn("guide@example.com");
                phone.Shows("== Treatment Guide (TreatmentGuidePage)");

                // With no answer chosen the guide refuses to search.
                phone.Tap("button \"VIEW OPTIONS\"");
                phone.Shows("Please complete the fields marked in red.");
                phone.Tap("button \"OK\"");

                phone.Tap("label \"Acute care\"");
                phone.Tap("label \"Venous leg ulcer\"");
                phone.Tap("label \"Heavy drainage\"");
                phone.Tap("label \"Manage exudate\"");
                phone.Tap("button \"VIEW OPTIONS\"");
                phone.Shows("== Treatment Guide (ProductsPage)");
                phone.Shows("list (3 rows)");
                // (.|\n)* lets the pattern span lines, so this checks that the three guides are
                // listed in this order.
                Assert.Matches("Foam dressing kit guide(.|\n)*Silver foam dressing kit guide(.|\n)*Therapy unit guide", phone.Text);

                phone.Tap("label \"Therapy unit guide\"");
                phone.Shows("== Clinical Guidelines (PDFViewerProducts)");
                phone.Shows("pdf viewer page 1 of 1");

                // The first back leaves the PDF, the second leaves the results list; the answers
                // given earlier stay chosen, so changing only the drainage answer is enough to get
                // no match.
                phone.Send("back");
                phone.Send("back");
                phone.Tap("label \"No drainage\"");
                phone.Tap("button \"VIEW OPTIONS\"");
                phone.Shows("No therapy option matches your answers.");
            }
        }

        [Fact]
        public void TheGuideMatchesTheCareSettingAndListsEachProductByItsLink()
        {
            using (var phone = new Phone(link: "belrorel://open/productnavigator"))
            {
                phone.SignUpAndLogIn("guiderules@example.com");
                // Care setting, wound type, drainage and goal are chosen one label each, as in the
                // test above.
                phone.Tap("label \"Acute care\"");
                phone.Tap("label \"Non-healing surgical wound\"");
                phone.Tap("label \"Heavy drainage\"");
                phone.Tap("label \"Promote granulation\"");
                phone.Tap("button \"VIEW OPTIONS\"");
                phone.Shows("list (3 rows)");
                phone.Shows("label \"Abdominal dressing kit\"");
                phone.Tap("label \"Abdominal dressing kit\"");
                // A product here opens its own link in the in-app web viewer.
                Assert.Matches(@"web page http://127\.0\.0\.1:\d+/files/products/abdominal-dressing-kit\.html", phone.Text);

                phone.Send("back");
                phone.Send("back");
                // Only the care setting changes; the abdominal kit matches acute care alone, so
                // post-acute care drops it and leaves two rows.
                phone.Tap("label \"Post-acute care\"");
                phone.Tap("button \"VIEW OPTIONS\"");
                phone.Shows("list (2 rows)");
                Assert.DoesNotContain("Abdominal dressing kit", phone.Text);
            }
        }

        [Fact]
        public void ADistributorFoundByFacilityTypeIsAskedToContactTheProvider()
        {
            // A tablet is used because the home page there shows with the menu open, so menu
            // labels such as "Distributor Locator" can be tapped right after login.
            using (var phone = new Phone(idiom: "tablet"))
            {
                phone.SignUpAndLogIn("locator@example.com");
                phone.Tap("label \"Distributor Locator\"");
                phone.Tap("label \"Skilled nursing facility\"");
                phone.Type("ZIP Code", "20852");
                // Typing the ZIP code offers matching cities; the bracketed line is the suggestion
                // to tap.
                phone.Tap("[North Bethesda, MD]");
                phone.Tap("label \"No\"");
                phone.Tap("button \"FIND DISTRIBUTORS\"");
                phone.Shows("list (2 rows)");
                phone.Shows("label \"Lakeside Medical Supply\"");

                phone.Tap("label \"Magnolia Healthcare Supply\"");
                phone.Shows("== Distributor (QUATALIXDistributorDetailPage)");
                phone.Shows("label \"300 Peachtree Lane\"");
                phone.Shows("label \"(555) 020-4400\"");
                phone.Shows("label \"Mon-Fri 8am-6pm ET\"");
                // Number finds the first screen line containing the text, so the " [tap]" suffix
                // picks the tappable name instead of the page's plain name label.
                phone.Tap("label \"Magnolia Healthcare Supply\" [tap]");
                phone.Shows("web page https://magnolia.example");

                phone.Send("back");
                phone.Tap("button \"CONTACT US\"");
                // The contact form is filled in from the signed-up profile and the city chosen in
                // the search.
                phone.Shows("entry \"Email Address\" = \"locator@example.com\"");
                phone.Shows("picker \"City\" = \"North Bethesda, MD\"");
                phone.Tap("button \"SEND REQUEST\"");
                phone.Shows("Your request has been sent.");
                phone.Tap("button \"OK\"");
                // Dismissing the confirmation returns to the distributor's page.
                phone.Shows("== Distributor (QUATALIXDistributorDetailPage)");

                // The server passes the request on to the distributor (its output is in the
                // device's log while the device runs).
                Assert.Contains("distributor contact request for Magnolia Healthcare Supply (avery.brooks@magnolia.example): Jane Doe, locator@example.com",
                    File.ReadAllText(Path.Combine(phone.DataDir, "logcat.txt")));
            }
        }

        [Fact]
        public void DistributorsServeTheFacilityTypeAndTheAnswerLevelFirst()
        {
            using (var phone = new Phone(idiom: "tablet"))
            {
                phone.SignUpAndLogIn("locatorrules@example.com");
                phone.Tap("label \"Distributor Locator\"");
                // An empty search form is refused before any request is made.
                phone.Tap("button \"FIND DISTRIBUTORS\"");
                phone.Shows("Please complete the fields marked in red.");
                phone.Tap("button \"OK\"");

                // The saved ZIP code and city are filled in.
                phone.Tap("label \"Hospital\"");
                phone.Tap("label \"Yes\"");
                phone.Tap("button \"FIND DISTRIBUTORS\"");
                phone.Shows("list (3 rows)");
                // The order of the three names shows the ranking the server applies.
                Assert.Matches("Bayview Wound Care Distribution(.|\n)*Lakeside Medical Supply(.|\n)*Lone Star Clinical Products", phone.Text);
            }
        }

        [Fact]
        public void APrintableFormIsViewedPrintedAndMailedFromItsMenu()
        {
            using (var phone = new Phone(idiom: "tablet"))
            {
                phone.SignUpAndLogIn("forms@example.com");
                phone.Tap("label \"Printable Forms\"");
                phone.Shows("== Printable Forms (PrintableFormsPage)");
                phone.Shows("label \"Patient consent form\"");

                // Number takes the first line containing "tap area", so every menu in this test
                // opens for the same form, the therapy order form.
                phone.Tap("tap area");
                phone.Tap("[View]");
                phone.Shows("== Printable Forms (PDFViewerPage)");
                phone.Shows("Therapy order form Patient name:");

                phone.Send("back");
                phone.Tap("tap area");
                phone.Tap("[Print]");
                phone.Shows("> print job 'Therapy_order_form.pdf'");
                // The printed job is written to the "printed" folder under the data folder, and
                // "%PDF" is the header every PDF file starts with.
                Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(phone.DataDir, "printed", "Therapy_order_form.pdf")));

                phone.Tap("tap area");
                phone.Tap("[Email]");
                phone.Shows("> open (chooser \"Send e-mail\"): SEND type=text/html");
                phone.Shows("subject=\"Printable form\"");
                phone.Shows("Jane has shared the form Therapy order form with you.");
                // The mailed form is attached from the app's cache through the file provider.
                phone.Shows("attachments=[content://belrorel.droid.fileprovider/cache/Therapy_order_form.pdf]");
            }
        }

        [Fact]
        public void AboutShowsTheVersionAndOpensThePrivacyPolicyLicenceAndHipaaNotice()
        {
            using (var phone = new Phone(idiom: "tablet"))
            {
                phone.SignUpAndLogIn("about@example.com");
                phone.Tap("label \"About\"");
                phone.Shows("== About (AboutPage)");
                // The label combines version, platform and build number.
                phone.Shows("label \"Version 1.0.0D for Android, build 1\"");

                phone.Tap("label \"Privacy Policy\"");
                Assert.Matches(@"> open: VIEW http://127\.0\.0\.1:\d+/files/privacy-policy\.html", phone.Text);

                phone.Tap("label \"End User License Agreement\"");
                phone.Shows("== EULAPage");
                phone.Shows("End user licence agreement");
                // Opened from About, the licence is only shown: the accept button that LogIn taps
                // for a new provider is absent.
                Assert.DoesNotContain("ACCEPT", phone.Text);
                // The page is left through its own back image, not the "back" command.
                phone.Tap("AndroidBackButton.png");

                phone.Tap("label \"HIPAA Privacy Notice\"");
                phone.Shows("== HIPAA Privacy (PDFViewerProducts)");
                phone.Shows("HIPAA privacy notice This notice describes");
            }
        }

        [Fact]
        public void SecurityInformationOpensInTheWebViewer()
        {
            using (var phone = new Phone(idiom: "tablet"))
            {
                phone.SignUpAndLogIn("security@example.com");
                phone.Tap("label \"Security Information\"");
                phone.Shows("== Security Information (WebViewerPage)");
                phone.Shows("web page https://www.example.com/security");

                // Back from the background, the page shows its address again, not a blank page.
                phone.Send("sleep");
                phone.Send("resume");
                phone.Shows("== Security Information (WebViewerPage)");
                phone.Shows("web page https://www.example.com/security");
            }
        }

        [Fact]
        public void AShortcutAndAPushMessageOpenTheirPagesAndPushRegistrationReachesTheServer()
        {
            using (var phone = new Phone(link: "belrorel://open/products"))
            {
                phone.SignUpAndLogIn("shortcuts@example.com");
                phone.Shows("== Products (ProductsPage)");
                phone.Shows("label \"Foam dressing kit guide\"");
                // The push ID registration is recorded in the settings file once the server has
                // accepted it.
                Assert.Contains("\"pushidregistered_key\": true", File.ReadAllText(Path.Combine(phone.DataDir, "settings.json")));

                phone.Send("back");
                phone.Send("sleep");
                // The push carries a JSON payload naming the page type and an alert text, which
                // the device shows as a notification while the app sleeps.
                phone.Send("push custom={\"type\":\"videos\",\"id\":\"1\"} alert=New");
                phone.Shows("> notification: \"iOn Healing\" \"New\"");
                // Opening the notification shows the page's first-time disclaimer, which must be
                // accepted before the page opens.
                phone.Send("notification");
                phone.Tap("button \"OK\"");
                phone.Shows("== Product Videos (ProductsPage)");
            }
        }

        [Fact]
        public void EachShortcutTypeOpensItsPage()
        {
            using (var phone = new Phone(link: "belrorel://open/customersupport"))
            {
                phone.SignUpAndLogIn("shortcutrules@example.com");
                // The customer support shortcut dials the support number instead of opening a
                // page.
                phone.Shows("> open: VIEW tel:1-800-555-0199");

                Push(phone, "placeorders", "(OrdersPage)");
                Push(phone, "manageoutcomes", "(AssessmentsPage)");
                Push(phone, "connectconsult", "(ConnectConsultPage)");
                // An order ID push opens the orders page, like the place-orders shortcut.
                Push(phone, "orderid", "(OrdersPage)");
                Push(phone, "productnavigator", "(TreatmentGuidePage)");
                Push(phone, "cylevan", "(WebViewerPage)");
            }
        }

        [Fact]
        public void CustomerSupportIsDialledFromTheSignUpPage()
        {
            using (var phone = new Phone())
            {
                // The support number can be dialled before any login.
                phone.Tap("button \"SIGN UP\"");
                phone.Tap("label \"1-800-555-0199\"");
                phone.Shows("> open: VIEW tel:1-800-555-0199");
            }
        }

        /// <summary>
        /// Hands a push message of the type to the app in the background, taps its notification
        /// (and the page's first-time disclaimer) and goes back home from the page it opened.
        /// </summary>
        static void Push(Phone phone, string type, string page)
        {
            // The app must be in the background for the push to arrive as a notification that can
            // be opened.
            phone.Send("sleep");
            phone.Send("push custom={\"type\":\"" + type + "\",\"id\":\"7\"}");
            phone.Send("notification");
            // The disclaimer is conditional because a page shows it only on its first opening in a
            // login.
            if (phone.Text.Contains("popup PopupOKAlert"))
                phone.Tap("button \"OK\"");
            phone.Shows(page);
            phone.Send("back");
            // Each call ends on the home page, so the next Push starts from the same place.
            phone.Shows("(HomePage)");
        }
    }
}
