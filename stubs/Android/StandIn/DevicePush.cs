// Stand-in plumbing (no public Android API): push messages. The push client stand-in (Gcm.Client)
// registers here how the app's push service receives a message, once the app has registered for
// pushes; the device's push command hands a message (an intent with the message's extras) to it
// on a background thread, as a push service runs.
using System;
using System.Threading.Tasks;
using Android.Content;

namespace AndroidStandIn
{
    public static class DevicePush
    {
        static Action<Context, Intent> receiver;

        // Called by the push client stand-in: how the app's push service gets a message.
        public static void SetReceiver(Action<Context, Intent> onMessage)
        {
            receiver = onMessage;
        }

        // The device's push: returns false when the app has not registered for pushes. An
        // exception the app's service throws is reported to the device.
        public static bool Deliver(Intent intent)
        {
            Action<Context, Intent> target = receiver;
            if (target == null)
            {
                return false;
            }
            Task.Run(() =>
            {
                StandIns.PendingWork.Begin();
                try
                {
                    target(Android.App.Application.Context, intent);
                }
                catch (Exception e)
                {
                    DeviceOutbox.Add(DeviceErrors.Describe(e));
                }
                finally
                {
                    StandIns.PendingWork.End();
                }
            });
            return true;
        }

        internal static void Reset()
        {
            receiver = null;
        }
    }
}
