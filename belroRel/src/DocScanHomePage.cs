/*
 * Lets the user build a multi-page scanned document held in App.SessionState.ScannedDocPages,
 * capped at 20 pages, by scanning, importing, cropping, reordering and deleting pages. The
 * constructor clears any earlier PDF and page images unless told to keep them, then creates the
 * gallery and five ScanButtons. RegisterEvents routes every button's CustomButtonClicked to
 * CommandClicked, which acts according to the sender. Scanner results come back through
 * OnScanCompletion, which OnAppearing subscribes to, and every change to the list ends in
 * GalleryReload, which refreshes the gallery and the button states. OnDisappearing saves the PDF
 * through the Scanbot feature service when one resolves, and otherwise deletes the session files
 * if WasSaved is still false.
 */
using System;
using System.Collections.Generic;
using FreshMvvm;
using beldeLin.Controls;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities.ScanBot;
using Plugin.Media;
using Xamarin.Forms;

namespace belroRel
{
    /// <summary>	
    /// <para class="MsoNormal">DocScanHomePage</para>	
    /// </summary>	
    public class DocScanHomePage : iOnHEALINGBasePage
    {
        #region Constants

        /// <summary>
        /// Keys passed to Internationalization.Translate or to ScanButton; DocScanOnScanCompletion
        /// is the MessagingCenter message name used to subscribe to and unsubscribe from scanner
        /// output.
        /// </summary>
        public const string DocScanHomeTitle = "DocScanHomeTitle";
        public const string DocScanHomeBackTitle = "DocScanHomeBackTitle";
        public const string DocScanHomeCancel = "DocScanHomeCancel";
        public const string DocScanHomeSave = "DocScanHomeSave";
        public const string DocScanHomeScan = "DocScanHomeScan";
        public const string DocScanHomeEdit = "DocScanHomeEdit";
        public const string DocScanHomeMove = "DocScanHomeMove";
        public const string DocScanHomeImport = "DocScanHomeImport";
        public const string DocScanHomeDelete = "DocScanHomeDelete";
        public const string DocScanHomePaging = "DocScanHomePaging";
        public const string DocScanLimitAlertTitle = "DocScanLimitAlertTitle";
        public const string DocScanLimitAlertMsg = "DocScanLimitAlertMsg";
        public const string DocScanOnScanCompletion = "OnScanCompletion";
        /// <summary>
        /// Translated in OnAppearing and compared with the ToString of each page on the navigation
        /// stack.
        /// </summary>
        public const string HealingAddClinicalDocumentPageName = "HealingAddClinicalDocumentPageName";
        const string ScanLimitPopUpMsg = "ScanLimitAchievedPopup";

        #endregion

        #region Private Fields

        /// <summary>
        /// Static, so the count carries over across page instances. It is incremented before each
        /// Android gallery import to make the copied file name unique, so the first import is named
        /// with 1001.
        /// </summary>
        private static int imageIndex = 1000;
        private ImageGallery imgPageGallery;

        private ScanButton btnScan;
        private ScanButton btnEdit;
        private ScanButton btnImport;
        private ScanButton btnMove;
        private ScanButton btnDelete;

        /// <summary>
        /// Set from the constructor arguments; ShouldKeepImages and ShouldKeepDoc decide whether
        /// earlier session files are deleted and whether the PDF is written.
        /// </summary>
        public bool ShouldKeepImages = false;
        public bool ShouldKeepDoc = false;
        public bool StartScanning = false;
        /// <summary>
        /// Compared in the Done handler against three page names to decide whether
        /// "ScanCompletedTotally" is sent.
        /// </summary>
        public string pageName;

        /// <summary>
        /// Set when the Android native scanner is started. While it is true on Android,
        /// OnDisappearing keeps the OnScanCompletion subscription so scanner results still reach
        /// this page; OnAppearing resets it.
        /// </summary>
        private bool isScanTapped;
        public void setPageName(string _pageName)
        {
            pageName = _pageName;
        }
        #endregion

        #region Public Fields

        #endregion

        #region Static Fields

        #endregion

