using Android.Content;
using beldeLin.Controls.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ScrollWebView), typeof(belroRel.Droid.Renderers.ScrollWebViewRenderer))]
namespace belroRel.Droid.Renderers
{
    /// <summary>
    /// Renderer for ScrollWebView that sets IsBottomReached once the page has been scrolled to its
    /// end.
    /// </summary>
    public class ScrollWebViewRenderer : WebViewRenderer
    {
        public ScrollWebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null && Control != null)
                Control.ScrollChange -= OnScrollChange;
            if (e.NewElement != null && Control != null)
                Control.ScrollChange += OnScrollChange;
        }

        void OnScrollChange(object sender, Android.Views.View.ScrollChangeEventArgs e)
        {
            // The content height is in page units, so it is scaled to the view before it is
            // compared with the scroll position.
            double bottom = Control.ContentHeight * Control.Scale - Control.Height;
            if (e.ScrollY >= bottom - 1 && Element is ScrollWebView scrollWebView)
                scrollWebView.IsBottomReached = true;
        }
    }
}
