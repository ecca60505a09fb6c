/*
 * Runs the last step of a forgotten-password reset: the user types a new password twice, and it is
 * sent with the verification code given to the constructor to ProviderServices.ResetPassword. The
 * constructor builds a header bar that differs by platform, plus the form controls, then calls the
 * base Setlayout. The SetPhoneLayout override arranges those controls into the page.
 * RegisterEvents and UnRegisterEvents attach and detach the Reset click handler. On success the
 * returned profile fingerprint is saved through IPasswordStorage, and on first use the facility
 * and physician settings are encrypted with a new random key and salt.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Plugin.Settings;
using Plugin.Settings.Abstractions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using beldeLin.Styles;
using beldeLin.Controls;
using beldeLin.Utilities.AppSettings;
using beldeLin.Helpers;
using beldeLin.Helpers.PasswordStorage;

using belroRel.Helpers;
using belroRel.WebServices;
using beldeLin.Controls.iOnHealingDataEntities;
using System.Net.Http;

namespace belroRel
{
    /// <summary>
    /// Builds on iOnHEALINGBasePage, which supplies ThemeColor, EntriesList, scrollView, the wait
    /// indicator, alert helpers and the RegisterEvents/UnRegisterEvents and ClearPage hooks that
    /// this class overrides.
    /// </summary>
    public class ForgotPasswordResetPage : iOnHEALINGBasePage
    {
        #region Header
        /// <summary>
        /// These constants are translation keys, not display text. They are passed to
        /// Internationalization.Translate, to Header and TextEntryField, or to the alert helpers,
        /// which receive keys rather than resolved strings.
        /// </summary>
        const string ForgotPasswordResetTitle = "ForgotPasswordResetTitle";
        const string ForgotPasswordResetBackTitle = "ForgotPasswordResetBackTitle";
        #endregion

        #region UI
        const string ForgotPasswordResetHeader = "ForgotPasswordResetHeader";
        const string ForgotPasswordResetPasswordHeader = "ForgotPasswordResetPasswordHeader";

        const string ForgotPasswordResetCode = "ForgotPasswordResetCode";
        const string ForgotPasswordResetPassword = "ForgotPasswordResetPassword";
        const string ForgotPasswordResetPasswordConfirm = "ForgotPasswordResetPasswordConfirm";
        const string PasswordNote = "PasswordNote";

        const string ForgotPasswordResetReset = "ForgotPasswordResetReset";

        /// <summary>
        /// These keys are used by the success alert in the ResetPassword success callback. The
        /// button key below is reused by the error alert in the failure callback.
        /// </summary>
        const string ForgotPasswordResetSuccessTitle = "ForgotPasswordResetSuccessTitle";
        const string ForgotPasswordResetSuccess = "ForgotPasswordResetSuccess";

        const string ForgotPasswordResetSuccessAlertButton = "ForgotPasswordResetSuccessAlertButton";

        /// <summary>
        /// This error pair is shown both by the service failure callback and by the catch around
        /// the ResetPassword call.
        /// </summary>
        const string ForgotPasswordResetError = "ForgotPasswordResetError";

        const string ForgotPasswordResetErrorTitle = "ForgotPasswordResetErrorTitle";

        /// <summary>
        /// This pair is shown when the two values differ, and also when both are empty. Empty
        /// values fail validation and also fail the non-empty test at the else-if, so they fall
        /// through to the final else.
        /// </summary>
        const string ForgotPasswordResetPasswordMismatchTitle = "ForgotPasswordResetPasswordMismatchTitle";
        const string ForgotPasswordResetPasswordMismatch = "ForgotPasswordResetPasswordMismatch";

        /// <summary>
        /// This pair is shown when both values match and are non-empty but ValidateToResetPassword
        /// returns false.
        /// </summary>
        const string ForgotPasswordResetPasswordCriteriaTitle = "ForgotPasswordResetPasswordCriteriaTitle";
        const string ForgotPasswordResetPasswordCriteria = "ForgotPasswordResetPasswordCriteria";
        #endregion

        #region Internals
        /// <summary>
        /// Assigned in the constructor only for iOS and Android. SetPhoneLayout puts it first in
        /// the page stack.
        /// </summary>
        Xamarin.Forms.StackLayout gridHeader;

        Header PasswordHeader;

        /// <summary>
        /// Both fields are emptied by ClearPage after every reset outcome. Their Value strings are
        /// compared directly to detect a mismatch.
        /// </summary>
        TextEntryField Password;
        TextEntryField PasswordConfirm;

        Header PasswordHelp;

        Button Reset;
        #endregion

        #region Page

        /// <summary>
        /// Holds the code passed to the constructor; it is sent unchanged to ResetPassword.
        /// </summary>
        string verificationCode;
        public ForgotPasswordResetPage(string code) : base()
        {
            verificationCode = code;

            // Set before any control is created, because the title label, keyboard accessories and
            // Reset button all read ThemeColor.
            ThemeColor = IonColors.ProfileThemeBackgroundColor;

            // Hides the system navigation bar. The page draws its own header row, with a back
            // icon, in its place.
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

            NavigationPage.SetHasNavigationBar(this, false);

            Image BackLeftIcon = new Image() { Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.CenterAndExpand };
            // A single tap pops the modal stack, so the page expects to have been pushed modally.
            TapGestureRecognizer BTPTap = new TapGestureRecognizer();
            BTPTap.NumberOfTapsRequired = 1;
            BTPTap.Tapped += async (sender, e) =>
            {
                await Navigation.PopModalAsync();
            };
            BackLeftIcon.GestureRecognizers.Add(BTPTap);

            Xamarin.Forms.Label pn = new Xamarin.Forms.Label
            {
                Text = beldeLin.Languages.Internationalization.Translate(ForgotPasswordResetTitle),
                TextColor = ThemeColor,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Start
            };

            // An invisible 30-unit-wide box placed after the title. It is used only in the iOS
            // row, on the side opposite the back icon.
            BoxView bv2 = new Xamarin.Forms.BoxView
            {
                WidthRequest = 30,
                HeightRequest = 2,
                Opacity = 0,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            // Stays null until the platform switch below assigns it. Both switches handle only iOS
            // and Android.
            StackLayout innerheadline = null;

            // The iOS row includes the spacer bv2 and gets 5 top and 3 bottom padding on the outer
            // stack. The Android row leaves bv2 out and uses only 1 unit of bottom padding.
            switch (Xamarin.Forms.Device.RuntimePlatform)
            {
                case Device.iOS:
                    innerheadline = new StackLayout
                    {
                        Children = { BackLeftIcon, pn, bv2 },
                        Orientation = StackOrientation.Horizontal,
                        BackgroundColor = Color.FromHex("#e6ebed"),
                        Margin = 0
                    };
                    gridHeader = new StackLayout
                    {
                        Children = { innerheadline },
                        Orientation = StackOrientation.Vertical,
                        BackgroundColor = Color.FromHex("#e6ebed"),
                        Padding = new Thickness(0, 5, 0, 3),
                        Margin = 0
                    };

                    break;
                case Device.Android:
                    innerheadline = new StackLayout
                    {
                        Children = { BackLeftIcon, pn },
                        Orientation = StackOrientation.Horizontal,
                        BackgroundColor = Color.FromHex("#e6ebed"),
                        Margin = 0
                    };
                    gridHeader = new StackLayout
                    {
                        Children = { innerheadline },
                        Orientation = StackOrientation.Vertical,
                        BackgroundColor = Color.FromHex("#e6ebed"),
                        Padding = new Thickness(0, 0, 0, 1),
                        Margin = 0
                    };
                    break;
            }

            // A 1-unit divider under the header row. Android recolours it to the header
            // background; iOS adds it on every device except iPad.
            BoxView boxView = new Xamarin.Forms.BoxView
            {
                HeightRequest = 1,
                Color = Color.FromHex("#D1D6D8"),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            // The bar height comes from the platform IDeviceData service. On iOS, -1 is treated as
            // unknown and sets the title height used below.
            int statusheight = 0;
            string device;
            switch (Xamarin.Forms.Device.RuntimePlatform)
            {
                // Android uses a fixed 48-unit header, the AndroidBackButton image and a
                // left-aligned title.
                case Device.Android:
                    statusheight = DependencyService.Get<IDeviceData>().GetNavigationBarHeightValue();
                    BackLeftIcon.WidthRequest = 17;
                    BackLeftIcon.HeightRequest = 22;
                    BackLeftIcon.HorizontalOptions = LayoutOptions.Start;
                    BackLeftIcon.Source = ImageSource.FromFile("AndroidBackButton.png");

                    innerheadline.Padding = new Thickness(10, 0, 5, 0);
                    innerheadline.Spacing = 10;
                    BackLeftIcon.Margin = new Thickness(10);

                    pn.FontSize = 18;
                    pn.HorizontalOptions = LayoutOptions.Start;
                    pn.HeightRequest = 48;

                    gridHeader.HeightRequest = 48;

                    boxView.Color = Color.FromHex("#e6ebed");
                    boxView.Opacity = 1;
                    gridHeader.Children.Add(boxView);
                    break;
                // On iOS the top padding depends on the device name from GetDeviceExactname: names
                // containing "iPhone X" get 44, "iPad" gets 20 and no divider, and any other name
                // gets 30.
                case Device.iOS:
                    IDeviceData deviceData = DependencyService.Get<IDeviceData>();
                    device = deviceData.GetDeviceExactname();
                    statusheight = deviceData.GetNavigationBarHeightValue();
                    BackLeftIcon.WidthRequest = 20;
                    BackLeftIcon.HeightRequest = 25;
                    if (device.Contains("iPhone X"))
                    {
                        innerheadline.Padding = new Thickness(5, 44, 5, 2);
                        gridHeader.Children.Add(boxView);
                    }
                    else if (device.Contains("iPad"))
                    {
                        innerheadline.Padding = new Thickness(5, 20, 10, 10);
                    }
                    else
                    {
                        innerheadline.Padding = new Thickness(5, 30, 5, 2);
                        gridHeader.Children.Add(boxView);
                    }

                    pn.FontSize = 18;
                    // For example, a bar height of 44 gives a title height of 38, while -1 falls
                    // back to a fixed 40.
                    pn.HeightRequest = statusheight != -1 ? (statusheight - 6) : 40;
                    pn.HorizontalOptions = LayoutOptions.CenterAndExpand;

                    BackLeftIcon.HorizontalOptions = LayoutOptions.Start;
                    // The iOS back icon uses an arrow image turned 180 degrees around the Y axis
                    // by RotateYTo. That call is an animation and is not awaited.
                    BackLeftIcon.Source = ImageSource.FromFile("AccesoryCellArrowOff.png");
                    BackLeftIcon.RotateYTo(180);
                    break;
            }

            PasswordHeader = new Header(ForgotPasswordResetPasswordHeader, translate: true, typeStyle: LabelTypeStyle.H4, typeViewStyle: LabelTypeViewStyle.DefaultView);

            // Both password fields use the non-empty entry type and the Password validator. The
            // first one offers a Next key and a Next accessory so the user can move on to the
            // confirmation field.
            Password = new TextEntryField(ForgotPasswordResetPassword, entryFieldType: EntryFieldTypeStyle.EntryNotEmpty, isChangeEvent: true)
            {
                IsPassword = true,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                KeyboardAccesoryThemeColor = ThemeColor,
                Validator = beldeLin.Controls.Validators.ValidatorType.Password
            };
            // The confirmation field is last in the form, so it has no Next accessory and uses the
            // default return key.
            PasswordConfirm = new TextEntryField(ForgotPasswordResetPasswordConfirm, entryFieldType: EntryFieldTypeStyle.EntryNotEmpty, isChangeEvent: true)
            {
                IsPassword = true,
                withPrev = true,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Default,
                KeyboardAccesoryThemeColor = ThemeColor,
                Validator = beldeLin.Controls.Validators.ValidatorType.Password
            };

            // Shows the translated PasswordNote text under the fields in the Selectable header
            // style.
            PasswordHelp = new Header(PasswordNote, translate: true, typeStyle: LabelTypeStyle.H6, typeViewStyle: LabelTypeViewStyle.Selectable);

            // StyleId and AutomationId both carry the translation key, while Text carries the
            // translated label.
            Reset = new Button()
            {
                StyleId = ForgotPasswordResetReset,
                AutomationId = ForgotPasswordResetReset,
                Text = beldeLin.Languages.Internationalization.Translate(ForgotPasswordResetReset),
                Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle,
                BackgroundColor = ThemeColor
            };

            // Called last, because the layout code reads the header, fields, help text and Reset
            // button assigned above.
            Setlayout();
        }
        #endregion

        #region Layout
        /// <summary>
        /// Adds nothing to the base tablet layout; the password fields are added to EntriesList
        /// only in SetPhoneLayout.
        /// </summary>
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();

            // Entries are added in form order, Password then PasswordConfirm, before AssignTagId
            // runs.
            EntriesList.Add(Password);
            EntriesList.Add(PasswordConfirm);

            AssignTagId();

            // Stacks a 10-unit spacer and a vertical block holding the section header, a frame
            // around both password fields, and the help note.
            StackLayout content = new StackLayout { Orientation = StackOrientation.Vertical, Children = { new ContentView { HeightRequest = 10 }, new ContentVerticalStartLayout(new List<View> { PasswordHeader, new ContentFrame(new List<View> { Password, PasswordConfirm }), PasswordHelp}) }, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 0, Padding = 0 };

            content.Children.Add(new ContentView { HeightRequest = 30 });


            // Replaces the base scrollView each time the phone layout is built, wrapping the form
            // content.
            scrollView = new CustomScrollView { Content = content };

            // The expanding empty ContentView pushes the Reset button and the SetiPhoneXFooter
            // view to the bottom of the screen, below the scrolling form.
            StackLayout formgrid = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0, VerticalOptions = LayoutOptions.FillAndExpand, Children =
                {
            		gridHeader,
            		scrollView,
                    new ContentView{ VerticalOptions = LayoutOptions.FillAndExpand },
                    Reset,
                    SetiPhoneXFooter()
                }
            };

            Content = formgrid;
        }
        #endregion

        #region Events
        /// <summary>
        /// Runs Validate on both fields so each sets its own error state. When the values differ it
        /// flags both fields and clears the page. When they match it returns false at the first
        /// field still in error, checking Password before PasswordConfirm.
        /// </summary>
        bool ValidateToResetPassword()
        {
            Password.Validate();
            PasswordConfirm.Validate();

            if (Password.Value != PasswordConfirm.Value)
            {
                Password.inError = true;
                PasswordConfirm.inError = true;
                this.ClearPage();
            }
            else
            {
                // ScrollIfError comes from the base page. A true result makes this method return
                // false and stops the reset.
                if (ScrollIfError(Password))
                {
                    return false;
                }
                if (ScrollIfError(PasswordConfirm))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Async void click handler. With equal, valid values it calls the service; with equal,
        /// non-empty values that fail validation it shows the criteria alert; otherwise it shows
        /// the mismatch alert.
        /// </summary>
        public async void OnResetPasswordEvent(object sender, EventArgs e)
        {
            // The && short-circuits, so ValidateToResetPassword runs only when the two values are
            // already equal; its mismatch branch is therefore not reached from here.
            if ((Password.Value == PasswordConfirm.Value) && ValidateToResetPassword())
            {
                // Shows the wait indicator before the service call. Each of the four callbacks and
                // the catch below dismisses it.
                this.WaitShow();
                try
                {
                    ProviderServices pss = new ProviderServices();

                    // The arguments are the device ID, the verification code, the confirmed
                    // password, and four commands in this order: success with a Profile, plain
                    // failure, an HttpResponseMessage error and a string error.
                    pss.ResetPassword(AppSettings.ProviderMobileDeviceID, verificationCode, PasswordConfirm.Value, new Command<Profile>(async (Profile serverprofile) =>
                    {
                        // Dismisses the wait indicator and then empties both password fields
                        // before doing any storage work.
                        await this.WaitDismiss();
                        this.ClearPage();

                        // Saves the server profile fingerprint under AppSettings.AppId.
                        // haschichenitza is set true only when storage reports success; otherwise
                        // the encryption block is skipped, but the success alert still follows.
                        if (DependencyService.Get<IPasswordStorage>().SetPasswordForUsername(AppSettings.AppId, serverprofile.Fingerprint, App.AppName))
                        {
                            AppSettings.haschichenitza = true;

                            // While hasmayans is false, the plain setting values are first copied
                            // into session LocalSettings so the catch below can restore them.
                            if (AppSettings.hasmayans == false)
                            {
                                App.SessionState.LocalSettings.FacilityName = AppSettings.FacilityName;
                                App.SessionState.LocalSettings.FacilityAddress1 = AppSettings.FacilityAddress1;
                                App.SessionState.LocalSettings.FacilityAddress2 = AppSettings.FacilityAddress2;
                                App.SessionState.LocalSettings.FacilityZipCode = AppSettings.FacilityZipCode;
                                App.SessionState.LocalSettings.FacilityCity = AppSettings.FacilityCity;
                                App.SessionState.LocalSettings.FacilityState = AppSettings.FacilityState;
                                App.SessionState.LocalSettings.DefaultPhysicianFirstName = AppSettings.DefaultPhysicianFirstName;
                                App.SessionState.LocalSettings.DefaultPhysicianLastName = AppSettings.DefaultPhysicianLastName;
                                App.SessionState.LocalSettings.DefaultPhysicianNPI = AppSettings.DefaultPhysicianNPI;
                                App.SessionState.LocalSettings.DefaultPhysicianEmail = AppSettings.DefaultPhysicianEmail;

                                try
                                {
                                    // Creates a random key and a 16-byte salt and stores each in
                                    // password storage under App.AppName with "itzel" or
                                    // "citlalli" appended. If either store fails, the code throws
                                    // into the catch before any setting is overwritten.
                                    string encryptionKey = beldeLin.Controls.Crypto.RandomKey();
                                    byte[] salt = beldeLin.Controls.Crypto.CreateSalt(16);
                                    if (!DependencyService.Get<IPasswordStorage>().SetPasswordForUsername(App.AppName + "itzel", encryptionKey, App.AppName)
                                        || !DependencyService.Get<IPasswordStorage>().SetPasswordForUsername(App.AppName + "citlalli", beldeLin.Controls.Crypto.FromBytesToString(salt), App.AppName))
                                        throw new InvalidOperationException();

                                    // Each setting is replaced by its EncryptAes output, turned
                                    // back into a string with FromBytesToString using the same key
                                    // and salt. Setting hasmayans true afterwards makes later
                                    // successful resets skip this block.
                                    AppSettings.FacilityName = beldeLin.Controls.Crypto.FromBytesToString(beldeLin.Controls.Crypto.EncryptAes(AppSettings.FacilityName, encryptionKey, salt));
                                    AppSettings.FacilityAddress1 = beldeLin.Controls.Crypto.FromBytesToString(beldeLin.Controls.Crypto.EncryptAes(AppSettings.FacilityAddress1, encryptionKey, salt));
                                    AppSettings.FacilityAddress2 = beldeLin.Controls.Crypto.FromBytesToString(beldeLin.Controls.Crypto.EncryptAes(AppSettings.FacilityAddress2, encryptionKey, salt));
                                    AppSettings.FacilityZipCode = beldeLin.Controls.Crypto.FromBytesToString(beldeLin.Controls.Crypto.EncryptAes(AppSettings.FacilityZipCode, encryptionKey, salt));
                                    AppSettings.FacilityCity = beldeLin.Controls.Crypto.FromBytesToString(beldeLin.Controls.Crypto.EncryptAes(AppSettings.FacilityCity, encryptionKey, salt));
                                    AppSettings.FacilityState = beldeLin.Controls.Crypto.FromBytesToString(beldeLin.Controls.Crypto.EncryptAes(AppSettings.FacilityState, encryptionKey, salt));
                                    AppSettings.DefaultPhysicianFirstName = beldeLin.Controls.Crypto.FromBytesToString(beldeLin.Controls.Crypto.EncryptAes(AppSettings.DefaultPhysicianFirstName, encryptionKey, salt));
                                    AppSettings.DefaultPhysicianLastName = beldeLin.Controls.Crypto.FromBytesToString(beldeLin.Controls.Crypto.EncryptAes(AppSettings.DefaultPhysicianLastName, encryptionKey, salt));
                                    AppSettings.DefaultPhysicianNPI = beldeLin.Controls.Crypto.FromBytesToString(beldeLin.Controls.Crypto.EncryptAes(AppSettings.DefaultPhysicianNPI, encryptionKey, salt));
                                    AppSettings.DefaultPhysicianEmail = beldeLin.Controls.Crypto.FromBytesToString(beldeLin.Controls.Crypto.EncryptAes(AppSettings.DefaultPhysicianEmail, encryptionKey, salt));
                                    AppSettings.hasmayans = true;
                                }
                                catch
                                {
                                    // If any step throws, including partway through the encryption
                                    // lines, all ten settings are restored from the session copies
                                    // and hasmayans is reset to false.
                                    AppSettings.FacilityName = App.SessionState.LocalSettings.FacilityName;
                                    AppSettings.FacilityAddress1 = App.SessionState.LocalSettings.FacilityAddress1;
                                    AppSettings.FacilityAddress2 = App.SessionState.LocalSettings.FacilityAddress2;
                                    AppSettings.FacilityZipCode = App.SessionState.LocalSettings.FacilityZipCode;
                                    AppSettings.FacilityCity = App.SessionState.LocalSettings.FacilityCity;
                                    AppSettings.FacilityState = App.SessionState.LocalSettings.FacilityState;
                                    AppSettings.DefaultPhysicianFirstName = App.SessionState.LocalSettings.DefaultPhysicianFirstName;
                                    AppSettings.DefaultPhysicianLastName = App.SessionState.LocalSettings.DefaultPhysicianLastName;
                                    AppSettings.DefaultPhysicianNPI = App.SessionState.LocalSettings.DefaultPhysicianNPI;
                                    AppSettings.DefaultPhysicianEmail = App.SessionState.LocalSettings.DefaultPhysicianEmail;
                                    AppSettings.hasmayans = false;
                                }
                            }
                        }
                        // This flag is set on every success callback, whether or not the
                        // fingerprint was stored.
                        AppSettings.JustResetedPassword = true;
                        // The login page is pushed modally inside a new NavigationPage only when
                        // the alert helper returns true.
                        if (await DisplayOKAlertAsync(ForgotPasswordResetSuccessTitle, ForgotPasswordResetSuccess, ForgotPasswordResetSuccessAlertButton))
                            await Navigation.PushModalAsync(new NavigationPage(new LoginPage()) { BarBackgroundColor = IonColors.AppBackgroundColor, BarTextColor = IonColors.ProfileThemeBackgroundColor }, true);
                    }), new Command(async (o) =>
                    {
                        // Service failure: clears the flag and the fields, shows the error alert,
                        // and pops back from this modal page once it is confirmed.
                        AppSettings.haschichenitza = false;
                        this.ClearPage();
                        await WaitDismiss();
                        if (await DisplayOKAlertAsync(ForgotPasswordResetErrorTitle, ForgotPasswordResetError, ForgotPasswordResetSuccessAlertButton))
                        {
                            await Navigation.PopModalAsync();
                        }
                    }), new Command<HttpResponseMessage>(async (ionrestResponse) =>
                    {
                        // HTTP-level failure: the response is passed to the base
                        // HandleConnectivityError after the flag and the fields are cleared.
                        AppSettings.haschichenitza = false;
                        this.ClearPage();
                        await this.WaitDismiss();
                        await this.HandleConnectivityError(ionrestResponse);
                    }), new Command<string>(async (strMessage) =>
                    {
                        // String message failure: handled the same way, with the message text
                        // passed to HandleConnectivityError.
                        AppSettings.haschichenitza = false;
                        this.ClearPage();
                        await this.WaitDismiss();
                        await this.HandleConnectivityError(strMessage);
                    }));
                }
                catch
                {
                    // Because ResetPassword is not awaited, this catch sees only exceptions thrown
                    // before that call returns.
                    await this.WaitDismiss();

                    this.ClearPage();
                    DisplayOKAlert(ForgotPasswordResetErrorTitle, ForgotPasswordResetError);
                    return;
                }
            }
            else if (Password.Value == PasswordConfirm.Value && !string.IsNullOrEmpty(Password.Value))
            {
                // Values match and are non-empty but failed validation, so the criteria alert is
                // shown instead of the mismatch alert.
                DisplayOKAlert(ForgotPasswordResetPasswordCriteriaTitle, ForgotPasswordResetPasswordCriteria);
            }
            else
            {
                // Reached when the values differ or when both are empty.
                DisplayOKAlert(ForgotPasswordResetPasswordMismatchTitle, ForgotPasswordResetPasswordMismatch);
            }
        }

        /// <summary>
        /// Extends the base ClearPage by emptying both password values. It runs after each reset
        /// outcome and after a mismatch is found.
        /// </summary>
        public override void ClearPage()
        {
            base.ClearPage();
            Password.Value = string.Empty;
            PasswordConfirm.Value = string.Empty;
        }
        #endregion

        #region Register events
        /// <summary>
        /// Hooks each password field's own events and routes its accessory clicks to
        /// OnAccessoryClickedEvent, then wires Reset to OnResetPasswordEvent. The null checks skip
        /// any control not yet created.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();
            if (Password != null)
            {
                Password.RegisterEvents();
                Password.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (PasswordConfirm != null)
            {
                PasswordConfirm.RegisterEvents();
                PasswordConfirm.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (Reset != null)
                Reset.Clicked += OnResetPasswordEvent;
        }
        #endregion

        #region Unregister events
        /// <summary>
        /// Mirrors RegisterEvents one for one. Removing the same handlers keeps a later re-register
        /// from attaching OnResetPasswordEvent twice, which would otherwise run two resets per
        /// click.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();
            if (Password != null)
            {
                Password.UnRegisterEvents();
                Password.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (PasswordConfirm != null)
            {
                PasswordConfirm.UnRegisterEvents();
                PasswordConfirm.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (Reset != null)
                Reset.Clicked -= OnResetPasswordEvent;
        }
        #endregion
    }
}
