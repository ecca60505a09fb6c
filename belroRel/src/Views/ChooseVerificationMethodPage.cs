/*
 * Builds a Xamarin.Forms page where the user chooses whether a verification code is sent to an
 * email address or to a phone number, for either the sign-up flow or the forgot-password flow. The
 * constructor stores the mode flag and the provider details, then SetUI creates every control and
 * ends by calling SetPhoneLayout, which places them in a scroll view with two hidden popups
 * layered over it. RegisterEvents wires the option group, the SMS terms checkbox and the buttons.
 * Choosing an option writes the delivery type into App.SessionState, and the send button's request
 * reads it back. After a successful request the matching popup waits for dismissal, then
 * ValidateEmailPage is pushed modally.
 */
#region

using beldeLin;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities.AppSettings;
using belroRel.Helpers;
using belroRel.WebServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using static beldeLin.Styles.IonStyles;
using RadioButtonGroup = beldeLin.Controls.RadioButtonGroup;

#endregion

namespace belroRel.Views
{
    /// <summary>
    ///     This page lets select the Email or Mobile Phone Number for
    ///     Validation of information through verification code
    /// </summary>
    public class ChooseVerificationMethodPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// Translation keys for the forgot-password variant of the page. Each constant's value
        /// equals its own name and is passed to Internationalization.Translate or to controls that
        /// take a key.
        /// </summary>
        private const string ForgotPasswordPasscodeAlertTitle = "ForgotPasswordPasscodeAlertTitle";
        private const string ForgotPasswordPasscodeAlert = "ForgotPasswordPasscodeAlert";
        private const string ForgotPasswordPasscodeAlertButton = "ForgotPasswordPasscodeAlertButton";
        private const string ForgotPasswordPasscodeErrorTitle = "ForgotPasswordPasscodeErrorTitle";
        private const string ForgotPasswordError = "ForgotPasswordError";
        private const string ForgotPasswordErrorTitle = "ForgotPasswordErrorTitle";
        private const string SMSTERMSDocumentPageTitle = "SMSTERMSDocumentPageTitle";

        private const string VerificationMethodThankYouForgotPasswordSubText =
            "VerificationMethodThankYouForgotPasswordSubText";

        private const string VerificationMethodSelectionHeaderForgotPassword =
            "VerificationMethodSelectionHeaderForgotPassword";

        private const string VerificationMethodThankYouForgotPasswordEmailSubText =
            "VerificationMethodThankYouForgotPasswordEmailSubText";

        private const string VerificationMethodSendCodeTextForgotPassword = "VerificationMethodSendCodeTextForgotPassword";

        /// <summary>
        /// Public translation keys for the page's shared text, so other code can refer to the same
        /// keys through this class.
        /// </summary>
        public const string VerificationMethodTitle = "VerificationMethodTitle";
        public const string VerificationMethodThankYouText = "VerificationMethodThankYouText";
        public const string VerificationMethodThankYouSubText = "VerificationMethodThankYouSubText";

        public const string VerificationMethodSelectionHeader = "VerificationMethodSelectionHeader";
        public const string VerificationMethodSelectionMethod1 = "VerificationMethodSelectionMethod1";
        public const string VerificationMethodSelectionMethod2 = "VerificationMethodSelectionMethod2";

        public const string VerificationMethodTermsHeader = "VerificationMethodTermsHeader";
        public const string VerificationMethodSMSTermsText1 = "VerificationMethodSMSTermsText1";
        public const string VerificationMethodSMSTermsText2 = "VerificationMethodSMSTermsText2";

        public const string VerificationMethodInfoText = "VerificationMethodInfoText";

        public const string VerificationMethodSendCodeText = "VerificationMethodSendCodeText";

        public const string SignUpSubmit = "SignUpSubmit";

        public const string SignUpEnterVerificationCodePopupHeader = "SignUpEnterVerificationCodePopupHeader";

        public const string SignUpEnterVerificationCodePopupSuggestionText =
            "SignUpEnterVerificationCodePopupSuggestionText";

        public const string SignUpEnterVerificationCodePopupSuggestionTextPhone =
            "SignUpEnterVerificationCodePopupSuggestionTextPhone";

        public const string SignUpEnterVerificationCodePopupOKBtnText = "SignUpEnterVerificationCodePopupOKBtnText";

        public const string VerificationMethodTermsAcceptText = "VerificationMethodTermsAcceptText";
        public const string SupportContactNumber = "SupportContactNumber";
        public const string VerificationMethodSMSChargesText = "VerificationMethodSMSChargesText";
        public const string CancelText = "Cancel";

