// Stand-in for the app's backend web services: one loopback web server serving the app's base
// URLs api/, providerservice/, mulesoft/, pdf/, woundimages/, clinicaldocuments/ and wtg/.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace belroRel.Server
{
    public static class BackendServer
    {
        /// <summary>Largest request body: scanned documents travel as Base64 text fields.</summary>
        const long MaxBody = 256L * 1024 * 1024;

        static readonly ConcurrentDictionary<string, string> lastCodes = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Starts the server on 127.0.0.1 at the port (0: a free one) and gives the running
        /// application and the port it listens on.
        /// </summary>
        public static async Task<(WebApplication app, int port)> StartAsync(int port = 0)
        {
            var app = Build(new string[0], "http://127.0.0.1:" + port);
            await app.StartAsync();
            var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses;
            int actual = new Uri(addresses.First()).Port;
            return (app, actual);
        }

        /// <summary>Runs the server until it is stopped, at --urls or at BELROREL_SERVER_PORT (5080).</summary>
        public static async Task RunAsync(string[] args)
        {
            string port = Environment.GetEnvironmentVariable("BELROREL_SERVER_PORT");
            var app = Build(args, "http://127.0.0.1:" + (string.IsNullOrEmpty(port) ? "5080" : port));
            await app.RunAsync();
        }

        /// <summary>
        /// The last code sent to a provider (by e-mail address or mobile phone number), as the
        /// server's log shows it; null when none was sent.
        /// </summary>
        public static string LastVerificationCode(string emailOrPhone)
        {
            string code;
            return emailOrPhone != null && lastCodes.TryGetValue(emailOrPhone.Trim(), out code) ? code : null;
        }

        /// <summary>Writes a code to the log, which stands for the provider's mail box or phone.</summary>
        internal static void SendCode(string what, ProviderAccount account, string deliveryMethod, string code)
        {
            bool sms = deliveryMethod == "2" && !string.IsNullOrEmpty(account.Profile.MobilePhoneNo);
            string to = sms ? account.Profile.MobilePhoneNo : account.Profile.EmailAddress;
            lastCodes[account.Profile.EmailAddress] = code;
            if (!string.IsNullOrEmpty(account.Profile.MobilePhoneNo))
                lastCodes[account.Profile.MobilePhoneNo] = code;
            Console.WriteLine("{0} for {1} ({2}): {3}", what, to, sms ? "text message" : "e-mail", code);
        }

        static WebApplication Build(string[] args, string defaultUrl)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
                builder.WebHost.UseUrls(defaultUrl);
            builder.WebHost.ConfigureKestrel(options => options.Limits.MaxRequestBodySize = MaxBody);
            builder.Services.Configure<FormOptions>(options =>
            {
                options.ValueLengthLimit = (int)Math.Min(int.MaxValue, MaxBody);
                options.MultipartBodyLengthLimit = MaxBody;
                options.ValueCountLimit = 10000;
            });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Logging.AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Information);

            var store = new Store(ReferenceData.Load(ReferenceData.DefaultFolder()));
            builder.Services.AddSingleton(store);

            var app = builder.Build();
            AccountEndpoints.Map(app, store);
            ContentEndpoints.Map(app, store);
            ConsultEndpoints.Map(app, store);
            OrderEndpoints.Map(app, store);
            PatientEndpoints.Map(app, store);
            WoundEndpoints.Map(app, store);
            return app;
        }

        /// <summary>
        /// The provider of a session id, or null when the session is missing, unknown, signed out
        /// or expired.
        /// </summary>
        internal static ProviderAccount SessionProvider(Store store, string sessionId)
        {
            var session = store.FindSession(sessionId);
            return session != null ? store.Provider(session.ProviderID) : null;
        }

        /// <summary>
        /// Whether a call to the order system carries the client credentials of the app's local
        /// environments (client-id and client-secret content headers).
        /// </summary>
        internal static bool ClientAllowed(Store store, HttpRequest request)
        {
            string id = Wire.Header(request, "client-id");
            string secret = Wire.Header(request, "client-secret");
            return id == store.Data.Settings.ClientId && secret != null && store.Data.Settings.ClientSecrets.Contains(secret);
        }
    }
}
