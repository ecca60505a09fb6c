// Stand-in for the push client library's service base (Gcm.Client.GcmServiceBase): the app's
// push service, which hears of its registration token and of push messages.
using Android.App;
using Android.Content;

namespace Gcm.Client
{
    public abstract class GcmServiceBase : Service
    {
        protected GcmServiceBase(params string[] senderIds)
        {
            SenderIds = senderIds;
        }

        internal string[] SenderIds { get; }

        protected abstract void OnRegistered(Context context, string registrationId);

        protected abstract void OnUnRegistered(Context context, string registrationId);

        protected abstract void OnMessage(Context context, Intent intent);

        protected abstract void OnError(Context context, string errorId);

        /// <summary>
        /// Whether to try again after a recoverable error; yes unless a subclass says otherwise.
        /// </summary>
        protected virtual bool OnRecoverableError(Context context, string errorId)
        {
            return true;
        }

        internal void DeliverRegistration(Context context, string registrationId)
        {
            OnRegistered(context, registrationId);
        }

        internal void DeliverMessage(Context context, Intent intent)
        {
            OnMessage(context, intent);
        }
    }
}
