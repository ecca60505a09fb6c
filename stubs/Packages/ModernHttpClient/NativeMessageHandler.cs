// Stand-in for ModernHttpClient (NativeMessageHandler): the platform's native HTTP stack.
// Here it is the ordinary .NET HttpClientHandler; the two flags are accepted and ignored. A
// request in flight is counted (StandIns.PendingWork), so the device waits for its answer.
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using StandIns;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
        public NativeMessageHandler(bool throwOnCaptiveNetwork, bool customSSLVerification)
        {
        }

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
