/*
 * A bare View subclass with no properties or behaviour in this shared code.
 */
using Xamarin.Forms;

namespace belroRel
{
    public class DocumentScannerPreviewControl : View
    {
        public DocumentScannerPreviewControl()
        {
        }
    }

}
