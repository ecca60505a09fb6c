/*
 * Runs a forgot-password screen that collects a last name and an email address and asks a provider
 * web service which verification options exist for that account. The constructor builds a
 * platform-specific header bar and the entry controls, then calls Setlayout and Populate.
 * SetPhoneLayout places the controls on the page. Populate fills the hidden method radio group
 * from cached, session or web-service lookups. Continue_Clicked validates the fields, posts them
 * to GetVerificationOptions and either pushes ChooseVerificationMethodPage or shows an error
 * through one of four callbacks. OnAppearing closes the modal once AppSettings.JustResetedPassword
 * is set, and RegisterEvents and UnRegisterEvents attach and detach every handler in matching
 * pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Xamarin.Forms;
using beldeLin.Controls;
using beldeLin.Controls.lanlaLioDataEntities;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Utilities.AppSettings;
using belroRel.Helpers;
using belroRel.WebServices;
using belroRel.Views;
using RadioButtonGroup = beldeLin.Controls.RadioButtonGroup;

namespace belroRel
{
    public class ForgotPasswordPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// These constants are translation keys passed to Internationalization.Translate, the
        /// control constructors or DisplayOKAlert, not the text the user sees.
        /// </summary>
        private const string ForgotPasswordTitle = "ForgotPasswordTitle";
        private const string ForgotPasswordBackTitle = "ForgotPasswordBackTitle";
        private const string ForgotPasswordHeader = "ForgotPasswordHeader";
        private const string ForgotPasswordProviderHeader = "ForgotPasswordProviderHeader";
        private const string ForgotPasswordProviderLastName = "ForgotPasswordProviderLastName";
        private const string ForgotPasswordProviderEmail = "ForgotPasswordProviderEmail";
        private const string ForgotPasswordProviderPhoneNumber = "ForgotPasswordProviderPhoneNumber";
        private const string ForgotPasswordCodeHeader = "ForgotPasswordCodeHeader";
        private const string ForgotPasswordError = "ForgotPasswordError";
        private const string ForgotPasswordErrorTitle = "ForgotPasswordErrorTitle";
        private const string CreateOrderTherapyContinueText = "CreateOrderTherapyContinueText";

        /// <summary>
        /// The constructor creates every control below, so the null checks in RegisterEvents and
        /// UnRegisterEvents only matter if those run before construction finishes.
        /// </summary>
        StackLayout gridHeader = null;
        InfoHeader Header = null;
        Header ProviderHeader = null;
        TextEntryField ProviderLastName = null;
        TextEntryField ProviderEmail = null;
        TextEntryField ProviderPhoneNumber = null;
        Header CodeHeader = null;
        RadioButtonGroup CodeMethod = null;
        PhoneButton CustomerSupportHelp = null;
        Button Continue = null;
        /// <summary>
        /// Only OnCancel writes this field; the callback parameter named response inside
        /// Continue_Clicked is a separate local that shadows it.
        /// </summary>
        AppSettings.OKCancelAlertResponses response;

        public ForgotPasswordPage()
        {
            ThemeColor = beldeLin.Styles.IonColors.ProfileThemeBackgroundColor;
            Title = beldeLin.Languages.Internationalization.Translate(ForgotPasswordTitle);
            // The flag is cleared when the page is built so that OnAppearing does not close this
            // new page because of an earlier reset.
            AppSettings.JustResetedPassword = false;

            // The system navigation bar is hidden because gridHeader draws its own back button and
            // title.
            NavigationPage.SetHasNavigationBar(this, false);


            NavigationPage.SetHasNavigationBar(this, false);

            Image gridBackButton = new Image
            {
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            var gridBackButtonTapRep = new TapGestureRecognizer();
            gridBackButtonTapRep.NumberOfTapsRequired = 1;
            // Tapping the back image pops the modal stack rather than a pushed page, so it leaves
            // the whole forgot-password flow.
            gridBackButtonTapRep.Tapped += async (sender, e) =>
            {
                await Navigation.PopModalAsync();
            };

            gridBackButton.GestureRecognizers.Add(gridBackButtonTapRep);

            Label gridTitle = new Label
            {
                Text = beldeLin.Languages.Internationalization.Translate(ForgotPasswordTitle),
                TextColor = ThemeColor,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Start
            };

            // This transparent 30-wide box sits at the trailing end on iOS only, giving the
            // centered title a counterweight to the back button on the left.
            BoxView titleGap = new BoxView
            {
                WidthRequest = 30,
                HeightRequest = 2,
                Opacity = 0,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            // The iOS and Android branches each build backNTitle and gridHeader; the switch below
            // then sets sizes, images and padding for the same platform.
            StackLayout backNTitle = null;
            if (Device.RuntimePlatform == Device.iOS)
            {
                backNTitle = new StackLayout
                {
                    Children =
                    {
                        gridBackButton,
                        gridTitle,
                        titleGap,
                    },
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = Color.FromHex("#e6ebed"),
                    Margin = 0
                };
                gridHeader = new StackLayout
                {
                    Children =
                    {
                        backNTitle
                    },
                    Orientation = StackOrientation.Vertical,
                    BackgroundColor = Color.FromHex("#e6ebed"),
                    Padding = new Thickness(0, 5, 0, 3),
                    Margin = 0
                };
            }
            if (Device.RuntimePlatform == Device.Android)
            {
                backNTitle = new StackLayout
                {
                    Children =
                    {
                        gridBackButton,
                        gridTitle
                    },
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = Color.FromHex("#e6ebed"),
                    Margin = 0
                };
                gridHeader = new StackLayout
                {
                    Children =
                    {
                        backNTitle
                    },
                    Orientation = StackOrientation.Vertical,
                    BackgroundColor = Color.FromHex("#e6ebed"),
                    Padding = new Thickness(0, 0, 0, 1),
                    Margin = 0
                };
            }

            // A value of -1 from GetNavigationBarHeightValue is treated as unavailable on the iOS
            // branch.
            int topPadding = 0;
            BoxView lineSeparator = new BoxView
            {
                HeightRequest = 1,
                Color = Color.FromHex("#D1D6D8"),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    // On Android the title is left-aligned next to a 17x22 back arrow, and the
                    // header is fixed at 48 high with a separator in the header's own background
                    // color.
                    topPadding = DependencyService.Get<IDeviceData>().GetNavigationBarHeightValue();
                    gridBackButton.WidthRequest = 17;
                    gridBackButton.HeightRequest = 22;

                    gridBackButton.HorizontalOptions = LayoutOptions.Start;
                    gridBackButton.Source = ImageSource.FromFile("AndroidBackButton.png");
                    backNTitle.Padding = new Thickness(10, 0, 5, 0);
                    backNTitle.Spacing = 10;
                    gridBackButton.Margin = new Thickness(10);

                    gridTitle.FontSize = 18;
                    gridTitle.HorizontalOptions = LayoutOptions.Start;
                    gridTitle.HeightRequest = 48;

                    gridHeader.HeightRequest = 48;
                    lineSeparator.Color = Color.FromHex("#e6ebed");
                    lineSeparator.Opacity = 1;
                    gridHeader.Children.Add(lineSeparator);
                    break;
                case Device.iOS:
                    IDeviceData deviceData = DependencyService.Get<IDeviceData>();
                    string deviceString = deviceData.GetDeviceExactname();
                    topPadding = deviceData.GetNavigationBarHeightValue();

                    gridBackButton.WidthRequest = 20;
                    gridBackButton.HeightRequest = 25;
                    // The matching is by substring of the exact device name: an "iPhone X" name
                    // gets a 44 top inset, an iPad name gets 20 and no separator line, and every
                    // other device gets 30.
                    if (deviceString.Contains("iPhone X"))
                    {
                        backNTitle.Padding = new Thickness(5, 44, 5, 2);
                        gridHeader.Children.Add(lineSeparator);
                    }
                    else if (deviceString.Contains("iPad"))
                    {
                        backNTitle.Padding = new Thickness(5, 20, 10, 10);
                    }
                    else
                    {
                        backNTitle.Padding = new Thickness(5, 30, 5, 2);
                        gridHeader.Children.Add(lineSeparator);
                    }

                    gridTitle.FontSize = 18;
                    // For example, a topPadding of 44 gives a title height of 38, and -1 falls
                    // back to 40.
                    gridTitle.HeightRequest = topPadding != -1 ? topPadding - 6 : 40;
                    gridTitle.HorizontalOptions = LayoutOptions.CenterAndExpand;

                    gridBackButton.HorizontalOptions = LayoutOptions.Start;

                    gridBackButton.Source = ImageSource.FromFile("AccesoryCellArrowOff.png");
                    // The accessory arrow image is mirrored around the Y axis so that it points
                    // back; RotateYTo is an animation call and is not awaited.
                    gridBackButton.RotateYTo(180);

                    break;
            }

            Header = new InfoHeader(ForgotPasswordHeader, "InformationHelp.png");
            ProviderHeader = new Header(ForgotPasswordProviderHeader,true,  beldeLin.Styles.LabelTypeStyle.Title, beldeLin.Styles.LabelTypeViewStyle.Bold) ;
            // The last-name field is the first entry, so it has no Prev button and its top
            // separator is hidden; input is capped at 25 characters.
            ProviderLastName = new TextEntryField(ForgotPasswordProviderLastName, beldeLin.Styles.EntryFieldTypeStyle.Bold, beldeLin.Styles.EntryFieldTypeStyle.General, 
                beldeLin.Styles.EntryFieldTypeViewStyle.Bold)
            {
                Keyboard = Keyboard.Text,
                withPrev = false,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 25,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor
            };
            // The email field uses the email keyboard and is capped at 40 characters.
            ProviderEmail = new TextEntryField(ForgotPasswordProviderEmail, beldeLin.Styles.EntryFieldTypeStyle.Bold, beldeLin.Styles.EntryFieldTypeStyle.General, 
                beldeLin.Styles.EntryFieldTypeViewStyle.Bold)
            {
                Keyboard = Keyboard.Email,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 40,
                KeyboardAccesoryThemeColor = ThemeColor
            };
            ProviderPhoneNumber = new TextEntryField(ForgotPasswordProviderPhoneNumber, beldeLin.Styles.EntryFieldTypeStyle.Bold, beldeLin.Styles.EntryFieldTypeStyle.General,
                beldeLin.Styles.EntryFieldTypeViewStyle.Bold)
            {
                Keyboard = Keyboard.Telephone,
                withPrev = true,
                withNext = false,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next
            };
            // The phone field gets localization from AppSettings and the USA phone validator
            // before SetValidationOptions runs, but it starts hidden.
            ProviderPhoneNumber.InLocalization = new beldeLin.Languages.Localization
            {
                Country = AppSettings.Country,
                Language = AppSettings.Language
            };
            ProviderPhoneNumber.Validator = beldeLin.Controls.Validators.ValidatorType.ValidatorPhoneUSA;
            ProviderPhoneNumber.KeyboardAccesoryThemeColor = ThemeColor;
            ProviderPhoneNumber.IsVisible = false;
            ProviderPhoneNumber.SetValidationOptions();
            // The code header starts hidden; Validate still passes it to ScrollIfError, and
            // OnMethodChanged updates its inEntered flag.
            CodeHeader = new Header(ForgotPasswordCodeHeader, true, beldeLin.Styles.LabelTypeStyle.Title, beldeLin.Styles.LabelTypeStyle.Maintext,
                beldeLin.Styles.LabelTypeViewStyle.Bold)
            {
                IsVisible = false
            };
            // The radio group allows one choice and starts hidden; Populate supplies its options.
            CodeMethod = new RadioButtonGroup(
                beldeLin.Styles.RadioButtonLabelTypeStyle.Bold,
                beldeLin.Styles.RadioButtonLabelTypeStyle.General,
                beldeLin.Styles.RadioButtonLabelTypeStyle.Light)
            {
                WithSingleSelection = true,
                HiddenTopSeparator = true,
                SelectedColorTheme = "ProfileBlueCircleSelected.png",
                IsVisible = false
            };
            CustomerSupportHelp = new PhoneButton("CustomerSupport", "CustomerSupportPhoneNumberText", "CustomerSupportPhoneNumber")
            {
                StyleId = "CustomerSupport",
                AutomationId = "CustomerSupport",
                SetThemeColor = ThemeColor
            };
            Continue = new Button
            {
                BackgroundColor = ThemeColor,
                Text = beldeLin.Languages.Internationalization.Translate(CreateOrderTherapyContinueText),
                Style = beldeLin.Styles.IonStyles.ButtonTypeStyles.ColoredButtonStyle
            };
            // Populate is async void, so when it has to call the web service the constructor
            // returns before the options arrive.
            Setlayout();
            Populate();
        }

        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();
            // The entries are added in on-screen order before AssignTagId runs; this matches the
            // withPrev and withNext flags, where the first entry has no Prev and the last has no
            // Next.
            EntriesList.Add(ProviderLastName);
            EntriesList.Add(ProviderEmail);
            EntriesList.Add(ProviderPhoneNumber);
            AssignTagId();
            // This layout places only the info header, the provider header and the three entry
            // fields; CodeHeader, CodeMethod and CustomerSupportHelp are not added to it.
            var entryField = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,
                Children =
                {
                    new ContentView { HeightRequest = 10 },
                    new ContentVerticalStartLayout( new List<View>()
                    {
                    new ContentFrame(new List<View>(){ Header }) { SetBackgroundColor = ThemeColor },
                     ProviderHeader,
                    new ContentFrame(new List<View>(){ ProviderLastName, ProviderEmail, ProviderPhoneNumber })
                    }),
                    new ContentView { HeightRequest = 30 }
                }
            };
            scrollView = new CustomScrollView
            {
                Content = entryField
            };
            // The empty FillAndExpand view between the scroll view and Continue takes the spare
            // height, which pins the button to the bottom above the footer from SetiPhoneXFooter.
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    gridHeader,
                    scrollView,
                    new ContentView {
                        VerticalOptions = LayoutOptions.FillAndExpand
                    },
                    Continue,
                    SetiPhoneXFooter()
                }
            };
            Content = layout;
        }

        /// <summary>
        /// Only the last name and the email are validated explicitly here. The checks then run in
        /// screen order and return at the first field ScrollIfError reports, so only one error is
        /// scrolled to per tap.
        /// </summary>
        bool Validate()
        {
            ProviderLastName.Validate(false);
            ProviderEmail.Validate(false);

            if (ScrollIfError(ProviderLastName))
            {
                return false;
            }
            if (ScrollIfError(ProviderEmail))
            {
                return false;
            }
            if (ScrollIfError(ProviderPhoneNumber))
            {
                return false;
            }
            if (ScrollIfError(CodeHeader))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lookups come from the first source that has any entries, in this order: the JSON cached
        /// in AppSettings.LocalLookups, then the session lookups, then a web-service call. Any
        /// exception, such as bad JSON, is swallowed, which leaves CodeMethod without options.
        /// </summary>
        public async void Populate()
        {
            try
            {
                List<LookupItem> lookUps = new List<LookupItem>();
                List<LookupItem> lookupTable = JsonConvert.DeserializeObject<List<LookupItem>>(AppSettings.LocalLookups);
                if (lookupTable != null && lookupTable.Count > 0)
                {
                    // LookupType is upper-cased so the filter matches any casing, and the options
                    // follow LookupSort. If the cached table has entries but none of this type,
                    // the list stays empty and no later source is tried.
                    lookUps = lookupTable.Where(item => item.LookupType.ToUpper() == "PASSWORD_REQUEST_METHOD").OrderBy(x => x.LookupSort).ToList();
                }
                else if (App.SessionState.Lookups.Lookup != null && App.SessionState.Lookups.Lookup.Count > 0)
                {
                    lookUps = App.SessionState.Lookups.Lookup.Where(item => item.LookupType.ToUpper() == "PASSWORD_REQUEST_METHOD").OrderBy(x => x.LookupSort).ToList();
                }
                else
                {
                    ProviderServices serice = new ProviderServices();
                    lookUps = await serice.GetLookupsByType("PASSWORD_REQUEST_METHOD");
                }
                // SetOptions is called only when at least one method was found; otherwise the
                // group keeps whatever options it already had.
                if (lookUps.Count > 0)
                { CodeMethod.SetOptions(LookUpConverters.GetPickerOptionsFromLookUps(lookUps, false), false, "", "", "", 1, 1); }
            }
            catch { }
        }

        /// <summary>
        /// This runs again when the user comes back from a later page in the flow. If that page set
        /// JustResetedPassword, the flag is cleared before closing so the next appearance does not
        /// close again.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (AppSettings.JustResetedPassword)
            {
                AppSettings.JustResetedPassword = false;
                CloseModalThis();
            }
        }

        /// <summary>
        /// This handler records a cancel response and then closes the modal.
        /// </summary>
        public void OnCancel(object sender, EventArgs e)
        {
            response = AppSettings.OKCancelAlertResponses.CANCEL;
            CloseModalThis();
        }
        /// <summary>
        /// The header counts as entered only while the radio group has at least one selected value.
        /// </summary>
        public void OnMethodChanged(object sender, EventArgs e)
        {
            if (CodeMethod.Value.Count == 0)
            {
                CodeHeader.inEntered = false;
                return;
            }
            CodeHeader.inEntered = true;
        }

        /// <summary>
        /// This clears the three entry fields after the base page is cleared; the
        /// connectivity-error callbacks in Continue_Clicked call it.
        /// </summary>
        public override void ClearPage()
        {
            base.ClearPage();
            ProviderLastName.Value = string.Empty;
            ProviderEmail.Value = string.Empty;
            ProviderPhoneNumber.Value = string.Empty;

        }

        /// <summary>
        /// Every subscription here has a matching removal in UnRegisterEvents. C# events do not
        /// ignore duplicates, so calling this twice without unregistering makes each handler run
        /// twice.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();
            if (ProviderLastName != null)
            {
                ProviderLastName.RegisterEvents();
                ProviderLastName.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (ProviderEmail != null)
            {
                ProviderEmail.RegisterEvents();
                ProviderEmail.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (ProviderPhoneNumber != null)
            {
                ProviderPhoneNumber.RegisterEvents();
                ProviderPhoneNumber.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }
            if (CodeMethod != null)
            {
                CodeMethod.RegisterEvents();
                CodeMethod.SelectionChanged += OnMethodChanged;
            }
            if (Continue != null)
            {
                Continue.Clicked += Continue_Clicked;
            }
            if (CustomerSupportHelp != null)
            {
                CustomerSupportHelp.RegisterEvents();
            }
        }

        /// <summary>
        /// This method is async void and starts the request without awaiting it. The outcome
        /// arrives through the Command callbacks, and each callback dismisses the wait indicator
        /// before doing anything else.
        /// </summary>
        private async void Continue_Clicked(object sender, EventArgs e)
        {
            if (Validate())
            {
                WaitShow("PleaseWait");
                // The request carries the stored mobile device ID plus the two entered values,
                // serialized to JSON for the service call.
                VerificationOptionsRequest restRequest = new VerificationOptionsRequest();
                ProviderServices _providerServices = new ProviderServices();

                restRequest.MobileDeviceID = AppSettings.ProviderMobileDeviceID;
                restRequest.LastName = ProviderLastName.Value.ToString();
                restRequest.Email = ProviderEmail.Value.ToString();

                string inputData = JsonConvert.SerializeObject(restRequest);

                _providerServices.GetVerificationOptions(
                    inputData,
                    new Command<VerificationOptionResponse>(async (VerificationOptionResponse response) =>
                    {
                        // The typed callback can receive a null response; that case shows the same
                        // error alert as the generic failure callback.
                        if (response != null)
                        {
                            await WaitDismiss();
                            // The last name and the email and mobile values from the service
                            // response go to the next page, which later sets JustResetedPassword
                            // once a reset completes.
                            await Navigation.PushAsync(new ChooseVerificationMethodPage(false, ProviderLastName.Value.ToString(), response.email, response.mobile));
                        }
                        else
                        {
                            await WaitDismiss();
                            DisplayOKAlert(ForgotPasswordErrorTitle, ForgotPasswordError);
                        }
                    }),
                    new Command(async (object o) =>
                    {
                        await WaitDismiss();
                        DisplayOKAlert(ForgotPasswordErrorTitle, ForgotPasswordError);
                    }),
                    new Command<System.Net.Http.HttpResponseMessage>(async (System.Net.Http.HttpResponseMessage ionrestResponse) =>
                    {
                        await WaitDismiss();
                        // The connectivity failures, whether they arrive as an HttpResponseMessage
                        // or as a message string, clear the entered fields before
                        // HandleConnectivityError runs. The generic failure path leaves the fields
                        // in place.
                        ClearPage();

                        await HandleConnectivityError(ionrestResponse);
                    }),
                    new Command<String>(async (strMessage) =>
                    {
                        await WaitDismiss();
                        ClearPage();

                        await HandleConnectivityError(strMessage);
                    }));

            }

        }

        /// <summary>
        /// This mirrors RegisterEvents field by field, so a handler added there is removed here
        /// with the same null guard.
        /// </summary>
        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();
            if (ProviderLastName != null)
            {
                ProviderLastName.UnRegisterEvents();
                ProviderLastName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (ProviderEmail != null)
            {
                ProviderEmail.UnRegisterEvents();
                ProviderEmail.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (ProviderPhoneNumber != null)
            {
                ProviderPhoneNumber.UnRegisterEvents();
                ProviderPhoneNumber.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }
            if (CodeMethod != null)
            {
                CodeMethod.UnRegisterEvents();
                CodeMethod.SelectionChanged -= OnMethodChanged;
            }
            if (Continue != null)
            {
                Continue.Clicked -= Continue_Clicked;
            }
            if (CustomerSupportHelp != null)
            {
                CustomerSupportHelp.UnRegisterEvents();
            }
        }

    }
}
