// Stand-in for Mono.Android's Android.Webkit.WebView and WebViewClient: a view that
// shows a web page. Here nothing is fetched or drawn: the view keeps the URL or HTML it was
// given, reports the loading to its client, and estimates the page's height from its text so the
// page can be scrolled; the device scrolls it to the bottom (DeviceScrollToBottom), which raises
// ScrollChange as a person's scrolling does.
using System;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.Views;
using AndroidStandIn;

namespace Android.Webkit
{
    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }
    }

    public class WebView : ViewGroup
    {
        WebViewClient client;
        string html;

        public WebView(Context context) : base(context)
        {
        }

        public string Url { get; private set; }

        public string Title { get; private set; }

        // The page's height in CSS pixels (dp), estimated from its text.
        public int ContentHeight { get; private set; }

        [Obsolete("deprecated")]
        public float Scale
        {
            get { return Phone.Density; }
        }

        public int Progress { get; private set; }

        public void SetWebViewClient(WebViewClient webViewClient)
        {
            client = webViewClient;
        }

        public virtual void LoadUrl(string url)
        {
            html = null;
            Load(url, null);
        }

        public virtual void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            html = data;
            Load(historyUrl ?? baseUrl ?? "about:blank", data);
        }

        // Device hook: the person scrolls the page to its bottom.
        public void DeviceScrollToBottom()
        {
            int bottom = Math.Max(0, (int)Math.Floor(ContentHeight * Phone.Density) - Math.Max(Height, 1));
            ScrollTo(ScrollX, bottom);
        }

        // What the page shows, for the device (stand-in member).
        public override string DeviceDescription()
        {
            if (html != null)
            {
                return "web page \"" + DeviceText.OneLine(Shorten(PlainText(html), 80)) + "\"";
            }
            return Url == null ? "web page (empty)" : "web page " + Url;
        }

        void Load(string url, string data)
        {
            Url = url;
            Title = url;
            ScrollTo(0, 0);
            ContentHeight = EstimateHeight(data);
            Progress = 0;
            Post(() =>
            {
                client?.OnPageStarted(this, url, null);
                Progress = 100;
                client?.OnPageFinished(this, url);
            });
        }

        // Lines of about 40 characters, 20 dp each, plus a paragraph gap per block element; a page
        // that is not given as text counts three screens.
        int EstimateHeight(string data)
        {
            int viewHeightDp = (int)(Math.Max(Height, Phone.HeightPixels / 2) / Phone.Density);
            if (data == null)
            {
                return viewHeightDp * 3;
            }
            string text = PlainText(data);
            int blocks = Regex.Matches(data, "<(p|br|div|li|h[1-6]|tr)[ >/]", RegexOptions.IgnoreCase).Count;
            int lines = (int)Math.Ceiling(text.Length / 40.0) + blocks;
            return Math.Max(lines * 20 + 16, 1);
        }

        static string PlainText(string data)
        {
            string withoutScripts = Regex.Replace(data ?? string.Empty, "<(script|style)[^>]*>.*?</\\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            string text = Regex.Replace(withoutScripts, "<[^>]+>", " ");
            text = System.Net.WebUtility.HtmlDecode(text);
            return Regex.Replace(text, "\\s+", " ").Trim();
        }

        static string Shorten(string text, int length)
        {
            return text.Length <= length ? text : text.Substring(0, length) + "...";
        }
    }
}
