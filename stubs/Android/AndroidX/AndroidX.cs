// Stand-in for the AndroidX libraries the app calls: CardView (AndroidX.CardView.Widget),
// ContextCompat and FileProvider (AndroidX.Core.Content), ActivityCompat and
// NotificationManagerCompat (AndroidX.Core.App), and AppCompatActivity with its ActionBar
// (AndroidX.AppCompat.App). FileProvider's URIs follow the app's FileProvider paths resource and
// resolve back to the file (AndroidStandIn.ContentUris).
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Util;
using Android.Widget;
using AndroidStandIn;

namespace AndroidX.CardView.Widget
{
    public class CardView : FrameLayout
    {
        public CardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace AndroidX.Core.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        // The colour resource as an ARGB int.
        public static int GetColor(Context context, int id)
        {
#pragma warning disable CS0618
            return context.Resources.GetColor(id);
#pragma warning restore CS0618
        }

        public static Permission CheckSelfPermission(Context context, string permission)
        {
            return context.CheckSelfPermission(permission);
        }
    }

    public class FileProvider : Java.Lang.Object
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            return ContentUris.ForFile(authority, file.Path);
        }
    }
}

namespace AndroidX.Core.App
{
    public class ActivityCompat : Java.Lang.Object
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            activity.RequestPermissions(permissions, requestCode);
        }
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        readonly Context context;

        NotificationManagerCompat(Context context)
        {
            this.context = context;
        }

        public static NotificationManagerCompat From(Context context)
        {
            return new NotificationManagerCompat(context);
        }

        // False when the device was started with its notifications off for the app.
        public bool AreNotificationsEnabled()
        {
            return Phone.NotificationsEnabled;
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar()
        {
        }

        public bool IsShowing { get; private set; } = true;

        public void Hide()
        {
            IsShowing = false;
        }
    }

    public class AppCompatActivity : Activity
    {
        readonly ActionBar actionBar = new ActionBar();

        public ActionBar SupportActionBar
        {
            get { return actionBar; }
        }

        public bool SupportRequestWindowFeature(int featureId)
        {
            return Window.RequestFeature((Android.Views.WindowFeatures)featureId);
        }
    }
}
