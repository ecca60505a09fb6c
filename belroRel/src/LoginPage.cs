/*
 * Builds the login screen and runs the sign-in flow that follows a password entry. The constructor
 * lays out the password row; its lock icon, arrow button and underline each come in two variants,
 * and bindings to the entry's inEntered property pick which variant shows. isSignedUp decides
 * whether the password block and forgot-password link are shown or the sign-up button instead.
 * Completing the entry or tapping the arrow calls DoLogin, which sends the password to
 * ProviderServices.LoginAsync with four callbacks: success, server error code, HTTP response and
 * exception. On success the response fills App.SessionState, a version check may stop the flow,
 * and GetEULAContent decides between the EULA page and the main master-detail page.
 */
using System;
using Xamarin.Forms;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Languages;
using System.Threading.Tasks;
using System.Net.Http;
using beldeLin.Styles;
using Xamarin.Forms.Internals;
using belroRel.WebServices;
using System.Net;
using belroRel.Extensions;
using System.IO;
using beldeLin.Utilities.AppSettings;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Linq;
using Newtonsoft.Json;
using beldeLin.Helpers.PasswordStorage;
using System.Security.Cryptography.X509Certificates;
namespace belroRel
{
    public class LoginPage:iOnHEALINGBasePage
    {
    #region - Constant -
        /// <summary>
        /// Keys passed to Internationalization.Translate and DisplayOKAlert, and used as StyleId
        /// and AutomationId on the buttons, so changing a value changes which translated text is
        /// looked up and which automation id a button carries.
        /// </summary>
        public const string LoginPassword = "LoginPassword";
        public const string LoginSignUp = "LoginSignUp";
        public const string LoginSignIn = "LoginSignIn";
        public const string LoginForgotPassword = "LoginForgotPassword";
        public const string CopyRight = "CopyRight";
        public const string LoginError = "LoginError";
        public const string LoginErrorTitle = "LoginErrorTitle";
        public const string LoginUpdateNeededTitle = "LoginUpdateNeededTitle";
        public const string LoginUpdateNeeded = "LoginUpdateNeeded";
        public const string LoginTocuhIDAuthenticationTitle = "LoginTocuhIDAuthenticationTitle";
        public const string LoginDisabledTitle = "LoginDisabledTitle";
        public const string LoginDisabledMsg = "LoginDisabled";
        public const string LoginFingerPrintDisabledTitle = "LoginFingerPrintDisabledTitle";
        public const string LoginFingerPrintDisabled = "LoginFingerPrintDisabled";
		public const string SupportContactNumber = "SupportContactNumber";
        #endregion

		#region - Bindable Properties -
		/// <summary>
		/// Backing property for isSignedUp, created with the generic lambda overload, so its
		/// PropertyName is "isSignedUp", which the constructor's bindings use. The changed callback
		/// writes the new value back through the CLR setter, where the equality check stops that
		/// write from setting the value again.
		/// </summary>
		public static BindableProperty isSignedUpProperty = BindableProperty.Create<LoginPage, bool>(p => p.isSignedUp, default(bool), BindingMode.OneWay, null, null, (bindable, oldvalue, newvalue) => { ((LoginPage)bindable).isSignedUp = newvalue; }, null, null);
		#endregion

		#region Views
        Image iOnHealingLogoImg;
		StackLayout PasswordLayout;
		Image Lock;
		Image LockDisabled;
		TextEntryField            Password;
        iOnImageButton Login;
        ContentView LoginDisabled;
		ContentView PasswordLineEnabled;
		ContentView PasswordLineDisabled;
		Button SignUp;
        ContentView iPhoneXFooter;
        ContentView iPhoneXFooterClear;
        Button       ForgotPassword;
        Image CylevanLogoImg;
        Header hCopyRight;
        Header hCopyRightVersion;
        Image HipaaBadge;
        #endregion

		#region Properties
		/// <summary>
		/// Mirrors AppSettings.SignedUp; true shows the password block, forgot-password link and
		/// transparent footer, false shows the sign-up button and the black footer.
		/// </summary>
		public bool isSignedUp
		{
			get { return (bool)GetValue(isSignedUpProperty); }
			set
			{
				// Equal values return early, so no change notification is raised when the value is
				// unchanged.
				if (isSignedUp == value) return;
				SetValue(isSignedUpProperty, value);
				OnPropertyChanged("isSignedUp");
			}
		}
		#endregion

