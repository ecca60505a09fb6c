/*
 * Builds HttpClient instances for shared code through DependencyService. It prefers the Android
 * native handler and sets a base address when one is given.
 */
using System;
using System.Net.Http;
using Android.App;
using Xamarin.Android.Net;
using belroRel.Services;
using Xamarin.Forms;
[assembly: Dependency(typeof(belroRel.Droid.Services.DroidAPIClientService))]
namespace belroRel.Droid.Services
{
    public class DroidAPIClientService : IAPIClientService
    {
        public DroidAPIClientService()
        {
        }

        public System.Net.Http.HttpClient GetNativeClient(string baseUrl)
        {
            HttpClient client = new HttpClient();
            try
            {
                // If creating the client with AndroidClientHandler throws, the default-handler
                // client made just above is returned instead.
                client = new HttpClient(new AndroidClientHandler());
            }
            catch (Exception ex)
            {
                string message = ex.Message + "\n" + ex.StackTrace;
            }

            if (!string.IsNullOrEmpty(baseUrl))
            {
                // new Uri throws UriFormatException for a string that is not an absolute URI, and
                // that exception is not caught here.
                client.BaseAddress = new Uri(baseUrl);
            }

            return client;
        }
    }
}
