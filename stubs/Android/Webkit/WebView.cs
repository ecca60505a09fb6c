// Stand-in for Mono.Android's Android.Webkit.WebView, WebSettings and WebViewClient: a view that
// shows a web page. Here nothing is fetched or drawn: the view keeps the URL or HTML it was
// given, reports the loading to its client, and estimates the page's height from its text so the
// page can be scrolled; the device scrolls it to the bottom (DeviceScrollToBottom), which raises
// ScrollChange as a person's scrolling does.
using System;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using AndroidStandIn;

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        internal WebSettings()
        {
        }

        public bool JavaScriptEnabled { get; set; }

        public bool DomStorageEnabled { get; set; }

        public bool BuiltInZoomControls { get; set; }

        public bool DisplayZoomControls { get; set; } = true;

        public bool LoadWithOverviewMode { get; set; }

        public bool UseWideViewPort { get; set; }

        public bool AllowFileAccess { get; set; } = true;

        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }

        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 13) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/110.0 Mobile Safari/537.36";

        public int TextZoom { get; set; } = 100;

        public void SetSupportZoom(bool support)
        {
        }

        public void SetAppCacheEnabled(bool flag)
        {
        }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        [Obsolete("deprecated")]
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            return false;
        }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual void OnProgressChanged(WebView view, int newProgress)
        {
        }
    }

    public class WebView : ViewGroup
    {
        readonly WebSettings settings = new WebSettings();
        WebViewClient client;
        WebChromeClient chromeClient;
        string html;

        public WebView(Context context) : base(context)
        {
        }

        public WebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public WebSettings Settings
        {
            get { return settings; }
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

        public void SetWebChromeClient(WebChromeClient webChromeClient)
        {
            chromeClient = webChromeClient;
        }

        public virtual void LoadUrl(string url)
        {
            html = null;
            Load(url, null);
        }

        public virtual void LoadData(string data, string mimeType, string encoding)
        {
            html = data;
            Load("data:" + (mimeType ?? "text/html") + "," + Uri.EscapeDataString((data ?? string.Empty).Substring(0, Math.Min(40, (data ?? string.Empty).Length))), data);
        }

        public virtual void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            html = data;
            Load(historyUrl ?? baseUrl ?? "about:blank", data);
        }

        public void Reload()
        {
            Load(Url, html);
        }

        public void StopLoading()
        {
        }

        public bool CanGoBack()
        {
            return false;
        }

        public void GoBack()
        {
        }

        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            if (resultCallback != null)
            {
                Post(() => resultCallback.OnReceiveValue(new Java.Lang.String("null")));
            }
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
                chromeClient?.OnProgressChanged(this, 100);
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

    public interface IValueCallback : Android.Runtime.IJavaObject
    {
        void OnReceiveValue(Java.Lang.Object value);
    }
}
