using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using FreshMvvm;
using HtmlAgilityPack;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities.AppSettings;
using belroRel.Pages.PDF.PDFViewerProducts;
using belroRel.WebServices;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace belroRel.Views {
    public class AboutPage : iOnHEALINGBasePage {
        /// <summary>
        /// These strings are translation keys passed to Internationalization.Translate, not display
        /// text, so changing a value changes which translation is fetched.
        /// </summary>
        private const string AboutPageTitle = "AboutPageTitle";
        private const string AboutPageVersionLabel = "AboutPageVersionLabel";
        private const string AboutPagePrivacyPolicyLinkText = "AboutPagePrivacyPolicyLinkText";
        private const string AboutPageEULALinkText = "AboutPageEULALinkText";
        private const string AboutPageHIPAALinkText = "AboutPageHIPAALinkText";
        private const string AboutPageTermsAndConditionsLinkText = "AboutPageTermsAndConditionsLinkText";
        private const string AboutPageCopyrightText = "AboutPageCopyrightText";
        private const string AboutPageCopyrightSubText = "AboutPageCopyrightSubText";
        private const string PrintableFormUnknownErrorTitle = "PrintableFormUnknownErrorTitle";
        private const string PrivacyPolicyUnknownErrorMsg = "PrivacyPolicyUnknownErrorMsg";
        private const string PrintableFormVersionUnknownErrorMsg = "PrintableFormVersionUnknownErrorMsg";
        private const string SupportContactNumber = "SupportContactNumber";

        private Header hCopyRight;
        private Header hCopyRightVersion;

        /// <summary>
        /// ThemeColor is set before Setlayout because the link labels built in SetPhoneLayout copy
        /// ThemeColor into TextColor when they are created, and later changes to ThemeColor do not
        /// reach them.
        /// </summary>
        public AboutPage() {
            ThemeColor = IonColors.ProfileThemeBackgroundColor;
            Title = Internationalization.Translate(AboutPageTitle);
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(AboutPageTitle));
            Setlayout();

            BackgroundColor = Color.White;
        }

        public override void SetPhoneLayout() {
            // The size scales with the device factor, so a ScaleFactor of 1.5 gives a 375 by 375
            // logo area, and AspectFit keeps the image's proportions inside it.
            CustomCachedImage imgApp = new CustomCachedImage(0, 0) {
                Source = "AboutPageLogo.png",
                Aspect = Aspect.AspectFit,
                HeightRequest = (250 * App.ScaleFactor),
                WidthRequest = (250 * App.ScaleFactor),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center, DownsampleToViewSize = false };


            // The version text is App.VersionLabel as it stands, without translation.
            var lblBinNumber = new Label {
                Text = App.VersionLabel, Margin = new Thickness(0, 10, 0, 0),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof ( Label )),
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // Despite its name, this label shows the privacy policy link text and receives the
            // privacy tap below. Its 20-unit top margin is not scaled, unlike the next two labels.
            var lblCopyright = new Label {
                Text = Internationalization.Translate(AboutPagePrivacyPolicyLinkText),
                Margin = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof ( Label )),
                FontAttributes = FontAttributes.Bold,
                TextColor = ThemeColor,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // This label shows the EULA link text and opens the EULA when tapped.
            var lblTermsAndConditions = new Label {
                Text = Internationalization.Translate(AboutPageEULALinkText),
                Margin = new Thickness(0, (20 * App.ScaleFactor), 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof ( Label )),
                FontAttributes = FontAttributes.Bold,
                TextColor = ThemeColor,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // This label shows the HIPAA link text and opens the HIPAA viewer when tapped.
            var lblCopyrightEula = new Label {
                Text = Internationalization.Translate(AboutPageHIPAALinkText),
                Margin = new Thickness(0, (20 * App.ScaleFactor), 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof ( Label )),
                FontAttributes = FontAttributes.Bold,
                TextColor = ThemeColor,
                HorizontalTextAlignment = TextAlignment.Center
            };

            var lblCopyRightText = new Label {
                Text = Internationalization.Translate(AboutPageCopyrightText),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof ( Label )),
                HorizontalTextAlignment = TextAlignment.Center
            };

            var lblCopyRightVersion = new Label {
                Text = Internationalization.Translate(AboutPageCopyrightSubText),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof ( Label )),
                HorizontalTextAlignment = TextAlignment.Center
            };

            // Each handler starts an async method and drops the returned Task, so the tap returns
            // at once. Repeated taps can start several requests that overlap.
            TapGestureRecognizer tapPrivacy = new TapGestureRecognizer();
            tapPrivacy.Tapped += (s, e) => {
                ShowPrivacyPolicy();
            };

            TapGestureRecognizer tapHIPAA = new TapGestureRecognizer();
            tapHIPAA.Tapped += (s, e) => {
                ShowHipaaLink();
            };

            TapGestureRecognizer tapEULA = new TapGestureRecognizer();
            tapEULA.Tapped += (s, e) => {
                ShowEULAPage();
            };

            // The pairing of labels to handlers is set here, so renaming or swapping labels above
            // must keep these three lines in step.
            lblCopyright.GestureRecognizers.Add(tapPrivacy);
            lblCopyrightEula.GestureRecognizers.Add(tapHIPAA);
            lblTermsAndConditions.GestureRecognizers.Add(tapEULA);

            // Each link label gets its own centered stack with 30 scaled units of side margin,
            // which lets long translated text wrap inside the margins. The stack names do not
            // match the labels they hold.
            var lblEULATextStack = new StackLayout { Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness((30) * App.ScaleFactor, 0, (30) * App.ScaleFactor, 0) };
            lblEULATextStack.Children.Add(lblCopyright);

            var lblPrivacyPolicyTextStack = new StackLayout { Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness((30) * App.ScaleFactor, 0, (30) * App.ScaleFactor, 0) };
            lblPrivacyPolicyTextStack.Children.Add(lblTermsAndConditions);

            var lblTermsAndConditionsTextStack = new StackLayout { Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness((30) * App.ScaleFactor, 0, (30) * App.ScaleFactor, 0) };
            lblTermsAndConditionsTextStack.Children.Add(lblCopyrightEula);

            // EndAndExpand takes the leftover vertical space and places this block at its end,
            // above a fixed 20-unit bottom margin.
            var lblCopyrightTextStack = new StackLayout { Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.Center,
               Margin=new Thickness(0,0,0,20)
            };
            lblCopyrightTextStack.Children.Add(lblCopyRightText);
            lblCopyrightTextStack.Children.Add(lblCopyRightVersion);

            // The order of the Children.Add calls below is the order shown on screen. The outer
            // margin leaves the bottom at zero because the footer has its own margin.
            var stackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness((20) * App.ScaleFactor, (20) * App.ScaleFactor, (20) * App.ScaleFactor, 0)
            };
            stackLayout.Children.Add(imgApp);
            stackLayout.Children.Add(lblBinNumber);
            stackLayout.Children.Add(lblEULATextStack);
            stackLayout.Children.Add(lblPrivacyPolicyTextStack);
            stackLayout.Children.Add(lblTermsAndConditionsTextStack);
            stackLayout.Children.Add(lblCopyrightTextStack);

            Content = stackLayout;
        }

        /// <summary>
        /// base.OnAppearing runs first so the base page finishes its own appearing work before the
        /// theme is applied.
        /// </summary>
        protected override void OnAppearing() {
            base.OnAppearing();

            // Theme colors are only set while the session has not timed out. The cast throws if
            // the master page's Detail is not a NavigationPage.
            if (!AppSettings.TimedOut) {
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);
            }
        }

        #region Show EULA Page Methods
        private async Task ShowEULAPage() {
            // Matched case-insensitively on LookupValue; the content item id is carried in
            // LookupDescription. First throws if no lookup has value "EULA", and that exception
            // escapes this fire-and-forget task.
            var itemId = ( App.SessionState.Lookups.Lookup.First(item => {
                // The comparison upper-cases LookupValue using the current culture. A lookup row
                // with a null LookupValue throws here before a match is found.
                return item.LookupValue.ToUpper() == "EULA";


            } ) ).LookupDescription;
            // Never null in practice: GetEULAContent starts from an empty response and returns it
            // even when the service fails, so the null check below does not filter failures.
            SiteCoreEULAResponse response = await GetEULAContent(itemId);

            if (response != null) {
                // Only the EULA text is passed on; DisplayFiles ignores the button and banner
                // texts.
                await DisplayFiles(response.EULA_Text, response.EULA_Approve_Button, response.EULA_Banner_Text);
            }
        }
        #endregion

        #region Show Privacy Policy Methods
        /// <summary>
        /// Privacy policy targets are opened outside the app through the platform launcher, not in
        /// an in-app page.
        /// </summary>
        private async Task ShowPrivacyPolicy() {
            // Same lookup pattern as the EULA: the row whose value is "PRIVACY_POLICY" supplies
            // the item id through its description.
            var itemId = ( App.SessionState.Lookups.Lookup.First(item => {
                return item.LookupValue.ToUpper() == "PRIVACY_POLICY";


            } ) ).LookupDescription;

            // On any service failure this is the empty default response, so Privacy_Policy_Link
            // may be unset when it is parsed below.
            SitecorePrivacyPolicyResponse response = await GetPrivacyPolicyContent(itemId);
            // Only null is rejected. An empty link string gets through, parses to no "Link"
            // elements and opens nothing.
            if (response.Privacy_Policy_Link == null) {
                return;
            }
            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(response.Privacy_Policy_Link);

            // The link field holds markup, not a plain URL; every "Link" element's "url" attribute
            // is opened, so several elements open several targets. An empty or relative url makes
            // the Uri constructor throw.
            foreach ( HtmlNode link in doc.DocumentNode.Descendants("Link") ) {
                // OpenAsync is not awaited, so each launch runs on its own. A failure in one
                // launch does not stop the loop.
                Launcher.OpenAsync(new Uri(link.GetAttributeValue("url", string.Empty)));
            }
        }
        #endregion

        #region Show  Hipaa Methods
        /// <summary>
        /// Resolves the HIPAA item the same way as the EULA, then shows the last linked url in the
        /// in-app PDF viewer.
        /// </summary>
        private async Task ShowHipaaLink() {
            var itemId = ( App.SessionState.Lookups.Lookup.First(item => {
                return item.LookupValue.ToUpper() == "HIPAA_PRIVACY";


            } ) ).LookupDescription;


            SitecoreHipaaPolicyResponse response = await GetHipaaPolicyContent(itemId);
            // url stays empty when no "Link" element is found, and the viewer is then opened with
            // an empty address.
            if (response.HIPAA_Privacy_Link == null) {
                return;
            }
            // The viewer title is a fixed English string and is not passed through translation.
            string url = ""; string title = "HIPAA Privacy";
            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(response.HIPAA_Privacy_Link);
            // Only the last "Link" element wins, unlike the privacy policy, which opens all of
            // them.
            foreach ( HtmlNode link in doc.DocumentNode.Descendants("Link") ) {
                // GetAttributeValue returns the empty default when a "Link" element has no url
                // attribute, which can overwrite an earlier valid url.
                url = link.GetAttributeValue("url", string.Empty);
            }

            // This input object is built but not used; the iOS branch creates its own.
            var input = new PDFViewerViewModel.Input();
            input.Title = title;
            input.Url = url;
            // Android gets a directly constructed viewer page; other platforms resolve the page
            // through FreshMvvm so the PDFViewerViewModel receives the input.
            if ( Device.RuntimePlatform == "Android" ) {
                PDFViewerProducts producta = new PDFViewerProducts(url, title);

                await Navigation.PushAsync(producta);
            } else {
                string Url = "";
                Url = url;
                // FreshPageModelResolver creates the page for PDFViewerViewModel and hands it this
                // Input object, so the title and url reach the view model rather than the page
                // constructor.
                var page = FreshPageModelResolver.ResolvePageModel<PDFViewerViewModel>(
                     new PDFViewerViewModel.Input { Title = title, Url = Url });

                await Navigation.PushAsync(page);
            }
        }
        #endregion

        #region Service Calls

        private async Task<SiteCoreEULAResponse> GetEULAContent(string ItemId) {
            // Starting from an empty instance means callers always get a non-null result; it is
            // only filled when the success callback receives a non-null response.
            SiteCoreEULAResponse sitecoreResponse = new SiteCoreEULAResponse();

            try {
                // A new ProviderServices instance is created for each request, and it is not
                // shared across calls.
                ProviderServices providerService = new ProviderServices();

                // The outcome arrives through four callbacks: success, generic failure, HTTP error
                // response and error message. Each one dismisses the wait indicator and turns
                // processing off, so all of them must keep doing both.
                await providerService.GetSitecoreEULAContent(ItemId,
                   new Command<SiteCoreEULAResponse>(async (response) => {
                       if (response != null) {
                           // This assignment only reaches the caller if the service runs the
                           // success callback before its awaited task completes, because the
                           // returned value is read right after the await.
                           sitecoreResponse = response;
                           await WaitDismiss();
                           IsProcessingOff();
                       } else {
                           await WaitDismiss();
                           IsProcessingOff();
                           // The delay only postpones the end of this callback. It does not hold
                           // back the outer await or the returned value.
                           await Task.Delay(100);
                       }
                   }),
                      new Command(async (o) => {
                          // This callback handles a failure that carries no payload. It offers the
                          // user a choice between dismissing the error and phoning support.
                          await WaitDismiss();
                          // A false result means the second button was chosen, which dials the
                          // translated support number.
                          if (!(await DisplayPositiveNegativeAlert(Internationalization.Translate("OOPSErrorHeader"),
                                Internationalization.Translate("OOPSErrorMessage"), "OK", "Call PELDERIO"))) {

                              // The tel: scheme hands the translated support number to the device
                              // dialer.
                              Device.OpenUri(new Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                          }
                          IsProcessingOff();

                      }),
                      new Command<HttpResponseMessage>(async (ionrestResponse) => {
                          await WaitDismiss();
                          await HandleConnectivityError(ionrestResponse);
                          IsProcessingOff();
                      }),
                      new Command<string>(async (strMessage) => {
                          await WaitDismiss();
                          await HandleConnectivityError(strMessage);
                          IsProcessingOff();
                      }));


            } catch ( Exception ex ) {
                // Here processing is turned off before the wait indicator is dismissed, which is
                // the reverse of the order used in the callbacks.
                IsProcessingOff();
                await WaitDismiss();
                // The exception is swallowed, and the empty default response is returned.
                var message = ex.Message + "\n" + ex.StackTrace;
            }

            return sitecoreResponse;
        }

        /// <summary>
        /// Feeds ShowPrivacyPolicy. The response's Privacy_Policy_Link is only set when the success
        /// callback receives a non-null response.
        /// </summary>
        private async Task<SitecorePrivacyPolicyResponse> GetPrivacyPolicyContent(string ItemId) {
            // Same callback contract as GetEULAContent; see the notes there.
            SitecorePrivacyPolicyResponse sitecoreResponse = new SitecorePrivacyPolicyResponse();

            try {
                ProviderServices providerService = new ProviderServices();

                // The privacy request passes the same four callbacks in the same order: success,
                // generic failure, HTTP error, message error.
                await providerService.GetSitecorePrivacyPolicyContent(ItemId,
                   new Command<SitecorePrivacyPolicyResponse>(async (response) => {
                       if (response != null) {
                           sitecoreResponse = response;
                           await WaitDismiss();
                           IsProcessingOff();
                       } else {
                           await WaitDismiss();
                           IsProcessingOff();
                           await Task.Delay(100);
                       }
                   }),
                      new Command(async (o) => {
                          await WaitDismiss();
                          if (!(await DisplayPositiveNegativeAlert(Internationalization.Translate("OOPSErrorHeader"),
                                Internationalization.Translate("OOPSErrorMessage"), "OK", "Call PELDERIO")))


                          {

                              Device.OpenUri(new Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                          }
                          IsProcessingOff();
                      }),
                      new Command<HttpResponseMessage>(async (ionrestResponse) => {
                          await WaitDismiss();
                          await HandleConnectivityError(ionrestResponse);
                          IsProcessingOff();
                      }),
                      new Command<string>(async (strMessage) => {
                          await WaitDismiss();
                          await HandleConnectivityError(strMessage);
                          IsProcessingOff();
                      }));

            } catch ( Exception ex ) {
                IsProcessingOff();
                await WaitDismiss();
                var message = ex.Message + "\n" + ex.StackTrace;
            }

            return sitecoreResponse;
        }

        /// <summary>
        /// Feeds ShowHipaaLink. When the service fails, HIPAA_Privacy_Link keeps the default value
        /// of a new response object.
        /// </summary>
        private async Task<SitecoreHipaaPolicyResponse> GetHipaaPolicyContent(string ItemId) {
            // Same callback contract as GetEULAContent; see the notes there.
            SitecoreHipaaPolicyResponse sitecoreResponse = new SitecoreHipaaPolicyResponse();

            try {
                ProviderServices providerService = new ProviderServices();

                // The error callbacks repeat the EULA ones, so a change to failure handling has to
                // be made in all three helpers.
                await providerService.GetSitecoreHipaaPolicyContent(ItemId,
                   new Command<SitecoreHipaaPolicyResponse>(async (response) => {
                       if (response != null) {
                           sitecoreResponse = response;
                           await WaitDismiss();
                           IsProcessingOff();
                       } else {
                           await WaitDismiss();
                           IsProcessingOff();
                           await Task.Delay(100);
                       }
                   }),
                      new Command(async (o) => {
                          await WaitDismiss();
                          if (!(await DisplayPositiveNegativeAlert(Internationalization.Translate("OOPSErrorHeader"),
                                Internationalization.Translate("OOPSErrorMessage"), "OK", "Call PELDERIO")))


                          {

                              Device.OpenUri(new Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                          }
                          IsProcessingOff();
                      }),
                      new Command<HttpResponseMessage>(async (ionrestResponse) => {
                          await WaitDismiss();
                          await HandleConnectivityError(ionrestResponse);
                          IsProcessingOff();
                      }),
                      new Command<string>(async (strMessage) => {
                          await WaitDismiss();
                          await HandleConnectivityError(strMessage);
                          IsProcessingOff();
                      }));

            } catch ( Exception ex ) {
                IsProcessingOff();
                await WaitDismiss();
                var message = ex.Message + "\n" + ex.StackTrace;
            }

            return sitecoreResponse;
        }
        #endregion

        /// <summary>
        /// DisplayFiles awaits only the push animation, not the closing of the EULA page. The
        /// caller's task ends while the page is still open.
        /// </summary>
        private async Task DisplayFiles(string source, string eulaButtonText, string eulaBannerText) {
            // Pushed modally on the master-detail's detail navigation, not on this page's own
            // stack, with empty button and banner texts and the "EULA" mode string.
            await App.MasterPage.Detail.Navigation.PushModalAsync(new EULAPage(source, "", "","EULA"), true);
        }

        /// <summary>
        /// Priority order: privacy policy, then EULA, then terms and conditions. An empty string
        /// means all three were null, and a null argument throws.
        /// </summary>
        private string GetResponseType(AboutPageResponse fileInfoResponse) {
            string responseType = "";

            // Only null moves to the next field, so an empty string still wins. For example,
            // PrivacyPolicy "" with EULA "x" returns "".
            if (fileInfoResponse.PrivacyPolicy != null) {
                responseType = fileInfoResponse.PrivacyPolicy;
            } else if (fileInfoResponse.EULA != null) {
                responseType = fileInfoResponse.EULA;
            } else if (fileInfoResponse.TermsAndConditions != null) {
                responseType = fileInfoResponse.TermsAndConditions;
            }

            return responseType;
        }
    }
}
