// Stand-in for ModernHttpClient (NativeMessageHandler): the platform's native HTTP stack.
// Here it is the ordinary .NET HttpClientHandler; the two flags are accepted and ignored.
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
        public NativeMessageHandler(bool throwOnCaptiveNetwork, bool customSSLVerification)
        {
        }
    }
}
