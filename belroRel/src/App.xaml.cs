/*
 * Sets up and runs the Xamarin.Forms application. The constructor registers services, copies
 * device details from IAppIdGenerator into AppSettings, starts device registration in the
 * background, computes a screen scale factor and loads translation and resource dictionaries. Only
 * then does it build the version label and show either the login page or the unit test container.
 * The lifecycle overrides cover app content with a splash page while the app is asleep, remove it
 * on resume, and send the user back to login after a timeout. Static helpers show a screenshot
 * warning, register for push notifications and clear session media.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using beldeLin.Controls;
using beldeLin.Controls.lanlaLioDataEntities;
using beldeLin.Controls.iOnHealingDataEntities;
using Size = Xamarin.Forms.Size;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities.AppId;
using beldeLin.Utilities.AppSettings;
using belroRel.WebServices;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using XamSvg.Shared;
using Xamarin.Forms.Xaml;
using beldeLin.Utilities.FileIO;
using FreshMvvm;
using System.Collections.Generic;


namespace belroRel
{
	public class App : Application, IAppService
	{

		public static string AppName = "lanlaLio";
		/// <summary>
		/// Set while a screenshot warning is on screen, so that overlapping calls return false
		/// instead of stacking popups.
		/// </summary>
		static bool inDisplayCaptureScreenAlert = false;
		public static string VersionNumber = null;
		public static string BuildNumber = null;
		public static string InstanceText = null;
		public static string VersionLabel = null;
		public static Size ScreenSize;
		public static float DeviceDensity;
		public static MainMasterDetailPage MasterPage;
		public static AppSessionState SessionState;
		public static double ScaleFactor = 1;
		public static SplashPage SplashProtectionScreen;

		public static readonly string DownloadableFormsDataJson = "DownloadableFormsDataJson";
		public static readonly string DownloadFromUniversalKey = "00000000-0000-0000-0000-000000000000";

	
		private Action<DocumentScannerViewModel.Input> startDocumentScannerFromPlatform;
		/// <summary>
		/// Raises PropertyChanged only when a different delegate is assigned.
		/// </summary>
		public Action<DocumentScannerViewModel.Input> StartDocumentScannerFromPlatform { get => startDocumentScannerFromPlatform; set {
				if (object.Equals(startDocumentScannerFromPlatform, value))
					return;
				
				startDocumentScannerFromPlatform = value;
				OnPropertyChanged();
			} }


		public App()
		{
			// Must run first so that IAppService and the scanner services can be resolved from
			// FreshIOC once pages start.
			RegisterServices ();

			SessionState = new AppSessionState();

			string appId = Xamarin.Forms.DependencyService.Get<IAppIdGenerator>().GenerateAppId(true, null, null);


			AppSettings.PhoneId = Xamarin.Forms.DependencyService.Get<IAppIdGenerator>().PhoneId;
			AppSettings.PhoneModel = Xamarin.Forms.DependencyService.Get<IAppIdGenerator>().PhoneModel;
			AppSettings.PhoneExtModel = Xamarin.Forms.DependencyService.Get<IAppIdGenerator>().PhoneExtModel;
			AppSettings.OsVersion = Xamarin.Forms.DependencyService.Get<IAppIdGenerator>().OsVersion;
			AppSettings.Platform = Xamarin.Forms.DependencyService.Get<IAppIdGenerator>().Platform;


			AppSettings.TimedOut = true;
			AppSettings.JustTimedOut = false;

			// Not awaited, because the method is async void: the constructor goes on while
			// registration runs.
			RegisterDeviceAppID(appId);


			// Scales against a 375 by 667 reference screen and keeps the smaller ratio, so layouts
			// fit both dimensions; for example, 414 by 896 gives 1.104 and 1.343, so ScaleFactor
			// is 1.104.
			double widthScale = ScreenSize.Width / 375.0;
			double heightScale = ScreenSize.Height / 667.0;
			ScaleFactor = widthScale < heightScale ? widthScale : heightScale;

			// Dictionaries must load before VersionLabel below, because it is built from a
			// translated template.
			LoadLanguages();
			LoadResources();

			// Picks the single letter placed in the version label for the configured environment;
			// any environment not listed gets "L".
			switch(EnvironmentHelper.Configuration.Environment)
			{
				case EnvironmentType.LocalStaging:
				case EnvironmentType.Staging:
				case EnvironmentType.Prod:
				case EnvironmentType.Store:

					InstanceText = "P";
					break;

				case EnvironmentType.LocalTest:
				case EnvironmentType.Test:

					InstanceText = "T";
					break;

				case EnvironmentType.LocalDev:
				case EnvironmentType.Dev:

					InstanceText = "D";
					break;

				case EnvironmentType.LocalUnit:
				case EnvironmentType.LocalMock:
				case EnvironmentType.Unit:
				case EnvironmentType.Mock:
				case EnvironmentType.UITests:

					InstanceText = "M";
					break;

				default:
					InstanceText = "L";
					break;
			}


			// The translated template decides where version, instance letter, platform and build
			// number appear, as arguments 0 to 3.
			VersionLabel = string.Format(Internationalization.Translate("CopyRightVersion"), VersionNumber, InstanceText, AppSettings.Platform, BuildNumber);

			SplashProtectionScreen = new SplashPage();
			

			AppSettings.JustSignedUp = false;
			AppSettings.LoggedIn = false;
			AppSettings.LoggingIn = false;
			Config.ResourceAssembly = typeof(App).GetTypeInfo().Assembly;

			Application.Current.Properties["IsNewUser"] = "false";




			StartApp();

		}

		public void StartApp ()
		{

			Page rootPage = null;

			// Unit testing mode replaces the login page with a navigation container rooted at the
			// unit test page model.
			if(EnvironmentHelper.Configuration.IsInScreenUnitTestingMode)
			{
				rootPage = new FreshNavigationContainer (FreshPageModelResolver.ResolvePageModel<UnitTestsViewModel> ());

			}
			else
			{
				rootPage = new LoginPage ();
			}
			MainPage = rootPage;


		}

		/// <summary>
		/// Returns true once the user has dismissed the warning, or false straight away if a
		/// warning is already being shown. The popup is pushed on the main thread, and the method
		/// then polls AppSettings.OKAlertDismissed every 20 ms until something sets it, before
		/// clearing the reentry flag.
		/// </summary>
		public static async Task<bool> DisplayCaptureScreenAlert ()
		{
			if (inDisplayCaptureScreenAlert == false)
			{
				inDisplayCaptureScreenAlert = true;

				AppSettings.OKAlertDismissed = false;

				Device.BeginInvokeOnMainThread(() =>
				{

					PopupNavigation.PushAsync(new PopupOKAlert(Internationalization.Translate("ScreenShotWarningTitle"),

															   Internationalization.Translate("ScreenShotWarningMessage"),

															   IonColors.DefaultThemeBackgroundColor, "OK"), false);

				});


				while(!AppSettings.OKAlertDismissed)
				{
					await Task.Delay(20);
				}

				inDisplayCaptureScreenAlert = false;
				return true;
			}
			else
			{
				return false;
			}


		}

		/// <summary>
		/// Runs only when no AppId is stored yet. The success callback stores the app id and the
		/// server's MobileDeviceID. All three failure callbacks reset both to empty, so a later
		/// call tries to register again.
		/// </summary>
		public static async void RegisterDeviceAppID(string appId)
		{
			if (AppSettings.AppId == string.Empty)
			{
				ProviderServices serv = new ProviderServices();
				await serv.StartRegisterDeviceToken(appId, AppSettings.Platform, AppSettings.OsVersion, AppSettings.PhoneId, AppSettings.PhoneModel, new Command<MobileDevice>((deviceresponse) =>
				{
					AppSettings.AppId = appId;

					AppSettings.MobileDeviceId = deviceresponse.MobileDeviceID;

				}), new Command((o) =>
				{
					AppSettings.AppId = string.Empty;

					AppSettings.MobileDeviceId = string.Empty;
				}),
																	 new Command<HttpResponseMessage>((o) =>
				{
					AppSettings.AppId = string.Empty;

					AppSettings.MobileDeviceId = string.Empty;
				}), new Command<string>((strMessage) =>
				{
					AppSettings.AppId = string.Empty;

					AppSettings.MobileDeviceId = string.Empty;
				}));
			}
		}

		/// <summary>
		/// Needs a push id and a MobileDeviceId, which RegisterDeviceAppID stores on success, and
		/// does nothing once registration has succeeded.
		/// </summary>
		public static void CheckPushNotifications()
		{
			if (AppSettings.PushIdRegistered == false && AppSettings.PushId != String.Empty && AppSettings.MobileDeviceId != string.Empty)
			{
				RegisterDeviceTokenForPushNotifications();
			}
		}

		public static async void RegisterDeviceTokenForPushNotifications()
		{
			ProviderServices providerService = new ProviderServices();

			HttpResponseMessage response = await providerService.RegisterDeviceTokenForPushNotifications(AppSettings.MobileDeviceId, AppSettings.PushNotificationService, AppSettings.PushNotificationAppId, AppSettings.PushId);

			// On failure the PushId is cleared as well, so CheckPushNotifications will not try
			// again until a new push id is stored.
			if (!response.IsSuccessStatusCode)
			{
				AppSettings.PushId = string.Empty;
				AppSettings.PushIdRegistered = false;
			}
			else
			{
				AppSettings.PushIdRegistered = true;
			}
		}

		/// <summary>
		/// Clears image bytes and references to messages and the signature, then leaves the session
		/// with fresh empty lists. It also deletes the session's PDF and scanned page image files
		/// and resets the scanned page list.
		/// </summary>
		public static void CleanUpSessionMediaAndChatMessages()
		{

			if (SessionState.Pictures != null && SessionState.Pictures.Count > 0)
			{
				for (int i = 0; i <= SessionState.Pictures.Count - 1; i++)
				{
					if (SessionState.Pictures[i] != null)
					{
						SessionState.Pictures[i].ByteArray = new byte[0];
						SessionState.Pictures[i].ByteArray = null;
						SessionState.Pictures[i] = null;
					}
				}
			}

			if (SessionState.ChatMessages != null && SessionState.ChatMessages.Count > 0)
			{
				for (int i = 0; i <= SessionState.ChatMessages.Count - 1; i++)
				{
					SessionState.ChatMessages[i] = null;
				}
				SessionState.ChatMessages = null;
			}


			if (SessionState.Signature != null)
			{
				SessionState.Signature = null;
			}

			SessionState.Pictures = new System.Collections.Generic.List<BasePhoto>();
			SessionState.ChatMessages = new System.Collections.Generic.List<ConsultationMessage>();

			DependencyService.Get<IFileIO>().DeleteFile(SessionState.PDFDOCFileName);
			DependencyService.Get<IFileIO>().DeleteFiles(SessionState.DocPageImageFileName);

			SessionState.ScannedDocPages = new List<GalleryImage>();
		}


		protected override void OnStart()
		{

		}

		protected override void OnSleep()
		{


			// Splash, login and the two scanner views are left as they are; any other view gets
			// the splash screen pushed over it, without animation, so its content stays hidden
			// while the app is in the background.
			if (AppSettings.CurrentView != typeof(SplashPage).ToString() && AppSettings.CurrentView != typeof(LoginPage).ToString() && AppSettings.CurrentView != "ScanBotCropViewController" && AppSettings.CurrentView != "ScanBotCameraViewController")
			{
				try
				{

					if (Device.RuntimePlatform == "iOS")
					{
						MainPage.Navigation.PushModalAsync(SplashProtectionScreen, false);
					}
					else if (Device.RuntimePlatform == "Android")
					{
						MainPage.Navigation.PushModalAsync(SplashProtectionScreen, false);
					}
				}
				catch (Exception e)
				{

				}
			}

		}

		protected override void OnResume()
		{


			// Removes the splash cover that OnSleep pushed, when it is the current view.
			if (AppSettings.CurrentView == typeof(SplashPage).ToString())
			{
				MainPage.Navigation.PopModalAsync(false);
			}

			// The flag is cleared before the page swap, so the redirect to login happens once per
			// timeout, and not while a login is already in progress.
			if (AppSettings.JustTimedOut)
			{
				AppSettings.JustTimedOut = false;
				try
				{

					if (!AppSettings.LoggingIn)
					{
						MainPage = new NavigationPage(new LoginPage());
					}
				}
				catch (Exception e)
				{

				}
			}
		}

		/// <summary>
		/// Loads two dictionaries, the main one and a second one, one after the other. Each falls
		/// back to the default language when no embedded resource exists for AppSettings.Language;
		/// for example, language "en" looks for "belroRel.Internationalization.dictionary_en.txt".
		/// </summary>
		public void LoadLanguages()
		{

			var assembly = typeof(App).GetTypeInfo().Assembly;

			Stream stream = assembly.GetManifestResourceStream("belroRel.Internationalization.dictionary_" + AppSettings.Language + ".txt");

			if (stream == null)
			{
				stream = assembly.GetManifestResourceStream("belroRel.Internationalization.dictionary_" + AppSettings.languageDefault + ".txt");
			}

			Internationalization.LoadDictionary(stream, false);


			stream = assembly.GetManifestResourceStream("belroRel.Internationalization.cylevanplusdictionary_" + AppSettings.Language + ".txt");

			if (stream == null)
			{
				stream = assembly.GetManifestResourceStream("belroRel.Internationalization.cylevanplusdictionary_" + AppSettings.languageDefault + ".txt");
			}

			Internationalization.LoadDictionary(stream, false);
		}

		/// <summary>
		/// Same lookup as LoadLanguages, keyed by AppSettings.Country with
		/// AppSettings.countryDefault as the fallback.
		/// </summary>
		public void LoadResources()
		{

			var assembly = typeof(App).GetTypeInfo().Assembly;

			Stream stream = assembly.GetManifestResourceStream("belroRel.Internationalization.resources_" + AppSettings.Country + ".txt");

			if (stream == null)
			{
				stream = assembly.GetManifestResourceStream("belroRel.Internationalization.resources_" + AppSettings.countryDefault + ".txt");
			}

			Internationalization.LoadDictionary(stream, false);
		}




		private void RegisterServices()
		{
			FreshMvvm.FreshIOC.Container.Register<IDocumentScannerService, DocumentScannerService>();
			FreshMvvm.FreshIOC.Container.Register<IGalleryService, DocumentScannerGalleryService>();
			// Registers this instance, so the page models that resolve IAppService reach the
			// running App.
			FreshMvvm.FreshIOC.Container.Register<IAppService>(this);
		}


		/// <summary>
		/// Forwards to the delegate the platform project assigned; nothing happens if none is set.
		/// </summary>
		public void StartDocumentScanner(DocumentScannerViewModel.Input data)
		{
			StartDocumentScannerFromPlatform?.Invoke(data);
		}


	}
}
