// Stand-in for Mono.Android's notifications (Android.App.Notification and its Builder,
// NotificationManager, NotificationChannel, NotificationImportance, NotificationFlags,
// PendingIntent, PendingIntentFlags): a message in the phone's notification shade that opens the app when
// tapped. Here posting one tells the device, which prints it; the device's notification command
// taps the latest one, which sends its pending intent. As on Android 8 and later, a notification
// for a channel the app has not created is dropped.
using System;
using System.Collections.Generic;
using Android.Content;
using AndroidStandIn;

namespace Android.App
{
    [Flags]
    public enum NotificationFlags
    {
        AutoCancel = 16
    }

    public enum NotificationImportance
    {
        Default = 3
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728,
        Immutable = 67108864
    }

    public class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Intent intent)
        {
            Intent = intent;
        }

        internal Intent Intent { get; private set; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            var copy = new Intent(intent);
            copy.AddFlags(ActivityFlags.NewTask);
            return new PendingIntent(copy);
        }

        public void Send()
        {
            ActivityStack.Start(AppBaseContext.Instance, Intent);
        }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }

    public class Notification : Java.Lang.Object
    {
        internal Notification()
        {
        }

        [Obsolete("deprecated")]
        public Notification(int icon, string tickerText)
        {
            Icon = icon;
            TickerText = tickerText;
        }

        public NotificationFlags Flags { get; set; }

        public int Icon { get; set; }

        public string TickerText { get; set; }

        internal string Title { get; set; }

        internal string Text { get; set; }

        public PendingIntent ContentIntent { get; set; }

        public string ChannelId { get; internal set; }

        // Fills the title, text and tap action (removed from Android's API 23, kept here).
        public void SetLatestEventInfo(Context context, string contentTitle, string contentText, PendingIntent contentIntent)
        {
            Title = contentTitle;
            Text = contentText;
            ContentIntent = contentIntent;
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            [Obsolete("deprecated")]
            public Builder(Context context)
            {
            }

            public Builder(Context context, string channelId)
            {
                notification.ChannelId = channelId;
            }

            public Builder SetSmallIcon(int icon)
            {
                notification.Icon = icon;
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Notification Build()
            {
                return notification;
            }
        }
    }

    public class NotificationManager : Java.Lang.Object
    {
        static NotificationManager instance;
        readonly Dictionary<int, Notification> active = new Dictionary<int, Notification>();
        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        int latest = -1;

        internal static NotificationManager Instance
        {
            get { return instance ?? (instance = new NotificationManager()); }
        }

        internal static void Reset()
        {
            instance = null;
        }

        // Creates the channel; creating it again updates it.
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (active)
            {
                channels[channel.Id] = channel;
            }
        }

        // Posts the notification, unless the person turned the app's notifications off or its
        // channel was never created.
        public void Notify(int id, Notification notification)
        {
            if (!Phone.NotificationsEnabled)
            {
                return;
            }
            lock (active)
            {
                if (notification.ChannelId != null && !channels.ContainsKey(notification.ChannelId))
                {
                    return;
                }
                active[id] = notification;
                latest = id;
            }
            DeviceOutbox.Add("notification: \"" + DeviceText.OneLine(notification.Title ?? notification.TickerText) + "\" " + "\"" + DeviceText.OneLine(notification.Text) + "\"");
        }

        // Device hook: the person taps the latest notification. Returns false when there is none.
        public static bool DeviceTapLatest()
        {
            NotificationManager manager = instance;
            if (manager == null)
            {
                return false;
            }
            Notification notification;
            lock (manager.active)
            {
                if (!manager.active.TryGetValue(manager.latest, out notification))
                {
                    return false;
                }
                if ((notification.Flags & NotificationFlags.AutoCancel) != 0)
                {
                    manager.active.Remove(manager.latest);
                }
            }
            if (notification.ContentIntent != null)
            {
                ActivityStack.LeaveBackground();
                notification.ContentIntent.Send();
            }
            return true;
        }
    }
}
