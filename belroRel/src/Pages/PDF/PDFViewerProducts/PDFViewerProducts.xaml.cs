/*
 * A page that shows a PDF in a Syncfusion viewer and binds to itself, so its properties drive the
 * XAML. The constructor stores the URL and title, configures the viewer and subscribes to
 * Appearing, Disappearing and save events. Each time the page appears with an http(s) URL, the
 * file is opened on a background thread into documentStream. It is then copied to DocumentStream
 * on the main thread, with IsRunning true for the whole download. Disappearing unloads the viewer,
 * and a save from the viewer goes to the platform ISave service. Every property raises change
 * notification only when its value actually changes.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

using belroRel.Pages.PDF.PDFViewer;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using beldeLin.Controls.Services;
using beldeLin.Controls;
using Xamarin.Essentials;

using Syncfusion.SfPdfViewer.XForms;
using System.Net.Http;

namespace belroRel.Pages.PDF.PDFViewerProducts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PDFViewerProducts : ContentPage
    {
        internal readonly IDownloader Downloader;
        private string url;
        /// <summary>
        /// The ordinal comparison skips notification when the same text is assigned again, so
        /// bindings are not refreshed needlessly.
        /// </summary>
        public string Url
        {
            get { return url; }
            set
            {
                if (string.Equals(url, value, StringComparison.Ordinal))
                    return;
                url = value;
                OnPropertyChanged(nameof(Url));
            }
        }

        private string title;
        public string Title
        {
            get { return title; }
            set
            {
                if (string.Equals(title, value, StringComparison.Ordinal))
                    return;
                title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        private Stream stream;
        /// <summary>
        /// Written from the background task in Handle_Appearing. Stream does not override Equals,
        /// so this is a reference check and assigning the same stream object raises nothing.
        /// </summary>
        public Stream documentStream
        {
            get { return stream; }
            set
            {
                if (Equals(stream, value))
                    return;
                stream = value;
                OnPropertyChanged(nameof(documentStream));
            }
        }

        /// <summary>
        /// True while a download is in flight. Both the success and failure paths reset it on the
        /// main thread.
        /// </summary>
        private bool isRunning;
        public bool IsRunning
        {
            get { return isRunning; }
            set
            {
                if (isRunning == value)
                    return;
                isRunning = value;
                OnPropertyChanged(nameof(IsRunning));
            }
        }

        private Stream documentStream1;
        /// <summary>
        /// Assigned only on the main thread, after a download has succeeded. A failed download
        /// leaves the previous value in place.
        /// </summary>
        public Stream DocumentStream
        {
            get
            {
                return documentStream1;
            }
            set
            {
                if (Equals(documentStream1, value))
                {
                    return;
                }

                documentStream1 = value;
                OnPropertyChanged(nameof(DocumentStream));
            }
        }

        /// <summary>
        /// Created with the page and used by DownloadWebStream for every download the page starts.
        /// </summary>
        private WebClient m_webClient = new WebClient();

        public PDFViewerProducts(string url, string title)
        {
            Console.WriteLine("Entered ctor of PDFViewerPage");
            InitializeComponent();
            // The page is its own binding source, so the notifying properties below are what the
            // XAML reads.
            this.BindingContext = this;
            Url = url;
            Title = title;
            pdfViewerControl.Toolbar.Enabled = true;
            pdfViewerControl.TextSelectionSettings.ShowContextMenu = true;

            pdfViewerControl.BookmarkNavigationEnabled = false;
            pdfViewerControl.BookmarkPaneVisible = false;
            // Appearing fires on every visit, so returning to the page starts a fresh download
            // even if a document is already loaded.
            Appearing += Handle_Appearing;
            Disappearing += Handle_Disappearing;
            // Event triggers when the document is being saved in PdfViewer. 
            pdfViewerControl.DocumentSaveInitiated += PdfViewer_DocumentSaveInitiated;
        }

        /// <summary>
        /// Unloads the viewer when the page is left. Any exception from Unload is discarded, so
        /// navigating away never throws from here.
        /// </summary>
        private void Handle_Disappearing(object sender, EventArgs e)
        {
            try
            {
                if (this.pdfViewerControl != null)
                    this.pdfViewerControl.Unload();
            }
#pragma warning disable
            catch { }
#pragma warning restore 0168
        }

        private void PdfViewer_DocumentSaveInitiated(object sender, DocumentSaveInitiatedEventArgs args)
        {
            // The cast expects the viewer to hand over a MemoryStream; any other stream type
            // throws InvalidCastException here.
            MemoryStream mStream = (MemoryStream)args.SaveStream;
            // The ISave implementation is resolved per platform at call time. A Title of "Catalog"
            // is saved as "Catalog.pdf".
            DependencyService.Get<ISave>().SaveAndView(Title + ".pdf", "application/pdf", mStream);
        }

        private void Handle_Appearing(object sender, EventArgs e)
        {
            Console.WriteLine("Entered ctor of Handle_Appearing");
            // Download the document and stream it to the documentStream.
            Console.WriteLine(Url);
            if (!string.IsNullOrEmpty(Url) && Url.ToLower().StartsWith("http"))
            {
                IsRunning = true;
                // Task.Run keeps the blocking OpenRead off the UI thread.
                Task.Run(async () =>
                {
                    try
                    {
                        documentStream = DownloadWebStream(Url, System.IO.Path.GetFileName(Url));
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                        // On failure only IsRunning is reset, and the return skips the success
                        // block below.
                        Device.BeginInvokeOnMainThread(() => IsRunning = false);
                        return;
                    }

                    // Bound properties are updated on the main thread because their change
                    // notifications drive UI updates.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DocumentStream = documentStream;
                        IsRunning = false;
                    });
                });
            }
        }

        /// <summary>
        /// This blocks until the response stream opens. documentName is not used. It does not set
        /// DocumentStream; the caller assigns the returned stream.
        /// </summary>
        public Stream DownloadWebStream(string URL, string documentName)
        {
            Uri Url1 = new Uri(URL);
            Stream webStream = m_webClient.OpenRead(Url1);
            return webStream;
        }
    }
}