        /// <summary>
        /// Top bar holding the back arrow and title. SetUI creates it only in its iOS and Android
        /// branches, and the platform switch then adjusts its padding and divider.
        /// </summary>
        private StackLayout gridHeader;

        private Label thankYouLbl,
            thankYouSubHeaderLbl;

        /// <summary>
        /// Shown only in forgot-password mode. It replaces the two thank-you labels that sign-up
        /// mode shows.
        /// </summary>
        private InfoHeader forgotPasswordInfoHeader;

        private Header verificationMethodHeader;
        /// <summary>
        /// Email/phone choice. Its SelectionChanged handler sets the delivery type and toggles the
        /// SMS terms controls.
        /// </summary>
        private RadioButtonGroup verificationMethodGroup;
        private InfoHeader infoHeader;
        private Header SMSTermsConditionsdHeader;
        /// <summary>
        /// A multi-selection group given a single option, so it works as the SMS terms checkbox
        /// that gates SendCodeBtn when the text option is chosen.
        /// </summary>
        private RadioButtonGroup SMSTermsRadioBtn;
        private Label SMSTermsConditionsLink;

        public string SMSTermsConditionsLinkText = "SMSTermsConditionsTextLink";

        /// <summary>
        /// Underline sits beneath the SMS terms link label; cancelUnderline sits beneath the cancel
        /// button's text.
        /// </summary>
        private ContentView Underline, cancelUnderline;

        // Terms and Cond for SMS : Checkbox with clickable label
        private StackLayout
            SMSTermsLayout, SMSTermsConditionsLayout,
            SMSLayout;

        private Button SendCodeBtn;
        /// <summary>
        /// Full-page overlays that start hidden. After a successful code request one is shown, and
        /// the handler polls its IsVisible until the user dismisses it before navigating on.
        /// </summary>
        private SignUpPopupOKAlert popupPageEmail, popupPagePhoneNumber;
        private Button cancelBtn;
        private StackLayout CancelStackLayout;
        private StackLayout InfoHeaderLayout;
        /// <summary>
        /// True for sign-up, false for forgot password. It selects modal or stack navigation, which
        /// labels are visible, where the option values come from, and which code request runs.
        /// </summary>
        private bool isSignup;
        /// <summary>
        /// Set only through the constructor and used in forgot-password mode. A non-null
        /// providerMobile also changes the info header text and keeps infoHeader visible.
        /// </summary>
        private string providerLastName;
        private string providerEmail;
        private string providerMobile;

        /// <summary>
        ///     Constructor
        /// </summary>
        public ChooseVerificationMethodPage(bool isSignUp = true, string lastName = null, string email = null,
            string mobile = null)
        {
            // Set before SetUI because many controls copy ThemeColor when they are constructed.
            ThemeColor = IonColors.ProfileThemeBackgroundColor;

            NavigationPage.SetHasNavigationBar(this, false);
            isSignup = isSignUp;
            providerLastName = lastName;
            providerEmail = email;
            providerMobile = mobile;
            // SetUI reads isSignup and the provider fields, so it has to run after they are
            // assigned above.
            SetUI();
        }

