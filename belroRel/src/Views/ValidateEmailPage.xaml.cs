/*
 * Shows a screen where a provider types a six-digit verification code, in one of two modes fixed
 * at construction: confirming a new sign-up, or continuing a forgotten-password reset. The
 * constructor builds a platform-specific header bar and every control, SetPhoneLayout arranges
 * them, and RegisterEvents and UnRegisterEvents attach and detach the handlers. Submit either
 * passes the code on to ForgotPasswordResetPage or checks it through
 * ProviderServices.EmailVerification. Request New Code either asks for a fresh reset code, or
 * re-runs ProviderSignup and then requests a new code. Every service call receives success,
 * failure, HTTP-error and message-error commands, and each callback that ends a flow first
 * dismisses the wait indicator shown before the call.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities.AppSettings;
using belroRel.Helpers;
using belroRel.WebServices;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Label = Xamarin.Forms.Label;

namespace belroRel.Views
{
    public class ValidateEmailPage : iOnHEALINGBasePage
    {
        #region Constants

        const string ValidateEmailTitle = "Enter Verification Code";
        const string ValidateEmailBackTitle = " ";
        /// <summary>
        /// Most values from here on are keys looked up through Internationalization.Translate or
        /// handed to DisplayOKAlert, not the text shown. A few, such as ValidateEmailFeildHeader,
        /// are passed as literal text.
        /// </summary>
        const string ValidateEmailHeader = "ValidateEmailHeader";
        const string ValidateMobileHeader = "ValidateSMSHeader";
        const string ForgotPasswordValidateEmailHeader = "ForgotPasswordValidateEmailHeader";
        const string ForgotPasswordValidateSMSHeader = "ForgotPasswordValidateSMSHeader";
        const string ValidateEmailFeildHeader = "ENTER VERIFICATION CODE";
        const string ValidateEmailVerificationHeader = "Enter Verification Code";
        const string ValidateEmailVerificationCode = "ForgotPasswordProviderLastName";
        const string ForgotPasswordProviderEmail = "ForgotPasswordProviderEmail";
        const string ForgotPasswordProviderPhoneNumber = "ForgotPasswordProviderPhoneNumber";
        const string ForgotPasswordCodeHeader = "ForgotPasswordCodeHeader";
        const string ForgotPasswordCodeMethod = "ForgotPasswordCodeMethod";
        const string ForgotPasswordRequestCode = "ForgotPasswordRequestCode";
        const string ForgotPasswordError = "ForgotPasswordError";
        const string ForgotPasswordErrorTitle = "ForgotPasswordErrorTitle";
        const string ForgotPasswordPasscodeAlertTitle = "ForgotPasswordPasscodeAlertTitle";
        const string ForgotPasswordPasscodeAlert = "ForgotPasswordPasscodeAlert";
        const string ForgotPasswordPasscodeAlertButton = "ForgotPasswordPasscodeAlertButton";
        const string ForgotPasswordPasscodeErrorTitle = "ForgotPasswordPasscodeErrorTitle";
        public const string SignUpSubmit = "SUBMIT";
        public const string ValidateEmailRequestNewCodeText = "ValidateEmailRequestNewCodeText";
        const string ValidationErrorTitle = "USER VERIFICATION ";
        const string ValidationPasscodeAlert = "The verification code that was entered does not match our records. Please try again or request a new code.";
        const string ValidateEmailMultiplefailedAttemptsHeaderText = "ValidateEmailMultiplefailedAttemptsHeaderText";
        const string ValidateEmailMultiplefailedAttemptsBodyText = "ValidateEmailMultiplefailedAttemptsBodyText";
        const string ValidateEmailCodeGeneratedSuccessfullyHeaderText = "ValidateEmailCodeGeneratedSuccessfullyHeaderText";
        const string ValidateEmailCodeGeneratedSuccessfullyBodyText = "ValidateEmailCodeGeneratedSuccessfullyBodyText";
        const string ValidateEmailInvalidVerificationCodeHeaderText = "ValidateEmailInvalidVerificationCodeHeaderText";
        const string ValidateEmailInvalidVerificationCodeBodyText = "ValidateEmailInvalidVerificationCodeBodyText";
        const string SupportContactNumber = "SupportContactNumber";
        const string ValidateEmailCodeGeneratedSuccessfullyBodyTextForgotPassword = "ValidateEmailCodeGeneratedSuccessfullyBodyTextForgotPassword";

        #endregion

        #region fields
        /// <summary>
        /// Custom title bar that replaces the hidden navigation bar. It is built only in the iOS
        /// and Android branches of the constructor and is placed first in the page by
        /// SetPhoneLayout.
        /// </summary>
        StackLayout gridHeader;
        InfoHeader Header;
        Header ProviderHeader;
        PhoneButton CustomerSupportHelp;
        /// <summary>
        /// Single numeric entry that holds the code. Submit reads it through Value, and it is
        /// marked inError when the server rejects the code.
        /// </summary>
        TextEntryField ProviderVerificatonCode;
        Button Submit;
        Button RequestNewCodeButton;
        /// <summary>
        /// Chooses the branch taken by both button handlers: the reset flow when true, the sign-up
        /// flow when false.
        /// </summary>
        bool isForgotPassword = false;
        /// <summary>
        /// Set only in forgot-password mode and passed to RequestCode when a new reset code is
        /// requested. In sign-up mode it and ProviderEmail stay null.
        /// </summary>
        string ProviderLastName;
        string ProviderEmail;
        #endregion

        #region constructors
        public ValidateEmailPage(bool isForgotPwd = false, string lastName = null, string email = null) : base()
        {
            isForgotPassword = isForgotPwd;
            // ThemeColor is set before any control is built, because the title label, buttons,
            // entry accessory and support button all copy it.
            ThemeColor = IonColors.ProfileThemeBackgroundColor;
            base.Title = Internationalization.Translate("Enter Verification Code");
            if (isForgotPwd)
            {
                ProviderLastName = lastName;
                ProviderEmail = email;
            }
            // The system bar is hidden, so gridHeader and the back image below are the only way
            // back from this page.
            NavigationPage.SetHasNavigationBar(this, false);
            Image back = new Image
            {
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            TapGestureRecognizer backTapped = new TapGestureRecognizer();
            backTapped.NumberOfTapsRequired = 1;
            // A single tap on the back image pops the top modal page off the modal stack.
            backTapped.Tapped += async (sender, e) => await Navigation.PopModalAsync();
            back.GestureRecognizers.Add(backTapped);
            var Titlelabel = new Xamarin.Forms.Label
            {
                Text = Internationalization.Translate("Enter Verification Code"),
                TextColor = ThemeColor,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Start
            };
            // Invisible 30-wide spacer used only on iOS. It sits at the right end to balance the
            // back image on the left, so the title, which is CenterAndExpand on iOS, lands near
            // the middle.
            BoxView box = new BoxView()
            {
                WidthRequest = 30,
                HeightRequest = 2,
                Opacity = 0,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            // Stays null on any platform other than iOS and Android; the switch below then changes
            // nothing.
            StackLayout navi = null;
            if (Device.RuntimePlatform == Device.iOS)
            {
                navi = new StackLayout
                {
                    Children = { back, Titlelabel, box },
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = Color.FromHex("#e6ebed"),
                    Margin = 0.0,
                };
                gridHeader = new StackLayout
                {
                    Children = { navi },
                    Orientation = StackOrientation.Vertical,
                    BackgroundColor = Color.FromHex("#e6ebed"),
                    Padding = new Thickness(0, 5, 0, 3),
                    Margin = 0.0,
                };
            }

            // The Android bar omits the spacer, because its title is left-aligned in the switch
            // below.
            if (Device.RuntimePlatform == Device.Android)
            {
                navi = new StackLayout
                {
                    Children = { back, Titlelabel },
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = Color.FromHex("#e6ebed"),
                    Margin = 0.0,
                };
                gridHeader = new StackLayout
                {
                    Children = { navi },
                    Orientation = StackOrientation.Vertical,
                    BackgroundColor = Color.FromHex("#e6ebed"),
                    Padding = new Thickness(0, 0, 0, 1),
                    Margin = 0.0
                };
            }

            // Receives the navigation bar height from the device service. A value of -1 is treated
            // as unavailable when the iOS title height is worked out.
            var i = 0;
            // One-unit separator under the bar. Android recolours it to match the bar and always
            // adds it. On iOS it is added for every device except iPad.
            BoxView BackBox = new BoxView()
            {
                HeightRequest = 1,
                Color = Color.FromHex("#D1D6D8"),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    i = DependencyService.Get<IDeviceData>().GetNavigationBarHeightValue();
                    back.WidthRequest = 17;
                    back.HeightRequest = 22;
                    back.HorizontalOptions = LayoutOptions.Start;
                    back.Source = ImageSource.FromFile("AndroidBackButton.png");
                    navi.Padding = new Thickness(10, 0, 5, 0);
                    navi.Spacing = 10;
                    back.Margin = new Thickness(10);
                    Titlelabel.FontSize = 18;
                    Titlelabel.HorizontalOptions = LayoutOptions.Start;
                    Titlelabel.HeightRequest = 48;
                    gridHeader.HeightRequest = 48;
                    BackBox.Color = Color.FromHex("#e6ebed");
                    BackBox.Opacity = 1;
                    gridHeader.Children.Add(BackBox);
                    break;
                case Device.iOS:
                    // The device name is matched by substring, and "iPhone X" is tested first. Any
                    // name containing it takes the 44-unit top inset, even if it also contains
                    // other words.
                    var mDevicename = DependencyService.Get<IDeviceData>().GetDeviceExactname();

                    i = DependencyService.Get<IDeviceData>().GetNavigationBarHeightValue();
                    back.WidthRequest = 20;
                    back.HeightRequest = 25;
                    if (mDevicename.Contains("iPhone X"))
                    {
                        // Top padding keeps the bar's contents below the status area: 44 on
                        // "iPhone X" names, 20 on iPad and 30 on other iPhones.
                        navi.Padding = new Thickness(5, 44, 5, 2);
                        gridHeader.Children.Add(BackBox);
                    }
                    else
                    {
                        if (mDevicename.Contains("iPad"))
                        {
                            navi.Padding = new Thickness(5, 20, 10, 10);
                        }
                        else
                        {
                            navi.Padding = new Thickness(5, 30, 5, 2);
                            gridHeader.Children.Add(BackBox);
                        }
                    }
                    Titlelabel.FontSize = 18;
                    // Example: a reported height of 44 gives a 38-high title. A value of -1 falls
                    // back to 40.
                    Titlelabel.HeightRequest = i != -1 ? i - 6 : 40;
                    Titlelabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                    back.HorizontalOptions = LayoutOptions.Start;
                    back.Source = ImageSource.FromFile("AccesoryCellArrowOff.png");
                    // Rotating 180 degrees around the Y axis mirrors the arrow image horizontally.
                    back.RotateYTo(180);
                    break;
            }
            // The header text depends on the mode and on the delivery type. "1" selects the email
            // wording, and any other value selects the SMS wording.
            if (isForgotPwd)
            {
                if (App.SessionState.VerificationCodeDeliveryTpe == "1")
                {
                    Header = new InfoHeader(Internationalization.Translate(ForgotPasswordValidateEmailHeader), "InformationHelp.png");
                }
                else
                {
                    Header = new InfoHeader(Internationalization.Translate(ForgotPasswordValidateSMSHeader), "InformationHelp.png");
                }
            }
            else
            {
                if (App.SessionState.VerificationCodeDeliveryTpe == "1")
                {
                    Header = new InfoHeader(Internationalization.Translate(ValidateEmailHeader), "InformationHelp.png");
                }
                else
                {
                    Header = new InfoHeader(Internationalization.Translate(ValidateMobileHeader), "InformationHelp.png");
                }
            }
            ProviderHeader = new Header(ValidateEmailFeildHeader, true, LabelTypeStyle.ColoredText, LabelTypeViewStyle.Uppercase);
            // Numeric keyboard, with at most six characters and values from 0 to 999999, so codes
            // can be typed with leading zeros.
            ProviderVerificatonCode = new TextEntryField("Enter Verification Code", EntryFieldTypeStyle.UnMasked, EntryFieldTypeStyle.Numeric, EntryFieldTypeViewStyle.Uppercase, true, false)
            {
                Keyboard = Keyboard.Numeric,
                withPrev = false,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 6, //Maximum characters allowed in the TextEntryField
                NumericFormat = "######", // Format for the number
                MinNumericValue = 0, // minimum value
                MaxNumericValue = 999999, // maximum value
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };

            CustomerSupportHelp = new PhoneButton("CustomerSupport", "CustomerSupportPhoneNumberText", "CustomerSupportPhoneNumber")
            {
                StyleId = "CustomerSupport",
                AutomationId = "CustomerSupport",
                SetThemeColor = ThemeColor,
            };

            RequestNewCodeButton = new Button
            {
                StyleId = ValidateEmailRequestNewCodeText,
                AutomationId = ValidateEmailRequestNewCodeText,
                Text = Internationalization.Translate(ValidateEmailRequestNewCodeText),
                Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle,
                BackgroundColor = ThemeColor,
            };

            Submit = new Button
            {
                StyleId = SignUpSubmit,
                AutomationId = SignUpSubmit,
                Text = Internationalization.Translate(SignUpSubmit),
                Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle,
                BackgroundColor = ThemeColor,
            };

            // Runs only after every control field has been assigned. SetPhoneLayout places
            // gridHeader, Header, ProviderHeader, the code entry, CustomerSupportHelp and both
            // buttons.
            Setlayout();
        }
        #endregion

        #region Methods

        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();
            // The code entry is added to the base page's EntriesList before base.AssignTagId is
            // called.
            EntriesList.Add(ProviderVerificatonCode);



            base.AssignTagId();



            // Scrollable body: a 10-high gap, the info header in a themed frame, the field header,
            // the framed entry and the support phone button, then a 30-high gap.
            StackLayout stacklayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,

                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,

                Children =
                {

                    new ContentView () { HeightRequest = 10 },
                    new ContentVerticalStartLayout (
                        new List<View> (){
							new ContentFrame(new List<View> (){Header})
							{
								SetBackgroundColor = ThemeColor,
							},
                            ProviderHeader,
                            new ContentFrame(new List<View> (){ProviderVerificatonCode}),

                            CustomerSupportHelp
                        }),
                    new ContentView () { HeightRequest = 30 },
                }
            };

            scrollView = new CustomScrollView
            {
                Content = stacklayout,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The two buttons sit outside the scroll view, below it, so they stay in place while
            // the body scrolls. SetiPhoneXFooter closes the stack.
            StackLayout main = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    gridHeader,scrollView ,
                    RequestNewCodeButton,
                    new ContentView () { HeightRequest = 1 },
                    Submit,SetiPhoneXFooter()
                }
            };
            Content = main;

        }

        /// <summary>
        /// Returns true when the entry passes its own validation. ScrollIfError reports an error as
        /// true, so its result is inverted here.
        /// </summary>
        bool ValidateVerificationCode()
        {
            ProviderVerificatonCode.Validate(false);
            if (ScrollIfError(ProviderVerificatonCode))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Dispatches by mode. Both callees are async void, so this catch only sees exceptions
        /// thrown before their first await; any failure after that is not caught here.
        /// </summary>
        void OnRequestNewCodeButtonEvent(object sender, EventArgs e)
        {
            try
            {
                if (isForgotPassword)
                {
                    OnRequestNewCodeForForgotPassword();
                }
                else
                {
                    GenerateNewCode();
                }
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Sign-up path. It re-sends the stored provider through ProviderSignup to refresh the
        /// session, and on success calls SendNewCodeToEmailAPI. The wait indicator shown here is
        /// not dismissed in the success callback; SendNewCodeToEmailAPI's callbacks dismiss it.
        /// </summary>
        async void GenerateNewCode()
        {
            try
            {
                WaitShow("PleaseWait");
                Provider newProvider = new Provider();
                newProvider = App.SessionState.Provider;
                ProviderServices providerservices = new ProviderServices();
                // The four commands are, in order: success with the login response, plain failure,
                // an HTTP error response and an error message.
                await providerservices.ProviderSignup(newProvider, new Command<LoginResponse>(loginresponse =>
                {
                    AppSettings.MobileDeviceId = loginresponse.Response.MobileDevice.MobileDeviceID;
                    // ProviderMobileDeviceID is taken from the session, not from the MobileDevice
                    // object. It is the value OnRequestNewCodeForForgotPassword later sends with
                    // RequestCode.
                    AppSettings.ProviderMobileDeviceID = loginresponse.Response.Session.MobileDeviceID;
                    App.SessionState.Session = loginresponse.Response.Session;
                    App.SessionState.Profile = loginresponse.Response.Profile;
                    App.SessionState.Lookups = loginresponse.Response.Lookups;
                    App.SessionState.ScrollingOptions = loginresponse.Response.ScrollingOptions;
                    App.SessionState.Products = loginresponse.Response.Products;
                    App.SessionState.ProductLinks = loginresponse.Response.ProductLinks;
                    // Find returns null when no lookup of this type exists; an empty password is
                    // stored in that case. The lookup value is kept only as the SecureString
                    // produced by NetworkCredential.
                    App.SessionState.siteCore = new System.Net.NetworkCredential("", loginresponse.Response.Lookups.Lookup.Find(x => x.LookupType == "SITECORE_PASSWORD")?.LookupValue ?? string.Empty).SecurePassword;

                    // InformationRequests is replaced only when the response carries some, so an
                    // earlier value survives a response without them.
                    if (loginresponse.Response.InformationRequests != null)
                        App.SessionState.InformationRequests = loginresponse.Response.InformationRequests;

                    // Runs only after the session fields above are stored, because it reads
                    // Session.SessionID and the profile contact details.
                    SendNewCodeToEmailAPI();
                }),
                new Command(async (o) =>
                {
                    await WaitDismiss();
                    DisplayOKAlert("ConnectionErrorTitle", "ConnectionError", false, null);
                    // A plain failure also clears the SignedUp flag, on top of the connection
                    // alert.
                    AppSettings.SignedUp = false;
                }),
                new Command<HttpResponseMessage>(async (ionrestResponse) =>
                {
                    await WaitDismiss();
                    await HandleConnectivityError(ionrestResponse);

                }),
                new Command<string>(async (strMessage) =>
                {
                    await WaitDismiss();
                    await HandleConnectivityError(strMessage);
                }));
            }
            catch (Exception e)
            {
                // Exceptions raised by the ProviderSignup call itself reach this catch and are
                // shown with their message.
                await DisplayAlert("Error", e.Message, "OK");
            }
        }



        /// <summary>
        /// Reset path. It requests a new code with the device id stored at sign-up and the last
        /// name and email given at construction. RequestCode is not awaited, and every outcome
        /// calls ClearPage after dismissing the wait indicator.
        /// </summary>
        public async void OnRequestNewCodeForForgotPassword()
        {
            this.WaitShow("PleaseWait");
            ProviderServices providerService = new ProviderServices();
            providerService.RequestCode(AppSettings.ProviderMobileDeviceID, ProviderLastName, ProviderEmail, App.SessionState.VerificationCodeDeliveryTpe,
                            new Command(async (o) =>
                            {
                                await WaitDismiss();
                                ClearPage();
                                // On success the forgot-password variant of the body text is
                                // shown; the sign-up path uses a formatted message instead.
                                DisplayOKAlert(ValidateEmailCodeGeneratedSuccessfullyHeaderText, ValidateEmailCodeGeneratedSuccessfullyBodyTextForgotPassword, false, null);
                            }), new Command(async (o) =>
                            {
                                await WaitDismiss();
                                ClearPage();
                                DisplayOKAlert(ForgotPasswordErrorTitle, ForgotPasswordError, false, null);
                            }),
                            new Command<HttpResponseMessage>(async (ionrestResponse) =>
                            {
                                await WaitDismiss();
                                ClearPage();
                                await HandleConnectivityError(ionrestResponse);
                            }),
                           new Command<string>(async (strMessage) =>
                           {
                               await WaitDismiss();
                               ClearPage();
                               await HandleConnectivityError(strMessage);
                           }));
        }

        /// <summary>
        /// Asks the server to send a new code for the current session over the delivery type in
        /// session state. The success alert names where the code went.
        /// </summary>
        void SendNewCodeToEmailAPI()
        {
            ProviderServices providerServices = new ProviderServices();
            var sessionId = App.SessionState.Session.SessionID;
            string codeGeneratedMsg = "";
            providerServices.RequestEmailVerificationCode(sessionId, App.SessionState.VerificationCodeDeliveryTpe, new Command(async (o) =>
            {
                await WaitDismiss();

                // Delivery type "2" puts the mobile number into the message; every other value
                // puts the email address in. The translated text is used as a format string with
                // that single argument.
                if ("2".Equals(App.SessionState.VerificationCodeDeliveryTpe))
                {
                    codeGeneratedMsg = string.Format(Internationalization.Translate(ValidateEmailCodeGeneratedSuccessfullyBodyText), App.SessionState.Profile.MobilePhoneNo);
                }
                else
                {
                    codeGeneratedMsg = string.Format(Internationalization.Translate(ValidateEmailCodeGeneratedSuccessfullyBodyText), App.SessionState.Profile.EmailAddress);
                }
                DisplayOKAlert(ValidateEmailCodeGeneratedSuccessfullyHeaderText, codeGeneratedMsg, false, null);
            }),
            new Command(async (o) =>
            {
                await WaitDismiss();

                // The support number is dialled through a tel: URI only when the two-button alert
                // returns false. When it returns true, nothing more happens.
                if (!await DisplayPositiveNegativeAlert(
                                     Internationalization.Translate("OOPSErrorHeader"),
                                     Internationalization.Translate("OOPSErrorMessage"),
                                     "OK", "Call PELDERIO"))
                {
                    Device.OpenUri(new Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                }
            }),
            new Command<HttpResponseMessage>(async (ionrestResponse) =>
            {
                await WaitDismiss();
                await HandleConnectivityError(ionrestResponse);
            }),
           new Command<string>(async (strMessage) =>
           {
               await WaitDismiss();
               await HandleConnectivityError(strMessage);
           }));
        }
        /// <summary>
        /// Checks the entry first. In reset mode the code is not sent to the server here; it is
        /// passed unchanged to ForgotPasswordResetPage. In sign-up mode it is checked with the
        /// provider id through EmailVerification.
        /// </summary>
        public async void OnSubmitEvent(object sender, EventArgs e)
        {
            if (ValidateVerificationCode())
            {
                if (isForgotPassword)
                {
                    // The reset page is pushed modally inside its own NavigationPage, with the app
                    // background and profile theme colours on the bar.
                    await Navigation.PushModalAsync(new NavigationPage(new ForgotPasswordResetPage(ProviderVerificatonCode.Value)) { BarBackgroundColor = IonColors.AppBackgroundColor, BarTextColor = IonColors.ProfileThemeBackgroundColor }, true);

                }
                else
                {
                    WaitShow("PleaseWait");
                    ProviderServices providerServices = new ProviderServices();

                    // The provider id is sent as a string, together with the raw entry value.
                    providerServices.EmailVerification(App.SessionState.Profile.ProviderID.ToString(), ProviderVerificatonCode.Value,
                            new Command<List<ValidateEmailResponse>>(async (validateemailresponse) =>
                            {
                                await WaitDismiss();
                                ClearPage();
                                OnboardingViewModel.Input MyInput = new OnboardingViewModel.Input()
                                {

                                    DisplayName = App.SessionState.Profile.FirstName,
                                    IsModal = true
                                };

                                // Only the first list element is read. IsVerified is lower-cased
                                // before the comparison, so "True" and "TRUE" also count as
                                // verified.
                                if (validateemailresponse[0].IsVerified.ToLower().Equals("true"))
                                {
                                    // A verified code sets all three sign-in flags before
                                    // LoginPage is pushed modally; the push is not awaited.
                                    AppSettings.JustSignedUp = true;
                                    AppSettings.SignedUp = true;
                                    AppSettings.LoggedIn = true;

                                    Navigation.PushModalAsync(new LoginPage());
                                }
                                else
                                {
                                    // Any rejection marks the entry as in error before the alert
                                    // is shown.
                                    ProviderVerificatonCode.inError = true;
                                    switch (validateemailresponse[0].Type)
                                    {
                                        // "LimitReached" and "Invalid" both show the
                                        // multiple-failed-attempts alert. Any other type shows the
                                        // invalid-code alert.
                                        case "LimitReached":

                                            DisplayOKAlert(ValidateEmailMultiplefailedAttemptsHeaderText, ValidateEmailMultiplefailedAttemptsBodyText, false, null);

                                            break;
                                        case "Invalid":

                                            DisplayOKAlert(ValidateEmailMultiplefailedAttemptsHeaderText, ValidateEmailMultiplefailedAttemptsBodyText, false, null);
                                            break;
                                        default:

                                            DisplayOKAlert(ValidateEmailInvalidVerificationCodeHeaderText, ValidateEmailInvalidVerificationCodeBodyText, false, null);
                                            break;
                                    }
                                }
                            }), new Command(async (o) =>
                            {
                                await WaitDismiss();
                                ClearPage();
                                // A plain failure of the verification call shows the same
                                // invalid-code alert as an unknown rejection type.
                                DisplayOKAlert(ValidateEmailInvalidVerificationCodeHeaderText, ValidateEmailInvalidVerificationCodeBodyText, false, null);
                            }),
                            new Command<HttpResponseMessage>(async (ionrestResponse) =>
                            {
                                await WaitDismiss();
                                ClearPage();
                                await HandleConnectivityError(ionrestResponse);

                            }),
                            new Command<string>(async (strMessage) =>
                            {
                                await WaitDismiss();
                                ClearPage();
                                await HandleConnectivityError(strMessage);
                            }));
                }
            }
            else
            {
                // Reached when the entry fails local validation; no request is made in that case.
                DisplayOKAlert("ValidationTitle", "ValidationMessage", false, null);
            }

        }



        /// <summary>
        /// Each subscription is guarded against a null control. The accessory event of the entry is
        /// routed to the base page's handler.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();
            if (ProviderVerificatonCode != null)
            {
                ProviderVerificatonCode.RegisterEvents();
                ProviderVerificatonCode.AccessoryClickedEvent += base.OnAccessoryClickedEvent;
            }

            if (RequestNewCodeButton != null)
            {
                RequestNewCodeButton.Clicked += OnRequestNewCodeButtonEvent;

            }



            if (Submit != null)
            {
                Submit.Clicked += this.OnSubmitEvent;
            }
            if (CustomerSupportHelp != null)
                CustomerSupportHelp.RegisterEvents();
        }

        /// <summary>
        /// Mirrors RegisterEvents one for one. Each += there has a matching -= here, so a register
        /// and unregister cycle leaves no duplicate handler behind.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();

            if (ProviderVerificatonCode != null)
            {
                ProviderVerificatonCode.UnRegisterEvents();
                ProviderVerificatonCode.AccessoryClickedEvent -= base.OnAccessoryClickedEvent;
            }

            if (RequestNewCodeButton != null)
            {
                RequestNewCodeButton.Clicked -= OnRequestNewCodeButtonEvent;
            }



            if (Submit != null)
            {
                Submit.Clicked -= this.OnSubmitEvent;
            }
            if (CustomerSupportHelp != null)
                CustomerSupportHelp.UnRegisterEvents();

        }
        #endregion
    }
}
