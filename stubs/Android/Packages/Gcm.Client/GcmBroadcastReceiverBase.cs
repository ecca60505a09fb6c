// Stand-in for the push client library's receiver base (Gcm.Client.GcmBroadcastReceiverBase<T>):
// the app declares its receiver as a subclass, naming its push service T, through which the
// library finds the service. A push message broadcast to the receiver goes to a new T
// (OnMessage).
using Android.Content;

namespace Gcm.Client
{
    public abstract class GcmBroadcastReceiverBase<T> : BroadcastReceiver where T : GcmServiceBase
    {
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent != null && intent.Action == Constants.INTENT_FROM_GCM_MESSAGE)
            {
                GcmClient.CreateService(typeof(T), new string[0]).DeliverMessage(context, intent);
            }
        }
    }
}