        /// <summary>
        /// Resolved again from DependencyService before every use; a null result makes the edit,
        /// move, save and PDF steps do nothing.
        /// </summary>
        IScanbotSdkFeatureService ScanbotSdkFeatureService;
        /// <summary>
        /// When still false in OnDisappearing, the PDF, the page images and the page list are
        /// discarded. OnAppearing resets it to false; any button command, BarRightItemClicked, or a
        /// resolved Scanbot service in OnDisappearing sets it to true.
        /// </summary>
        private bool WasSaved = false;
        /// <summary>
        /// Set by Edit so the next OnAppearing reloads the gallery at StayCurrentPage instead of
        /// the last page. StayCurrentPage is a zero-based index into ScannedDocPages.
        /// </summary>
        private bool StayOnPage = false;
        private int StayCurrentPage;
        private bool LimitAlertDisplayed;

        #region Constructors

        /// <summary>
        /// Defaults keep neither the earlier images nor the PDF, and set StartScanning to true.
        /// ThemeColor must be assigned before the buttons are created, because each ScanButton
        /// receives it.
        /// </summary>
        public DocScanHomePage(Color _ThemeColor, bool keepimages = false, bool keepdoc = false, bool _StartScanning = true)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this.On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

            base.BackgroundColor = _ThemeColor;
            // On iOS, adds 20 units of top padding on top of the safe-area setting.
            if (Device.RuntimePlatform == "iOS")
                base.Padding = new Thickness(0, 20, 0, 0);

            StartScanning = _StartScanning;
            ShouldKeepImages = keepimages;
            ShouldKeepDoc = keepdoc;

            Title = Internationalization.Translate(DocScanHomeTitle);
            ThemeColor = _ThemeColor;

            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(DocScanHomeBackTitle));

            imgPageGallery = new ImageGallery(true);
            imgPageGallery.withImageIndicators = true;
            imgPageGallery.MaxPageInd = 0;
            imgPageGallery.PagingLabel = Internationalization.Translate(DocScanHomePaging);
            btnScan = new ScanButton(Color.White, ThemeColor, DocScanHomeScan, "ScanScan.png", "ScanScan.png");
            btnScan.VerticalOptions = LayoutOptions.EndAndExpand;
            btnEdit = new ScanButton(Color.White, ThemeColor, DocScanHomeEdit, "ScanEdit.png", "ScanEditOff.png");
            btnEdit.VerticalOptions = LayoutOptions.EndAndExpand;
            btnMove = new ScanButton(Color.White, ThemeColor, DocScanHomeMove, "ScanOrder.png", "ScanOrderOff.png");
            btnMove.VerticalOptions = LayoutOptions.EndAndExpand;
            btnDelete = new ScanButton(Color.White, ThemeColor, DocScanHomeDelete, "ScanDelete.png", "ScanDeleteOff.png");
            btnDelete.VerticalOptions = LayoutOptions.EndAndExpand;
            btnImport = new ScanButton(Color.White, ThemeColor, DocScanHomeImport, "ScanImport.png", "ScanImport.png");
            btnImport.VerticalOptions = LayoutOptions.EndAndExpand;

            // Without keepdoc, the session PDF from a previous use is deleted; without keepimages,
            // the page images are deleted and the list is replaced with an empty one, so the
            // gallery starts blank.
            if (!ShouldKeepDoc)
                DependencyService.Get<beldeLin.Utilities.FileIO.IFileIO>().DeleteFile(App.SessionState.PDFDOCFileName);

            if (!ShouldKeepImages)
            {
                DependencyService.Get<beldeLin.Utilities.FileIO.IFileIO>().DeleteFiles(App.SessionState.DocPageImageFileName);
                App.SessionState.ScannedDocPages = new List<GalleryImage>();
            }

