/*
 * Contract that starts a document scanner from a view model's nested Input object.
 */
namespace belroRel
{
	public interface IAppService
	{
		void StartDocumentScanner(DocumentScannerViewModel.Input data);
	}
}
