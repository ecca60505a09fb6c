/*
 * Relays scanner actions as MessagingCenter messages sent with the view model as sender, delivered
 * to subscribers of that message name and sender type.
 */
using Xamarin.Forms;

namespace belroRel
{
    public class DocumentScannerService: IDocumentScannerService
    {
        public DocumentScannerService()
        {
        }

        public void TakePicture(DocumentScannerViewModel model)
        {
            MessagingCenter.Send(model, "TakePicture");
        }

        public void ToggleFlash(DocumentScannerViewModel model)
        {
            MessagingCenter.Send(model, "SelectFlash");
        }

        public void ToggleShutterMode(DocumentScannerViewModel model)
        {
            MessagingCenter.Send(model, "SelectShutterMode");
        }
    }
}
