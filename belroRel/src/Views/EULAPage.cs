/*
 * Shows a document page with a header, a colored HTML banner, a web view of the supplied HTML and
 * an accept button. The button starts disabled. It is enabled and restyled once the web view
 * reports, through its PropertyChanged event, that its bottom was reached. Clicking the button,
 * wired in RegisterEvents, calls a provider web service to record the acceptance date. On success
 * the page pushes onboarding for a user who just signed up, or a new main master-detail page
 * otherwise. Failure callbacks show an error alert offering a support call, or pass the response
 * to connectivity error handling.
 */
using System;
using FFImageLoading.Forms;
using FreshMvvm;
using beldeLin.Controls;
using beldeLin.Controls.Views;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities;
using beldeLin.Utilities.AppSettings;
using belroRel.CustomControls;
using belroRel.Helpers;
using LabelHtml.Forms.Plugin.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace belroRel.Views
{
    public class EULAPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// Wraps EULAContent as its content, but the page layout built below places EULAContent
        /// directly rather than this scroll view.
        /// </summary>
        CustomScrollView scrollableContent;
        CustomButton Submit;
        StackLayout gridHeader, eulaBanner;  
        StackLayout eulaContent;
        AbsoluteLayout eulaBannerContent;
        /// <summary>
        /// The web view whose IsBottomReached value gates the accept button through OnScrollEnded.
        /// </summary>
        beldeLin.Controls.Views.ScrollWebView EULAContent;
        string eulaButtonText;
        string eulaBannerText;
        /// <summary>
        /// Keys passed to Internationalization.Translate; EULA is compared with the type argument
        /// to choose the title.
        /// </summary>
        const string SupportContactNumber = "SupportContactNumber";
        const string SMSTERMSDocumentPageTitle = "SMSTERMSDocumentPageTitle";
        const string EULADocumentPageTitle = "EULADocumentPageTitle";
        const string EULA = "EULA";

        /// <summary>
        /// source is HTML markup rather than a path, and it is fed to an HtmlWebViewSource. A type
        /// equal to "EULA" selects the EULA title, and any other value selects the SMS terms title.
        /// A null button text means no Submit button is created.
        /// </summary>
        public EULAPage(string source, string EULAButtonText, string EULABannerText, string type = "EULA")
            : base()
        {
            eulaBannerText = EULABannerText;
            eulaButtonText = EULAButtonText;
            ThemeColor = IonColors.ProfileThemeBackgroundColor;
            NavigationPage.SetHasNavigationBar(this, false);

            var image = new Image
            {
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            // One recognizer is shared by the image and its wrapper, so a tap on either pops this
            // modal page.
            var backTap = new TapGestureRecognizer();
            backTap.NumberOfTapsRequired = 1;
            backTap.Tapped += async (sender, e) => {
                await Navigation.PopModalAsync(); 
            };
             
            image.GestureRecognizers.Add(backTap);

            var isLayout = new StackLayout
            {
                Children = { image },
                WidthRequest = 80
            };

            isLayout.GestureRecognizers.Add(backTap);

            var eulaText = new Label
            {
                Text = type == EULA ? Internationalization.Translate(EULADocumentPageTitle) : Internationalization.Translate(SMSTERMSDocumentPageTitle),
                TextColor = ThemeColor,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Start,
                FontSize = 12
            };

            // Invisible (Opacity 0) 30-wide box on the right of the iOS header row, opposite the
            // 80-wide back area.
            var topRightLabel = new BoxView
            {
                WidthRequest = 30,
                HeightRequest = 4,
                Opacity = 0,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            // Built per platform below; on Android the image sits directly in the row without the
            // 80-wide isLayout wrapper, so only the image itself takes taps.
            StackLayout gridHeaderLayout = null;

            if (Device.RuntimePlatform == Device.iOS)
            {
                gridHeaderLayout = new StackLayout
                {
                    Children = { isLayout, eulaText, topRightLabel },
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = Color.FromHex("#e6ebed"),
                    Margin = 0
                };

                gridHeader = new StackLayout
                {
                    Children = { gridHeaderLayout },
                    Orientation = StackOrientation.Vertical,
                    BackgroundColor = Color.FromHex("#e6ebed"),
                    Margin = 0
                };
            }

            if (Device.RuntimePlatform == Device.Android)
            {
                gridHeaderLayout = new StackLayout
                {
                    Children = { image, eulaText },
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = Color.FromHex("#e6ebed"),
                    Margin = 0
                };

                gridHeader = new StackLayout
                {
                    Children = { gridHeaderLayout },
                    Orientation = StackOrientation.Vertical,
                    BackgroundColor = Color.FromHex("#e6ebed"),
                    Margin = 0
                };
            }

            // Navigation bar height from the platform IDeviceData service; on iOS it sizes the
            // title, with -1 treated as unknown.
            int topbar = 0;
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    topbar = DependencyService.Get<IDeviceData>().GetNavigationBarHeightValue();
                    image.WidthRequest = 17;
                    image.HeightRequest = 22;
                    image.HorizontalOptions = LayoutOptions.Start;
                    image.Source = ImageSource.FromFile("AndroidBackButton.png");
                    gridHeaderLayout.Padding = (new Thickness(10, 0, 5, 0));
                    image.Margin = new Thickness(10);
                    eulaText.FontSize = 18;
                    eulaText.HorizontalOptions = LayoutOptions.Start;
                    eulaText.HeightRequest = 48;
                    gridHeader.HeightRequest = 48;
                    break;
                case Device.iOS:
                    var hId = DependencyService.Get<IDeviceData>();
                    var deviceTypeNew = hId.GetDeviceExactname();
                    topbar = hId.GetNavigationBarHeightValue();
                    image.WidthRequest = 15;
                    image.HeightRequest = 25;

                    // Top padding leaves room for the status area: 44 when the device name
                    // contains "iPhone X", 20 for names containing "iPad", 30 otherwise. Contains
                    // matches substrings, so a name such as "iPhone XS" also takes the 44 branch.
                    if (deviceTypeNew.Contains("iPhone X"))
                    {
                        gridHeaderLayout.Padding = (new Thickness(5, 44, 5, 2));
                    }
                    else if (deviceTypeNew.Contains("iPad"))
                    {
                        gridHeaderLayout.Padding = (new Thickness(5, 20, 10, 10));
                    }
                    else
                    {
                        gridHeaderLayout.Padding = (new Thickness(5, 30, 5, 2));
                    }

                    eulaText.FontSize = 18;
                    // Example: a reported height of 44 gives a title height of 38; a value of -1
                    // falls back to 40.
                    eulaText.HeightRequest = topbar != -1 ? topbar - 6 : 40;
                    eulaText.HorizontalOptions = LayoutOptions.CenterAndExpand;
                    image.HorizontalOptions = LayoutOptions.Start;
                    image.Source = ImageSource.FromFile("AccesoryCellArrowOff.png");
                    // Rotating 180 degrees about the Y axis mirrors the arrow image horizontally;
                    // the animation is started but not awaited.
                    image.RotateYTo(180);
                    break;
            }

            BackgroundColor = Color.White;

            // HtmlLabel renders the banner text as HTML, in white on the EULA theme color set on
            // eulaBanner.
            var banner = new HtmlLabel
            {
                Text = eulaBannerText,
                Margin = new Thickness(15, 25, 15, 25),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            EULAContent = new ScrollWebView { Margin = new Thickness(0, 0, 0, 10) };
            // Removes every backslash, so escaped markup such as \" becomes " before it is used as
            // the web view's Html.
            var realPath = source.Replace(@"\", string.Empty);

            EULAContent.VerticalOptions = LayoutOptions.FillAndExpand;
            var webViewAbout = new HtmlWebViewSource
            {
                Html = realPath
            };

            EULAContent.Source = webViewAbout;
            // Created only for non-null text, starting disabled with the disabled style until the
            // bottom of the document is reached.
            if (eulaButtonText != null)
            {
                Submit = new CustomButton
                {
                    StyleId = "SignUpSubmit",
                    AutomationId = "SignUpSubmit",
                    Text = eulaButtonText.ToUpper(),
                    Style = IonStyles.ButtonTypeStyles.DisabledButtonStyle,
                    IsEnabled = false,
                    TextColor = Color.White,
                    Margin = new Thickness(0, 0, 0, 50)
                };
            }

            scrollableContent = new CustomScrollView
            {
                Content = EULAContent,
                VerticalScrollBarVisibility = ScrollBarVisibility.Always
            };

            eulaBanner = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = IonColors.EULAThemeColor,
                Margin = new Thickness(0, -10, 0, 0),
                Children = {banner}
            };

            var login = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                gridHeader,
                eulaBanner,
                EULAContent,
                Submit}
            };

            Content = login;

            // Checked once at construction; later changes of the bottom state are handled by
            // OnScrollEnded.
            if (EULAContent.IsBottomReached)
            {
                Submit.IsVisible = true;
            }

            // When both texts are empty strings, only the header and document remain visible, with
            // the web view filling the space.
            if (eulaButtonText == "" && eulaBannerText == "")
            {
                eulaBanner.IsVisible = false;
                Submit.IsVisible = false;
                EULAContent.HorizontalOptions = LayoutOptions.FillAndExpand;
                EULAContent.VerticalOptions = LayoutOptions.FillAndExpand;
            }

            // Fires on every property change of the web view, not only on scrolling; OnScrollEnded
            // filters on IsBottomReached.
            EULAContent.PropertyChanged += OnScrollEnded;
        }

        /// <summary>
        /// Only enables the button; nothing here disables it again, and OnAppearing resets it to
        /// disabled.
        /// </summary>
        void OnScrollEnded(object sender, EventArgs e)
        {
            if (EULAContent.IsBottomReached)
            {
                Submit.IsEnabled = true;
                Submit.Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle;
            }
        }

        /// <summary>
        /// Proceeds only when the service reported success. A just-signed-up user gets the
        /// onboarding page, resolved with their first name and shown modally; the flag is then
        /// cleared so later acceptances take the other branch. Otherwise a new master-detail page
        /// is stored in App.MasterPage, pushed without animation, and the wait indicator is
        /// dismissed.
        /// </summary>
        public async void OnIAccept(object sender, EventArgs e)
        {
            if (await UpdateEULAAcceptedDateAsync())
            {
                if (AppSettings.JustSignedUp)
                {
                    var onboardingPage = FreshPageModelResolver.ResolvePageModel<OnboardingViewModel>(new OnboardingViewModel.Input { DisplayName = App.SessionState.Profile.FirstName, IsModal = true });
                    await Navigation.PushModalAsync(onboardingPage);
                    AppSettings.JustSignedUp = false;
                }
                else
                {
                    App.MasterPage = new MainMasterDetailPage();
                    await Navigation.PushModalAsync(App.MasterPage, false);
                    await WaitDismiss();
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Disables the button each time the page appears, so acceptance again waits for a
            // bottom-reached change, although the style set by OnScrollEnded is not reset here.
            Submit.IsEnabled = false;

			// The theme is applied to App.MasterPage.Detail, cast to NavigationPage, only when the
			// session has not timed out.
			if ( !AppSettings.TimedOut )
			{
				SetColorTheme( (NavigationPage)( (object)App.MasterPage.Detail ), IonColors.BarColor, ThemeColor );
			}
		}

        /// <summary>
        /// Attaches OnIAccept together with the base class events; UnRegisterEvents removes the
        /// same handler, so the two must stay paired to avoid duplicate handlers.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();
            Submit.Clicked += OnIAccept;
        }

        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();
            Submit.Clicked -= OnIAccept;
        }

        /// <summary>
        /// Shows the "PleaseWait" indicator and passes four callbacks to the service: a bool
        /// result, a general failure, an HTTP response error and a string message error. Only the
        /// bool callback with true sets successResponse. The method returns whatever that local
        /// holds once the awaited call finishes, and false if no callback set it.
        /// </summary>
        async System.Threading.Tasks.Task<bool> UpdateEULAAcceptedDateAsync()
        {
            WaitShow("PleaseWait");
            var responseValue = new belroRel.WebServices.ProviderServices();
            bool successResponse = false;
            await responseValue.UpdateEulaAcceptedDate(
                                                new Command<bool>(async response =>
                                                {
                                                    if (response)
                                                    {
                                                        successResponse = response;
                                                        await WaitDismiss();
                                                    }
                                                    else
                                                    {
                                                        await WaitDismiss();
                                                        // The alert offers OK and a call option. A false
                                                        // result, meaning the second choice, opens a tel:
                                                        // URI built from the translated support number.
                                                        if (!await DisplayPositiveNegativeAlert(Internationalization.Translate("OOPSErrorHeader"), Internationalization.Translate("OOPSErrorMessage"), "OK", "Call PELDERIO"))
                                                        {
                                                            Device.OpenUri(new Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                                                        }
                                                    }
                                                }),
                                                new Command(async o =>
                                                {
                                                    await WaitDismiss();
                                                    // Same alert and call handling as the false-result
                                                    // branch, followed by clearing the processing state.
                                                    if (!await DisplayPositiveNegativeAlert(Internationalization.Translate("OOPSErrorHeader"), Internationalization.Translate("OOPSErrorMessage"), "OK", "Call PELDERIO"))
                                                    {
                                                        Device.OpenUri(new Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                                                    }
                                                    IsProcessingOff();
                                                }),
                                                new Command<System.Net.Http.HttpResponseMessage>(async ionrestResponse =>
                                                {
                                                    await WaitDismiss();
                                                    // The HTTP response and the string message variants
                                                    // both go to HandleConnectivityError after the
                                                    // indicator is dismissed.
                                                    await HandleConnectivityError(ionrestResponse);
                                                    IsProcessingOff();
                                                }),
                                                new Command<string>(async strMessage =>
                                                {
                                                    await WaitDismiss();
                                                    await HandleConnectivityError(strMessage);
                                                    IsProcessingOff();
                                                })
                                                );
            return successResponse;
        }
    }
}
