// Stand-in for the renderer classes of Xamarin.Forms.Platform.Android (IVisualElementRenderer,
// VisualElementRenderer<T>, ViewRenderer<TView, TNativeView>, ViewRenderer, PageRenderer,
// ButtonRenderer, ImageRenderer, WebViewRenderer, ElementChangedEventArgs<T>,
// VisualElementChangedEventArgs, FormsTextView): the native view behind a Forms element. Here a
// renderer is a view group that the Forms platform makes for an element of the app's own
// registered renderers when the element comes on screen (AndroidStandIn.FormsScreen); it gets
// the element (OnElementChanged), hears its property changes (OnElementPropertyChanged), is
// attached to and detached from the window, and holds its native control as a child view. The
// button, image and web view renderers keep their native control in step with the element.
using System;
using System.ComponentModel;
using Android.Content;
using AndroidStandIn;
using AButton = Android.Widget.Button;
using AImageView = Android.Widget.ImageView;
using AView = Android.Views.View;
using AWebView = Android.Webkit.WebView;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; private set; }

        public TElement NewElement { get; private set; }
    }

    public class VisualElementChangedEventArgs : ElementChangedEventArgs<VisualElement>
    {
        public VisualElementChangedEventArgs(VisualElement oldElement, VisualElement newElement) : base(oldElement, newElement)
        {
        }
    }

    public interface IVisualElementRenderer : IDisposable
    {
        AView View { get; }

        event EventHandler<VisualElementChangedEventArgs> ElementChanged;

        void SetElement(VisualElement element);
    }

    // Whether a renderer only mirrors its element in a native control (the Forms button, image
    // and web view renderers), so the device shows the element itself.
    internal interface IMirroringRenderer
    {
        bool MirrorsElement { get; }
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer, IMirroringRenderer where TElement : VisualElement
    {
        EventHandler<VisualElementChangedEventArgs> elementChanged;

        protected VisualElementRenderer(Context context) : base(context)
        {
        }

        [Obsolete("This constructor is obsolete as of version 2.5. Please use VisualElementRenderer(Context) instead.")]
        protected VisualElementRenderer() : base(Forms.Context)
        {
        }

        public TElement Element { get; private set; }

        AView IVisualElementRenderer.View
        {
            get { return this; }
        }

        public event EventHandler<ElementChangedEventArgs<TElement>> ElementChanged;

        event EventHandler<VisualElementChangedEventArgs> IVisualElementRenderer.ElementChanged
        {
            add { elementChanged += value; }
            remove { elementChanged -= value; }
        }

        internal virtual bool MirrorsElement
        {
            get { return false; }
        }

        bool IMirroringRenderer.MirrorsElement
        {
            get { return MirrorsElement; }
        }

        /// <summary>
        /// A null element is accepted in this stub, leaving the renderer with no element; the
        /// Xamarin.Forms VisualElementRenderer throws ArgumentNullException for it.
        /// </summary>
        public void SetElement(TElement element)
        {
            TElement oldElement = Element;
            if (oldElement != null)
            {
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            }
            Element = element;
            if (element != null)
            {
                element.PropertyChanged += OnElementPropertyChanged;
                element.IsPlatformEnabled = true;
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
            elementChanged?.Invoke(this, new VisualElementChangedEventArgs(oldElement, element));
        }

        void IVisualElementRenderer.SetElement(VisualElement element)
        {
            if (element != null && !(element is TElement))
            {
                throw new ArgumentException("Element is not of type " + typeof(TElement), nameof(element));
            }
            SetElement((TElement)element);
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
            ElementChanged?.Invoke(this, e);
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
            {
                Element.PropertyChanged -= OnElementPropertyChanged;
            }
            base.Dispose(disposing);
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        [Obsolete("This constructor is obsolete as of version 2.5. Please use ViewRenderer(Context) instead.")]
        protected ViewRenderer()
        {
        }

        public TNativeView Control { get; private set; }

        protected virtual TNativeView CreateNativeControl()
        {
            return default(TNativeView);
        }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
            {
                RemoveView(Control);
            }
            Control = control;
            if (control != null)
            {
                if (control.ParentGroup != null)
                {
                    control.ParentGroup.RemoveView(control);
                }
                AddView(control, new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Control != null)
            {
                TNativeView control = Control;
                RemoveView(control);
                control.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public abstract class ViewRenderer : ViewRenderer<View, AView>
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use ViewRenderer(Context) instead.")]
        protected ViewRenderer()
        {
        }
    }

    public class PageRenderer : VisualElementRenderer<Page>
    {
        /// <summary>
        /// This stub adds nothing to the base renderer, unlike the Xamarin.Forms PageRenderer,
        /// which does its own page handling such as the page background.
        /// </summary>
        public PageRenderer(Context context) : base(context)
        {
        }
    }

    public class FormsTextView : global::Android.Widget.TextView
    {
        public FormsTextView(Context context) : base(context)
        {
        }
    }

    // The native button of a Forms Button: its text and enabled state follow the element, and a
    // click on it clicks the element.
    public class ButtonRenderer : ViewRenderer<Button, AButton>
    {
        public ButtonRenderer(Context context) : base(context)
        {
        }

        internal override bool MirrorsElement
        {
            get { return true; }
        }

        protected override AButton CreateNativeControl()
        {
            return new AButton(Context);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    AButton button = CreateNativeControl();
                    button.Click += (sender, args) => ((IButtonController)Element)?.SendClicked();
                    SetNativeControl(button);
                }
                // Only the text and enabled state reach the native button in this stub; the
                // Xamarin.Forms ButtonRenderer also applies the element's font, text color and
                // image.
                Control.Text = e.NewElement.Text;
                Control.Enabled = e.NewElement.IsEnabled;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (Control == null || Element == null)
            {
                return;
            }
            if (e.PropertyName == Button.TextProperty.PropertyName)
            {
                Control.Text = Element.Text;
            }
            else if (e.PropertyName == VisualElement.IsEnabledProperty.PropertyName)
            {
                Control.Enabled = Element.IsEnabled;
            }
        }
    }

    // The native image view of a Forms Image; it shows the element's source.
    public class ImageRenderer : ViewRenderer<Image, AImageView>
    {
        public ImageRenderer(Context context) : base(context)
        {
        }

        internal override bool MirrorsElement
        {
            get { return true; }
        }

        protected override AImageView CreateNativeControl()
        {
            return new AImageView(Context);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    SetNativeControl(CreateNativeControl());
                }
                UpdateSource();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Image.SourceProperty.PropertyName)
            {
                UpdateSource();
            }
        }

        void UpdateSource()
        {
            if (Control != null && Element != null)
            {
                // This stub gives the native view only a description of the source, where the
                // Xamarin.Forms ImageRenderer loads the picture itself through an image source
                // handler.
                Control.SetImageName(FormsScreen.DescribeSource(Element.Source));
            }
        }
    }

    // The native web view of a Forms WebView: it loads the element's source (a URL or HTML) and
    // tells the element when the page has loaded.
    public class WebViewRenderer : ViewRenderer<WebView, AWebView>
    {
        public const string AssetBaseUrl = "file:///android_asset/";

        public WebViewRenderer(Context context) : base(context)
        {
        }

        internal override bool MirrorsElement
        {
            get { return true; }
        }

        protected override AWebView CreateNativeControl()
        {
            return new AWebView(Context);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    AWebView webView = CreateNativeControl();
                    webView.SetWebViewClient(new NavigatedClient(this));
                    SetNativeControl(webView);
                }
                Load();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == WebView.SourceProperty.PropertyName)
            {
                Load();
            }
        }

        void Load()
        {
            if (Control == null || Element == null)
            {
                return;
            }
            var url = Element.Source as UrlWebViewSource;
            if (url != null)
            {
                if (!string.IsNullOrEmpty(url.Url))
                {
                    Control.LoadUrl(url.Url);
                }
                return;
            }
            var html = Element.Source as HtmlWebViewSource;
            if (html != null)
            {
                Control.LoadDataWithBaseURL(html.BaseUrl ?? AssetBaseUrl, html.Html, "text/html", "UTF-8", null);
            }
        }

        sealed class NavigatedClient : global::Android.Webkit.WebViewClient
        {
            readonly WebViewRenderer renderer;

            public NavigatedClient(WebViewRenderer renderer)
            {
                this.renderer = renderer;
            }

            /// <summary>
            /// Every finished page is reported as a new page loaded with success here; the
            /// Xamarin.Forms client also reports failed loads as failures.
            /// </summary>
            public override void OnPageFinished(AWebView view, string url)
            {
                WebView element = renderer.Element;
                if (element != null)
                {
                    ((IWebViewController)element).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, element.Source, url, WebNavigationResult.Success));
                }
            }
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self)
        {
            return new global::Android.Graphics.Color(unchecked((byte)(byte.MaxValue * self.R)), unchecked((byte)(byte.MaxValue * self.G)), unchecked((byte)(byte.MaxValue * self.B)), unchecked((byte)(byte.MaxValue * self.A)));
        }
    }
}
