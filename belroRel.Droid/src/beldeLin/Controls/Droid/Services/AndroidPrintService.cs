/*
 * Copies the incoming PDF stream into memory and hands the bytes to the Android PrintManager
 * through a nested PrintDocumentAdapter. The framework then calls OnLayout and then OnWrite, which
 * writes the stored bytes unchanged.
 */
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Print;
using beldeLin.Controls.Services;

namespace beldeLin.Controls.Droid.Services
{
    /// <summary>
    /// Sends a PDF to the phone's print framework as one print job named after the file.
    /// </summary>
    public class AndroidPrintService : IPrintService
    {
        public void Print(Stream inputStream, string fileName)
        {
            MemoryStream document = new MemoryStream();
            // Reads the whole stream from its current position first, because OnWrite runs later,
            // when the framework asks for the bytes.
            inputStream.CopyTo(document);

            Activity activity = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;
            PrintManager printManager = (PrintManager)activity.GetSystemService(Context.PrintService);
            // Null attributes leave paper and printer choices to the print dialog.
            printManager.Print(fileName, new PdfDocumentAdapter(fileName, document.ToArray()), null);
        }

        /// <summary>
        /// Lays the document out as one PDF and writes its bytes to the destination the print
        /// framework gives.
        /// </summary>
        class PdfDocumentAdapter : PrintDocumentAdapter
        {
            readonly string name;
            readonly byte[] content;

            public PdfDocumentAdapter(string name, byte[] content)
            {
                this.name = name;
                this.content = content;
            }

            public override void OnLayout(PrintAttributes oldAttributes, PrintAttributes newAttributes, CancellationSignal cancellationSignal, LayoutResultCallback callback, Bundle extras)
            {
                // A cancelled layout is reported, and nothing else is done.
                if (cancellationSignal.IsCanceled)
                {
                    callback.OnLayoutCancelled();
                    return;
                }
                PrintDocumentInfo info = new PrintDocumentInfo.Builder(name).SetContentType(PrintContentType.Document).Build();
                // No page count is set. Passing true tells the framework that the layout changed.
                callback.OnLayoutFinished(info, true);
            }

            public override void OnWrite(PageRange[] pages, ParcelFileDescriptor destination, CancellationSignal cancellationSignal, WriteResultCallback callback)
            {
                using (Java.IO.FileOutputStream output = new Java.IO.FileOutputStream(destination.FileDescriptor))
                {
                    // Writes every byte whatever page range was asked for, then reports all pages
                    // as written.
                    output.Write(content);
                }
                callback.OnWriteFinished(new[] { PageRange.AllPages });
            }
        }
    }
}
