using System;
using beldeLin.Languages;
using beldeLin.Styles;
using Xamarin.Forms;

namespace belroRel.Views
{
   public class AboutResponsePage : iOnHEALINGBasePage
    {
        /// <summary>
        /// A resource key rather than display text; it is translated at runtime before being shown.
        /// </summary>
        private const string AboutPageTitle = "AboutPageTitle";
        public AboutResponsePage(string source)
        {
            ThemeColor = IonColors.ProfileThemeBackgroundColor;
            // Sets the back-button label on pages pushed on top of this one, so the way back reads
            // as the translated about title.
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(AboutPageTitle));
            WebView webView = new WebView();
            // Removes every backslash, so escaped markup such as \"x\" becomes "x"; a null source
            // throws here before any view is built.
            string contentHtmlString = source.Replace("\\", string.Empty);
            var webContent = new Xamarin.Forms.HtmlWebViewSource()
            {
                Html=contentHtmlString,
            };

            webView.Source = webContent;

            var absoluteLayout = new AbsoluteLayout
            {
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = App.ScreenSize.Width,
                HeightRequest = App.ScreenSize.Height
            };

            absoluteLayout.Children.Add(webView, new Rectangle(new Point(0, 0), App.ScreenSize));
            Content = webView;
        }
    }
}