        #region Constructor
        /// <summary>
        /// AppSettings.SignedUp is read here and again in OnAppearing. The spacer above the badge
        /// group takes its height from this first read only: 15 scaled units when signed up, 40
        /// otherwise. It does not follow later changes.
        /// </summary>
        public LoginPage()
        {
            Style = IonStyles.PageTypeStyles.FullPageStyle;
            ThemeColor = IonColors.DefaultThemeBackgroundColor;
            NavigationPage.SetHasNavigationBar(this, false);
            isSignedUp = AppSettings.SignedUp;
            BackgroundColor = IonColors.iOnHealingLoginBackgroundColor;

            iOnHealingLogoImg = new Image()
            {
                Source = "iOnHealingLogo.png",
                Aspect = Aspect.AspectFit,
                WidthRequest = 220 * App.ScaleFactor,
                HeightRequest = 275 * App.ScaleFactor
            };

            // Password Control
            Password = new TextEntryField(LoginPassword,
                                          EntryFieldTypeStyle.LoginEmail,
                                          EntryFieldTypeStyle.LoginEmailEntry,
                                          EntryFieldTypeViewStyle.LoginEmail,
                                          false, false)
            {
                IsPassword = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                inputLimit = Validators.GetPasswordEntryLimit(AppSettings.Country)
            };
            Password.HiddenTopSeparator = true;
            // The keyboard accessory takes the ThemeColor assigned at the top of the constructor,
            // so that assignment has to come before this line.
            Password.KeyboardAccesoryThemeColor = ThemeColor;

            // Login Button
            Login = new iOnImageButton()
            {
                Text = Device.OnPlatform<string>("", " ", ""),
                Image = "GoArrow.png",
                WidthRequest = 20,
                HeightRequest = 20
            };
            // The binding context is the password field itself, so the arrow button follows the
            // entry's inEntered property: visible while it is true, hidden otherwise.
            Login.BindingContext = Password;
            Login.SetBinding(IsVisibleProperty, new Binding(TextEntryField.inEnteredProperty.PropertyName, BindingMode.OneWay));
            // On iOS the enabled state also follows inEntered; on other platforms the button stays
            // enabled and only its visibility changes.
            if (Device.OS == TargetPlatform.iOS)
                Login.SetBinding(IsEnabledProperty, new Binding(TextEntryField.inEnteredProperty.PropertyName, BindingMode.OneWay));
            else
                Login.IsEnabled = true;

            // A 20 by 20 placeholder the same size as the arrow, shown while inEntered is false,
            // so the row keeps its width whichever of the two is visible.
            LoginDisabled = new ContentView()
            {
                WidthRequest = 20,
                HeightRequest = 20
            };
            LoginDisabled.BindingContext = Password;
            // NegateBooleanConverter inverts inEntered, so exactly one of Login and LoginDisabled
            // is visible at any time.
            LoginDisabled.SetBinding(IsEnabledProperty, new Binding(TextEntryField.inEnteredProperty.PropertyName, BindingMode.OneWay, new NegateBooleanConverter()));
            LoginDisabled.SetBinding(IsVisibleProperty, new Binding(TextEntryField.inEnteredProperty.PropertyName, BindingMode.OneWay, new NegateBooleanConverter()));
            // White lock shown while inEntered is true; LockDisabled below is its negated
            // counterpart. Both are 13 by 18, so the icon slot keeps its size.
            Lock = new Image
            {
                Source = "LockWhite.png",
                Aspect = Aspect.AspectFit,
                WidthRequest = 13,
                HeightRequest = 18
            };
            Lock.BindingContext = Password;
            Lock.SetBinding(IsVisibleProperty, new Binding(TextEntryField.inEnteredProperty.PropertyName, BindingMode.OneWay));

            LockDisabled = new Image
            {
                Source = "Lock.png",
                Aspect = Aspect.AspectFit,
                WidthRequest = 13,
                HeightRequest = 18
            };
            LockDisabled.BindingContext = Password;
            LockDisabled.SetBinding(IsVisibleProperty, new Binding(TextEntryField.inEnteredProperty.PropertyName, BindingMode.OneWay, new NegateBooleanConverter()));

            // Black underline bound to inEntered; the IsVisible = false in the initializer is
            // overwritten as soon as the binding below applies the entry's current value.
            PasswordLineEnabled = new ContentView
            {
                Padding = 0,
                Margin = new Thickness(0, 4, 0, 0),
                WidthRequest = 260,
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 1,
                BackgroundColor = Color.Black,
                IsVisible = false
            };
            PasswordLineEnabled.BindingContext = Password;
            PasswordLineEnabled.SetBinding(IsVisibleProperty, new Binding(TextEntryField.inEnteredProperty.PropertyName, BindingMode.OneWay));

            // Grey underline, the negated counterpart of PasswordLineEnabled, so exactly one 260
            // by 1 line sits under the row in either state.
            PasswordLineDisabled = new ContentView
            {
                Padding = 0,
                Margin = new Thickness(0, 4, 0, 0),
                WidthRequest = 260,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("DDDDDD"),
                IsVisible = true
            };
            PasswordLineDisabled.BindingContext = Password;
            PasswordLineDisabled.SetBinding(IsVisibleProperty, new Binding(TextEntryField.inEnteredProperty.PropertyName, BindingMode.OneWay, new NegateBooleanConverter()));

            // Row order is a 10 spacer, the lock pair, a 5 spacer, the entry, a 5 spacer, the
            // arrow pair and a 10 spacer. Each pair has one visible member, so the spacing stays
            // the same in both states.
            var PasswordEntryLayout = new StackLayout()
            {
                Children =
                {
                    new ContentView() { WidthRequest = 10 },
                    Lock,
                    LockDisabled,
                    new ContentView() { WidthRequest = 5 },
                    Password,
                    new ContentView() { WidthRequest = 5 },
                    Login,
                    LoginDisabled,
                    new ContentView() { WidthRequest = 10 }
                },
                Spacing = 0,
                Style = IonStyles.PasswordEntryLayoutStyle,
                VerticalOptions = LayoutOptions.Center
            };
            // Stacks the entry row above the two underlines, of which only one is visible.
            PasswordLayout = new StackLayout()
            {
                Children =
                {
					PasswordEntryLayout,
					PasswordLineEnabled,
                    PasswordLineDisabled
                },
                Spacing = 0,
				BackgroundColor = Color.Transparent,
                Padding = 0,
                Margin = 0,
                Orientation = StackOrientation.Vertical
            };
            // The context switches from the password field to the page here, so the whole password
            // block is shown only while isSignedUp is true.
            PasswordLayout.BindingContext = this;
            PasswordLayout.SetBinding(IsVisibleProperty, new Binding(isSignedUpProperty.PropertyName, BindingMode.OneWay));

            // ForgotPassword Button
            ForgotPassword = new Button()
            {
                StyleId = LoginForgotPassword,
                AutomationId = LoginForgotPassword,
                Text = Internationalization.Translate(LoginForgotPassword),
                Style = IonStyles.ButtonTypeStyles.TextLinkCommandStyle
            };
            // Bound like the password block: the forgot-password link shows only while isSignedUp
            // is true.
            ForgotPassword.BindingContext = this;
            ForgotPassword.SetBinding(IsVisibleProperty, new Binding(isSignedUpProperty.PropertyName, BindingMode.OneWay));

            HipaaBadge = new Image()
            {
                Source = "HIPAABadge.png",
                Aspect = Aspect.AspectFit,
                WidthRequest = 161 * App.ScaleFactor,
                HeightRequest = 36 * App.ScaleFactor,
            };

            // Device.OnPlatform takes its arguments in iOS, Android, WinPhone order, so Android
            // gets 54 by 34 and the other two platforms get 60 by 38.
            CylevanLogoImg = new Image()
            {
                Source = "CompanyLogo.png",
                Aspect = Aspect.AspectFit,
                WidthRequest = Device.OnPlatform<double>(60, 54, 60),
                HeightRequest = Device.OnPlatform<double>(38, 34, 38)
            };

            hCopyRight = new Header(Internationalization.Translate(CopyRight), false, LabelTypeStyle.FooterSmallestText, LabelTypeViewStyle.FooterSmallestText)
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 400 * App.ScaleFactor
            };

