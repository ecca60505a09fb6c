/*
 * Starts document scanning from a page. Nothing happens on a simulator or when camera access is
 * not available, and the method returns early if permission is refused. When scanning goes ahead,
 * it builds a DocScanHomePage and scanner input, launches the scanner through IAppService on
 * Android or as a pushed modal page elsewhere, and then pushes the home page onto the master
 * detail stack. Any exception ends the call silently.
 */
using beldeLin.Controls.Views;
using System.Threading.Tasks;
using Xamarin.Forms;
using FreshMvvm;

namespace belroRel
{
    public class DocumentScannerHelper
    {
        private readonly BasePage page;

        public DocumentScannerHelper(BasePage _page)
        {
            page = _page;
        }

        public async Task StartScanner()
        {
            try
            {

                if (!EnvironmentHelper.Configuration.IsSimulator)
                {
                    // A false result here ends the method without any message to the user.
                    if (await page.CheckCameraAccess())
                    {
                        if (!await page.RequestCameraPermission())
                        {
                            return;
                        }
                        var curColor = Color.FromHex("#1A1A1A");
                        var scanHomePage = new DocScanHomePage(curColor, true, true, true);
                        scanHomePage.modalType = ModalType.Camera;
                        scanHomePage.setPageName(page.ToString());
                        // The photo count starts from the pages already held in session state, and
                        // completion is handed to the home page's handler.
                        var input = new DocumentScannerViewModel.Input
                        {
                            PhotoCount = App.SessionState.ScannedDocPages.Count,
                            MaxPhotoLimit = 20,
                            OnScanCompletion = scanHomePage.OnScanCompletion
                        };

                        if (Device.RuntimePlatform == Device.Android)
                        {
                            FreshIOC.Container.Resolve<IAppService>().StartDocumentScanner(input);
                        }
                        else
                        {
                            var docScannerPage = FreshPageModelResolver.ResolvePageModel<DocumentScannerViewModel>(input);

                            await page.Navigation.PushModalAsync(docScannerPage);
                        }

                        // This push is not awaited and runs on both platform paths once the
                        // scanner has been started.
                        App.MasterPage.Detail.Navigation.PushAsync(scanHomePage, true);

                    }
                }
            }
            catch (System.Exception)
            {
                return;
            }
        }

    }
}
