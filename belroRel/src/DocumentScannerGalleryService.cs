/*
 * Imports gallery photos into the document scanner session. ImportFromGallery stops unless photo
 * picking is supported and photo permission is granted, then branches by platform. On iOS it opens
 * a platform gallery for the remaining photo slots. On Android it picks one photo, copies it under
 * a generated name, adds the copy to App.SessionState.ScannedDocPages and deletes the picked file.
 * Error alerts go through DisplayOKAlertAsync, which makes the caller wait until the shared
 * AppSettings.OKAlertDismissed flag turns true.
 */
using System;
using System.Threading.Tasks;
using beldeLin.Utilities.FileIO;
using beldeLin.Utilities.AppSettings;
using Xamarin.Forms;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using beldeLin.Languages;
using beldeLin.Controls;

namespace belroRel
{
    public class DocumentScannerGalleryService : IGalleryService
    {
        #region Constants

        /// <summary>
        /// Only GalleryError goes through Internationalization.Translate; the title and button keys
        /// reach the popup as they are.
        /// </summary>
        public const string ErrorMeesageTitle = "ErrorMeesageTitle";
        public const string GalleryError = "GalleryError";
        public const string OK = "OK";

        #endregion

        #region Variables

        private Color ThemeColor = Color.FromHex("#1A1A1A");
        /// <summary>
        /// Static, so the suffix keeps rising across instances for the life of the process; the
        /// first Android import uses 2001.
        /// </summary>
        private static int imageIndex = 2000;
        #endregion

        #region Gallery import methods
        public async Task<bool> CheckGalleryAccess()
        {
            // When picking is unsupported, the user must dismiss the translated error before false
            // is returned.
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await DisplayOKAlertAsync(ErrorMeesageTitle, Internationalization.Translate(GalleryError), OK);
                return false;
            }
            return true;
        }

        public async Task<bool> RequestGalleryPermission()
        {
            try
            {
                // Asks for the Photos permission only when it is not already granted; any other
                // final status, or any exception, yields false.
                PermissionStatus status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Photos);
                if (status != PermissionStatus.Granted)
                {
                    var results = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Photos });
                    status = results[Permission.Photos];
                }

                if (status == PermissionStatus.Granted)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<bool> DisplayOKAlertAsync(string title, string alert, string OKButtonString = OK)
        {
            // Reset the shared flag first, otherwise a true left from an earlier alert would end
            // the wait at once. The popup is pushed on the main thread, and the method then polls
            // the flag every 20 ms, returning only after it becomes true.
            AppSettings.OKAlertDismissed = false;
            Device.BeginInvokeOnMainThread(() =>
            {
                PopupNavigation.PushAsync(new PopupOKAlert(title, alert, ThemeColor, OKButtonString), true);
            });
            while (AppSettings.OKAlertDismissed != true)
            {
                await Task.Delay(20);
            }
            return true;
        }

        public async Task<MediaFile> PickPhotoFileAsync()
        {
                try
                {
                    if (!CrossMedia.Current.IsPickPhotoSupported)
                    {
                        await DisplayOKAlertAsync(ErrorMeesageTitle, Internationalization.Translate(GalleryError), OK);
                        return null;
                    }

                // Yields null when the user cancels, when picking is unsupported, or when the pick
                // throws.
                MediaFile file = await CrossMedia.Current.PickPhotoAsync(null);

                    if (file == null)
                        return null;
                    return file;
                }
                catch
                {
                    return null;
                }
            }


        public async Task ImportFromGallery(int MaxPhotoLimit, int PhotoCount)
        {
            if (!await CheckGalleryAccess())
            {
                return;
            }
            else if (!await RequestGalleryPermission())
            {
                return;
            }

            if(Device.RuntimePlatform == beldeLin.Utilities.DeviceRuntimePlatform.iOS)
            {
                // Passes the number of slots left, e.g. MaxPhotoLimit 20 and PhotoCount 10 give
                // 10.
                await DependencyService.Get<beldeLin.Utilities.Media.IMediaService>().OpenGallery(Color.Red, MaxPhotoLimit - PhotoCount);
            }

            if (Device.RuntimePlatform == beldeLin.Utilities.DeviceRuntimePlatform.Android)
            {
                MediaFile mediaFile = null;
                mediaFile = await PickPhotoFileAsync();
                if (mediaFile != null)
                {
                    App.SessionState.ImageCounterForNaming++;
                    imageIndex++;
                    // For the first import the name is DocPageImageFileName + "GalleryImport2001."
                    // + DocPageImageFileNameExtension; only a non-empty returned path is added as
                    // a page.
                    string newFilePath = DependencyService.Get<IFileIO>().CopyFile(mediaFile.Path, App.SessionState.DocPageImageFileName + "GalleryImport" + imageIndex.ToString() + "." + App.SessionState.DocPageImageFileNameExtension);
                    if (newFilePath != string.Empty)
                    {
                        App.SessionState.ScannedDocPages.Add(new GalleryImage()
                        {
                            Image = newFilePath
                        });
                    }
                    // The picked file is deleted and disposed whether or not a page was added.
                    DependencyService.Get<IFileIO>().DeleteFile(mediaFile.Path);
                    mediaFile.Dispose();
                }
            }

        }
        #endregion
    }
}
