using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using belroRel.Server;
using Device;
using Microsoft.AspNetCore.Builder;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;

namespace belroRel.Tests
{
    /// <summary>
    /// The app on the device core, driven with the commands a person types, against the backend
    /// stand-in, which runs once for the whole test run on a free loopback port (the app keeps its
    /// HTTP clients for the life of the process). Elements are found by the text the screen shows
    /// for them.
    /// </summary>
    sealed class Phone : IDisposable
    {
        static readonly Lazy<(WebApplication app, int port)> backend = new Lazy<(WebApplication, int)>(() => BackendServer.StartAsync().GetAwaiter().GetResult());
        readonly DeviceCore device = new DeviceCore();
        public string Text { get; private set; }
        public string DataDir { get; }

        public Phone(string idiom = "phone", string link = null, string dataDir = null, string environment = null, string picturesDir = null, bool notificationsOff = false)
        {
            var started = backend.Value;
            // A new phone starts the app as a new process does, without the main page of an
            // earlier run in this one.
            belroRel.App.MasterPage = null;
            DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "belroRel-tests", Guid.NewGuid().ToString("N"));
            Text = device.Start(new DeviceOptions { DataDir = DataDir, Idiom = idiom, Link = link, ServerPort = started.port, Environment = environment, PicturesDir = picturesDir, NotificationsOff = notificationsOff });
        }

        /// <summary>The backend stand-in the phones of this test run reach.</summary>
        public static WebApplication Server => backend.Value.app;

        /// <summary>A client of the backend stand-in, for what a test sets up or reads back over HTTP.</summary>
        public static HttpClient Http() => new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + backend.Value.port + "/") };

        /// <summary>A new folder of plain pictures, for the camera and the gallery to give.</summary>
        public static string Pictures(int count)
        {
            string folder = Path.Combine(Path.GetTempPath(), "belroRel-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            for (int i = 1; i <= count; i++)
            {
                using (var picture = new Image<Rgb24>(400, 300, new Rgb24((byte)(60 * i), 90, 120)))
                    picture.SaveAsJpeg(Path.Combine(folder, "picture" + i + ".jpg"));
            }
            return folder;
        }

        public string Send(string command)
        {
            Text = device.Send(command);
            return Text;
        }

        /// <summary>The number of the first element on screen whose line contains the text.</summary>
        public int Number(string text)
        {
            var line = Text.Split('\n').Select(l => Regex.Match(l, @"^\s*(\d+) (.*)$")).FirstOrDefault(m => m.Success && m.Groups[2].Value.Contains(text));
            Assert.True(line != null, "no \"" + text + "\" on the screen:\n" + Text);
            return int.Parse(line.Groups[1].Value);
        }

        public string Tap(string text) => Send("tap " + Number(text));

        public string Type(string field, string text) => Send("type " + Number("entry \"" + field + "\"") + " " + text);

        public string Pick(string picker, int index) => Send("pick " + Number("picker \"" + picker + "\"") + " " + index);

        public void Shows(string text) => Assert.True(Text.Contains(text), "no \"" + text + "\" on the screen:\n" + Text);

        /// <summary>Signs a provider up through the sign-up and verification pages.</summary>
        public void SignUp(string email, string password)
        {
            Tap("button \"SIGN UP\"");
            Type("First Name", "Jane");
            Type("Last Name", "Doe");
            Tap("[Nurse Practitioner]");
            Type("Email Address", email);
            Type("Phone Number", "5551234567");
            Type("Mobile Phone Number", "5559876543");
            Type("Facility Name", "Main Street Clinic");
            Tap("[Wound Care Clinic]");
            Type("Address Line 1", "1 Main Street");
            Type("ZIP Code", "10001");
            Tap("[New York, NY]");
            Type("Password", password);
            Type("Confirm Password", password);
            Tap("button \"SIGN UP\"");
            Tap("EMAIL TO");
            Tap("button \"SEND CODE\"");
            Tap("button \"ENTER CODE\"");
            Type("Enter Verification Code", BackendServer.LastVerificationCode(email));
            Tap("button \"SUBMIT\"");
        }

        /// <summary>
        /// Logs in from the login page; a new provider accepts the licence and closes the tour,
        /// and the home page shows (with the menu open on a tablet).
        /// </summary>
        public void LogIn(string password)
        {
            Type("Password", password);
            Tap("image GoArrow.png");
            if (Text.Contains("EULAPage"))
            {
                Send("scroll " + Number("web page"));
                Tap("button \"ACCEPT\"");
            }
            if (Text.Contains("OnboardingPage"))
                Tap("icon-close.svg");
            if (Text.Contains("popup PopupOKAlert"))
                Tap("button \"OK\"");
        }

        /// <summary>Signs a new provider up and logs in: the home page shows.</summary>
        public void SignUpAndLogIn(string email, string password = "secret123")
        {
            SignUp(email, password);
            LogIn(password);
        }

        public void Dispose()
        {
            device.Dispose();
        }
    }
}
