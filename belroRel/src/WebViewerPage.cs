/*
 * Displays one web page from a WebPageItem in a full-screen WebView, with the item's title and
 * theme colour. A back button closes the page once RegisterEvents has subscribed it, and
 * UnRegisterEvents removes that subscription again. Leaving the page blanks the WebView. Appearing
 * again restores the stored source and, unless the app has timed out, reapplies the navigation bar
 * colours.
 */
using System;
using Xamarin.Forms;
using System.Net.Http;
using beldeLin.Controls;

using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Languages;

using beldeLin.Utilities.AppSettings;
using beldeLin.Styles;

namespace belroRel
{
    public class WebViewerPage : iOnHEALINGBasePage
    {
        const string WebViewerBackTitle = "WebViewerBackTitle";

        WebView webbrowser;
        WebViewSource pageSource;
        iOnImageButton BackButton;

        public WebViewerPage(WebPageItem webPageItem)
        {
            Title = webPageItem.title;
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(WebViewerBackTitle));
            ThemeColor = webPageItem.themecolor;

            webbrowser = new WebView { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
            webbrowser.Source = webPageItem.url;
            // The first source is kept so that OnAppearing can put it back after OnDisappearing
            // has replaced it with about:blank.
            pageSource = webbrowser.Source;

            BackButton = new iOnImageButton
            {
                Image = "BackArrow.png",
                WidthRequest = 30,
                HeightRequest = 30
            };

            AbsoluteLayout pageLayout = new AbsoluteLayout
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = App.ScreenSize.Width,
                HeightRequest = App.ScreenSize.Height
            };

            pageLayout.Children.Add(webbrowser, new Rectangle(new Point(0, 0), App.ScreenSize), AbsoluteLayoutFlags.None);

            Content = webbrowser;

            Setlayout();
            Populate();
        }

        public void Populate()
        {
        }

		public override void SetTabletLayout()
		{
			base.SetTabletLayout();
        }

		public override void SetPhoneLayout()
		{
            base.SetPhoneLayout();
		}

        public void OnBackEvent(object sender, EventArgs e)
        {
            // CloseThis is reached only through the Clicked subscription that RegisterEvents adds.
            CloseThis();
        }

		public override void RegisterEvents()
		{
			base.RegisterEvents();

            if (BackButton != null)
            {
                BackButton.RegisterEvents();
                // Each += adds one more handler, so UnRegisterEvents must remove it before any
                // later RegisterEvents call, or one click would run CloseThis twice.
                BackButton.Clicked += OnBackEvent;
            }

        }

		public override void UnRegisterEvents()
		{
			base.UnRegisterEvents();

            if (BackButton != null)
            {
                BackButton.UnRegisterEvents();
                BackButton.Clicked -= OnBackEvent;
            }

        }

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			// Blanking the source on leaving unloads the page so nothing keeps loading or playing
			// in the background; the original URL is restored when the page appears again.
			webbrowser.Source = "about:blank";
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// After a visit, Source holds the about:blank object set in OnDisappearing, so it
			// differs from pageSource and the stored page is reloaded. On the first appearance the
			// two are the same object, so nothing is reloaded.
			if (webbrowser.Source != pageSource)
				webbrowser.Source = pageSource;

			// adjust for timed out issue.
			if (!AppSettings.TimedOut)
			{
                // App.MasterPage.Detail must be a NavigationPage at this point, or this cast
                // throws InvalidCastException.
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);
            }
		}

    }
}
