/*
 * Registers the device for push messages through the Gcm.Client library and handles what that
 * registration and its messages produce. RegisterForGCM, resolved through Xamarin.Forms
 * DependencyService, starts the registration. The broadcast receiver passes the library's intents
 * to PushHandlerService. The service stores the registration id in AppSettings and asks App to act
 * on a new or cleared id. It turns each incoming message into a system notification, after saving
 * any "custom" payload as a pending notification in AppSettings.
 */
using System.Text;

using Android.App;
using Android.Content;

using Gcm.Client;

using Acr.UserDialogs;

using Xamarin.Forms;
using Newtonsoft.Json;
using belroRel.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(GCMRegistration))]
namespace belroRel.Droid
{
    public class GCMRegistration : belroRel.Helpers.IPushNotificationRegistration
    {
		/// <summary>
		/// Checks the device and the manifest, then starts registration with the sender IDs. It
		/// returns true before the result is known; the id arrives later in
		/// PushHandlerService.OnRegistered.
		/// </summary>
		public async System.Threading.Tasks.Task<bool> RegisterForGCM()
		{

            //Check to ensure everything's setup right
            GcmClient.CheckDevice(Forms.Context);
            GcmClient.CheckManifest(Forms.Context);

			//Register for push notifications
			System.Diagnostics.Debug.WriteLine("Registering...");
            GcmClient.Register(Forms.Context, GcmBroadcastReceiver.SENDER_IDS);

            return true; 
        }

    }


    /// <summary>
    /// The JSON shape read from a message's "custom" extra; the property names match the JSON keys
    /// as written.
    /// </summary>
    public class CustomMessage
    {
        public string id { get; set; }
        public string type { get; set; }
    }

    /// <summary>
    /// The receiver is not exported and only accepts intents that carry the GCM intents permission.
    /// Each of the three filters also requires the package category.
    /// </summary>
    [BroadcastReceiver(Permission = Gcm.Client.Constants.PERMISSION_GCM_INTENTS, Exported = false)]
    [IntentFilter(new[] { Gcm.Client.Constants.INTENT_FROM_GCM_MESSAGE }, Categories = new[] { "com.solvalia.ontrack.mobile.provider.droid" })]
    [IntentFilter(new[] { Gcm.Client.Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK }, Categories = new[] { "com.solvalia.ontrack.mobile.provider.droid" })]
    [IntentFilter(new[] { Gcm.Client.Constants.INTENT_FROM_GCM_LIBRARY_RETRY }, Categories = new[] { "com.solvalia.ontrack.mobile.provider.droid" })]
    public class GcmBroadcastReceiver : GcmBroadcastReceiverBase<PushHandlerService>
    {
        //The SENDER_ID is your Google API Console App Project Number
        public static string[] SENDER_IDS = new string[] { EnvironmentHelper.Configuration.AndroidGCMKey };

        // A static field initializer, so the sender ID is read from the configuration once, when
        // the type is first used.
        public const string TAG = "PushSharp-GCM";
    }

    [Service]
    public class PushHandlerService : GcmServiceBase
    {
        private const string TAG = "GCM-IONHEALING";

        /// <summary>
        /// The base class is given the same sender IDs that the registration call uses.
        /// </summary>
        public PushHandlerService() : base(GcmBroadcastReceiver.SENDER_IDS) { }

        /// <summary>
        /// Records the push service and the app name on every registration. The id is stored and
        /// marked unregistered only when it differs from the stored one, so a repeated identical id
        /// does not trigger App.CheckPushNotifications again.
        /// </summary>
        protected override void OnRegistered(Context context, string registrationId)
        {
            Android.Util.Log.Verbose(TAG, $"GCM Registered: {registrationId}");
            beldeLin.Utilities.AppSettings.AppSettings.PushNotificationService = beldeLin.Utilities.AppSettings.PushNotificationService.GCM;
            beldeLin.Utilities.AppSettings.AppSettings.PushNotificationAppId = beldeLin.Utilities.AppSettings.PushNotificationAppName.OnTRAC_Clinician;
            var temp = registrationId;
            if (beldeLin.Utilities.AppSettings.AppSettings.PushId != temp)
            {
                beldeLin.Utilities.AppSettings.AppSettings.PushId = temp;
                beldeLin.Utilities.AppSettings.AppSettings.PushIdRegistered = false;
                App.CheckPushNotifications();
            }

        }

