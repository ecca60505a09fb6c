/*
 * Writes a memory stream to a named file in a fixed subfolder, replacing any existing file with
 * that name, then offers an app chooser to open it. Registered with Xamarin.Forms
 * DependencyService as the ISave implementation.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;
using AndroidX.Core.Content;
using belroRel.Pages.PDF.PDFViewer;
using Java.IO;
using Xamarin.Forms;
using Environment = Android.OS.Environment;

[assembly: Dependency(typeof(belroRel.Droid.Renderers.SaveAndroid))]
namespace belroRel.Droid.Renderers
{
    class SaveAndroid : belroRel.Pages.PDF.PDFViewer.ISave
    {
        public async Task SaveAndView(string fileName, String contentType, MemoryStream stream)
        {
            string extension = string.Empty;
            string exception = null;

            // Storage permission is requested through the Permissions plugin only when write
            // access is not yet granted.
            if (ContextCompat.CheckSelfPermission(Forms.Context, Manifest.Permission.WriteExternalStorage) != Permission.Granted)
            {
                await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Storage);
            }

            // exception holds the base folder path: the external storage root when storage is
            // emulated, otherwise the app's documents folder.
            if (Environment.IsExternalStorageEmulated)
            {
                exception = Environment.ExternalStorageDirectory.ToString();
            }
            else
            {
                exception = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            }

            Java.IO.File myDir = new Java.IO.File(exception + "/IOnHealing");
            // Mkdir creates only the last folder level and does nothing if that folder already
            // exists.
            myDir.Mkdir();
            Java.IO.File file = new Java.IO.File(myDir, fileName);
            if (file.Exists())
                file.Delete();

            // Write errors are caught and not reported. The viewer step below then depends only on
            // whether the file exists.
            try
            {
                FileOutputStream outs = new FileOutputStream(file);
                outs.Write(stream.ToArray());

                outs.Flush();
                outs.Close();
            }
            catch (Exception e)
            {
                e.ToString();
            }

            // HTML content is saved but not opened.
            if (file.Exists() && contentType != "application/html")
            {
                String filePath = Android.Net.Uri.FromFile(file).ToString();
                // The MIME type is derived from the file name's extension in the file URI.
                extension = MimeTypeMap.GetFileExtensionFromUrl(filePath);
                String mimeType = MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension);
                Intent intent = new Intent(Intent.ActionView);
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);

                // The file is shared through a FileProvider whose authority is the package name
                // plus ".fileprovider"; this must match a provider declared in the app manifest.
                // Read permission is granted to the chosen app.
                Android.Net.Uri fileUri = FileProvider.GetUriForFile(Xamarin.Forms.Forms.Context,
                            Android.App.Application.Context.PackageName + ".fileprovider", file);

                intent.SetDataAndType(fileUri, mimeType);
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                Xamarin.Forms.Forms.Context.StartActivity(Intent.CreateChooser(intent, "Choose App"));

            }
        }
    }
}
