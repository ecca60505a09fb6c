using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Text.RegularExpressions;
using belroRel.Server;
using Microsoft.Extensions.DependencyInjection;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;

namespace belroRel.Tests
{
    /// <summary>
    /// Scanning a document from a patient's Add Clinical Documents: the scanner activity, the scan
    /// gallery and the PDF made of the pages. The camera gives the pictures of the test's picture
    /// folder in turn: two white pages on a dark table, whose pages the scanner cuts out as
    /// 400x600 and 480x700 pictures (a PDF page is the size of its picture).
    /// </summary>
    public class ScanningJobsTests
    {
        static readonly Size FirstPage = new Size(400, 600);
        static readonly Size SecondPage = new Size(480, 700);

        [Fact]
        public void ScanTwoPagesMoveOneDeleteOneAndTheOrderGetsAPdfOfTheRemainingPage()
        {
            using (var phone = NewPhone())
            {
                string ron = OpenScanner(phone, "scan-job@example.com");
                Shutter(phone);
                Shutter(phone);
                phone.Tap("button \"2 Pages >\"");
                phone.Shows("carousel 1 of 2");

                phone.Tap("label \"Move\"");
                phone.Shows("DocScanReorderingPage");
                phone.Send("drag " + Numbers(phone, "hold area")[0] + " " + Numbers(phone, "hold area")[1]);
                phone.Tap("button \"OK\"");
                phone.Send("swipe " + phone.Number("carousel"));
                phone.Shows("label \"Page 2 of 2\"");
                phone.Tap("label \"Delete\"");
                phone.Shows("carousel 1 of 1");

                phone.Tap("button \"Done\"");
                phone.Send("wait 1");
                phone.Shows("Send the scanned clinical documents for this order?");
                phone.Tap("button \"OK\"");
                phone.Shows("The clinical documents have been added successfully.");

                // The first page moved behind the second, and the page shown (the first, now
                // behind) was deleted: the order holds a PDF of the second page alone.
                var store = Phone.Server.Services.GetRequiredService<Store>();
                byte[] pdf;
                lock (store.Gate)
                {
                    pdf = store.RentalOrder(ron).Documents.Single().Content;
                }
                Assert.Equal(new[] { SecondPage }, PageSizes(pdf));
            }
        }

        [Fact]
        public void ADocumentHasTwentyPagesAtMostCountingThePagesScannedBefore()
        {
            using (var phone = NewPhone())
            {
                OpenScanner(phone, "scan-limit@example.com");
                for (int page = 1; page < 20; page++)
                    Shutter(phone);
                phone.Shows("button \"19 Pages >\"");
                // The automatic shutter takes the twentieth page, and the scanner closes by itself.
                phone.Send("tap " + Numbers(phone, "tap area")[2]);
                phone.Shows("carousel 1 of 20");

                phone.Tap("label \"Scan\"");
                phone.Shows("You have reached the maximum number of pages for this document.");
                phone.Tap("button \"OK\"");
                phone.Tap("label \"Import\"");
                phone.Shows("You have reached the maximum number of pages for this document.");
                phone.Tap("button \"OK\"");

                phone.Tap("label \"Delete\"");
                phone.Shows("carousel 1 of 19");
                phone.Tap("label \"Scan\"");
                phone.Shows("button \"19 Pages >\"");
                Shutter(phone);
                phone.Shows("DocScanHomePage");
                phone.Shows("carousel 1 of 20");
            }
        }

        [Fact]
        public void EditAndDeleteNeedAPageAndMoveNeedsTwo()
        {
            using (var phone = NewPhone())
            {
                OpenScanner(phone, "scan-buttons@example.com");
                phone.Tap("button \"Cancel\"");
                Buttons(phone, "ScanEditOff.png", "ScanOrderOff.png", "ScanDeleteOff.png");

                phone.Tap("label \"Scan\"");
                Shutter(phone);
                phone.Tap("button \"1 Pages >\"");
                Buttons(phone, "ScanEdit.png", "ScanOrderOff.png", "ScanDelete.png");
                phone.Tap("label \"Move\"");
                phone.Shows("DocScanHomePage");

                phone.Tap("label \"Scan\"");
                Shutter(phone);
                phone.Tap("button \"2 Pages >\"");
                Buttons(phone, "ScanEdit.png", "ScanOrder.png", "ScanDelete.png");

                phone.Tap("label \"Delete\"");
                phone.Tap("label \"Delete\"");
                Buttons(phone, "ScanEditOff.png", "ScanOrderOff.png", "ScanDeleteOff.png");
            }
        }

