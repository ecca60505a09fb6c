/*
 * Builds one ActionSend intent from the subject, the body and the optional recipient, CC and BCC
 * lists, and starts it from the application context.
 */
using System.IO;
using Android.App;
using Android.Content;
using AndroidX.Core.Content;
using beldeLin.Controls.Services;
using beldeLin.Controls.Views;

namespace beldeLin.Controls.Droid.Services
{
    /// <summary>
    /// Hands the message to the phone's mail apps through a chooser. An attachment is copied
    /// into the cache under fileName and shared through the app's file provider.
    /// </summary>
    public class AndroidEmailService : IEmailService
    {
        public void SetEmail(BasePage basePage, string EmailSubject, string EmailBody, bool IsHTMLText = false,
            string[] receiverEmailIDs = null, string[] CCs = null, string[] BCCs = null, string FilePathUrl = "", string fileName = "")
        {
            Context context = Application.Context;
            Intent email = new Intent(Intent.ActionSend);
            // Only the MIME type depends on IsHTMLText. The body goes in as ExtraText either way.
            email.SetType(IsHTMLText ? "text/html" : "text/plain");
            // A null list adds no extra at all, rather than an empty one.
            if (receiverEmailIDs != null)
                email.PutExtra(Intent.ExtraEmail, receiverEmailIDs);
            if (CCs != null)
                email.PutExtra(Intent.ExtraCc, CCs);
            if (BCCs != null)
                email.PutExtra(Intent.ExtraBcc, BCCs);
            email.PutExtra(Intent.ExtraSubject, EmailSubject);
            email.PutExtra(Intent.ExtraText, EmailBody);

            // A missing or empty path is skipped without error, and the mail opens with no
            // attachment.
            if (!string.IsNullOrEmpty(FilePathUrl) && File.Exists(FilePathUrl))
            {
                Java.IO.File attachment = new Java.IO.File(context.CacheDir, string.IsNullOrEmpty(fileName) ? Path.GetFileName(FilePathUrl) : fileName);
                // Overwrites any earlier cache file of the same name.
                File.Copy(FilePathUrl, attachment.AbsolutePath, true);
                // The authority must match a file provider declared as the package name plus
                // ".fileprovider", or GetUriForFile throws.
                Android.Net.Uri uri = FileProvider.GetUriForFile(context, context.PackageName + ".fileprovider", attachment);
                email.PutExtra(Intent.ExtraStream, uri);
                email.AddFlags(ActivityFlags.GrantReadUriPermission);
            }

            Intent chooser = Intent.CreateChooser(email, "Send e-mail");
            // Needed because the activity is started from the application context rather than from
            // an activity.
            chooser.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(chooser);
        }
    }
}