        /// <summary>
        /// Creates all controls from the current mode and session data, then builds the page
        /// content through SetPhoneLayout. Calling it again replaces every control instance.
        /// </summary>
        public void SetUI()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            var backButton = new Image
            {
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.NumberOfTapsRequired = 1;
            // In sign-up mode the page is popped from the modal stack, otherwise from the
            // navigation stack. CancelBtn_Clicked applies the same rule.
            tapGestureRecognizer.Tapped += async (sender, e) =>
            {
                if (isSignup)
                    await Navigation.PopModalAsync();
                else
                    await Navigation.PopAsync();
            };
            backButton.GestureRecognizers.Add(tapGestureRecognizer);

            var title = new Label
            {
                Text = Internationalization.Translate(VerificationMethodTitle),
                TextColor = ThemeColor,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            title.VerticalOptions = LayoutOptions.Start;

            // Transparent spacer, 30 wide and 2 high. It is placed after the title only in the iOS
            // header row.
            var subTitle = new BoxView
            {
                WidthRequest = 30,
                HeightRequest = 2,
                Opacity = 0,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            // The header row and its container are built per platform. The Android row leaves out
            // the spacer and uses 1 unit of bottom padding instead of the iOS 5/3 top/bottom
            // padding.
            StackLayout sl = null;
            if (Device.RuntimePlatform == Device.iOS)
            {
                sl = new StackLayout
                {
                    Children = {backButton, title, subTitle},
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = Color.FromHex("#e6ebed"),
                    Margin = 0
                };

                gridHeader = new StackLayout
                {
                    Children = {sl},
                    Orientation = StackOrientation.Vertical,
                    BackgroundColor = Color.FromHex("#e6ebed"),
                    Padding = new Thickness(0, 5, 0, 3),
                    Margin = 0
                };
            }

            if (Device.RuntimePlatform == Device.Android)
            {
                sl = new StackLayout
                {
                    Children = {backButton, title},
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = Color.FromHex("#e6ebed"),
                    Margin = 0
                };

                gridHeader = new StackLayout
                {
                    Children = {sl},
                    Orientation = StackOrientation.Vertical,
                    BackgroundColor = Color.FromHex("#e6ebed"),
                    Padding = new Thickness(0, 0, 0, 1),
                    Margin = 0
                };
            }
            // Filled from the device service in the switch below. On iOS a value of -1 makes the
            // title fall back to a fixed height.
            var notchHeight = 0;
            var divider = new BoxView
            {
                HeightRequest = 1,
                Color = Color.FromHex("#D1D6D8"),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Check the platform to alter padding to accomodate the notch on x devices
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    // On Android the navigation bar height is read but not used further here. The
                    // header gets a fixed height of 48 and a divider coloured like the bar.
                    notchHeight = DependencyService.Get<IDeviceData>().GetNavigationBarHeightValue();
                    backButton.WidthRequest = 17;
                    backButton.HeightRequest = 22;
                    backButton.HorizontalOptions = LayoutOptions.Start;
                    backButton.Source = ImageSource.FromFile("AndroidBackButton.png");
                    sl.Padding = new Thickness(10, 0, 5, 0); //Left, Top, Right, Bottom
                    sl.Spacing = 10d;
                    backButton.Margin = new Thickness(10);
                    title.FontSize = 18;
                    title.HorizontalOptions = LayoutOptions.Start;
                    title.HeightRequest = 48;
                    gridHeader.HeightRequest = 48;
                    divider.Color = Color.FromHex("#e6ebed");
                    divider.Opacity = 1;
                    gridHeader.Children.Add(divider);
                    break;
                case Device.iOS:
                    var device = DependencyService.Get<IDeviceData>();
                    var deviceName = device.GetDeviceExactname();
                    notchHeight = device.GetNavigationBarHeightValue();
                    backButton.WidthRequest = 20;
                    backButton.HeightRequest = 25;
                    // Top padding depends on the device name. Any name containing "iPhone X" gets
                    // 44, a name containing "iPad" gets 20 with no divider, and every other device
                    // gets 30 with a divider.
                    if (deviceName.Contains("iPhone X"))
                    {
                        sl.Padding = new Thickness(5, 44, 5, 2); //Left, Top, Right, Bottom
                        gridHeader.Children.Add(divider);
                    }
                    else if (deviceName.Contains("iPad"))
                    {
                        sl.Padding = new Thickness(5, 20, 10, 10); //Left, Top, Right, Bottom
                    }
                    else
                    {
                        sl.Padding = new Thickness(5, 30, 5, 2); //Left, Top, Right, Bottom
                        gridHeader.Children.Add(divider);
                    }

                    title.FontSize = 18;
                    // For example, a reported height of 44 gives a title height of 38, while -1
                    // gives 40.
                    title.HeightRequest = notchHeight != -1 ? notchHeight - 6 : 40;
                    title.HorizontalOptions = LayoutOptions.CenterAndExpand;
                    backButton.HorizontalOptions = LayoutOptions.Start;
                    backButton.Source = ImageSource.FromFile("AccesoryCellArrowOff.png");
                    // Starts a 250 ms rotation of the arrow image by 180 degrees around the Y
                    // axis, mirroring it horizontally. The animation is not awaited.
                    backButton.RotateYTo(180, 250);
                    break;
            }

            // The two thank-you labels are visible only in sign-up mode, and each picks its font
            // file name by platform.
            thankYouLbl = new Label
            {
                Text = Internationalization.Translate(VerificationMethodThankYouText),
                TextColor = IonColors.OutcomesThemeBackgroundColor,
                FontSize = 16,
                FontFamily = Device.RuntimePlatform == Device.iOS ? "Gesta-Medium" : "GestaMedium.otf",
                Margin = 10,
                IsVisible = isSignup
            };
            thankYouSubHeaderLbl = new Label
            {
                Text = Internationalization.Translate(VerificationMethodThankYouSubText),
                TextColor = IonColors.EntryColor,
                FontSize = 16,
                FontFamily = Device.RuntimePlatform == Device.iOS ? "Gesta-Medium" : "GestaMedium.otf",
                Margin = 10,
                IsVisible = isSignup
            };

            // The text key depends only on whether providerMobile is null. An empty string still
            // selects the mobile text, whereas the option list below skips an empty mobile.
            forgotPasswordInfoHeader = new InfoHeader(
                providerMobile != null
                    ? VerificationMethodThankYouForgotPasswordSubText
                    : VerificationMethodThankYouForgotPasswordEmailSubText,
                "InformationHelp.png")
            {
                BackgroundColor = ThemeColor,
                IsVisible = !isSignup
            };

            verificationMethodHeader = new Header(
                isSignup ? VerificationMethodSelectionHeader : VerificationMethodSelectionHeaderForgotPassword, true,
                LabelTypeStyle.SubHeaderTextStyle, LabelTypeViewStyle.ContainerTextStyle);

            verificationMethodGroup = new RadioButtonGroup(RadioButtonLabelTypeStyle.GroupLabelStyle,
                RadioButtonLabelTypeStyle.Default, RadioButtonLabelTypeStyle.SubContent)
            {
                WithSingleSelection = true,
                HiddenTopSeparator = true,
                SelectedColorTheme = "BlueCircleSelected.png"
            };

            // The email option is always added first and the phone option second. Each label is
            // the translated method name, one separator character, a space and the address or
            // number. The phone label adds a new line and the translated SMS charges text.
            var options = new List<string>();
            if (isSignup)
            {
                options.Add(Internationalization.Translate(VerificationMethodSelectionMethod1) +
                            Convert.ToChar(58).ToString() + " " + App.SessionState.Profile.EmailAddress);
                // In sign-up mode MobilePhoneNo is preferred, and PhoneNo from the profile is used
                // when MobilePhoneNo is null.
                if (App.SessionState.Profile.MobilePhoneNo != null)
                    options.Add(Internationalization.Translate(VerificationMethodSelectionMethod2) +
                                Convert.ToChar(58).ToString() + " " + App.SessionState.Profile.MobilePhoneNo +
                                Environment.NewLine +
                                Internationalization.Translate(VerificationMethodSMSChargesText));
                else
                    options.Add(Internationalization.Translate(VerificationMethodSelectionMethod2) +
                                Convert.ToChar(58).ToString() + " " + App.SessionState.Profile.PhoneNo +
                                Environment.NewLine +
                                Internationalization.Translate(VerificationMethodSMSChargesText));
            }
            else
            {
                options.Add(Internationalization.Translate(VerificationMethodSelectionMethod1) +
                            Convert.ToChar(58).ToString() + " " + providerEmail);
                // In forgot-password mode the phone option is added only for a non-null, non-empty
                // providerMobile, so the group can hold the email option alone.
                if (providerMobile != null && providerMobile != string.Empty)
                    options.Add(Internationalization.Translate(VerificationMethodSelectionMethod2) +
                                Convert.ToChar(58).ToString() + " " + providerMobile + Environment.NewLine +
                                Internationalization.Translate(VerificationMethodSMSChargesText));
            }

            verificationMethodGroup.SetOptions(options, false);
            // Index 0 exists in both modes because the email option is always added.
            verificationMethodGroup.LabeledRadioButtons[0].HiddenTopSeparator = true;

            // The SMS terms header and SMSTermsLayout start hidden.
            // OnSMSVerificationSelectionChanged shows them only while the text option is selected.
            SMSTermsConditionsdHeader = new Header(VerificationMethodTermsHeader, true, LabelTypeStyle.SubHeaderTextStyle,
                LabelTypeViewStyle.ContainerTextStyle) {IsVisible = false};
            SMSTermsRadioBtn = new RadioButtonGroup(RadioButtonLabelTypeStyle.GroupLabelStyle,
                RadioButtonLabelTypeStyle.Default, RadioButtonLabelTypeStyle.SubContent)
            {
                WithSingleSelection = false,
                HiddenTopSeparator = true,
                SelectedColorTheme = "BlueCircleSelected.png",
                HorizontalOptions = LayoutOptions.Start
            };
            SMSTermsRadioBtn.SetOption(Internationalization.Translate(VerificationMethodSMSTermsText1), false);
            SMSTermsRadioBtn.LabeledRadioButton.HiddenTopSeparator = true;
            // Bold link text placed next to the checkbox. It sits above Underline inside
            // SMSTermsConditionsLayout, which carries the tap gesture.
            SMSTermsConditionsLink = new Label
            {
                Text = " " + Internationalization.Translate(VerificationMethodSMSTermsText2), FontAttributes = FontAttributes.Bold, TextColor = ThemeColor, HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.White,
                Margin = new Thickness(0,12,0,0),
                FontFamily = Device.RuntimePlatform == Device.iOS ? "Gesta-Regular" : "GestaRegular.otf",
                FontSize =  14
            };

            Underline = new ContentView()
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = ThemeColor,
                Margin = new Thickness(4, 1, 0, 0)
            };
            SMSTermsConditionsLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.White,
                Spacing = 0,
                Padding = 0,
                Margin = new Thickness(0, 4, 2, 0),
                Children = { SMSTermsConditionsLink,
                    Underline }
            };
            SMSLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0,
                Margin = new Thickness(0, 0, 0, 0),
                Padding = 0,
                BackgroundColor = Color.White,
                Children = {
                    SMSTermsRadioBtn,
                    SMSTermsConditionsLayout
                }
            };
            // Outer row holding the checkbox and link. Its IsVisible is the one switched by the
            // option handler.
            SMSTermsLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0,
                Margin = new Thickness(10, 3, 10, 10),
                Padding = 0,
                BackgroundColor = Color.White,
                IsVisible = false,
                Children = {
                    SMSLayout
                }
            };

            // A tap on the link shows a wait indicator and loads lookups of type "SITECORE". It
            // sorts them by LookupSort and takes the description of the first entry whose value is
            // "SMS_TERMS" (compared upper-cased) as the item id. The content fetched for that id
            // is then opened in a modal document page.
            var tapGesture = new TapGestureRecognizer();
            SMSTermsConditionsLayout.GestureRecognizers.Add(tapGesture);
            tapGesture.Tapped += async (s, e) =>
            {
                WaitShow("PleaseWait");
                var providerServices = new ProviderServices();
                var lookupList = await providerServices.GetLookupsByType("SITECORE");
                var ID = lookupList.Where(item => item.LookupType.ToUpper() == "SITECORE").OrderBy(x => x.LookupSort).ToList()
                    .Where(item => item.LookupValue.ToUpper() == "SMS_TERMS").First().LookupDescription;
                SiteCoreSMSTermsResponse sitecoreLookup = await GetSiteCoreSMSContent(ID);
                // The indicator is dismissed and the terms page opened only for a non-null
                // response. The body shown is its TermsandConditions field.
                if (sitecoreLookup != null)
                {
                    await WaitDismiss();
                    await DisplayFiles(sitecoreLookup.TermsandConditions);
                }
            };


            // Visible in sign-up mode or when a provider mobile was given. Its wrapper
            // InfoHeaderLayout is then shown or hidden by the option handler.
            infoHeader = new InfoHeader(VerificationMethodInfoText, "Attention_Icon.png")
            {
                BackgroundColor = ThemeColor,
                IsVisible = isSignup || providerMobile != null
            };

            InfoHeaderLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 3, 10, 10),
                Spacing = 0,
                Padding = 0,
                BackgroundColor = ThemeColor,
                Children = { infoHeader }
            };

            // Cancel appears only in sign-up mode. The button's -5 bottom margin and the
            // underline's -15 top margin pull the line up under the button text.
            cancelBtn = new Button
            {
                Text = Internationalization.Translate(CancelText),
                FontAttributes = FontAttributes.Bold,
                TextColor = ThemeColor,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 0, 0, -5),
                IsVisible = isSignup
            };

            cancelUnderline = new ContentView()
            {
                HeightRequest = 1,
                WidthRequest = 1,
                BackgroundColor = ThemeColor,
                Margin = Device.RuntimePlatform == Device.Android ? new Thickness(10, -15, 10, 10) : new Thickness(2, -15, 2, 6)
            };

            CancelStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 0, 0, 0),
                Children = { cancelBtn, cancelUnderline }
            };

            // Starts disabled. It is enabled when email is chosen, or when text is chosen and the
            // SMS terms checkbox is on.
            SendCodeBtn = new Button
            {
                StyleId = SignUpSubmit,
                AutomationId = SignUpSubmit,
                Text = isSignup ?
                    Internationalization.Translate(VerificationMethodSendCodeText) :
                    Internationalization.Translate(VerificationMethodSendCodeTextForgotPassword),
                Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle,
                BackgroundColor = ThemeColor,
                IsEnabled = false
            };

            // SetUI finishes by assembling the layout, so the page has content as soon as the
            // constructor returns.
            SetPhoneLayout();
        }


        /// <summary>
        /// Each subscription made here is removed one-for-one in UnRegisterEvents. Each radio
        /// group's own RegisterEvents is called before its SelectionChanged is subscribed.
        /// </summary>
        public override void RegisterEvents()
        { 
            if (SMSTermsRadioBtn != null)
            {
                SMSTermsRadioBtn.RegisterEvents();
                SMSTermsRadioBtn.SelectionChanged += OnSMSTermsAccepted;
            }
            if (SendCodeBtn != null)
                SendCodeBtn.Clicked += SendCodeBtn_Clicked;
            if (cancelBtn != null)
                cancelBtn.Clicked += CancelBtn_Clicked;
            if (verificationMethodGroup != null)
            {
                verificationMethodGroup.RegisterEvents();
                verificationMethodGroup.SelectionChanged += OnSMSVerificationSelectionChanged;
            }
        }

        /// <summary>
        /// Same navigation rule as the header back arrow. The returned pop task is not awaited.
        /// </summary>
        private void CancelBtn_Clicked(object sender, EventArgs e)
        {
            if (isSignup)
                Navigation.PopModalAsync();
            else
                Navigation.PopAsync();
        }



        /// <summary>
        /// Opens the given terms content in an EULAPage pushed modally with animation, titled with
        /// the translated SMS terms title. The two middle arguments are empty strings.
        /// </summary>
        private async Task DisplayFiles(string source)
        {
            await Navigation.PushModalAsync(new EULAPage(source, "", "", Internationalization.Translate(SMSTERMSDocumentPageTitle)), true);
        }

        // This is when Terms and conditions entry is checked
        private void OnSMSTermsAccepted(object sender, EventArgs e)
        {
            // The send button simply follows the checkbox state: checked enables it, unchecked
            // disables it.
            if (SMSTermsRadioBtn.LabeledRadioButton.Value)
            {
                SendCodeBtn.IsEnabled = true;
            }
            else
            {
                SendCodeBtn.IsEnabled = false;
            }
        }

        /* To get the content page for check box for Terms and conditions for SMS*/
        private async Task<SiteCoreSMSTermsResponse> GetSiteCoreSMSContent(string ItemId)
        {
            // Starts with a new, empty response, so this method does not return null. The success
            // callback replaces it with the service response. What is returned is whatever the
            // variable holds when GetSMSTermsConditions completes.
            SiteCoreSMSTermsResponse sitecoreResponse = new SiteCoreSMSTermsResponse();
            try
            {
                var providerServices = new ProviderServices();

                // The service takes four callbacks in this order: success with a response, a
                // general failure, a failed HTTP response, and an error message string.
                // RequestCode and RequestEmailVerificationCode below use the same four-callback
                // shape.
                await providerServices.GetSMSTermsConditions(ItemId, new Command<SiteCoreSMSTermsResponse>(async response =>
                {
                    if (response != null)
                    {
                        sitecoreResponse = response;
                        await WaitDismiss();
                        IsProcessingOff();
                    }
                    else
                    {
                        await WaitDismiss();
                        IsProcessingOff();
                        await Task.Delay(100);
                    }
                }), new Command(async o =>
                {
                    await WaitDismiss();
 
                    // The alert offers "OK" and a call option. The negated check means only the
                    // second choice dials the translated support number through a tel: URI.
                    if (!await DisplayPositiveNegativeAlert(Internationalization.Translate("OOPSErrorHeader"),
                        Internationalization.Translate("OOPSErrorMessage"), "OK", "Call PELDERIO"))
                    {
                        Device.OpenUri(new Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                    }
                    IsProcessingOff();
                }), new Command<HttpResponseMessage>(async ionrestResponse =>
                {
                    await WaitDismiss();
                    await HandleConnectivityError(ionrestResponse);
                    IsProcessingOff();
                }), new Command<string>(async strMessage =>
                {
                    await WaitDismiss();
                    await HandleConnectivityError(strMessage);
                    IsProcessingOff();
                }));
            }
            catch (Exception)
            {
                IsProcessingOff();
                await WaitDismiss();
            }

            return sitecoreResponse;
        }

        /// <summary>
        /// Calls the base first, then undoes every subscription made in RegisterEvents, including
        /// the radio groups' own event registration.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();
            if (SMSTermsRadioBtn != null)
            {
                SMSTermsRadioBtn.UnRegisterEvents();
                SMSTermsRadioBtn.SelectionChanged -= OnSMSTermsAccepted;
            }

            if (SendCodeBtn != null)
                    SendCodeBtn.Clicked -= SendCodeBtn_Clicked;
            if (verificationMethodGroup != null)
            {
                verificationMethodGroup.UnRegisterEvents();
                verificationMethodGroup.SelectionChanged -= OnSMSVerificationSelectionChanged;
            }
            if (cancelBtn != null)
                cancelBtn.Clicked -= CancelBtn_Clicked;
        }

        /// <summary>
        /// Decides the delivery type by looking for the substrings "TEXT TO" or "EMAIL TO" in the
        /// selected option's label, compared case-sensitively. The translated method names
        /// therefore have to contain them. Example: text is picked with the checkbox off, so Send
        /// is disabled and the terms appear. Ticking the box enables Send through
        /// OnSMSTermsAccepted. Switching to email hides the terms, clears the box and enables Send.
        /// </summary>
        private void OnSMSVerificationSelectionChanged(object sender, EventArgs e)
        {
            foreach (var verificationOption in verificationMethodGroup.LabeledRadioButtons)
            {
                if (verificationOption.Value && verificationOption.myLabel.Text.Contains("TEXT TO"))
                {
                    if (!SMSTermsRadioBtn.LabeledRadioButton.Value)
                    {
                        SendCodeBtn.IsEnabled = false;
                    }
                    else
                    {
                        SendCodeBtn.IsEnabled = true;
                    }
                    SMSTermsConditionsdHeader.IsVisible = SMSTermsLayout.IsVisible = true;
                    // Delivery type "2" marks the text route. Both code requests pass this value
                    // on and use it to pick the phone popup.
                    App.SessionState.VerificationCodeDeliveryTpe = "2";
                    InfoHeaderLayout.IsVisible = true;
                }
                else if (verificationOption.Value && verificationOption.myLabel.Text.Contains("EMAIL TO"))
                {
                    SMSTermsConditionsdHeader.IsVisible = SMSTermsLayout.IsVisible = false;
                    // Delivery type "1" marks the email route. SetOff clears the terms checkbox,
                    // so returning to text requires accepting the terms again.
                    App.SessionState.VerificationCodeDeliveryTpe = "1";
                    SendCodeBtn.IsEnabled = true;
                    SMSTermsRadioBtn.SetOff();
                    InfoHeaderLayout.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Runs the sign-up request or the forgot-password request according to the mode fixed at
        /// construction.
        /// </summary>
        private void SendCodeBtn_Clicked(object sender, EventArgs e)
        {
            if (isSignup)
            {
                OnRequestForSignUpcode();
            }
            else
            {
                OnRequestForgotPasswordCodeEvent();
            }
        }

        /// <summary>
        /// Phone and tablet idioms both get the phone layout. Any other idiom leaves the content
        /// unchanged.
        /// </summary>
        public void Setlayout()
        {
            if (Device.Idiom == TargetIdiom.Phone)
            {
                SetPhoneLayout();
            }
            else if (Device.Idiom == TargetIdiom.Tablet)
            {
                SetPhoneLayout();
            }
        }

        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        /// <summary>
        /// Rebuilds the page content from the controls SetUI created, so it must run after them.
        /// The scroll view stacks the thank-you frame, the option header and group, the SMS terms
        /// header and row, the info row and spacers. The fixed top bar and the cancel and send
        /// controls sit outside the scroll view.
        /// </summary>
        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();
            var contentStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 10,
                Padding = 0,
                Children =
                {
                    new ContentView {HeightRequest = 10},
                    new ContentFrame(new List<View>
                    {
                        thankYouLbl, thankYouSubHeaderLbl, forgotPasswordInfoHeader
                    }),
                    verificationMethodHeader,
                    new ContentFrame(new List<View>
                    {
                        verificationMethodGroup
                    }),
                    SMSTermsConditionsdHeader,
                    SMSTermsLayout,
                    InfoHeaderLayout,
                    new ContentView {HeightRequest = 30},
                    new ContentView {HeightRequest = 30},
                    new ContentView {VerticalOptions = LayoutOptions.FillAndExpand}
                }
            };

            // Assigns the inherited scrollView member, which is not declared in this class.
            scrollView = new CustomScrollView
            {
                Content = contentStackLayout
            };

            var mainLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Children =
                    {gridHeader, scrollView, new ContentView {VerticalOptions = LayoutOptions.FillAndExpand},
                    CancelStackLayout,SendCodeBtn, SetiPhoneXFooter()
                }
            };

            // New popup instances are created on every layout pass. The request handlers read
            // these fields when they run, so they use the most recent instances.
            popupPageEmail = new SignUpPopupOKAlert(SignUpEnterVerificationCodePopupHeader,
                SignUpEnterVerificationCodePopupSuggestionText, ThemeColor, SignUpEnterVerificationCodePopupOKBtnText)
            { IsVisible = false };
            popupPagePhoneNumber = new SignUpPopupOKAlert(SignUpEnterVerificationCodePopupHeader,
                 SignUpEnterVerificationCodePopupSuggestionTextPhone, ThemeColor, SignUpEnterVerificationCodePopupOKBtnText)
            { IsVisible = false };

            var absoluteLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Each child uses the proportional rectangle 0,0,1,1 with AbsoluteLayoutFlags.All, so
            // it covers the whole page. The popups are added after mainLayout and sit on top of it
            // when visible.
            absoluteLayout.Children.Add(mainLayout,
              Rectangle.FromLTRB(0, 0, 1, 1),
            AbsoluteLayoutFlags.All);

            absoluteLayout.Children.Add(popupPageEmail,
              Rectangle.FromLTRB(0, 0, 1, 1),
            AbsoluteLayoutFlags.All);

            absoluteLayout.Children.Add(popupPagePhoneNumber,
              Rectangle.FromLTRB(0, 0, 1, 1),
            AbsoluteLayoutFlags.All);

            Content = absoluteLayout;
        }

        /// <summary>
        /// Request for Signup/password verification code
        /// </summary>
        public async void OnRequestForgotPasswordCodeEvent()
        {
            WaitShow("PleaseWait");

            var providerServices = new ProviderServices();

            providerServices.RequestCode(AppSettings.ProviderMobileDeviceID, providerLastName, providerEmail,App.SessionState.VerificationCodeDeliveryTpe,new Command(async o =>
            {
                await WaitDismiss();
                if (App.SessionState.VerificationCodeDeliveryTpe == "2")
                {
                    popupPagePhoneNumber.IsVisible = true;
                    while (popupPagePhoneNumber.IsVisible)
                    {
                        await Task.Delay(20);
                    }
                }
                else
                {
                    popupPageEmail.IsVisible = true;
                    while (popupPageEmail.IsVisible)
                    {
                        await Task.Delay(20);
                    }
                }

                ClearPage();
                await Navigation.PushModalAsync(new NavigationPage(new ValidateEmailPage(true, providerLastName,providerEmail))
                {
                    BarBackgroundColor = IonColors.AppBackgroundColor,
                    BarTextColor = IonColors.ProfileThemeBackgroundColor
                }, true);
            }), new Command(async o =>
            {
                await WaitDismiss();
                ClearPage();

                // A general failure shows the forgot-password error alert, which takes translation
                // keys rather than translated text.
                DisplayOKAlert(ForgotPasswordErrorTitle,
                    ForgotPasswordError);
            }), new Command<HttpResponseMessage>(async ionrestResponse =>
            {
                await WaitDismiss();
                ClearPage();
                await HandleConnectivityError(ionrestResponse);
            }), new Command<string>(async strMessage =>
            {
                await WaitDismiss();
                ClearPage();
                await HandleConnectivityError(strMessage);
            }));
        }

        /// <summary>
        /// Request for Signup verification code
        /// </summary>
        public async void OnRequestForSignUpcode()
        {
            var sessionID = App.SessionState.Session.SessionID;

            var providerService = new ProviderServices();

            providerService.RequestEmailVerificationCode(sessionID,
                App.SessionState.VerificationCodeDeliveryTpe, new Command(async o =>
                {
                    await WaitDismiss();

                    if (App.SessionState.VerificationCodeDeliveryTpe == "2")
                    {
                        popupPagePhoneNumber.IsVisible = true;
                        while (popupPagePhoneNumber.IsVisible)
                        {
                            await Task.Delay(20);
                        }
                    }
                    else
                    {
                        popupPageEmail.IsVisible = true;
                        while (popupPageEmail.IsVisible)
                        {
                            await Task.Delay(20);
                        }
                    }

                    Application.Current.Properties["IsNewUser"] = "true";
                    AppSettings.JustSignedUp = true;
                    ClearPage();
                    await Navigation.PushModalAsync(new NavigationPage(new ValidateEmailPage(false))
                    {
                        BarBackgroundColor = IonColors.AppBackgroundColor,
                        BarTextColor = IonColors.ProfileThemeBackgroundColor
                    }, true);
                }), new Command(async o =>
                {
                    await WaitDismiss();
                    ClearPage();
                    // A general failure offers the same OK-or-call alert as the terms fetch.
                    // Choosing the call option dials the translated support number.
                    if (!await DisplayPositiveNegativeAlert(Internationalization.Translate("OOPSErrorHeader"),
                        Internationalization.Translate("OOPSErrorMessage"), "OK", "Call PELDERIO"))
                    {
                        Device.OpenUri(new Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                    }
                }), new Command<HttpResponseMessage>(async ionrestResponse =>
                {
                    await WaitDismiss();
                    ClearPage();
                    await HandleConnectivityError(ionrestResponse);
                }), new Command<string>(async strMessage =>
                {
                    await WaitDismiss();
                    ClearPage();
                    await HandleConnectivityError(strMessage);
                }));
        }
    }
}