        /// <summary>
        /// Clears the stored id and lets App.CheckPushNotifications react to having no id.
        /// </summary>
        protected override void OnUnRegistered(Context context, string registrationId)
        {
            Android.Util.Log.Verbose(TAG, $"GCM Unregistered: {registrationId}");
            beldeLin.Utilities.AppSettings.AppSettings.PushId = string.Empty;
            beldeLin.Utilities.AppSettings.AppSettings.PushIdRegistered = false;
            App.CheckPushNotifications();
        }




        /// <summary>
        /// Reads the message's extras and shows one notification, even when the intent or its
        /// extras are null, in which case the text is empty.
        /// </summary>
        protected override void OnMessage(Context context, Intent intent)
        {
            Android.Util.Log.Info(TAG, "GCM Message Received!");
            var sb = new StringBuilder();

            var body = "";
            if (intent != null)
            {
                if (intent.Extras != null)
                {
                    foreach (var key in intent.Extras.KeySet())
                    {
                        // Keys are matched without regard to case. "alert", "id" and "type" all
                        // write to body, so the value of whichever one comes last in the loop
                        // becomes the notification text.
                        switch(key.ToLower())
                        {
                            case "from":
                                var from = intent.Extras.Get(key).ToString();
                                break;
                            case "alert":
                                body = intent.Extras.Get(key).ToString();
                                break;
                            case "id":
                                body = intent.Extras.Get(key).ToString();
                                break;
                            case "type":
                                body = intent.Extras.Get(key).ToString();
                                break;
                            // For a "custom" value of {"id":"42","type":"visit"},
                            // HasPushNotification becomes true, the type becomes "visit" and the
                            // type id becomes "42". Bad JSON, or JSON that deserializes to null,
                            // throws inside the try and changes no setting.
                            case "custom":
                                try
                                {
                                    var message = JsonConvert.DeserializeObject<CustomMessage>(intent.Extras.Get(key).ToString());
                                    beldeLin.Utilities.AppSettings.AppSettings.HasPushNotification = true;
                                    beldeLin.Utilities.AppSettings.AppSettings.PushNotificationType = message.type;
                                    beldeLin.Utilities.AppSettings.AppSettings.PushNotificationTypeId = message.id;
                                }
                                catch
                                {
                                }
                                break;

                        }


                    }
                }
            }

            createNotification("iOn Healing", body);
        }

        /// <summary>
        /// Logs the error, then leaves the return value to the base class.
        /// </summary>
        protected override bool OnRecoverableError(Context context, string errorId)
        {
            Android.Util.Log.Warn(TAG, $"Recoverable Error: {errorId}");
            return base.OnRecoverableError(context, errorId);
        }



        /// <summary>
        /// Only logs; nothing else is retried or reset here.
        /// </summary>
        protected override void OnError(Context context, string errorId)
        {
            Android.Util.Log.Error(TAG, $"GCM Error: {errorId}");
        }

        void createNotification(string title, string desc)
        {
            //Create notification
            var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;

            //Create an intent to show ui
            var uiIntent = new Intent(this, typeof(MainActivity));

            //Create the notification
            //we use the pending intent, passing our ui intent over which will get called
            //when the notification is tapped.
            Notification.Builder builder;
            // From API 26 a notification needs a channel, so one named after the title is created
            // under the TAG id before the builder is tied to it.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
            {
                notificationManager?.CreateNotificationChannel(new NotificationChannel(TAG, title, NotificationImportance.Default));
                builder = new Notification.Builder(this, TAG);
            }
            else
            {
                builder = new Notification.Builder(this);
            }
            builder.SetSmallIcon(global::Android.Resource.Drawable.StatEvent).SetContentTitle(title).SetContentText(desc);


            // Set the notification info
            // we use the pending intent, passing our ui intent over which will get called
            // when the notification is tapped.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 31)
            {
                // From API 31 a PendingIntent must state its mutability; it is marked immutable
                // here. UpdateCurrent makes a new message reuse the existing PendingIntent for
                // request code 0.
                builder.SetContentIntent(PendingIntent.GetActivity(this, 0, uiIntent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable));
            }
            else
            {
                builder.SetContentIntent(PendingIntent.GetActivity(this, 0, uiIntent, PendingIntentFlags.UpdateCurrent));
            }
            var notification = builder.Build();
            // AutoCancel removes the notification once it is tapped. Because every message is
            // posted under id 1, a new message replaces the notification already shown.
            notification.Flags = NotificationFlags.AutoCancel;

            //Show the notification
            notificationManager?.Notify(1, notification);


        }

    }
}
