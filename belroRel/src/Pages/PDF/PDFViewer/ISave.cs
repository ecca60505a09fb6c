/*
 * Contract that asynchronously saves a memory stream under a filename and content type, then views
 * it.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace belroRel.Pages.PDF.PDFViewer
{
    public interface ISave
    {
        Task SaveAndView(string filename, String contentType, MemoryStream stream);
    }
}
