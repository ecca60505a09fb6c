// Stand-in for Mono.Android's Xamarin.Android.Net.AndroidClientHandler: the HttpClient handler on
// Android's own HTTP stack. Here the ordinary .NET HttpClientHandler, which also tells the device
// while a request is in flight (StandIns.PendingWork), so the device waits for the answer. The
// phone has no internet here: a request for a host that is not loopback goes to the backend
// stand-in (127.0.0.1 at BELROREL_SERVER_PORT, 5080 when unset), its path and query kept.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using StandIns;

namespace Xamarin.Android.Net
{
    public class AndroidClientHandler : HttpClientHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (request.RequestUri != null && request.RequestUri.IsAbsoluteUri && !request.RequestUri.IsLoopback)
            {
                string port = Environment.GetEnvironmentVariable("BELROREL_SERVER_PORT");
                request.RequestUri = new Uri("http://127.0.0.1:" + (string.IsNullOrEmpty(port) ? "5080" : port) + request.RequestUri.PathAndQuery);
            }
            PendingWork.Begin();
            try
            {
                return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                PendingWork.End();
            }
        }
    }
}
