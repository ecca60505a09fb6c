/*
 * End-to-end tests of the order jobs. Each test drives the app through a Phone session with text
 * commands (Tap, Type, Pick, Send), checks the screen text, then checks the records on the test
 * server. Helpers set up state straight on the server over HTTP with the logged-in provider's
 * session ID, so SignUpAndLogIn must come before any of them. Age shifts an order's creation time
 * in the server's Store so the order moves through its stages. Errors walks the shown page's
 * element tree for fields flagged in error.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using belroRel;
using belroRel.Server;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace belroRel.Tests
{
    /// <summary>
    /// The order jobs: the patient list, therapy and supply orders, order tracking, clinical
    /// information and clinical documents, run on the device as a person runs them.
    /// </summary>
    public class OrdersJobsTests
    {
        /// <summary>
        /// Computed once when the class loads: two days after today, formatted yyyy-MM-dd in the
        /// invariant culture. It is shared by the form filled on screen and by the orders placed
        /// straight on the server.
        /// </summary>
        static readonly string StartDate = DateTime.Today.AddDays(2).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        [Fact]
        public void OrderTherapyForANewPatient()
        {
            using (var phone = new Phone(picturesDir: Phone.Pictures(2)))
            {
                phone.SignUpAndLogIn("j1@example.com");
                phone.Tap("label \"Orders\"");
                phone.Tap("label \"Order Therapy\"");
                phone.Shows("picker \"Delivery Site Type\" = \"Wound Care Clinic\"");
                FillTherapyOrder(phone, "Ann", "Smith");
                phone.Tap("button \"SEND ORDER\"");
                // SEND NOW returns a screen with the wait spinner. Settle lets time pass until the
                // spinner closes, so the confirmation text can be checked.
                Settle(phone, phone.Tap("button \"SEND NOW\""));
                phone.Shows("Your therapy order has been sent.");
                phone.Tap("button \"OK\"");
                phone.Shows("(PatientsPage)");

                // The provider is new, so exactly one order is expected on the server. Single
                // throws if there are none or several.
                var order = Orders().Single();
                Assert.Equal("Smith", (string)order["CustomerLastName"]);
                Assert.Equal("Rockville", (string)order["CustomerCity"]);
                Assert.Equal("MD", (string)order["ShippingStateCode"]);
                Assert.Equal("1", (string)order["PrescriptionMethod"]);
                var store = Phone.Server.Services.GetRequiredService<Store>();
                // The Store is shared with the running server, so it is read under its Gate lock.
                // The stored prescription's first four bytes must read %PDF, so the scanned page
                // reached the server as a PDF.
                lock (store.Gate)
                    Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(store.RentalOrder((string)order["CustomerRentalOrderNo"]).Prescription, 0, 4));
            }
        }

        [Fact]
        public void OrderTherapyWithClinicalInformation()
        {
            using (var phone = new Phone(picturesDir: Phone.Pictures(2)))
            {
                phone.SignUpAndLogIn("j2@example.com");
                phone.Tap("label \"Orders\"");
                phone.Tap("label \"Order Therapy\"");
                FillTherapyOrder(phone, "Bob", "Stone");
                phone.Tap("button \"SEND ORDER\"");
                phone.Tap("button \"ADD CLINICAL INFORMATION\"");
                phone.Shows("(CreateOrderTherapyPageClinicalInfo)");
                // Answering yes opens the accident type line checked next. FillClinicalInformation
                // then answers the same question no.
                Answer(phone, "Is the wound the result of an accident?", 1);
                phone.Shows("label \"Motor vehicle accident\"");
                FillClinicalInformation(phone);

                // Eschar on the wound stops the order with its alert, and nothing is sent.
                phone.Send("type " + (phone.Number("label \"Bright red tissue\"") + 3) + " 60");
                phone.Send("type " + (phone.Number("label \"Black eschar\"") + 3) + " 40");
                phone.Tap("button \"SEND ORDER\"");
                phone.Shows("Eschar Present");
                phone.Tap("button \"OK\"");
                Assert.Empty(Orders());

                // Eschar is cleared first and bright red tissue is put back to 100, the values
                // FillClinicalInformation set. This lets the second send reach its confirmation.
                phone.Send("type " + (phone.Number("label \"Black eschar\"") + 3) + " 0");
                phone.Send("type " + (phone.Number("label \"Bright red tissue\"") + 3) + " 100");
                phone.Tap("button \"SEND ORDER\"");
                phone.Shows("Please confirm that the information in this order is correct");
                // OK on the confirmation starts the send, so the spinner is settled here.
                Settle(phone, phone.Tap("button \"OK\""));
                phone.Shows("Your therapy order has been sent.");

                var order = Orders().Single();
                Assert.Equal("Stone", (string)order["CustomerLastName"]);
                Assert.Equal("Sacral area", (string)order["WoundLocationWritten"]);
            }
        }

        [Fact]
        public void OrderSuppliesForAListedPatient()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("j3@example.com");
                // The therapy order is placed straight on the server and its patient added to the
                // list. The Orders page then lists Lane, Cara without going through the form.
                string ron = PlaceTherapyOrder("Cara", "Lane");
                AddToMyList(ron, "Cara", "Lane");
                phone.Tap("label \"Orders\"");
                phone.Tap("label \"Lane, Cara\"");
                phone.Tap("button \"CREATE SUPPLY ORDER\"");
                // The supply form opens already showing the patient's address from the rental
                // order.
                phone.Shows("label \"5 Elm Street\"");
                FillSupplies(phone);
                // Each switch sits one screen line below its label and each quantity field three
                // lines below, hence the +1 and +3 offsets.
                phone.Send("toggle " + (phone.Number("label \"Canisters\"") + 1));
                phone.Send("type " + (phone.Number("label \"Canisters quantity\"") + 3) + " 1");
                phone.Send("type " + (phone.Number("label \"Canisters on hand\"") + 3) + " 1");
                phone.Tap("button \"SEND ORDER\"");
                // If the form reports missing information, the assertion message names the fields
                // in error.
                Assert.True(!phone.Text.Contains("Missing Information"), string.Join(", ", Errors()));
                phone.Tap("button \"OK\"");
                // The OK tap was already made on the line above, so Settle starts from the current
                // screen text instead of a returned one.
                Settle(phone, phone.Text);
                phone.Shows("Thank You");
                phone.Tap("button \"OK\"");
                phone.Shows("(PatientOverViewPage)");
                phone.Shows("label \"Supply order\"");
                phone.Shows("label \"Initiated by:  Doe, Jane\"");

                // The server list holds both the therapy order and the supply order, so the supply
                // one is picked by its OrderType.
                var supply = Orders().First(o => (string)o["OrderType"] == "2");
                Assert.Equal(ron, (string)supply["CustomerRentalOrderNo"]);
                Assert.Equal("2", (string)supply["MainDressingQuantity"]);
                Assert.Equal("2", (string)supply["InventoryDressingKitsName"]);
                Assert.Equal("5", (string)supply["InventoryFrequencyOfChangesName"]);
                var store = Phone.Server.Services.GetRequiredService<Store>();
                lock (store.Gate)
                    Assert.Equal(new[] { "D100-2", "C100" }, store.RentalOrder(ron).Resupplies.Single().Request.items.Select(i => i.itemId));
            }
        }

        [Fact]
        public void OrderSuppliesForAnUnknownPatient()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("j4@example.com");
                phone.Tap("label \"Orders\"");
                phone.Tap("button \"FIND A PATIENT\"");
                phone.Type("Date of Birth (MM/DD/YYYY)", "01/02/1960");
                phone.Type("Rental Order Number", "12345678");
                phone.Tap("button \"SEARCH FOR PATIENT\"");
                phone.Shows("PATIENT NOT FOUND");
                phone.Tap("button \"SUBMIT MANUAL SUPPLY ORDER\"");
                phone.Shows("(CreateOrderDisposablesPage)");
                phone.Type("Patient First Name", "Dan");
                phone.Type("Patient Last Name", "Moss");
                // The date of birth goes into the date dialog as yyyy-MM-dd and is confirmed with
                // its OK.
                phone.Send("type 1 1960-01-02");
                phone.Tap("[OK]");
                phone.Type("Address Line 1", "9 Oak Road");
                phone.Type("ZIP Code", "10001");
                // ZIP 10001 offers a single city, tapped to fill City and State.
                phone.Tap("[New York, NY]");
                phone.Type("Rental Order Number", "12345678");
                phone.Tap("label \"Portable therapy unit\"");
                FillSupplies(phone);
                phone.Tap("button \"SEND ORDER\"");
                Assert.True(!phone.Text.Contains("Missing Information"), string.Join(", ", Errors()));
                Settle(phone, phone.Tap("button \"OK\""));
                phone.Shows("Thank You");
                phone.Tap("button \"OK\"");
                phone.Shows("(PatientsPage)");

                // A manual supply order has no app order behind it, so it is the only order and is
                // sent as non-linked.
                var supply = Orders().Single();
                Assert.Equal("Moss", (string)supply["CustomerLastName"]);
                Assert.Equal("New York", (string)supply["CustomerCity"]);
                Assert.Equal("1", (string)supply["IsNonLinked"]);
            }
        }

        [Fact]
        public void FindAPatientAndAddToMyList()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("j5@example.com");
                // The order exists only on the server and its patient is not on the list, so the
                // search below has someone to find.
                PlaceTherapyOrder("Eve", "Hart");
                phone.Tap("label \"Orders\"");
                phone.Tap("button \"FIND A PATIENT\"");
                // A search with every field empty shows which field combinations a search needs.
                phone.Tap("button \"SEARCH FOR PATIENT\"");
                phone.Shows("Enter the rental order number and date of birth, or the last name, date of birth and ZIP code.");
                phone.Tap("button \"OK\"");

                phone.Type("Last Name", "Hart");
                // On this search form, the date of birth entry sits two screen lines below the
                // Last Name entry.
                phone.Send("type " + (phone.Number("entry \"Last Name\"") + 2) + " 03/04/1950");
                phone.Type("ZIP Code", "20852");
                phone.Tap("button \"SEARCH FOR PATIENT\"");
                phone.Shows("PATIENT FOUND");
                phone.Tap("button \"ADD PATIENT AND CONTINUE\"");
                phone.Shows("(PatientsPage)");
                phone.Shows("label \"Hart, Eve\"");
                // ADD PATIENT AND CONTINUE also adds the patient on the server, so the server list
                // holds just Hart.
                Assert.Equal(new[] { "Hart" }, MyList().Select(p => (string)p["PatientLastName"]));
            }
        }

        [Fact]
        public void OpenAFoundPatientWithoutAdding()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("j6@example.com");
                string ron = PlaceTherapyOrder("Finn", "Reed");
                // After one stage, the order's status reads Benefits Verified on the overview.
                Age(phone, ron, 1);
                phone.Tap("label \"Orders\"");
                phone.Tap("button \"FIND A PATIENT\"");
                phone.Type("Date of Birth (MM/DD/YYYY)", "03/04/1950");
                phone.Type("Rental Order Number", ron);
                phone.Tap("button \"SEARCH FOR PATIENT\"");
                phone.Tap("button \"DO NOT ADD PATIENT AND CONTINUE\"");
                phone.Shows("(PatientOverViewPage)");
                phone.Shows("label \"Reed, Finn\"");
                phone.Shows("DOB: 03/04/1950\\nRO# " + ron + "\\nSTATUS: Benefits Verified");
                phone.Shows("button \"CREATE SUPPLY ORDER\"");
                // Opening the patient without adding leaves the server list empty.
                Assert.Empty(MyList());
            }
        }

        [Fact]
        public void RemoveAPatientFromMyList()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("j7@example.com");
                string ron = PlaceTherapyOrder("Gil", "Ford");
                AddToMyList(ron, "Gil", "Ford");
                // An empty rental order number gives a patient that the app refuses to remove
                // further down.
                AddToMyList("", "Hal", "North");
                phone.Tap("label \"Orders\"");
                // Swiping the row shows a tap area for removal, which is tapped next.
                phone.Send("swipe " + phone.Number("label \"Ford, Gil\""));
                phone.Tap("tap area");
                phone.Shows("Do you want to remove this patient from your list?");
                // The removal runs behind the spinner, so the screen is settled before the list is
                // checked.
                Settle(phone, phone.Tap("button \"OK\""));
                Assert.DoesNotContain("Ford, Gil", phone.Text);
                phone.Shows("label \"North, Hal\"");
                Assert.Equal(new[] { "North" }, MyList().Select(p => (string)p["PatientLastName"]));

                // A patient with no rental order number stays, and support is a call away.
                phone.Send("swipe " + phone.Number("label \"North, Hal\""));
                phone.Tap("tap area");
                phone.Shows("This patient has no rental order number and cannot be removed");
                phone.Tap("button \"CALL SUPPORT\"");
                // CALL SUPPORT opens a tel: link, shown on the screen as a VIEW open.
                phone.Shows("> open: VIEW tel:");
                phone.Shows("label \"North, Hal\"");
            }
        }

        [Fact]
        public void TrackATherapyOrder()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("j8@example.com");
                string ron = PlaceTherapyOrder("Ida", "Cole");
                AddToMyList(ron, "Ida", "Cole");
                // Aged by one stage, the order shows Benefits Verified with its delay reason and
                // contact.
                Age(phone, ron, 1);
                phone.Tap("label \"Orders\"");
                // The first tap on the name opens the patient overview, and the second, on the
                // same label there, opens order tracking. Between the two, the server's list
                // already shows the new status.
                phone.Tap("label \"Cole, Ida\"");
                Assert.Equal("Benefits Verified", (string)MyList().Single()["OrderStatus"]);
                phone.Tap("label \"Cole, Ida\"");
                phone.Shows("(OrderTrackingPage)");
                phone.Shows("label \"Patient Name: Ida Cole\"");
                phone.Shows("label \"Rental Order: " + ron + "\"");
                phone.Shows("label \"DELAY REASON(S)\"");
                phone.Shows("label \"Prescription not received\"");
                phone.Shows("label \"Order support desk\"");
                phone.Shows("label \"Dana Whitfield\"");
                // Tapping one line below the Received label shows that stage's explanation.
                phone.Send("tap " + (phone.Number("label \"Received\"") + 1));
                phone.Shows("The order has been received and is being reviewed.");
                phone.Tap("button \"OK\"");

                // Out for delivery: the package can be tracked, the delay is behind it.
                Age(phone, ron, 2);
                // Age adds up across calls: after Age 1 and then Age 2, the order sits three
                // stages on, plus two seconds. Going back twice to the patient list and in again
                // reloads tracking at the new stage.
                phone.Send("back");
                phone.Send("back");
                phone.Tap("label \"Cole, Ida\"");
                phone.Tap("label \"Cole, Ida\"");
                Assert.DoesNotContain("DELAY REASON(S)", phone.Text);
                phone.Shows("label \"Track Package:\"");
                // The tracking number, one line below Track Package, opens in the app's web
                // viewer.
                phone.Send("tap " + (phone.Number("label \"Track Package:\"") + 1));
                phone.Shows("(WebViewerPage)");
                phone.Shows("/tracking/TRK");
            }
        }

        [Fact]
        public void FindAnOrderByNumberAndDateOfBirth()
        {
            // The Phone starts from the placeorders deep link, and FIND AN ORDER is tapped right
            // after logging in.
            using (var phone = new Phone(link: "belrorel://open/placeorders"))
            {
                phone.SignUpAndLogIn("j9@example.com");
                string ron = PlaceTherapyOrder("Jo", "Wade");
                phone.Tap("button \"FIND AN ORDER\"");
                // With both fields empty, the order number is among the fields marked.
                phone.Tap("button \"FIND");
                phone.Shows("Please complete the fields marked in red.");
                phone.Tap("button \"OK\"");
                Assert.Contains(Errors(), e => e.StartsWith("TextEntryField Order Number"));

                phone.Type("Order Number", "4000000");
                phone.Type("Patient Date of Birth (MM/DD/YYYY)", "03/04/1950");
                phone.Tap("button \"FIND ORDER\"");
                phone.Shows("Please complete the fields marked in red.");
                phone.Tap("button \"OK\"");
                // A seven-digit number is marked while the date passes. The only text field in
                // error is Order Number, with its value.
                Assert.Equal(new[] { "TextEntryField Order Number 4000000" }, Errors().Where(e => e.StartsWith("Text")));

                phone.Type("Order Number", "12345678");
                phone.Tap("button \"FIND ORDER\"");
                // An unknown eight-digit number gives No Orders. With the real rental order
                // number, the tracking page opens.
                phone.Shows("label \"No Orders\"");
                phone.Tap("button \"OK\"");

                phone.Type("Order Number", ron);
                phone.Tap("button \"FIND ORDER\"");
                phone.Shows("(OrderTrackingPage)");
                phone.Shows("label \"Patient Name: Jo Wade\"");
                phone.Shows("label \"Rental Order: " + ron + "\"");
            }
        }

        [Fact]
        public void ReviewATherapyOrdersDetails()
        {
            using (var phone = new Phone())
            {
                // After three stages the order is out for delivery. With Received counted as stage
                // 0, stage n is the n-th timeline entry after it.
                string ron = OpenTracking(phone, "j10@example.com", "Kim", "Bell", 3);
                phone.Tap("label \"V.A.C.® Therapy Order\"");
                phone.Shows("(OrderStatusOverviewPage)");
                // The Out for Delivery status sits on the line right below the Status label.
                Assert.Equal(phone.Number("label \"Status\"") + 1, phone.Number("label \"Out for Delivery\""));
                phone.Shows("label \"Kim Bell\"");
                phone.Shows("label \"Main Street Clinic\"");
                phone.Shows("label \"Up to 30 days\"");
                phone.Shows("label \"Foam dressing kit, Large\"");
                // The need-by time sent by PlaceTherapyOrder shows on the line right below its
                // label.
                Assert.Equal("label \"2:30 PM\"", Line(phone, phone.Number("label \"Needed By\"") + 1));
                phone.Tap("label \"orders@support.example\"");
                phone.Shows("> open: VIEW mailto:orders@support.example");
                // Two lines below the Courier label is the tracking link. It opens in the web
                // viewer with the tracking number in its query.
                phone.Send("tap " + (phone.Number("label \"Courier\"") + 2));
                phone.Shows("(WebViewerPage)");
                phone.Shows("tracking?number=TRK");
            }
        }

        [Fact]
        public void TrackASupplyOrder()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("j11@example.com");
                string ron = PlaceTherapyOrder("Lee", "Park");
                AddToMyList(ron, "Lee", "Park");
                // A resupply of three dressing kits is placed through the order system. Age then
                // moves it together with its rental order, since Age shifts every resupply's
                // creation time too.
                PlaceResupply(ron, "D100-2", "3");
                Age(phone, ron, 2);
                phone.Tap("label \"Orders\"");
                phone.Tap("label \"Park, Lee\"");
                phone.Tap("label \"Supply order\"");
                phone.Shows("(SuppliesOrderTrackingPage)");
                // Each stage's tick image sits one line above its label. After two stages, Ordered
                // and Shipped are ticked and Delivered is not.
                Assert.Equal("image order_status_tick_purple.png", Line(phone, phone.Number("label \"Ordered\"") - 1));
                Assert.Equal("image order_status_tick_purple.png", Line(phone, phone.Number("label \"Shipped\"") - 1));
                Assert.Equal("image notickmark.png", Line(phone, phone.Number("label \"Delivered\"") - 1));
                // The item line joins the name, the size and the quantity 3 sent by PlaceResupply.
                phone.Shows("label \"Foam dressing kit - Medium - 3\"");
                phone.Shows("label \"Lee Park\"");
                phone.Tap("label \"TRK");
                phone.Shows("(WebViewerPage)");
            }
        }

        [Fact]
        public void ViewAnOrdersClinicalInformation()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("j12@example.com");
                string ron = PlaceTherapyOrder("Max", "Dean");
                // AddClinicalInformation needs the order's OrderID, which it finds in the server's
                // order list by rental order number.
                AddClinicalInformation(ron);
                AddToMyList(ron, "Max", "Dean");
                phone.Tap("label \"Orders\"");
                phone.Tap("label \"Dean, Max\"");
                phone.Tap("label \"Dean, Max\"");
                phone.Tap("label \"Clinical Information\"");
                phone.Shows("(ClinicalInfoOverviewPages)");
                // Each answer sits on the line right below its question label, with the values
                // AddClinicalInformation sent.
                Assert.Equal("label \"Pressure ulcer, stage 3\"", Line(phone, phone.Number("label \"Patient's Wound Type\"") + 1));
                Assert.Equal("label \"Sacrum / coccyx\"", Line(phone, phone.Number("label \"Wound Location\"") + 1));
                Assert.Equal("label \"4 x 3 x 1 cm\"", Line(phone, phone.Number("label \"Measurements (L x W x D)\"") + 1));
                Assert.Equal("label \"Sacral area\"", Line(phone, phone.Number("label \"Wound location as written in the prescription\"") + 1));
                // Tunneling answered Unknown (code 3, as the clinical information form sends it).
                Assert.Equal("label \"Unknown\"", Line(phone, phone.Number("label \"Tunneling\"") + 1));
                Assert.DoesNotContain("Tunneling of", phone.Text);
            }
        }

        [Fact]
        public void AddClinicalInformationToAnOrderPlacedInTheApp()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("j13@example.com");
                string ron = PlaceTherapyOrder("Ned", "Shaw");
                phone.Tap("label \"Orders\"");
                phone.Tap("button \"FIND A PATIENT\"");
                phone.Type("Date of Birth (MM/DD/YYYY)", "03/04/1950");
                phone.Type("Rental Order Number", ron);
                phone.Tap("button \"SEARCH FOR PATIENT\"");
                phone.Tap("button \"ADD PATIENT AND CONTINUE\"");
                phone.Tap("label \"Shaw, Ned\"");
                phone.Tap("label \"Shaw, Ned\"");
                // An order without clinical information shows only the link to add it.
                Assert.DoesNotContain("label \"Clinical Information\"", phone.Text);
                phone.Tap("label \"Add Clinical Information\"");
                phone.Shows("(CreateOrderTherapyPageClinicalInfo)");
                FillClinicalInformation(phone);
                // SEND leads to a confirmation; OK then sends behind the spinner.
                phone.Tap("button \"SEND");
                phone.Shows("Please confirm that the information in this order is correct");
                Settle(phone, phone.Tap("button \"OK\""));
                phone.Shows("label \"Thank You\"");
                phone.Tap("button \"OK\"");
                phone.Shows("(OrderTrackingPage)");
                phone.Shows("label \"Clinical Information\"");
                // After the send, the tracking page offers to view the information instead of
                // adding it.
                Assert.DoesNotContain("Add Clinical Information", phone.Text);
                Assert.Equal("Sacral area", (string)Orders().Single()["WoundLocationWritten"]);
                phone.Send("back");
                phone.Tap("label \"Shaw, Ned\"");
                phone.Tap("label \"Clinical Information\"");
                Assert.Equal("label \"Pressure ulcer, stage 3\"", Line(phone, phone.Number("label \"Patient's Wound Type\"") + 1));
            }
        }

        // The rules the jobs rest on.

        [Fact]
        public void TherapyOrderFormMarksMissingFieldsAndLooksUpCities()
        {
            using (var phone = new Phone(picturesDir: Phone.Pictures(2)))
            {
                phone.SignUpAndLogIn("rules-therapy@example.com");
                phone.Tap("label \"Orders\"");
                phone.Tap("label \"Order Therapy\"");

                // A ZIP code of one city fills the city; one of two offers both; an unknown one none.
                phone.Type("ZIP Code", "10001");
                Assert.Contains("picker \"City\" = \"New York, NY\"", phone.Text);
                // A city list may open even for a single city, so it is closed when present.
                if (phone.Text.Contains("-- picker: City --"))
                    phone.Send("back");
                phone.Type("ZIP Code", "20852");
                phone.Shows("-- picker: City --");
                phone.Shows("[Rockville, MD]");
                phone.Shows("[North Bethesda, MD]");
                phone.Send("back");
                phone.Type("ZIP Code", "99999");
                Assert.Contains("picker \"City\" = (none) []", phone.Text);
                if (phone.Text.Contains("-- picker: City --"))
                    phone.Send("back");

                phone.Tap("button \"SEND ORDER\"");
                phone.Shows("Please complete the fields marked in red before you send the order.");
                phone.Tap("button \"OK\"");
                var errors = Errors();
                Assert.Contains(errors, e => e.StartsWith("TextEntryField Patient First Name"));
                // An unknown ZIP code is itself marked, with its value in the error line.
                Assert.Contains(errors, e => e.StartsWith("TextEntryField ZIP Code 99999"));
                Assert.Contains(errors, e => e.StartsWith("TextPickerField Insurance Type"));

                // With the patient filled in, the fields below stay marked.
                phone.Type("Patient First Name", "Ann");
                phone.Type("Patient Last Name", "Smith");
                // Type 1 fills the date dialog opened by the date field, and OK confirms it.
                phone.Send("type 1 1950-03-04");
                phone.Tap("[OK]");
                phone.Type("Patient Phone Number", "5552223333");
                phone.Type("Address Line 1", "5 Elm Street");
                phone.Type("ZIP Code", "10001");
                if (phone.Text.Contains("-- picker: City --"))
                    phone.Send("back");
                phone.Tap("button \"SEND ORDER\"");
                phone.Tap("button \"OK\"");
                errors = Errors();
                // Only fields below the patient part stay in error, Insurance Type among them.
                Assert.DoesNotContain(errors, e => e.Contains("Patient") || e.Contains("ZIP Code"));
                Assert.Contains(errors, e => e.StartsWith("TextPickerField Insurance Type"));

                // A prescription sent as a copy needs a photo of it and the prescriber; by fax
                // the prescriber is optional.
                phone.Tap("label \"Attach a copy\"");
                phone.Tap("button \"SEND ORDER\"");
                phone.Tap("button \"OK\"");
                errors = Errors();
                // With Attach a copy, both the scan command and the prescriber's first name are
                // marked.
                Assert.Contains(errors, e => e.StartsWith("CommandLabel Scan documents"));
                Assert.Contains(errors, e => e.StartsWith("TextEntryField Prescriber First Name"));
                phone.Tap("label \"Fax\"");
                phone.Tap("button \"SEND ORDER\"");
                phone.Tap("button \"OK\"");
                errors = Errors();
                // With Fax, neither the scan command nor any prescriber field is marked.
                Assert.DoesNotContain(errors, e => e.StartsWith("CommandLabel") || e.Contains("Prescriber"));
            }
        }

        [Fact]
        public void TheTrackingTimelineTicksTheStagesTheStatusFlagsReached()
        {
            using (var phone = new Phone())
            {
                // Aging by 0 stages still moves Created back one second, and that is only enough
                // for Received.
                OpenTracking(phone, "rules-timeline@example.com", "Pat", "Gray", 0);
                // With no stage passed, only Received is ticked and the warning icon button shows.
                Assert.Equal(new[] { true, false, false, false, false, false }, Ticks(phone));
                phone.Shows("button image warningicon.png");

                Age(phone, (string)Orders().Single()["CustomerRentalOrderNo"], 5);
                phone.Send("back");
                phone.Send("back");
                phone.Tap("label \"Gray, Pat\"");
                phone.Tap("label \"Gray, Pat\"");
                // After five more stages all six entries are ticked and the warning icon is gone.
                Assert.Equal(new[] { true, true, true, true, true, true }, Ticks(phone));
                Assert.DoesNotContain("warningicon.png", phone.Text);
            }
        }

        [Fact]
        public void FindAPatientOutcomes()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("rules-find@example.com");
                // Two orders for the same patient make the search by last name, date and ZIP code
                // match more than one.
                PlaceTherapyOrder("Quinn", "Ray");
                PlaceTherapyOrder("Quinn", "Ray");
                string ron = PlaceTherapyOrder("Sam", "Lowe");
                AddToMyList(ron, "Sam", "Lowe");
                phone.Tap("label \"Orders\"");

                // Two rental orders of the patient: more than one patient found.
                phone.Tap("button \"FIND A PATIENT\"");
                phone.Type("Last Name", "Ray");
                phone.Send("type " + (phone.Number("entry \"Last Name\"") + 2) + " 03/04/1950");
                phone.Type("ZIP Code", "20852");
                phone.Tap("button \"SEARCH FOR PATIENT\"");
                phone.Shows("MULTIPLE PATIENTS FOUND");
                phone.Send("back");

                // A patient already on the list opens without being added again.
                phone.Tap("button \"FIND A PATIENT\"");
                // A search by rental order number for a patient already listed shows a note, and
                // CONTINUE opens the overview.
                phone.Type("Date of Birth (MM/DD/YYYY)", "03/04/1950");
                phone.Type("Rental Order Number", ron);
                phone.Tap("button \"SEARCH FOR PATIENT\"");
                phone.Shows("This patient is already in your patient list.");
                phone.Tap("button \"CONTINUE\"");
                phone.Shows("(PatientOverViewPage)");
                phone.Shows("label \"Lowe, Sam\"");
                phone.Send("back");

                // Searches that find no one count against the day's limit; past it the search
                // is locked.
                phone.Type("Date of Birth (MM/DD/YYYY)", "01/02/1960");
                phone.Type("Rental Order Number", "12345678");
                // Four searches find no one, each followed by SEARCH AGAIN. The fifth attempt is
                // refused, and FIND A PATIENT stays refused after going back.
                for (int i = 1; i < 5; i++)
                {
                    phone.Tap("button \"SEARCH FOR PATIENT\"");
                    phone.Shows("PATIENT NOT FOUND");
                    phone.Tap("button \"SEARCH AGAIN\"");
                }
                phone.Tap("button \"SEARCH FOR PATIENT\"");
                phone.Shows("Patient search is not available right now.");
                phone.Tap("button \"OK\"");
                phone.Shows("(PatientsPage)");
                phone.Tap("button \"FIND A PATIENT\"");
                phone.Shows("Patient search is not available right now.");
                phone.Tap("button");
                phone.Shows("(PatientsPage)");
            }
        }

        [Fact]
        public void SupplyOrderFormNeedsASupplyWithItsQuantity()
        {
            using (var phone = new Phone())
            {
                phone.SignUpAndLogIn("rules-supply@example.com");
                string ron = PlaceTherapyOrder("Tia", "Moon");
                AddToMyList(ron, "Tia", "Moon");
                phone.Tap("label \"Orders\"");
                phone.Tap("label \"Moon, Tia\"");
                phone.Tap("button \"CREATE SUPPLY ORDER\"");
                // Only the justification is picked, so no supply is chosen.
                phone.Pick("Resupply Justification", 1);
                phone.Tap("button \"SEND ORDER\"");
                phone.Shows("Please complete the fields marked in red before you send the supply order.");
                phone.Tap("button \"OK\"");
                // The only error is the SUPPLIES header: its type name, its label, then an empty
                // entry part, hence the trailing space.
                Assert.Equal(new[] { "Header SUPPLIES " }, Errors());

                // Dressings need their quantity and the stock on hand.
                phone.Send("toggle " + (phone.Number("label \"Dressings\"") + 1));
                phone.Pick("Dressing Type", 1);
                phone.Pick("Dressing Size", 2);
                phone.Tap("button \"SEND ORDER\"");
                phone.Tap("button \"OK\"");
                var errors = Errors();
                Assert.DoesNotContain(errors, e => e.StartsWith("Header"));
                Assert.Contains(errors, e => e.StartsWith("SliderWithUnits Dressings quantity"));
                Assert.Contains(errors, e => e.StartsWith("SliderWithUnits Dressing kits on hand"));
            }
        }

        /// <summary>
        /// Lets the time pass while the app's wait spinner turns: the app sends its request after
        /// a short delay and closes the spinner on timers.
        /// </summary>
        static string Settle(Phone phone, string screen)
        {
            // Waits at most 30 times, one second each, stopping as soon as the screen no longer
            // shows the spinner popup. If it still spins after 30, the last screen is returned as
            // it is, and the caller's next check fails.
            for (int i = 0; i < 30 && screen.Contains("popup PopupSpinner"); i++)
                screen = phone.Send("wait 1");
            return screen;
        }

        /// <summary>
        /// Fills the therapy order form: a patient in a ZIP code of two cities, Medicare, a scan
        /// of the prescription and its prescriber, delivery to the patient's home address.
        /// </summary>
        static void FillTherapyOrder(Phone phone, string first, string last)
        {
            // Fields are filled from top to bottom. ZIP 20852 opens its two-city list, which is
            // closed by tapping Rockville.
            phone.Type("Patient First Name", first);
            phone.Type("Patient Last Name", last);
            phone.Send("type 1 1950-03-04");
            phone.Tap("[OK]");
            phone.Type("Patient Phone Number", "5552223333");
            phone.Type("Address Line 1", "5 Elm Street");
            phone.Type("ZIP Code", "20852");
            phone.Tap("[Rockville, MD]");
            phone.Pick("Insurance Type", 1);
            // The start date opens a date dialog: type 1 enters StartDate and OK confirms it.
            phone.Tap("label \"Therapy Start Date\" [tap]");
            phone.Send("type 1 " + StartDate);
            phone.Tap("[OK]");
            phone.Pick("Therapy Duration", 1);
            phone.Pick("Primary Dressing", 1);
            phone.Pick("Dressing Size", 2);
            phone.Tap("label \"Attach a copy\"");
            // The scan steps run in this order: open the scanner, take one page, confirm the page
            // count, then Done.
            phone.Tap("label \"Scan documents");
            phone.Tap("icon [tap]");
            phone.Tap("button \"1 Pages >\"");
            phone.Tap("button \"Done\"");
            phone.Type("Prescriber First Name", "Paul");
            phone.Type("Prescriber Last Name", "Grey");
            phone.Type("Prescriber NPI", "1234567893");
            phone.Tap("[Home]");
            // The switch for delivering to the patient's address sits one screen line after its
            // text.
            phone.Send("toggle " + (phone.Number("Deliver to the patient's address") + 1));
        }

        /// <summary>Answers a yes/no question of the clinical information form (1 yes, 2 no).</summary>
        static void Answer(Phone phone, string question, int answer)
        {
            // Number gets the label text without a closing quote, and the answer picker sits one
            // line below it.
            phone.Send("pick " + (phone.Number("label \"" + question) + 1) + " " + answer);
        }

        /// <summary>
        /// Fills the clinical information of one wound: a stage 3 pressure ulcer on the sacrum,
        /// measured today, all bright red tissue, no eschar, undermining or tunneling.
        /// </summary>
        static void FillClinicalInformation(Phone phone)
        {
            Answer(phone, "Has the patient had negative pressure wound therapy before?", 2);
            Answer(phone, "Is the patient's nutritional status compromised?", 2);
            Answer(phone, "Is osteomyelitis present in the wound?", 2);
            Answer(phone, "Is the wound the result of an accident?", 2);
            phone.Pick("Primary Wound Type", 4);
            Answer(phone, "Is the patient turned and positioned regularly?", 1);
            Answer(phone, "Is pressure relieved at the ulcer location?", 1);
            Answer(phone, "Is moisture and incontinence being managed?", 1);
            Answer(phone, "Has the ulcer been present for more than 30 days?", 1);
            // The Wound Age field sits one line below its label, unlike the +3 of the slider
            // fields.
            phone.Send("type " + (phone.Number("label \"Wound Age\"") + 1) + " 3");
            phone.Pick("Wound Location", 1);
            phone.Type("Wound location as written in the prescription", "Sacral area");
            Answer(phone, "Is eschar present?", 2);
            // The DEBRIDEMENT picker sits two lines below its header.
            phone.Send("pick " + (phone.Number("label \"DEBRIDEMENT\"") + 2) + " 2");
            Answer(phone, "Have serial debridements been performed?", 2);
            phone.Pick("Wound Measurement Date", 1);
            // Length, width and depth, 4, 3 and 1, go into the fields one line below their
            // headers.
            phone.Send("type " + (phone.Number("label \"LENGTH\"") + 1) + " 4");
            phone.Send("type " + (phone.Number("label \"WIDTH\"") + 1) + " 3");
            phone.Send("type " + (phone.Number("label \"DEPTH\"") + 1) + " 1");
            phone.Send("type " + (phone.Number("label \"Bright red tissue\"") + 3) + " 100");
            phone.Pick("Exudate Amount", 3);
            phone.Pick("Exudate Appearance", 1);
            Answer(phone, "Is the wound full thickness?", 1);
            Answer(phone, "Is bone exposed?", 2);
            Answer(phone, "Is there undermining?", 2);
            Answer(phone, "Is there tunneling?", 2);
        }

        /// <summary>
        /// Fills the supplies of a supply order: two medium foam dressing kits, two on hand,
        /// changed five times a week, out of supplies.
        /// </summary>
        static void FillSupplies(Phone phone)
        {
            // Turns on Dressings, picks type and size, and sets the three slider fields three
            // lines below their labels. The justification is picked last.
            phone.Send("toggle " + (phone.Number("label \"Dressings\"") + 1));
            phone.Pick("Dressing Type", 1);
            phone.Pick("Dressing Size", 2);
            phone.Send("type " + (phone.Number("label \"Dressings quantity\"") + 3) + " 2");
            phone.Send("type " + (phone.Number("label \"Dressing kits on hand\"") + 3) + " 3");
            phone.Send("type " + (phone.Number("label \"Dressing change frequency\"") + 3) + " 3");
            phone.Pick("Resupply Justification", 1);
        }

        /// <summary>
        /// Signs a provider up, places a therapy order with a patient on the provider's list, lets
        /// the order move on some stages, and opens its tracking page from the patient overview.
        /// </summary>
        static string OpenTracking(Phone phone, string email, string first, string last, int stages)
        {
            // Placing the order and adding the patient come after login, since the server helpers
            // send the session ID.
            phone.SignUpAndLogIn(email);
            string ron = PlaceTherapyOrder(first, last);
            AddToMyList(ron, first, last);
            Age(phone, ron, stages);
            phone.Tap("label \"Orders\"");
            phone.Tap("label \"" + last + ", " + first + "\"");
            // The name is tapped twice: on the list it opens the overview, and the same label
            // there opens tracking.
            phone.Tap("label \"" + last + ", " + first + "\"");
            phone.Shows("(OrderTrackingPage)");
            return ron;
        }

        /// <summary>
        /// A therapy order the provider placed, straight on the server: a patient of 5 Elm
        /// Street, Rockville, MD 20852, born 1950-03-04. Gives its rental order number.
        /// </summary>
        static string PlaceTherapyOrder(string first, string last)
        {
            // Each entry becomes a field of one multipart POST to the orders endpoint. The key
            // field carries the session ID, so App.SessionState.Session must already be set.
            var fields = new Dictionary<string, string>
            {
                { "key", App.SessionState.Session.SessionID }, { "CustomerFirstName", first }, { "CustomerLastName", last },
                { "CustomerDOB", "1950-03-04" }, { "CustomerPhoneNo", "5552223333" }, { "CustomerAddressLine1", "5 Elm Street" },
                { "CustomerCity", "Rockville" }, { "CustomerStateCode", "MD" }, { "CustomerPostalCode", "20852" },
                { "ShippingAddressLine1", "5 Elm Street" }, { "ShippingCity", "Rockville" }, { "ShippingStateCode", "MD" },
                { "ShippingPostalCode", "20852" }, { "InsuranceProviderType", "1" }, { "TherapyDuration", "1" }, { "PrescriptionMethod", "3" },
                { "DeliveryDueDate", StartDate }, { "NeedByTime", "2:30 PM" }, { "MainProductID", "D100" }, { "MainProductSizeID", "D100-3" }
            };
            var form = new MultipartFormDataContent();
            foreach (var field in fields)
                form.Add(new StringContent(field.Value), field.Key);
            using (var http = new HttpClient())
            {
                // The call blocks on Result, and the rental order number is read from the JSON
                // response.
                string body = http.PostAsync(EnvironmentHelper.Configuration.APIBaseUrl + "orders", form).Result.Content.ReadAsStringAsync().Result;
                return (string)JObject.Parse(body)["CustomerRentalOrderNo"];
            }
        }

        /// <summary>
        /// Clinical information for a rental order, straight on the server: a stage 3 pressure
        /// ulcer on the sacrum, 4 x 3 x 1 cm.
        /// </summary>
        static void AddClinicalInformation(string ron)
        {
            // The first listed order with this rental order number gives the OrderID; First throws
            // when none matches.
            var fields = new Dictionary<string, string>
            {
                { "key", App.SessionState.Session.SessionID }, { "OrderID", (string)Orders().First(o => (string)o["CustomerRentalOrderNo"] == ron)["OrderID"] },
                { "PrimaryWoundType", "17" }, { "WoundLocation", "1" }, { "WoundLocationWritten", "Sacral area" },
                { "WoundLength", "4" }, { "WoundWidth", "3" }, { "WoundDepth", "1" }, { "IsNutritionCompromised", "2" },
                { "WoundTunnelingPresent", "3" }
            };
            using (var http = new HttpClient())
                Assert.True(http.PostAsync(EnvironmentHelper.Configuration.APIBaseUrl + "clinicalInformation", new FormUrlEncodedContent(fields)).Result.IsSuccessStatusCode);
        }

        /// <summary>Adds the patient of a rental order to the provider's list, straight on the server.</summary>
        static void AddToMyList(string ron, string first, string last)
        {
            // PatientDOB is in MM/DD/YYYY here, while orders take yyyy-MM-dd. An empty ron adds a
            // patient without a rental order.
            var fields = new Dictionary<string, string>
            {
                { "key", App.SessionState.Session.SessionID }, { "PatientFirstName", first }, { "PatientLastName", last },
                { "PatientDOB", "03/04/1950" }, { "RONumber", ron }
            };
            using (var http = new HttpClient())
                Assert.True(http.PostAsync(EnvironmentHelper.Configuration.APIBaseUrl + "patient", new FormUrlEncodedContent(fields)).Result.IsSuccessStatusCode);
        }

        /// <summary>The page on the screen, under its popups.</summary>
        static Page Shown()
        {
            // Starts from the top modal page if there is one, else the main page, then unwraps
            // flyout details and navigation pages until a plain page is reached.
            Page page = Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() ?? Application.Current.MainPage;
            while (true)
            {
                if (page is FlyoutPage)
                    page = ((FlyoutPage)page).Detail;
                else if (page is NavigationPage)
                    page = ((NavigationPage)page).CurrentPage;
                else
                    return page;
            }
        }

        /// <summary>The fields of the page on the screen that show as in error (red).</summary>
        static List<string> Errors()
        {
            // A depth-first walk with an explicit stack, starting from the shown page.
            var errors = new List<string>();
            var pending = new Stack<Element>();
            pending.Push(Shown());
            while (pending.Count > 0)
            {
                var element = pending.Pop();
                // A hidden element is skipped with its whole subtree, since its children are never
                // pushed.
                if (element is VisualElement && !((VisualElement)element).IsVisible)
                    continue;
                // Any element type with a public bool property named inError can report an error.
                // Types without it are only walked through.
                var flag = element.GetType().GetProperty("inError", typeof(bool));
                // Each error line is the type name, then all descendant label texts joined by /,
                // then all entry texts joined by /. For example, a ZIP Code field holding 99999
                // gives TextEntryField ZIP Code 99999.
                if (flag != null && (bool)flag.GetValue(element))
                    errors.Add(element.GetType().Name + " " + string.Join("/", Descendants(element).OfType<Label>().Select(l => l.Text)) + " " + string.Join("/", Descendants(element).OfType<Entry>().Select(l => l.Text)));
                foreach (var child in ((IElementController)element).LogicalChildren)
                    pending.Push(child);
            }
            return errors;
        }

        /// <summary>How far the page on the screen is scrolled down.</summary>
        static IEnumerable<Element> Descendants(Element element)
        {
            // Yields every logical descendant, each child followed by all of its own descendants,
            // in order.
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                yield return child;
                foreach (var below in Descendants(child))
                    yield return below;
            }
        }

        /// <summary>The provider's patient list on the server.</summary>
        static List<JObject> MyList()
        {
            using (var http = new HttpClient())
            {
                // The request asks for page 0 with at most 10 patients, so later patients are not
                // returned.
                var request = new HttpRequestMessage(HttpMethod.Post, EnvironmentHelper.Configuration.APIProviderServiceBaseUrl + "Provider/RetrievePatient");
                request.Headers.Add("Key", App.SessionState.Session.SessionID);
                request.Headers.Add("Page", "0");
                request.Headers.Add("Size", "10");
                // A response whose Data is not an array gives an empty list.
                var rows = JObject.Parse(http.SendAsync(request).Result.Content.ReadAsStringAsync().Result)["Data"] as JArray;
                return rows == null ? new List<JObject>() : rows.Cast<JObject>().ToList();
            }
        }

        /// <summary>Whether each stage of the tracking timeline, Received to Therapy, is ticked.</summary>
        static bool[] Ticks(Phone phone)
        {
            // Each stage's tick image sits on the screen line right above its label. A line
            // containing order_status_tick counts as reached.
            return new[] { "Received", "Benefits Verified", "Release to Ship", "Out for Delivery", "Delivered", "Therapy" }
                .Select(stage => Line(phone, phone.Number("label \"" + stage + "\"") - 1).Contains("order_status_tick")).ToArray();
        }

        /// <summary>What the screen shows at a number, without its markers.</summary>
        static string Line(Phone phone, int number)
        {
            // Finds the first trimmed screen line that starts with the number and a space,
            // throwing if none does. It then drops the number and any [tap] marker, so 12 label
            // "2:30 PM" [tap] becomes label "2:30 PM".
            string line = phone.Text.Split('\n').Select(l => l.Trim()).First(l => l.StartsWith(number + " "));
            return line.Substring(line.IndexOf(' ') + 1).Replace(" [tap]", "");
        }

        /// <summary>A resupply of one item on a rental order, through the order system.</summary>
        static void PlaceResupply(string ron, string itemId, string quantity)
        {
            using (var http = new HttpClient())
            {
                // The JSON body holds the rental order, one item with its quantity and a remaining
                // quantity of 0, and a note. The client credentials from the configuration go in
                // the content headers.
                var request = new HttpRequestMessage(HttpMethod.Post, EnvironmentHelper.Configuration.MuleSoftBaseUrl + "SubmitReSupplyOrder");
                request.Content = new StringContent(new JObject
                {
                    ["ron"] = ron,
                    ["items"] = new JArray { new JObject { ["itemId"] = itemId, ["qty"] = quantity, ["remaingQty"] = "0" } },
                    ["addlNotes"] = "Out of Supplies"
                }.ToString(), System.Text.Encoding.UTF8, "application/json");
                request.Content.Headers.Add("client-id", EnvironmentHelper.Configuration.clientId);
                request.Content.Headers.Add("client-secret", EnvironmentHelper.Configuration.clientSecret);
                Assert.True(http.SendAsync(request).Result.IsSuccessStatusCode);
            }
        }

        /// <summary>
        /// Lets the stages of a rental order pass on the phone's server, as the time the order
        /// system takes to move an order on (OrderStageSeconds each).
        /// </summary>
        static void Age(Phone phone, string ron, int stages)
        {
            // The store is shared with the server, so it is changed only under Gate.
            var store = Phone.Server.Services.GetRequiredService<Store>();
            lock (store.Gate)
            {
                var order = store.RentalOrder(ron);
                // Moves Created back by stages times OrderStageSeconds plus one second, to go past
                // the stage boundary. With 2 stages of 10 seconds, that is 21 seconds. It
                // subtracts from the current value, so calls add up.
                order.Created = order.Created.AddSeconds(-stages * store.Data.Settings.OrderStageSeconds - 1);
                foreach (var resupply in order.Resupplies)
                    resupply.Created = resupply.Created.AddSeconds(-stages * store.Data.Settings.OrderStageSeconds - 1);
            }
        }

        /// <summary>The provider's orders on the server, newest first.</summary>
        static List<JObject> Orders(string ron = null)
        {
            // Sends only the session key, plus RentalOrderNo when a ron is given to filter by it.
            var fields = new Dictionary<string, string> { { "key", App.SessionState.Session.SessionID } };
            if (ron != null)
                fields["RentalOrderNo"] = ron;
            using (var http = new HttpClient())
            {
                string body = http.PostAsync(EnvironmentHelper.Configuration.APIBaseUrl + "orders/get.json", new FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result;
                // An Order value that is not a JSON array gives an empty list.
                var list = JObject.Parse(body)["Orders"]["Order"] as JArray;
                return list == null ? new List<JObject>() : list.Cast<JObject>().ToList();
            }
        }
    }
}