            hCopyRightVersion = new Header(App.VersionLabel, false, LabelTypeStyle.FooterSmallestText, LabelTypeViewStyle.FooterSmallestText)
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 200 * App.ScaleFactor,
                Margin = new Thickness(0, 0, 0, 15),
            };

            SignUp = new Button()
            {
                StyleId = LoginSignUp,
                AutomationId = LoginSignUp,
                Text = Internationalization.Translate(LoginSignUp),
                Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle,
                BackgroundColor = IonColors.DefaultThemeBackgroundColor,
                TextColor = Color.White,
                Margin = new Thickness(0, 30 * App.ScaleFactor, 0, 0)
            };
            // Negated binding: the sign-up button shows only while isSignedUp is false, the
            // reverse of the password block and forgot-password link.
            SignUp.BindingContext = this;
            SignUp.SetBinding(IsVisibleProperty, new Binding(isSignedUpProperty.PropertyName, BindingMode.OneWay, new NegateBooleanConverter()));
            // Two footers come from SetiPhoneXFooter, one black and one transparent, bound with
            // opposite visibility. The black one appears with the sign-up button and the clear one
            // with the signed-up layout.
            iPhoneXFooter = SetiPhoneXFooter(Color.Black);
            iPhoneXFooter.BindingContext = this;
            iPhoneXFooter.SetBinding(IsVisibleProperty, new Binding(isSignedUpProperty.PropertyName, BindingMode.OneWay, new NegateBooleanConverter()));

