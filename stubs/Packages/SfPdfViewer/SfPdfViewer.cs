// Stand-in for Syncfusion.SfPdfViewer.XForms (SfPdfViewer and its settings and event arguments):
// a ContentView that reads the PDF given through InputFileStream (bindable) or LoadDocument with
// PdfPig, and shows under the licence notice "PDF document: page k of N" and the start of that
// page's text. Loading sets PageCount and PageNumber = 1 and raises DocumentLoaded; a stream that
// is not a readable PDF shows that it could not be opened. Setting PageNumber moves to that page,
// Unload drops the document, and DeviceSave plays the toolbar's save button: it raises
// DocumentSaveInitiated with the document bytes in a MemoryStream.
using System;
using System.IO;
using System.Linq;

using Syncfusion.Licensing;

using UglyToad.PdfPig;

using Xamarin.Forms;

namespace Syncfusion.SfPdfViewer.XForms
{
    public class SfPdfViewer : ContentView
    {
        const int ShownTextLength = 300;

        public static readonly BindableProperty InputFileStreamProperty =
            BindableProperty.Create(nameof(InputFileStream), typeof(Stream), typeof(SfPdfViewer), null,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    if (newValue != null)
                    {
                        ((SfPdfViewer)bindable).Load((Stream)newValue);
                    }
                });

        readonly Label statusLabel;
        readonly Label textLabel;
        byte[] documentBytes;
        int pageNumber;

        public SfPdfViewer()
        {
            Toolbar = new ToolbarSettings();
            TextSelectionSettings = new TextSelectionSettings();

            statusLabel = new Label();
            textLabel = new Label();
            var layout = new StackLayout { Spacing = 0 };
            Label notice = LicenseState.CreateNotice();
            if (notice != null)
            {
                layout.Children.Add(notice);
            }
            layout.Children.Add(statusLabel);
            layout.Children.Add(textLabel);
            Content = layout;
            ShowNoDocument();
        }

        public event EventHandler DocumentLoaded;

        public event EventHandler<DocumentSaveInitiatedEventArgs> DocumentSaveInitiated;

        public Stream InputFileStream
        {
            get { return (Stream)GetValue(InputFileStreamProperty); }
            set { SetValue(InputFileStreamProperty, value); }
        }

        public int PageCount { get; private set; }

        public int PageNumber
        {
            get { return pageNumber; }
            set
            {
                if (documentBytes == null)
                {
                    return;
                }
                pageNumber = Math.Max(1, Math.Min(PageCount, value));
                ShowPage();
            }
        }

        public ToolbarSettings Toolbar { get; private set; }

        public TextSelectionSettings TextSelectionSettings { get; private set; }

        /// <summary>
        /// BookmarkPaneVisible and BookmarkNavigationEnabled are only stored here and nothing reads
        /// them, so no bookmark pane appears. The Syncfusion viewer shows its bookmark pane from
        /// these settings.
        /// </summary>
        public bool BookmarkPaneVisible { get; set; }

        public bool BookmarkNavigationEnabled { get; set; }

        public void LoadDocument(Stream stream)
        {
            Load(stream);
        }

        public void Unload()
        {
            documentBytes = null;
            PageCount = 0;
            pageNumber = 0;
            ShowNoDocument();
        }

        // Device hook: a person taps the save button of the viewer's toolbar.
        public void DeviceSave()
        {
            if (documentBytes == null || !Toolbar.Enabled)
            {
                return;
            }
            var saveStream = new MemoryStream();
            saveStream.Write(documentBytes, 0, documentBytes.Length);
            saveStream.Position = 0;
            DocumentSaveInitiated?.Invoke(this, new DocumentSaveInitiatedEventArgs(saveStream));
        }

        // Reads the stream on the calling thread (a download may hand it over from another one)
        // and shows the result on the main thread.
        void Load(Stream stream)
        {
            byte[] bytes = null;
            int pages = 0;
            try
            {
                bytes = ReadAll(stream);
                using (PdfDocument document = PdfDocument.Open(bytes))
                {
                    pages = document.NumberOfPages;
                }
            }
            catch (Exception)
            {
                bytes = null;
            }

            RunOnMainThread(() =>
            {
                if (bytes == null || pages < 1)
                {
                    Unload();
                    statusLabel.Text = "The PDF document could not be opened";
                    return;
                }
                documentBytes = bytes;
                PageCount = pages;
                pageNumber = 1;
                ShowPage();
                DocumentLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        static byte[] ReadAll(Stream stream)
        {
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }

        static void RunOnMainThread(Action action)
        {
            if (Device.IsInvokeRequired)
            {
                Device.BeginInvokeOnMainThread(action);
            }
            else
            {
                action();
            }
        }

        void ShowNoDocument()
        {
            statusLabel.Text = "No PDF document loaded";
            textLabel.Text = string.Empty;
        }

        void ShowPage()
        {
            statusLabel.Text = string.Format("PDF document: page {0} of {1}", pageNumber, PageCount);
            textLabel.Text = PageText(pageNumber);
        }

        string PageText(int number)
        {
            try
            {
                using (PdfDocument document = PdfDocument.Open(documentBytes))
                {
                    UglyToad.PdfPig.Content.Page page = document.GetPage(number);
                    string text = string.Join(" ", page.GetWords().Select(word => word.Text));
                    if (text.Length == 0)
                    {
                        return "(no text on this page)";
                    }
                    return text.Length > ShownTextLength ? text.Substring(0, ShownTextLength) + "…" : text;
                }
            }
            catch (Exception)
            {
                return "(the text of this page could not be read)";
            }
        }
    }

    public class ToolbarSettings
    {
        internal ToolbarSettings()
        {
            Enabled = true;
        }

        /// <summary>
        /// No toolbar is drawn in this stub, so Enabled only decides whether DeviceSave raises
        /// DocumentSaveInitiated. In the Syncfusion viewer it shows or hides the toolbar.
        /// </summary>
        public bool Enabled { get; set; }
    }

    public class TextSelectionSettings
    {
        internal TextSelectionSettings()
        {
            ShowContextMenu = true;
        }

        /// <summary>
        /// ShowContextMenu is stored but unused, because this stub has no text selection. The
        /// Syncfusion viewer shows a context menu over selected text when it is set.
        /// </summary>
        public bool ShowContextMenu { get; set; }
    }

    public class DocumentSaveInitiatedEventArgs : EventArgs
    {
        internal DocumentSaveInitiatedEventArgs(MemoryStream saveStream)
        {
            SaveStream = saveStream;
        }

        public Stream SaveStream { get; private set; }
    }

    public class PageChangedEventArgs : EventArgs
    {
    }
}
