// Stand-in for the push client library's receiver base (Gcm.Client.GcmBroadcastReceiverBase<T>):
// the app declares its receiver as a subclass, naming its push service T, through which the
// library finds the service.
using Android.Content;

namespace Gcm.Client
{
    public abstract class GcmBroadcastReceiverBase<T> : BroadcastReceiver where T : GcmServiceBase
    {
    }
}