            iPhoneXFooterClear = SetiPhoneXFooter(Color.Transparent);
            iPhoneXFooterClear.BindingContext = this;
            iPhoneXFooterClear.SetBinding(IsVisibleProperty, new Binding(isSignedUpProperty.PropertyName, BindingMode.OneWay));

            // Two FillAndExpand spacers share the leftover height, one below the logo and one
            // below the forgot-password link. Together they keep the password block between the
            // logo and the badge group.
            var mainLayout = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Children =
                {
					new ContentView { HeightRequest = 60 * App.ScaleFactor },
					iOnHealingLogoImg,
					new ContentView { VerticalOptions = LayoutOptions.FillAndExpand },
					PasswordLayout,
                    ForgotPassword,
					new ContentView { VerticalOptions = LayoutOptions.FillAndExpand },
                    HipaaBadge,
                    new ContentView
                    {
                        HeightRequest  = (isSignedUp ? 15 : 40) * App.ScaleFactor,
					},
                    CylevanLogoImg,
                    hCopyRight,
                    hCopyRightVersion,
					SignUp,
                    iPhoneXFooter,
                    iPhoneXFooterClear
                }
            };
            // iOS wraps the stack in CustomScrollView; on every other platform the stack is the
            // page content directly.
            if (Device.OS == TargetPlatform.iOS)
                Content = new CustomScrollView()
                {
                    Content = mainLayout
                };
            else
                Content = mainLayout;
        }
        #endregion

        #region - Methods -

        /// <summary>
        /// Runs the base clearing first, then empties the password entry. It is called from
        /// OnAppearing and at the end of each login callback, except where the update alert returns
        /// early.
        /// </summary>
        public override void ClearPage()
        {
            base.ClearPage();
            Password.Value = string.Empty;
        }
        #endregion

        #region - Events Handlers -
        /// <summary>
        /// Wired to the entry's OnEntryCompleted in RegisterEvents. DoLogin's task is not awaited,
        /// so this handler returns before the login finishes.
        /// </summary>
        public void OnPasswordCompleted(object sender, EventArgs e)
        {
            DoLogin();
        }

        /// <summary>
        /// Arrow-button handler wired in RegisterEvents; it starts the same DoLogin flow as
        /// completing the entry.
        /// </summary>
        public void OnLogin(object sender, EventArgs e)
        {
            DoLogin();
        }

        /// <summary>
        /// Shows the wait overlay, sets AppSettings.LoggingIn and calls LoginAsync. With withFinger
        /// true, the first argument is the password stored for AppSettings.AppId and the second is
        /// empty; with false, the first is empty and the second is the typed password. The three
        /// failure callbacks reset LoggingIn to false, while the success path leaves it true.
        /// </summary>
        async Task DoLogin(bool withFinger = false)
        {

            WaitShow("PleaseWait");

            AppSettings.LoggingIn = true;

            ProviderServices service = new ProviderServices();

            await service.LoginAsync(withFinger ? DependencyService.Get<IPasswordStorage>().GetPasswordForUsername(AppSettings.AppId, App.AppName) : string.Empty,
                                     !withFinger ? Password.Value : string.Empty,
                                     AppSettings.ProviderMobileDeviceID,
                                     App.VersionNumber,
                                     AppSettings.OsVersion,
                (new Command<LoginResponse>(async (loginresponse) => // On Response
            {
                await WaitDismiss();

                // Session must be stored before the version check below, which reads the build
                // versions from App.SessionState.Session.
                App.SessionState.Session = loginresponse.Response.Session;


                // Find returns null when no SITECORE_PASSWORD lookup is present; an empty
                // password is stored in that case.
                App.SessionState.siteCore = new NetworkCredential("", loginresponse.Response.Lookups.Lookup.Find(x => x.LookupType == "SITECORE_PASSWORD")?.LookupValue ?? string.Empty).SecurePassword;

                //Show Force Update alert for iOS/Android
                if (App.VersionNumber != Device.OnPlatform<string>(App.SessionState.Session.iOSBuildVersion, App.SessionState.Session.AndroidBuildVersion, App.SessionState.Session.AndroidBuildVersion))
                {
                    // Runs only when the app version string differs from the server build for this
                    // platform. A difference alone does not block; only a lower major.medium
                    // number does. For example, if the helper returns "2.3" for the app and "2.4"
                    // for the server, 2.3 < 2.4 shows the alert and returns. The page, LoggingIn
                    // and the typed password then stay as they are.
                    if (Device.OS == TargetPlatform.iOS)
                    {
                        if (Convert.ToDouble(VersionHelper.iOSMajorMediumVersion(App.VersionNumber)) < Convert.ToDouble(VersionHelper.iOSMajorMediumVersion(App.SessionState.Session.iOSBuildVersion)))
                        {
                            DisplayOKAlert(LoginUpdateNeededTitle, LoginUpdateNeeded);
                            return;
                        }
                    }
                    else if (Device.OS == TargetPlatform.Android)
                    {
                        // Same comparison against AndroidBuildVersion; platforms other than iOS
                        // and Android skip the check and continue.
                        if (Convert.ToDouble(VersionHelper.AndroidMajorMediumVersion(App.VersionNumber)) < Convert.ToDouble(VersionHelper.AndroidMajorMediumVersion(App.SessionState.Session.AndroidBuildVersion)))
                        {
                            DisplayOKAlert(LoginUpdateNeededTitle, LoginUpdateNeeded);
                            return;
                        }
                    }
                }

                // Lookups of type PASSWORD_REQUEST_METHOD, matched case-insensitively through
                // ToUpper and ordered by LookupSort, are saved to AppSettings.LocalLookups as
                // JSON. When none match, the value saved earlier is kept.
                List<LookupItem> languageList = new List<LookupItem>();
                languageList = loginresponse.Response.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "PASSWORD_REQUEST_METHOD").OrderBy(x => x.LookupSort).ToList();

                if (languageList.Count > 0)
                {
                    AppSettings.LocalLookups = JsonConvert.SerializeObject(languageList);
                }

                // Profile, Lookups, scrolling options, products and product links are copied
                // unconditionally. The four fields below are copied only when present, so a null
                // in the response leaves whatever the session already held.
                App.SessionState.Profile = loginresponse.Response.Profile;
                App.SessionState.Lookups = loginresponse.Response.Lookups;
                App.SessionState.ScrollingOptions = loginresponse.Response.ScrollingOptions;

                App.SessionState.Products = loginresponse.Response.Products;
                App.SessionState.ProductLinks = loginresponse.Response.ProductLinks;

                if (loginresponse.Response.ClinicalDocumentTypes != null)
                {
                    App.SessionState.ClinicalDocumentTypes = loginresponse.Response.ClinicalDocumentTypes;
                }

                if (loginresponse.Response.InformationRequests != null)
                {
                    App.SessionState.InformationRequests = loginresponse.Response.InformationRequests;
                }

                // Only the inner Assessment and Permission collections are stored, not their
                // wrapper objects.
                if (loginresponse.Response.Assessments != null)
                {
                    App.SessionState.Assessments = loginresponse.Response.Assessments.Assessment;
                }

                if (loginresponse.Response.Permissions != null)
                {
                    App.SessionState.Permissions = loginresponse.Response.Permissions.Permission;
                }

                // Every successful login sets LoggedIn and resets the three product disclaimer
                // flags, before the EULA step runs.
                AppSettings.LoggedIn = true;

                AppSettings.ProductVideoDisclaimer = false;
                AppSettings.ProductDisclaimer = false;
                AppSettings.ProductSelectionDisclaimer = false;

                // Facility and default physician fields are first copied exactly as stored in
                // AppSettings; on iOS with hasmayans set, they are overwritten below with
                // decrypted values.
                App.SessionState.LocalSettings.FacilityName = AppSettings.FacilityName;
                App.SessionState.LocalSettings.FacilityAddress1 = AppSettings.FacilityAddress1;
                App.SessionState.LocalSettings.FacilityAddress2 = AppSettings.FacilityAddress2;
                App.SessionState.LocalSettings.FacilityCity = AppSettings.FacilityCity;
                App.SessionState.LocalSettings.FacilityState = AppSettings.FacilityState;
                App.SessionState.LocalSettings.FacilityZipCode = AppSettings.FacilityZipCode;
                App.SessionState.LocalSettings.DefaultPhysicianFirstName = AppSettings.DefaultPhysicianFirstName;
                App.SessionState.LocalSettings.DefaultPhysicianLastName = AppSettings.DefaultPhysicianLastName;
                App.SessionState.LocalSettings.DefaultPhysicianNPI = AppSettings.DefaultPhysicianNPI;
                App.SessionState.LocalSettings.DefaultPhysicianEmail = AppSettings.DefaultPhysicianEmail;

                try
                {
                    // The key and salt are read from IPasswordStorage under App.AppName plus two
                    // suffixes. Each stored setting is turned into bytes with
                    // Crypto.FromStringToBytes and passed to DecryptAes with them. An exception
                    // here leaves the try block before the EULA step.
                    if (AppSettings.hasmayans && Device.RuntimePlatform=="iOS")
                    {
                            var encryptionKey = DependencyService.Get<IPasswordStorage>().GetPasswordForUsername(App.AppName + "itzel", App.AppName);
                            var salt = Crypto.FromStringToBytes(DependencyService.Get<IPasswordStorage>().GetPasswordForUsername(App.AppName + "citlalli", App.AppName));

                            App.SessionState.LocalSettings.FacilityName = Crypto.DecryptAes(Crypto.FromStringToBytes(AppSettings.FacilityName), encryptionKey, salt);
                            App.SessionState.LocalSettings.FacilityAddress1 = Crypto.DecryptAes(Crypto.FromStringToBytes(AppSettings.FacilityAddress1), encryptionKey, salt);
                            App.SessionState.LocalSettings.FacilityAddress2 = Crypto.DecryptAes(Crypto.FromStringToBytes(AppSettings.FacilityAddress2), encryptionKey, salt);
                            App.SessionState.LocalSettings.FacilityCity = Crypto.DecryptAes(Crypto.FromStringToBytes(AppSettings.FacilityCity), encryptionKey, salt);
                            App.SessionState.LocalSettings.FacilityState = Crypto.DecryptAes(Crypto.FromStringToBytes(AppSettings.FacilityState), encryptionKey, salt);
                            App.SessionState.LocalSettings.FacilityZipCode = Crypto.DecryptAes(Crypto.FromStringToBytes(AppSettings.FacilityZipCode), encryptionKey, salt);
                            App.SessionState.LocalSettings.DefaultPhysicianFirstName = Crypto.DecryptAes(Crypto.FromStringToBytes(AppSettings.DefaultPhysicianFirstName), encryptionKey, salt);
                            App.SessionState.LocalSettings.DefaultPhysicianLastName = Crypto.DecryptAes(Crypto.FromStringToBytes(AppSettings.DefaultPhysicianLastName), encryptionKey, salt);
                            App.SessionState.LocalSettings.DefaultPhysicianNPI = Crypto.DecryptAes(Crypto.FromStringToBytes(AppSettings.DefaultPhysicianNPI), encryptionKey, salt);
                            App.SessionState.LocalSettings.DefaultPhysicianEmail = Crypto.DecryptAes(Crypto.FromStringToBytes(AppSettings.DefaultPhysicianEmail), encryptionKey, salt);
                    }
                    // First throws InvalidOperationException when no lookup has the value EULA.
                    // The catch below acts only on the Android parent message, so in that case no
                    // page is pushed and the flow ends at ClearPage.
                    string EULALookupDescription = (App.SessionState.Lookups.Lookup.First(item => item.LookupValue.ToUpper() == "EULA")).LookupDescription;
                    
                    // The result is either the object GetEULAContent created itself or the
                    // non-null response it received.
                    var siteCoreEUlaResponse = await GetEULAContent(EULALookupDescription);

                    if (siteCoreEUlaResponse != null)
                    {
                        // The EULA page is pushed when the profile has no accepted date, or when
                        // the accepted calendar date is earlier than the effective date. Only
                        // .Date is compared, so acceptance one day before the effective date shows
                        // the EULA, while acceptance on the same day, at any hour, goes to the
                        // main page.
                        if (App.SessionState.Profile.EULAAcceptedDate == null || DateTime.Parse((App.SessionState.Profile.EULAAcceptedDate)?.ToString()).Date < DateTime.Parse((siteCoreEUlaResponse.EULA_Effective_Date.formatDateString())?.ToString()).Date)
                        {
                            await Navigation.PushModalAsync(new Views.EULAPage(siteCoreEUlaResponse.EULA_Text,
                                                                         siteCoreEUlaResponse.EULA_Approve_Button,
                                                                         siteCoreEUlaResponse.EULA_Banner_Text,
                                                                         "EULA"));
                        }
                        else
                        {
                            // App.MasterPage is created once and reused on later logins; it is
                            // pushed modally without animation.
                            if (App.MasterPage == null)
                            {
                                App.MasterPage = new MainMasterDetailPage();
                            }

                            await Navigation.PushModalAsync(App.MasterPage, false);
                        }
                    }
                    
                }
                catch (ArgumentNullException)
                {
                    // An ArgumentNullException in the steps above, such as a null lookup list
                    // reaching First, skips the EULA check and goes straight to the main page.
                    if (App.MasterPage == null)
                    {
                        App.MasterPage = new MainMasterDetailPage();
                    }

                    await Navigation.PushModalAsync(App.MasterPage, false);
                }
                catch(InvalidOperationException e)
                {
                    // Only one case is handled: on Android, when the reused master page still has
                    // a parent, a fresh MainMasterDetailPage is built and pushed. Any other
                    // InvalidOperationException is swallowed and the flow falls through to
                    // ClearPage.
                    if(e.Message.Contains("Page must not already have a parent.") && Device.RuntimePlatform == "Android")
                    {
                        App.MasterPage = new MainMasterDetailPage();

                        await Navigation.PushModalAsync(App.MasterPage, false);
                    }
                }



                // Clears the typed password once navigation has been requested; the early return
                // after the update alert skips this.
                ClearPage();
            })),
                (new Command<WEB500Response>(async (ionrestResponse) => // On Response
            {
                await WaitDismiss();

                // Resetting LoggingIn here marks the attempt as over, unlike the success path,
                // which leaves it set.
                AppSettings.LoggingIn = false;

                // ErrorCode is matched as a string: "100" and any unlisted code show the generic
                // login error, "101" the disabled-account alert, and "102" and "103" the update
                // alert.
                switch (ionrestResponse.ErrorCode)
                {
                    case ("100"):
                        DisplayOKAlert(LoginErrorTitle, LoginError);
                        break;
                    case ("101"):
                        // "Your account has been disabled"
                        DisplayOKAlert(LoginDisabledTitle, LoginDisabledMsg);
                        break;
                    //Check for optional or forced updates
                    case ("102"):
                    case ("103"):
                        DisplayOKAlert(LoginUpdateNeededTitle, LoginUpdateNeeded);
                        break;
                    default:
                        DisplayOKAlert(LoginErrorTitle, LoginError);
                        break;
                }

                //Clear input
                ClearPage();
            })),
                (new Command<HttpResponseMessage>(async (ionrestResponse) // on HttpResponseMessage
            => 
            {
                await WaitDismiss();

                AppSettings.LoggingIn = false;

                // A non-success HTTP response is passed whole to the HttpResponseMessage overload
                // of HandleConnectivityError before the entry is cleared.
                await HandleConnectivityError(ionrestResponse);

                //Clear input
                ClearPage();
            })),
                (new Command<string>(async (strMessage) // On Error/Exception
            => 
            {
                await WaitDismiss();
                AppSettings.LoggingIn = false;
                // Error or exception text from the service goes to the string overload of
                // HandleConnectivityError; the entry is then cleared as on the other failure
                // paths.
                await HandleConnectivityError(strMessage);

                //Clear input
                ClearPage();
            }))
            );
        }

        /// <summary>
        /// Fetches EULA content for the given item id and returns it through a local that only the
        /// success callback replaces. After the service call is awaited, the method returns
        /// whatever that local holds, so a null response or any failure yields the empty object
        /// created here. Each failure path closes the wait overlay and turns processing off.
        /// </summary>
        private async Task<SiteCoreEULAResponse> GetEULAContent(string ItemId)
        {
            SiteCoreEULAResponse sitecoreResponse = new SiteCoreEULAResponse();
            try
            {
                await new ProviderServices().GetSitecoreEULAContent(ItemId,
                       (new Command<SiteCoreEULAResponse>(async (response) => // On Response
                        {
                            // A null response keeps the empty default, closes the overlay, turns
                            // processing off and waits 100 ms.
                            if (response != null)
                            {
                                sitecoreResponse = response;
                            }
                            else
                            {
                                await WaitDismiss();
                                IsProcessingOff();
                                await Task.Delay(100);
                            }
                        })),
                                    (new Command(async (o) => // On Error
                        {
                            await WaitDismiss();
                            // When the alert returns false, the second button's choice, a tel: URI
                            // is opened with the number translated from SupportContactNumber;
                            // processing is turned off either way.
                            if (!await this.DisplayPositiveNegativeAlert(
                                Internationalization.Translate("OOPSErrorHeader"),
                                Internationalization.Translate("OOPSErrorMessage"),
                                "OK",
                                "Call PELDERIO"
                            ))
                            {
                                Device.OpenUri(new Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                            }
                            IsProcessingOff();

                        })),
                        (new Command<HttpResponseMessage>(async (ionrestResponse) // on HttpResponseMessage
                        => // on HttpResponseMessage
                        {

                            // HTTP failure: the response is handed to HandleConnectivityError
                            // after the overlay closes.
                            await WaitDismiss();
                            await HandleConnectivityError(ionrestResponse);
                            IsProcessingOff();
                        })),
                        (new Command<string>(async (strMessage) // On Error/Exception
                        => // On Error/Exception
                        {

                            // Exception text is handed to the string overload of
                            // HandleConnectivityError after the overlay closes.
                            await WaitDismiss();
                            await HandleConnectivityError(strMessage);
                            IsProcessingOff();
                        })));
            }
            catch (Exception)
            {
                // An exception thrown by the call itself is swallowed here; processing is turned
                // off, the overlay closed, and the empty default returned.
                IsProcessingOff();
                await WaitDismiss();
            }
            return sitecoreResponse;
        }

        public void OnSignUp(object sender, EventArgs e)
        {
            // Opens sign-up inside its own NavigationPage, pushed modally with the app's bar
            // colors; the push is not awaited.
            Navigation.PushModalAsync(new NavigationPage(new SignUpPage())
            {
                BarBackgroundColor = IonColors.AppBackgroundColor,
                BarTextColor = IonColors.ProfileThemeBackgroundColor
            });
        }

        public void OnForgotPassword(object sender, EventArgs e)
		{
            // Opens forgot-password the same way as sign-up: a modal NavigationPage with the same
            // bar colors, not awaited.
            Navigation.PushModalAsync(new NavigationPage(new ForgotPasswordPage())
            {
                BarBackgroundColor = IonColors.AppBackgroundColor,
                BarTextColor = IonColors.ProfileThemeBackgroundColor
            });
		}

        #endregion

        #region - Overrides -
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Resetting inEntered puts the row back in its disabled look: grey lock, placeholder
            // instead of the arrow, and the grey underline.
            Password.inEntered = false;

			// Rereading SignedUp lets the bindings pick up a sign-up completed on another page
			// since construction.
			isSignedUp = AppSettings.SignedUp;
            ClearPage();

            if (AppSettings.JustSignedUp)
            {
                return;
            }
        }

        /// <summary>
        /// Attaches the entry, arrow, sign-up and forgot-password handlers after the base
        /// registration, null-checking each control. UnRegisterEvents removes the same handlers, so
        /// the two calls must stay paired: a second registration would add each handler again, and
        /// one completion would then start two logins.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();
            if (Password != null)
            {
                Password.RegisterEvents();
                Password.AccessoryClickedEvent += OnAccessoryClickedEvent;
                Password.OnEntryCompleted += OnPasswordCompleted;
            }

            if (Login != null)
            {
                Login.RegisterEvents();
                Login.Clicked += OnLogin;
            }

            if (SignUp != null)
            {
                SignUp.Clicked += OnSignUp;
            }

            if (ForgotPassword != null)
            {
                ForgotPassword.Clicked += OnForgotPassword;
            }
        }

        /// <summary>
        /// Mirror of RegisterEvents: after the base call it detaches every handler RegisterEvents
        /// attached, control by control.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();
            if (Password != null)
            {
                Password.UnRegisterEvents();
                Password.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                Password.OnEntryCompleted -= OnPasswordCompleted;
            }
            if (Login != null)
            {
                Login.UnRegisterEvents();
                Login.Clicked -= OnLogin;
            }

            if (SignUp != null)
            {
                SignUp.Clicked -= OnSignUp;
            }

            if (ForgotPassword != null)
            {
                ForgotPassword.Clicked -= OnForgotPassword;
            }
        }

        #endregion Overrides
    }
}