        /// <summary>A phone with the two pages in its picture folder.</summary>
        static Phone NewPhone()
        {
            return new Phone(picturesDir: Pictures());
        }

        /// <summary>
        /// Signs a provider up, has a colleague place a therapy order for a patient (over HTTP),
        /// finds the patient by the order number and adds them to the list, and starts scanning
        /// a prescription from the patient's Add Clinical Documents. Gives the order number.
        /// </summary>
        static string OpenScanner(Phone phone, string email)
        {
            phone.SignUpAndLogIn(email);
            string ron = PlaceOrderAsColleague("colleague-" + email, "Bo", "Kim", "1960-05-06");
            phone.Tap("label \"Orders\"");
            phone.Tap("button \"FIND A PATIENT\"");
            phone.Type("Date of Birth (MM/DD/YYYY)", "05/06/1960");
            phone.Type("Rental Order Number", ron);
            phone.Tap("button \"SEARCH FOR PATIENT\"");
            phone.Tap("button \"ADD PATIENT AND CONTINUE\"");
            phone.Tap("label \"Kim, Bo\"");
            phone.Tap("button \"ADD CLINICAL DOCUMENTS\"");
            phone.Pick("Document Type", 1);
            phone.Tap("button \"SCAN DOCUMENT\"");
            phone.Shows("activity CustomDocumentScannerActivity");
            return ron;
        }

        static void Shutter(Phone phone)
        {
            phone.Tap("icon [tap]");
        }

        static void Buttons(Phone phone, params string[] images)
        {
            foreach (string image in images)
                phone.Shows("image " + image + " [tap]");
        }

        /// <summary>The numbers of the elements on screen whose line contains the text.</summary>
        static List<int> Numbers(Phone phone, string text)
        {
            return phone.Text.Split('\n').Select(l => Regex.Match(l, @"^\s*(\d+) (.*)$"))
                .Where(m => m.Success && m.Groups[2].Value.Contains(text))
                .Select(m => int.Parse(m.Groups[1].Value)).ToList();
        }

        /// <summary>
        /// A colleague signs up and places a therapy order for the patient; gives its rental
        /// order number.
        /// </summary>
        static string PlaceOrderAsColleague(string colleague, string first, string last, string dob)
        {
            using (var http = Phone.Http())
            {
                var signUp = http.PostAsync("api/providers.json", new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "EmailAddress", colleague }, { "Password", "secret123" }, { "FirstName", "Max" }, { "LastName", "Roe" }
                })).Result;
                string session = JsonDocument.Parse(signUp.Content.ReadAsStringAsync().Result).RootElement
                    .GetProperty("Response").GetProperty("Session").GetProperty("SessionID").GetString();
                var order = new MultipartFormDataContent
                {
                    { new StringContent(session), "key" },
                    { new StringContent(first), "CustomerFirstName" },
                    { new StringContent(last), "CustomerLastName" },
                    { new StringContent(dob), "CustomerDOB" }
                };
                var placed = http.PostAsync("api/orders", order).Result;
                return JsonDocument.Parse(placed.Content.ReadAsStringAsync().Result).RootElement.GetProperty("CustomerRentalOrderNo").GetString();
            }
        }

        static List<Size> PageSizes(byte[] pdf)
        {
            using (PdfDocument document = PdfReader.Open(new MemoryStream(pdf), PdfDocumentOpenMode.Import))
            {
                return document.Pages.Cast<PdfPage>().Select(p => new Size((int)p.Width.Point, (int)p.Height.Point)).ToList();
            }
        }

        /// <summary>A picture folder with the two pages on a dark table.</summary>
        static string Pictures()
        {
            string folder = Path.Combine(Path.GetTempPath(), "belroRel-tests", "pictures-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Page(Path.Combine(folder, "page1.png"), FirstPage);
            Page(Path.Combine(folder, "page2.png"), SecondPage);
            return folder;
        }

        static void Page(string path, Size page)
        {
            using (var picture = new Image<Rgb24>(600, 800, new Rgb24(60, 60, 60)))
            {
                int left = (600 - page.Width) / 2, top = (800 - page.Height) / 2;
                for (int y = top; y < top + page.Height; y++)
                    for (int x = left; x < left + page.Width; x++)
                        picture[x, y] = new Rgb24(240, 240, 240);
                picture.SaveAsPng(path);
            }
        }
    }
}
