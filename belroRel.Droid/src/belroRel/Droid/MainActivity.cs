/*
 * Hosts the Xamarin.Forms application on Android and prepares the platform around it. OnCreate
 * runs a fixed sequence: it registers renderers and services and sets Forms flags, then starts the
 * base activity and the plugins. It then carries sign-up values over from old shared-preference
 * keys, fills App's static device data, builds and loads App and starts the analytics SDK. It also
 * records a shortcut from the launch URI and starts watching for screenshots. The rest supports
 * that app: touch tracking through AppSettings.LastInteraction, a document scanner started through
 * a delegate given to App, a screenshot warning popup and security-provider update callbacks.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Content;
using Android.Content.Res;
using beldeLin.Utilities.AppSettings;
using static Android.Provider.Settings;
using XamSvg.XamForms.Droid;
using Android.Runtime;
using System.Collections.Generic;
using Android.Preferences;
using Android.Gms.Common;
using Android.Gms.Security;
using Java.Interop;

using FreshMvvm;
using beldeLin.Controls.Services;
using beldeLin.Controls.Droid.Services;
using Rg.Plugins.Popup.Services;
using beldeLin.Controls;

namespace belroRel.Droid
{
    using FFImageLoading.Forms.Platform;
    using global::Android.Graphics;
    using Plugin.Permissions;
    using ScanbotSDK.Xamarin.Android;
    using Syncfusion.Licensing;
    using Xamarin.Essentials;

    [Android.App.Activity(Label = "iOnHealing", Exported = true, MainLauncher = false, Theme = "@style/AppTheme", LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, ResizeableActivity = false)]
    public class MainActivity : FormsAppCompatActivity, Android.Gms.Security.ProviderInstaller.IProviderInstallListener
    {

        // This is the static instance of TempImageStorage.
        public static ScanbotSDK.Xamarin.Android.TempImageStorage TempImageStorage = new ScanbotSDK.Xamarin.Android.TempImageStorage();

        /// <summary>
        /// Request code passed to the Google Play services error dialogs.
        /// </summary>
        private static int ERROR_DIALOG_REQUEST_CODE = 1;

        /// <summary>
        /// Static, so a second screenshot alert is refused while one is already waiting to be
        /// dismissed.
        /// </summary>
        private static bool inDisplayCaptureScreenAlert = false;

        /// <summary>
        /// The order matters: the layout resources and Forms flags must be set before Forms.Init,
        /// and the Forms and plugin setup must finish before LoadApplication.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            // FormsAppCompatActivity reads these layouts for the tab bar and toolbar, so they are
            // set before base.OnCreate.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            // Registers the SVG and cached-image renderers and the IoC services before any page
            // can ask for them.
            Bootstrap_Init();

            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");

            Xamarin.Forms.Forms.SetFlags("CollectionView_Experimental");

            base.OnCreate(bundle);

            Xamarin.Essentials.Platform.Init(this, bundle);
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, bundle);
            Rg.Plugins.Popup.Popup.Init(this, bundle);
            Xamarin.Forms.Forms.SetFlags("RadioButton_Experimental");


            Xamarin.Forms.Forms.Init(this, bundle);
            Acr.UserDialogs.UserDialogs.Init(this);

            // The result comes back through OnProviderInstalled or OnProviderInstallFailed,
            // because this activity is the listener.
            Android.Gms.Security.ProviderInstaller.InstallIfNeededAsync(this, this);

            // Phones are locked to portrait; tablets follow the user's orientation; any other
            // idiom keeps the manifest setting.
            if (Xamarin.Forms.Device.Idiom == TargetIdiom.Phone)
                RequestedOrientation = ScreenOrientation.Portrait;
            else if (Xamarin.Forms.Device.Idiom == TargetIdiom.Tablet)
                RequestedOrientation = ScreenOrientation.User;


            // Carries values over from the default shared preferences only when the user is not
            // yet signed up, and only when "AlreadyRegistered" holds 1.
            if (!AppSettings.SignedUp)
            {

                ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(this);
                var all = prefs.All;
                int alreadyregistered = 0;
                if (all.Count > 0)
                {
                    if (all.ContainsKey("AlreadyRegistered"))
                    {
                        // TryParse leaves 0 on failure, so a stored "1" migrates the values while
                        // "true" or a missing key does not.
                        int.TryParse(all["AlreadyRegistered"].ToString(), out alreadyregistered);
                    }
                    if (alreadyregistered == 1)
                    {
                        AppSettings.SignedUp = true;
                        // Each value is copied in its own try, so a failure on one key does not
                        // stop the others.
                        try
                        {
                            if (all.ContainsKey("MobileDeviceID"))
                            {
                                AppSettings.MobileDeviceId = all["MobileDeviceID"].ToString();
                                System.Console.WriteLine("Mobile Device ID: " + AppSettings.MobileDeviceId);
                            }
                        }
                        catch
                        {
                        }

                        try
                        {
                            // Each value is read under the key the previous version of
                            // the app stored it with (AppSettings.Previous_*).
                            if (all.ContainsKey(AppSettings.Previous_ProviderMobileDeviceID))
                            {
                                AppSettings.ProviderMobileDeviceID = all[AppSettings.Previous_ProviderMobileDeviceID].ToString();
                                System.Console.WriteLine("ProviderMobile Device ID: " + AppSettings.ProviderMobileDeviceID);
                            }
                        }
                        catch
                        {
                        }

                        try
                        {
                            if (all.ContainsKey(AppSettings.Previous_DeviceToken))
                            {
                                AppSettings.PushId = all[AppSettings.Previous_DeviceToken].ToString();
                                System.Console.WriteLine("PushId : " + AppSettings.PushId);
                            }
                        }
                        catch
                        {
                        }

                        try
                        {
                            if (all.ContainsKey(AppSettings.Previous_AppID))
                            {
                                AppSettings.AppId = all[AppSettings.Previous_AppID].ToString();
                                System.Console.WriteLine("AppId : " + AppSettings.AppId);
                            }
                        }
                        catch
                        {
                        }

                        try
                        {
                            if (all.ContainsKey(AppSettings.Previous_FacilityName))
                            {
                                AppSettings.FacilityName = all[AppSettings.Previous_FacilityName].ToString();
                                System.Console.WriteLine("FacilityName : " + AppSettings.FacilityName);
                            }
                        }
                        catch
                        {
                        }

                        try
                        {
                            if (all.ContainsKey(AppSettings.Previous_FacilityZIP))
                            {
                                AppSettings.FacilityZipCode = all[AppSettings.Previous_FacilityZIP].ToString();
                                System.Console.WriteLine("FacilityZipCode : " + AppSettings.FacilityZipCode);
                            }
                        }
                        catch
                        {
                        }

                    }
                }
            }

            // App's static screen, density and version values are filled before the App object is
            // created.
            GetAppInfo();

            var app = new App();
            // Gives shared code a way to open the native scanner; it is set before LoadApplication
            // so the app has it from the start.
            app.StartDocumentScannerFromPlatform = StartDocumentScanner;
            // With the scanner in place, the forms offer scanning in place of plain photos.
            AppSettings.AllowDocScanning = true;
            LoadApplication(app);

            global::Com.Adobe.Marketing.Mobile.ACPCore.Application = (this.Application);
            global::Com.Adobe.Marketing.Mobile.ACPCore.LogLevel = (global::Com.Adobe.Marketing.Mobile.LoggingMode.Debug);
            global::Com.Adobe.Marketing.Mobile.ACPAnalytics.RegisterExtension();
            global::Com.Adobe.Marketing.Mobile.ACPLifecycle.RegisterExtension();
            // The callback given to Start sets the analytics configuration app id once the SDK has
            // started.
            global::Com.Adobe.Marketing.Mobile.ACPCore.Start(new CoreStartCompletionCallback());

            // A launch URI whose path ends in a segment such as "settings" stores "settings" as
            // the session shortcut; a launch without data stores nothing.
            if (!string.IsNullOrWhiteSpace(this.Intent?.Data?.LastPathSegment))
            {
                var shortcut = this.Intent.Data.LastPathSegment;
                App.SessionState.Shortcut = shortcut;
            }

            // Sent with this activity as the sender to any "TakePicture" subscribers.
            MessagingCenter.Send(this, "TakePicture");

            DetectScreenshot();

        }





        /// <summary>
        /// With SingleTop, a launch while this activity is on top arrives here instead of creating
        /// a new instance; only the base handling runs.
        /// </summary>
        protected override void OnNewIntent(Android.Content.Intent intent)
        {
            base.OnNewIntent(intent);
        }

        #region "Main"
        /// <summary>
        /// Forwards results to the permissions plugin so its pending permission requests can
        /// complete.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Export makes these methods callable from Java by the given names; each returns one
        /// current app value as a string.
        /// </summary>
        [Export("BackdoorGetLanguageMethod")]
        public string BackdoorGetLanguageMethod()
        {
            return AppSettings.Language;
        }

        [Export("BackdoorGetCountryMethod")]
        public string BackdoorGetCountryMethod()
        {
            return AppSettings.Country;
        }

        [Export("BackdoorGetDeviceIdiomMethod")]
        public string BackdoorGetDeviceIdiomMethod()
        {
            return Device.Idiom.ToString();
        }

        public void StartDocumentScanner(DocumentScannerViewModel.Input data)
        {
            var currAct = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;

            // Starts the custom scanner activity with the number of photos requested as the
            // "PhotoCount" extra.
            Intent i = new Intent(this, typeof(CustomDocumentScannerActivity));
            i.PutExtra("PhotoCount", data.PhotoCount);
            StartActivity(i);
        }

        #region "Helpers"

        private void Bootstrap_Init()
        {
            XamSvg.XamForms.Droid.SvgImageRenderer.InitializeForms();
            CachedImageRenderer.Init(true);

            RegisterServices();
        }

        /// <summary>
        /// Maps each shared-code service interface to its Android implementation in the FreshMvvm
        /// container, which must happen before the services are resolved.
        /// </summary>
        public void RegisterServices()
        {
            FreshMvvm.FreshIOC.Container.Register<IDownloader, AndroidDownloader>();
            FreshMvvm.FreshIOC.Container.Register<IEmailService, AndroidEmailService>();
            FreshMvvm.FreshIOC.Container.Register<IPrintService, AndroidPrintService>();
            FreshMvvm.FreshIOC.Container.Register<INotificationService, AndroidNotificationService>();
        }

        /// <summary>
        /// Every down, up or move touch updates LastInteraction in UTC, whether or not a view
        /// takes it; the touch then goes on to the views as usual.
        /// </summary>
        public override bool DispatchTouchEvent(Android.Views.MotionEvent e)
        {
            var didTouch = false;
            var x = e.GetX();
            var y = e.GetY();
            var id = e.ActionIndex;

            // Compared against the whole action value, so a second finger's down or up and a
            // cancel don't match and leave LastInteraction as it is.
            if (e.Action == Android.Views.MotionEventActions.Down)
            {
                didTouch = true;
            }

            if (e.Action == Android.Views.MotionEventActions.Up)
            {
                didTouch = true;
            }

            if (e.Action == Android.Views.MotionEventActions.Move)
            {
                didTouch = true;
            }

            if (didTouch)
                AppSettings.LastInteraction = System.DateTime.Now.ToUniversalTime();

            return base.DispatchTouchEvent(e);
        }

        /// <summary>
        /// Shows a native dialog with one button. Pressing the button only writes a console line,
        /// and the dialog closes as buttons normally do.
        /// </summary>
        public void DisplayAlert(string title, string message, string accept)
        {
            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
            alert.SetTitle(title);
            alert.SetMessage(message);
            alert.SetPositiveButton(accept, (senderAlert, args) =>
            {
                System.Console.WriteLine("clicked on okay");
            });

            Dialog dialog = alert.Create();
            dialog.Show();

        }

            /// <summary>
            /// Registers an observer on external media and shows the screenshot alert whenever it
            /// reports an update with a sender of true. Any failure while setting this up is
            /// ignored, so the activity runs without screenshot detection.
            /// </summary>
            void DetectScreenshot()
        {
            try
            {
                var observers = new List<belroRel.Droid.Helpers.PhotosObserver>();

                observers.Add(belroRel.Droid.Helpers.PhotosObserver.CreateExternalObserver(this.BaseContext).Register());

                foreach (belroRel.Droid.Helpers.PhotosObserver observer in observers)
                {
                    observer.DataUpdated += (sender, args) =>
                    {
                        if ((bool)sender)
                        {
                            App.DisplayCaptureScreenAlert();
                        }
                    };
                }
            }
            catch (Exception)
            {
            }
        }

        public void GetAppInfo()
        {
            try
            {
                // Sizes are in density-independent units: for example, 1080 pixels at density
                // 2.625 gives a width of about 411.4.
                App.ScreenSize = new Size(Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density, Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density);
                App.DeviceDensity = Resources.DisplayMetrics.Density;
                App.VersionNumber = PackageManager.GetPackageInfo(PackageName, 0).VersionName;
                App.BuildNumber = PackageManager.GetPackageInfo(PackageName, 0).LongVersionCode.ToString();

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns false at once if an alert is already showing. Otherwise it pushes the warning
        /// popup on the main thread and polls every 20 ms until AppSettings.OKAlertDismissed is
        /// true, then clears the guard and returns true.
        /// </summary>
        public async Task<bool> DisplayCaptureScreenAlert()
        {
            if (!inDisplayCaptureScreenAlert)
            {
                inDisplayCaptureScreenAlert = true;
                AppSettings.OKAlertDismissed = false;
                Device.BeginInvokeOnMainThread(() =>
                {
                    PopupNavigation.PushAsync(new PopupOKAlert(beldeLin.Languages.Internationalization.Translate("ScreenShotWarningTitle"), beldeLin.Languages.Internationalization.Translate("ScreenShotWarningMessage"), beldeLin.Styles.IonColors.DefaultThemeBackgroundColor, "OK"), false);
                });

                while (!AppSettings.OKAlertDismissed)
                {
                    await Task.Delay(20);
                }

                inDisplayCaptureScreenAlert = false;

                return true;
            }

            return false;
        }


        /// <summary>
        /// For an error the user can fix, Play services shows its own resolution dialog; for any
        /// other error, a general dialog is shown.
        /// </summary>
        public void OnProviderInstallFailed(int errorCode, Intent recoveryIntent)
        {
            GoogleApiAvailability gApi = Android.Gms.Common.GoogleApiAvailability.Instance;
            if (gApi.IsUserResolvableError(errorCode))
            {
                gApi.ShowErrorDialogFragment(this, errorCode, ERROR_DIALOG_REQUEST_CODE);
                return;
            }

            // Google Play services is not available.
            onProviderInstallerNotAvailable();
        }

        public void OnProviderInstalled()
        {
            //nothing to do

        }
        
        /// <summary>
        /// Shows the Play services error dialog for a fixed error code, with the same request code
        /// as above.
        /// </summary>
        void onProviderInstallerNotAvailable()
        {
             GoogleApiAvailability.Instance.ShowErrorDialogFragment(this, 500, ERROR_DIALOG_REQUEST_CODE);
        }
        #endregion
        #endregion

    }


}
