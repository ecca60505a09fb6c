// Stand-in for Mono.Android's Xamarin.Android.Net.AndroidClientHandler: the HttpClient handler on
// Android's own HTTP stack. Here the ordinary .NET HttpClientHandler, which also tells the device
// while a request is in flight (StandIns.PendingWork), so the device waits for the answer.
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
