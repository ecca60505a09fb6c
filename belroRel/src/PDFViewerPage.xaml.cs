/*
 * Hosts the PDF viewer control. The constructor sets the toolbar and bookmark options and wires
 * the save and page lifetime events, and a save from the viewer is forwarded to the platform's
 * ISave service.
 */
using System;
using System.IO;
using Syncfusion.SfPdfViewer.XForms;
using Xamarin.Forms;
using belroRel.Pages.PDF.PDFViewer;

namespace belroRel
{
    public partial class PDFViewerPage : ContentPage
    {
        public PDFViewerPage()
        {
            InitializeComponent();
            pdfViewerControl.Toolbar.Enabled=true;
            pdfViewerControl.TextSelectionSettings.ShowContextMenu = false;
            pdfViewerControl.BookmarkPaneVisible = false;
            pdfViewerControl.BookmarkNavigationEnabled = false;
            // Handled below by passing the saved document to the platform save service.
            pdfViewerControl.DocumentSaveInitiated += PdfViewer_DocumentSaveInitiated;

            this.Disappearing += Handle_Disappearing;
            this.Appearing += Handle_Appearing;
        }

        private void PdfViewer_DocumentSaveInitiated(object sender, DocumentSaveInitiatedEventArgs args)
        {
            Stream stream = args.SaveStream;
            // The file name comes from the page title, so "Report" becomes "Report.pdf"; the cast
            // requires the save stream to be a MemoryStream.
            DependencyService.Get<ISave>().SaveAndView(Title + ".pdf", "application/pdf", (MemoryStream)stream);
        }

        /// <summary>
        /// Writes the stream into the documents folder, replacing any file of that name. The stream
        /// is rewound first so the whole buffer is copied, and a failure is caught into a local
        /// string.
        /// </summary>
        private void Save(string filename, string contentType, MemoryStream stream)
        {
            string path = string.Empty;
            string filePath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), filename);
            try
            {
                FileStream fs = File.Open(filePath, FileMode.Create);
                stream.Position = 0;
                stream.CopyTo(fs);
                fs.Flush();
                fs.Close();
            }
            catch (Exception ex)
            {
                path = ex.ToString();
            }
        }
        void Handle_Appearing(object sender, EventArgs e)
        {
            try
            {
                if (this.pdfViewerControl != null)
                {
                    this.pdfViewerControl.Unload();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Unloads the viewer's document when the page leaves the screen, ignoring any error.
        /// </summary>
        void Handle_Disappearing(object sender, EventArgs e)
        {
            try
            {
                if (this.pdfViewerControl != null)
                {
                    this.pdfViewerControl.Unload();
                }
            }
            catch
            {

            }
        }
    }
}
