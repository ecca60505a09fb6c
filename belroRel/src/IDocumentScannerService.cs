/*
 * Contract for flash, shutter-mode and picture actions, each of which is handed the scanner view
 * model.
 */
namespace belroRel
{
	public interface IDocumentScannerService
	{
		void ToggleFlash(DocumentScannerViewModel model);
		void ToggleShutterMode(DocumentScannerViewModel model);

		void TakePicture(DocumentScannerViewModel model);
	}
}