            Setlayout();
        }

        #endregion

        #region Public methods

        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        /// <summary>
        /// Builds a top bar with a Done button, the gallery, and a toolbar holding the five
        /// buttons, followed by the iPhone X footer.
        /// </summary>
        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();

            var btnDone = new Button
            {
                Text = "Done",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TextColor = Color.White,
                BackgroundColor = ThemeColor,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 0, 12, 0),
                BorderWidth = 0
            };

            // The page is popped first. "ScanCompletedTotally" is sent with pageName only when the
            // caller is one of the three listed pages; any other caller gets no message.
            btnDone.Clicked += async (sender, e) =>
            {
                await Navigation.PopAsync();
                if(pageName == "belroRel.Views.PatientOverViewPage"||pageName == "belroRel.Views.OrderTrackingPage"||pageName =="belroRel.Views.AddClinicalDocument")
                    MessagingCenter.Send(this, "ScanCompletedTotally",pageName);
            };

            var topBar = new StackLayout
            {
                HeightRequest = 44,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = ThemeColor,
                Children = { btnDone }
            };

            imgPageGallery.BackgroundColor = IonColors.AppBackgroundColor;

            // In the toolbar, six FillAndExpand spacers surround the five buttons, which spreads
            // the buttons evenly across the width.
            StackLayout vlayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Padding = 0,
                Spacing = 0,
                Children = {
                    topBar,
                    new ContentView { HeightRequest =10, BackgroundColor = IonColors.AppBackgroundColor},
                    imgPageGallery,
                    new ContentView { HeightRequest =25, BackgroundColor = IonColors.AppBackgroundColor},
                    new StackLayout
                    {
                        BackgroundColor = ThemeColor,
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HeightRequest = Device.OnPlatform<int>(55, 60, 55),
                        Margin = 0, Padding = 0,
                        Spacing = 0,
                        Children = {new ContentView
                              {HorizontalOptions = LayoutOptions.FillAndExpand},

                          btnScan,
                           new ContentView
                              {HorizontalOptions = LayoutOptions.FillAndExpand},
                         btnImport,
                           new ContentView
                              {HorizontalOptions = LayoutOptions.FillAndExpand},
                          btnEdit,
                          new ContentView
                              {HorizontalOptions = LayoutOptions.FillAndExpand},
                             btnMove,
                           new ContentView
                              {HorizontalOptions = LayoutOptions.FillAndExpand},
                          btnDelete, new ContentView
                              {HorizontalOptions = LayoutOptions.FillAndExpand},}
                            },
               SetiPhoneXFooter()
                }
            };

            Content = vlayout;
        }

        /// <summary>
        /// Each sender is checked with its own if, and at most one branch matches. WasSaved is set
        /// first so that leaving for the scanner, cropping or reorder page does not trigger the
        /// file cleanup in OnDisappearing.
        /// </summary>
        public async void CommandClicked(object sender, EventArgs e)
        {
            WasSaved = true;


            if (sender == btnScan)
            {
                // At 20 or more pages an alert is shown instead of the scanner; ResetButtons also
                // disables Scan at that count.
                if (App.SessionState.ScannedDocPages.Count >= 20)
                {
                    DisplayOKAlertWithoutTitle(Internationalization.Translate(ScanLimitPopUpMsg), ThemeColor, false);
                }
                else
                {
                    // Camera checks are skipped on a simulator. RequestCameraPermission is only
                    // awaited when CheckCameraAccess returns true, and the scan is abandoned if
                    // either returns false.
                    if (!EnvironmentHelper.Configuration.IsSimulator)
                    {
                        if (await CheckCameraAccess() && await RequestCameraPermission())
                        {
                        }
                        else
                        {
                            return;
                        }
                    }

                    // The scanner receives the current page count, the limit of 20 and this page's
                    // OnScanCompletion, so it knows how many slots remain; for example, 15
                    // existing pages leave 5.
                    DocumentScannerViewModel.Input data = new DocumentScannerViewModel.Input() { PhotoCount = App.SessionState.ScannedDocPages.Count, MaxPhotoLimit = 20, OnScanCompletion = OnScanCompletion };

                    // On Android the scanner is native and reports back through MessagingCenter.
                    // Unsubscribing first leaves a single subscription instead of stacking one on
                    // top of the one made in OnAppearing.
                    if (Device.RuntimePlatform == "Android")
                    {
                        isScanTapped = true;
                        MessagingCenter.Unsubscribe<DocumentScannerViewModel.Output>(this, DocScanOnScanCompletion);
                        MessagingCenter.Subscribe<DocumentScannerViewModel.Output>(this, DocScanOnScanCompletion, OnScanCompletion);
                        FreshMvvm.FreshIOC.Container.Resolve<IAppService>().StartDocumentScanner(data);
                    }
                    else
                    {
                        // On other platforms, FreshMvvm resolves the scanner page with the input
                        // as init data and pushes it modally.
                        Page page = FreshPageModelResolver.ResolvePageModel<DocumentScannerViewModel>(data);
                        await Navigation.PushModalAsync(page);
                    }
                }
            }
            if (sender == btnEdit)
            {
                // The gallery's currentPage is mapped to a zero-based index: 0 and 1 both give 0,
                // and 3 gives 2.
                if (App.SessionState.ScannedDocPages.Count == 0)
                    return;

                ScanbotSdkFeatureService = DependencyService.Get<IScanbotSdkFeatureService>();
                if (ScanbotSdkFeatureService != null)
                {
                    // Makes the OnAppearing that follows the cropping UI return to the page that
                    // was edited.
                    StayOnPage = true;
                    StayCurrentPage = imgPageGallery.currentPage == 0 ? 0 : imgPageGallery.currentPage - 1;
                    ScanbotSdkFeatureService.StartCroppingUi(ThemeColor, App.SessionState.ScannedDocPages[StayCurrentPage].Image);
                }
            }
            // The image file is deleted before the entry is removed, because the entry holds its
            // path.
            if (sender == btnDelete)
            {
                if (Device.RuntimePlatform == "Android")
                {
                    if (App.SessionState.ScannedDocPages.Count == 0)
                        return;

                    StayCurrentPage = imgPageGallery.currentPage == 0 ? 0 : imgPageGallery.currentPage - 1;
                    DependencyService.Get<beldeLin.Utilities.FileIO.IFileIO>().DeleteFile(App.SessionState.ScannedDocPages[StayCurrentPage].Image);
                    App.SessionState.ScannedDocPages.RemoveAt(StayCurrentPage);
                    // Picks the page to show after a delete. With 5 pages, deleting index 4 leaves
                    // 4 pages, and 4 >= 4 selects index 3. Deleting index 2 keeps index 2, which
                    // now holds the next page. Deleting index 0 shows index 0.
                    GalleryReload(StayCurrentPage > 0 ? (StayCurrentPage >= App.SessionState.ScannedDocPages.Count ? (App.SessionState.ScannedDocPages.Count - 1) : StayCurrentPage) : 0, true);
                }
                else
                {
                    if (App.SessionState.ScannedDocPages.Count == 0)
                        return;

                    StayCurrentPage = imgPageGallery.currentPage == 0 ? 0 : imgPageGallery.currentPage - 1;
                    DependencyService.Get<beldeLin.Utilities.FileIO.IFileIO>().DeleteFile(App.SessionState.ScannedDocPages[StayCurrentPage].Image);
                    App.SessionState.ScannedDocPages.RemoveAt(StayCurrentPage);
                    GalleryReload(StayCurrentPage > 0 ? (StayCurrentPage >= App.SessionState.ScannedDocPages.Count ? (App.SessionState.ScannedDocPages.Count - 1) : StayCurrentPage) : 0, true);
                }
            }

            if (sender == btnImport)
            {
                // The same 20-page limit as Scan. Gallery access is checked first, and permission
                // is requested only if the check passes; if either fails, nothing happens.
                if (App.SessionState.ScannedDocPages.Count >= 20)
                {
                    DisplayOKAlertWithoutTitle(Internationalization.Translate(ScanLimitPopUpMsg), ThemeColor, false);
                }
                else
                {
                    bool CheckGallery = await CheckGalleryAccess();
                    if (CheckGallery)
                    {
                        bool RequestGallery = await RequestGalleryPermission();
                        if (RequestGallery)
                        {
                            if (Device.RuntimePlatform == "iOS")
                            {
                                // On iOS the gallery picker is told how many slots remain, for
                                // example 3 when 17 pages exist. The gallery is then reloaded and
                                // shown from the first page.
                                await DependencyService.Get<beldeLin.Utilities.Media.IMediaService>().OpenGallery(ThemeColor, 20 - App.SessionState.ScannedDocPages.Count);
                                GalleryReload(0, false);
                            }

                            if (Device.RuntimePlatform == "Android")
                            {
                                // On Android a single photo is picked with Plugin.Media at Large
                                // size, and a null result means the user picked nothing.
                                var mediaFile = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions
                                {
                                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.Large
                                });

                                if (mediaFile != null)
                                {
                                    App.SessionState.ImageCounterForNaming++;
                                    imageIndex++;
                                    // The copy is named DocPageImageFileName + "Imported" +
                                    // imageIndex + "." + extension, for example
                                    // ...Imported1001.<ext> on the first import.
                                    // ImageCounterForNaming is incremented but is not part of this
                                    // name.
                                    string CopyFileName = DependencyService.Get<beldeLin.Utilities.FileIO.IFileIO>().CopyFile(mediaFile.Path, App.SessionState.DocPageImageFileName + "Imported" + imageIndex.ToString() + "." + App.SessionState.DocPageImageFileNameExtension);
                                    // An empty name from CopyFile means no page is added. Either
                                    // way, the picked file is deleted and the media file is
                                    // disposed.
                                    if (CopyFileName != string.Empty)
                                    {
                                        App.SessionState.ScannedDocPages.Add(new GalleryImage { Image = CopyFileName });
                                        GalleryReload(App.SessionState.ScannedDocPages.Count - 1, false);
                                    }

                                    DependencyService.Get<beldeLin.Utilities.FileIO.IFileIO>().DeleteFile(mediaFile.Path);
                                    mediaFile.Dispose();
                                }
                            }
                        }
                    }
                }
            }
            if (sender == btnMove)
            {
                // Reordering needs at least two pages and a resolved Scanbot service. The session
                // list object itself is passed, so changes the reorder page makes to it are what
                // the next OnAppearing reloads.
                if (App.SessionState.ScannedDocPages.Count < 2)
                    return;

                ScanbotSdkFeatureService = DependencyService.Get<IScanbotSdkFeatureService>();
                if (ScanbotSdkFeatureService != null)
                {
                    await Navigation.PushAsync(new DocScanReorderingPage(ThemeColor, App.SessionState.ScannedDocPages), true);
                }
            }
        }

        /// <summary>
        /// Writes the PDF from the current pages unless ShouldKeepDoc is set, then closes the page.
        /// If the Scanbot service does not resolve, only the base action runs.
        /// </summary>
        public override void BarRightItemClicked()
        {
            base.BarRightItemClicked();
            ScanbotSdkFeatureService = DependencyService.Get<IScanbotSdkFeatureService>();
            if (ScanbotSdkFeatureService != null)
            {
                WasSaved = true;
                if (!ShouldKeepDoc)
                    ScanbotSdkFeatureService.SavePDF(App.SessionState.ScannedDocPages, App.SessionState.PDFDOCFileName);
                CloseThis();
            }
        }
        #endregion

        #region Protected Fields

        #endregion

        #region Private methods

        /// <summary>
        /// Each button's RegisterEvents and its CommandClicked hookup must be paired with
        /// UnRegisterEvents. Adding the handler twice would make CommandClicked run twice per tap.
        /// </summary>
        public override void RegisterEvents()
        {
            base.RegisterEvents();
            if (imgPageGallery != null)
            {
                imgPageGallery.RegisterEvents();
            }

            if (btnScan != null)
            {
                btnScan.RegisterEvents();
                btnScan.CustomButtonClicked += CommandClicked;
            }
            if (btnImport != null)
            {
                btnImport.RegisterEvents();
                btnImport.CustomButtonClicked += CommandClicked;
            }
            if (btnEdit != null)
            {
                btnEdit.RegisterEvents();
                btnEdit.CustomButtonClicked += CommandClicked;
            }
            if (btnMove != null)
            {
                btnMove.RegisterEvents();
                btnMove.CustomButtonClicked += CommandClicked;
            }
            if (btnDelete != null)
            {
                btnDelete.RegisterEvents();
                btnDelete.CustomButtonClicked += CommandClicked;
            }
        }

        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();
            if (imgPageGallery != null)
            {
                imgPageGallery.UnRegisterEvents();
            }

            if (btnScan != null)
            {
                btnScan.UnRegisterEvents();
                btnScan.CustomButtonClicked -= CommandClicked;
            }
            if (btnImport != null)
            {
                btnImport.UnRegisterEvents();
                btnImport.CustomButtonClicked -= CommandClicked;
            }
            if (btnEdit != null)
            {
                btnEdit.UnRegisterEvents();
                btnEdit.CustomButtonClicked -= CommandClicked;
            }
            if (btnMove != null)
            {
                btnMove.UnRegisterEvents();
                btnMove.CustomButtonClicked -= CommandClicked;
            }
            if (btnDelete != null)
            {
                btnDelete.UnRegisterEvents();
                btnDelete.CustomButtonClicked -= CommandClicked;
            }
        }

        /// <summary>
        /// Edit and Delete need at least one page, Move needs two, and Scan and Import need fewer
        /// than 20. For example, at 20 pages only Edit, Delete and Move are enabled.
        /// </summary>
        private void ResetButtons()
        {
            btnEdit.SetEnable(App.SessionState.ScannedDocPages.Count > 0);
            btnDelete.SetEnable(App.SessionState.ScannedDocPages.Count > 0);
            btnMove.SetEnable(App.SessionState.ScannedDocPages.Count > 1);
            btnScan.SetEnable(App.SessionState.ScannedDocPages.Count < 20);
            btnImport.SetEnable(App.SessionState.ScannedDocPages.Count < 20);
        }

        /// <summary>
        /// The gallery's image source is always refreshed, but idx is applied only when pages
        /// exist. That avoids an index of -1 when callers pass Count - 1 on an empty list.
        /// ResetButtons runs even when the gallery is null.
        /// </summary>
        public void GalleryReload(int idx, bool isDelete = false)
        {
            if (imgPageGallery != null)
            {
                imgPageGallery.SetImageSource(App.SessionState.ScannedDocPages);
                if (App.SessionState.ScannedDocPages.Count > 0)
                {
                    if (Device.RuntimePlatform == "iOS")
                        imgPageGallery.SetIndex(idx, isDelete);
                    else
                        imgPageGallery.SetIndex(idx, isDelete);
                }
            }
            ResetButtons();
        }

        #endregion

        #region Event Handlers

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // If any page on the stack matches the translated add-clinical-document page name, the
            // page just below the top is removed. The loop breaks at once because the stack has
            // just changed.
            foreach (var navRoute in this.Navigation.NavigationStack)
            {
                if (navRoute.ToString() == Internationalization.Translate(HealingAddClinicalDocumentPageName))
                {
                    this.Navigation.RemovePage(this.Navigation.NavigationStack[this.Navigation.NavigationStack.Count - 2]);
                    break;
                }
            }
            isScanTapped = false;
            // A fresh subscription for results from the Android native scanner; OnDisappearing
            // removes it unless a native scan is in progress.
            MessagingCenter.Subscribe<DocumentScannerViewModel.Output>(this, DocScanOnScanCompletion, OnScanCompletion);
            ResizeOnViewLayoutChanged();

            if (App.MasterPage != null)
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);

            // On Android, this blocks the calling thread synchronously for 300 ms before the
            // gallery is reloaded.
            if (Device.RuntimePlatform == "Android")
                System.Threading.Tasks.Task.Delay(300).Wait();

            // StayOnPage is one-shot: it is cleared and the gallery returns to the edited page.
            // Otherwise the last page is shown, for example index 3 when there are 4 pages.
            if (StayOnPage)
            {
                StayOnPage = !StayOnPage;
                GalleryReload(StayCurrentPage, false);
            }
            else
                GalleryReload(App.SessionState.ScannedDocPages.Count - 1, false);

            // Resetting WasSaved makes a later disappearance with no command or save discard the
            // session files.
            WasSaved = false;
            ResetButtons();
            // StartScanning is cleared when there are no pages; otherwise it keeps its value.
            if (StartScanning)
            {
                if (App.SessionState.ScannedDocPages.Count == 0)
                {
                    StartScanning = false;
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Android keeps the subscription while the native scanner it started is open; iOS
            // always unsubscribes here.
            if (Device.RuntimePlatform == "iOS" || (Device.RuntimePlatform == "Android" && !isScanTapped))
                MessagingCenter.Unsubscribe<DocumentScannerViewModel.Output>(this, DocScanOnScanCompletion);

            // When the service resolves, the PDF is written unless ShouldKeepDoc is set, and
            // WasSaved becomes true, so the cleanup below runs only when the service is missing
            // and no command ran.
            ScanbotSdkFeatureService = DependencyService.Get<IScanbotSdkFeatureService>();
            if (ScanbotSdkFeatureService != null)
            {
                WasSaved = true;
                if (!ShouldKeepDoc)
                    ScanbotSdkFeatureService.SavePDF(App.SessionState.ScannedDocPages, App.SessionState.PDFDOCFileName);
            }

            if (!WasSaved)
            {
                DependencyService.Get<beldeLin.Utilities.FileIO.IFileIO>().DeleteFile(App.SessionState.PDFDOCFileName);
                DependencyService.Get<beldeLin.Utilities.FileIO.IFileIO>().DeleteFiles(App.SessionState.DocPageImageFileName);
                App.SessionState.ScannedDocPages = new List<GalleryImage>();
            }
        }

        /// <summary>
        /// Only non-cropped output adds pages: ImageCounterForNaming takes the scanner's PhotoCount
        /// and each path is appended in order. The gallery then shows the last page. Exceptions are
        /// swallowed, so a failure partway leaves any pages already appended and skips the reload.
        /// </summary>
        public void OnScanCompletion(DocumentScannerViewModel.Output data)
        {
            try
            {
                if (!data.isCroppedImage)
                {
                    App.SessionState.ImageCounterForNaming = data.PhotoCount;
                    foreach (string s in data.PhotoPaths)
                    {
                        App.SessionState.ScannedDocPages.Add(new GalleryImage { Image = s });
                    }
                }
                GalleryReload(App.SessionState.ScannedDocPages.Count - 1, false);
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
