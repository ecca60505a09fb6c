/*
 * Runs one document scanning session. Init copies the caller's Input into bindable state, and the
 * constructor's commands either flip mode flags or hand work to the scanner and gallery services.
 * Close then packs the result into the single Response object. InitialPhotoCount stays at the
 * count passed in while PhotoCount grows during the session, so their difference is the number of
 * pages added on this screen; it decides the confirmation prompts, the import choice and the
 * cancel rollback. Close calls OnScanCompletion before LeaveScreen, both with the same Response.
 * Each command body swallows its own exceptions, so a failure leaves the state as it was at that
 * point.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FreshMvvm;
using Xamarin.Forms;

namespace belroRel
{
    public class DocumentScannerViewModel : BaseViewModel
    {
        #region
        /// <summary>
        /// Settings the caller passes to Init; multi-page and automatic shutter default to on when
        /// the caller does not set them.
        /// </summary>
        public class Input
        {
            public bool IsMultiPageSelected { get; set; } = true;

            public int PhotoCount { get; set; }

            public bool IsFlashSelected { get; set; }

            public bool IsAutomaticShutterModeSelected { get; set; } = true;

            public int MaxPhotoLimit { get; set; }

            /// <summary>
            /// Called by Close with the Response before LeaveScreen runs.
            /// </summary>
            public Action<DocumentScannerViewModel.Output> OnScanCompletion { get; set; }

            /// <summary>
            /// Replaces the page's own alert when set; it takes title, message, accept and cancel
            /// texts, and a true result is treated as the user's yes.
            /// </summary>
            public Func<string, string, string, string, Task<bool>> DisplayAlertDialog { get; set; }

            /// <summary>
            /// Replaces the default navigation pop when set.
            /// </summary>
            public Action<DocumentScannerViewModel.Output> LeaveScreen { get; set; }
        }
        #endregion

        #region Output DataModel

        /// <summary>
        /// Result handed back through Close; PhotoPaths is trimmed to one entry by the multi-page
        /// switch and cleared when a session is discarded.
        /// </summary>
        public class Output
        {
            public int PhotoCount { get; set; }

            public bool isCroppedImage { get; set; }

            public List<string> PhotoPaths { get; set; } = new List<string>();
        }
        #endregion

        #region Dependency injections
        /// <summary>
        /// The scanner service is given this whole view model on each call, so it works from the
        /// current flag values.
        /// </summary>
        internal readonly IDocumentScannerService DocumentScanner;
        internal readonly IGalleryService GalleryService;
        #endregion

        #region Methods
        /// <summary>
        /// Default dialog used when the Input supplies none; it wraps the FreshMvvm page alert.
        /// </summary>
        private async Task<bool> ExecDisplayAlertDialog(string title, string message, string accept, string cancel)
        {
            return await CoreMethods.DisplayAlert(title, message, accept, cancel);
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            try
            {
                
                // A null or non-Input initData leaves the field defaults in place, but the dialog
                // and leave-screen fallbacks below are still installed.
                var range = initData as DocumentScannerViewModel.Input;
                if (range != null)
                {
                    IsMultiPageSelected = range.IsMultiPageSelected;
                    IsFlashSelected = range.IsFlashSelected;
                    IsAutomaticShutterModeSelected = range.IsAutomaticShutterModeSelected;
                    // Both counts start equal, for example 2 and 2; a later PhotoCount of 5 then
                    // means three pages were added here.
                    InitialPhotoCount = range.PhotoCount;
                    PhotoCount = range.PhotoCount;
                    MaxPhotoLimit = range.MaxPhotoLimit;

                    OnScanCompletion = range.OnScanCompletion;
                }
                // A missing Input or a missing delegate falls back to the page's own alert; the
                // same pattern follows for leaving the screen.
                if (range?.DisplayAlertDialog == null)
                {
                    DisplayAlertDialog = ExecDisplayAlertDialog;
                }
                else
                {
                    DisplayAlertDialog = range.DisplayAlertDialog;
                }
                if (range?.LeaveScreen == null)
                {
                    LeaveScreen = ExecLeaveScreen;
                }
                else
                {
                    LeaveScreen = range.LeaveScreen;
                }
                // These run after the flags are copied, because the scanner receives this view
                // model and reads the starting flash and shutter choices from it.
                DocumentScanner.ToggleFlash(this);
                DocumentScanner.ToggleShutterMode(this);
                // Sets the button label for the starting mode and count.
                UpdateImportText();
            }
            catch (Exception ex)
            {

            }
           
        }

        /// <summary>
        /// Toggles between multi-page and single-page mode. Leaving multi-page mode with more than
        /// one page added this session first asks for confirmation, and on yes keeps only the first
        /// path. For example, InitialPhotoCount 2 and PhotoCount 5 give a difference of 3, so after
        /// a yes PhotoCount becomes 3. A no leaves both the mode and the pages untouched.
        /// </summary>
        public async Task ExecuteSelectMultiPage()
        {
            try
            {
                // Stays true when no prompt is needed or no dialog delegate is set, so the toggle
                // then goes ahead without asking.
                bool title = true;
                // A difference of exactly one page already fits single-page mode, so no prompt is
                // shown.
                if (PhotoCount - this.InitialPhotoCount > 1 && IsMultiPageSelected)
                {
                    if (DisplayAlertDialog != null)
                    {
                        title = await DisplayAlertDialog.Invoke("Switching", "You are switching from multipage to single page mode. This will keep only the first page. Are you sure?", "Yes", "No");
                    }
                    if (title)
                    {
                        PhotoCount = InitialPhotoCount + 1;
                        string item = Response.PhotoPaths[0];
                        Response.PhotoPaths.Clear();
                        Response.PhotoPaths.Add(item);
                    }
                }
                // Skipped only when the user declined, which keeps the current mode.
                if (title)
                {
                    IsMultiPageSelected = !IsMultiPageSelected;
                    // The label depends on the mode, so it is refreshed after each toggle.
                    UpdateImportText();
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Flips the flag first, so the scanner receives the view model already holding the new
        /// value.
        /// </summary>
        public async Task ExecuteSelectFlash()
        {
            try
            {
                IsFlashSelected = !IsFlashSelected;
                DocumentScanner.ToggleFlash(this);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same order as the flash toggle: the flag changes first, then the scanner is called.
        /// </summary>
        public async Task ExecuteSelectShutterMode()
        {
            try
            {
                IsAutomaticShutterModeSelected = !IsAutomaticShutterModeSelected;
                DocumentScanner.ToggleShutterMode(this);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Backs out of the session without keeping pages. The prompt appears only when the counts
        /// differ; with no pages added, or with no dialog delegate, the screen closes at once. A
        /// declined prompt leaves the session open.
        /// </summary>
        private async Task ExecuteCancel()
        {
            try
            {
                if (InitialPhotoCount != PhotoCount)
                {
                    if (DisplayAlertDialog != null)
                    {
                        if (await DisplayAlertDialog.Invoke("Leave Scanning", "This will delete all scanned pages. Are you sure?", "Yes", "No"))
                        {
                            Close(false);
                        }
                    }
                    else
                    {
                        Close(false);
                    }
                }
                else
                {
                    Close(false);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The capture itself is left to the scanner service, which gets this view model; the page
        /// count is not changed here.
        /// </summary>
        public async Task ExecuteTakePicture()
        {
            try
            {
                DocumentScanner.TakePicture(this);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Finishes the session. With true, the Response carries the current count; with false, the
        /// count goes back to InitialPhotoCount and all paths are dropped. For example, 2 initial
        /// and 5 current give a Response count of 2 and an empty list.
        /// </summary>
        public void Close(bool addPhotosFromSession)
        {
            if (addPhotosFromSession)
            {
                Response.PhotoCount = PhotoCount;
            }
            else
            {
                Response.PhotoCount = InitialPhotoCount;
                Response.PhotoPaths.Clear();
            }
            // The completion callback runs before LeaveScreen, and both receive the same Response
            // instance.
            if (OnScanCompletion != null)
            {
                OnScanCompletion(Response);
            }
            if (this.LeaveScreen != null)
            {
                this.LeaveScreen(this.Response);
            }
        }

        /// <summary>
        /// Default for LeaveScreen; it is async void so it matches the Action signature, and it
        /// ignores the output it receives.
        /// </summary>
        private async void ExecLeaveScreen(DocumentScannerViewModel.Output output)
        {
            await CoreMethods.PopPageModel(true, true);
        }

        /// <summary>
        /// Opens the gallery only when nothing was scanned this session and the limit is not
        /// reached, then always closes keeping the photos. For example, InitialPhotoCount 3,
        /// PhotoCount 3 and MaxPhotoLimit 10 call the gallery with (10, 3). With PhotoCount 5 the
        /// gallery is skipped and the session closes with 5.
        /// </summary>
        private async Task ExecuteImport()
        {
            try
            {
                bool initialPhotoCount = false;
                if (InitialPhotoCount == PhotoCount)
                {
                    initialPhotoCount = true;
                }
                if (initialPhotoCount && PhotoCount < MaxPhotoLimit)
                {
                    await GalleryService.ImportFromGallery(MaxPhotoLimit, PhotoCount);
                }
                // Runs after the gallery call returns, or straight away when that call was
                // skipped.
                Close(true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the page count only in multi-page mode with a positive count, so PhotoCount 4
        /// gives "4 Pages &gt;"; otherwise the label is "Import". PhotoCount includes the pages
        /// passed in, not only this session's pages.
        /// </summary>
        public void UpdateImportText()
        {
            if (IsMultiPageSelected)
            {
                if (PhotoCount > 0)
                {
                    ImportText = string.Format("{0} Pages >", PhotoCount);
                    return;
                }
                ImportText = "Import";
                return;

            }
            ImportText = "Import";
        }
        #endregion

        #region Properties
        /// <summary>
        /// Each property setter here returns early on an equal value, so RaisePropertyChanged fires
        /// only on real changes. The Command setters are private and are set by the constructor.
        /// </summary>
        public Command SelectMultiPage
        {
            get
            {
                return selectMultiPage;
            }
            private set
            {
                if (object.Equals(selectMultiPage, value))
                {
                    return;
                }
                selectMultiPage = value;
                RaisePropertyChanged("SelectMultiPage");
            }
        }
        public Command SelectFlash
        {
            get
            {
                return selectFlash;
            }
            private set
            {
                if (object.Equals(selectFlash, value))
                {
                    return;
                }
                selectFlash = value;
                RaisePropertyChanged("SelectFlash");
            }
        }
        public Command SelectShutterMode
        {
            get
            {
                return selectShutterMode;
            }
            private set
            {
                if (object.Equals(selectShutterMode, value))
                {
                    return;
                }
                selectShutterMode = value;
                RaisePropertyChanged("SelectShutterMode");
            }
        }
        public Command Cancel
        {
            get
            {
                return cancel;
            }
            private set
            {
                if (object.Equals(cancel, value))
                {
                    return;
                }
                cancel = value;
                RaisePropertyChanged("Cancel");
            }
        }
        public Command TakePicture
        {
            get
            {
                return takePicture;
            }
            private set
            {
                if (object.Equals(takePicture, value))
                {
                    return;
                }
                takePicture = value;
                RaisePropertyChanged("TakePicture");
            }
        }
        public Command Import
        {
            get
            {
                return import;
            }
            private set
            {
                if (object.Equals(import, value))
                {
                    return;
                }
                import = value;
                RaisePropertyChanged("Import");
            }
        }
        public bool IsMultiPageSelected
        {
            get
            {
                return isMultiPageSelected;
            }
            set
            {
                if (isMultiPageSelected == value)
                {
                    return;
                }
                isMultiPageSelected = value;
                RaisePropertyChanged("IsMultiPageSelected");
            }
        }
        public bool IsFlashSelected
        {
            get
            {
                return isFlashSelected;
            }
            set
            {
                if (isFlashSelected == value)
                {
                    return;
                }
                isFlashSelected = value;
                RaisePropertyChanged("IsFlashSelected");
            }
        }
        public bool IsAutomaticShutterModeSelected
        {
            get
            {
                return isAutomaticShutterModeSelected;
            }
            set
            {
                if (isAutomaticShutterModeSelected == value)
                {
                    return;
                }
                isAutomaticShutterModeSelected = value;
                RaisePropertyChanged("IsAutomaticShutterModeSelected");
            }
        }
        public int InitialPhotoCount
        {
            get
            {
                return initialPhotoCount;
            }
            set
            {
                if (initialPhotoCount == value)
                {
                    return;
                }
                initialPhotoCount = value;
                RaisePropertyChanged("InitialPhotoCount");
            }
        }
        public int PhotoCount
        {
            get
            {
                return photoCount;
            }
            set
            {
                if (photoCount == value)
                {
                    return;
                }
                photoCount = value;
                RaisePropertyChanged("PhotoCount");
            }
        }
        public int MaxPhotoLimit
        {
            get
            {
                return maxPhotoLimit;
            }
            set
            {
                if (maxPhotoLimit == value)
                {
                    return;
                }
                maxPhotoLimit = value;
                RaisePropertyChanged("MaxPhotoLimit");
            }
        }
        /// <summary>
        /// Compared ordinally, so only an exact text change notifies bindings.
        /// </summary>
        public string ImportText
        {
            get
            {
                return importText;
            }
            set
            {
                if (string.Equals(importText, value, StringComparison.Ordinal))
                {
                    return;
                }
                importText = value;
                RaisePropertyChanged("ImportText");
            }
        }
        public Action<DocumentScannerViewModel.Output> OnScanCompletion
        {
            get
            {
                return onScanCompletion;
            }
            set
            {
                if (object.Equals(onScanCompletion, value))
                {
                    return;
                }
                onScanCompletion = value;
                RaisePropertyChanged("OnScanCompletion");
            }
        }
        /// <summary>
        /// One Output per view model, created by the field initialiser and changed in place by the
        /// multi-page switch and by Close.
        /// </summary>
        public DocumentScannerViewModel.Output Response
        {
            get
            {
                return response;
            }
            private set
            {
                if (object.Equals(response, value))
                {
                    return;
                }
                response = value;
                RaisePropertyChanged("Response");
            }
        }
        /// <summary>
        /// Set in Init to the caller's delegate or to the page alert; it is private, so only this
        /// class invokes it.
        /// </summary>
        private Func<string, string, string, string, Task<bool>> DisplayAlertDialog
        {
            get
            {
                return displayAlertDialog;
            }
            set
            {
                if (object.Equals(displayAlertDialog, value))
                {
                    return;
                }
                displayAlertDialog = value;
                RaisePropertyChanged("DisplayAlertDialog");
            }
        }
        /// <summary>
        /// Set in Init to the caller's delegate or to ExecLeaveScreen, and invoked by Close.
        /// </summary>
        private Action<DocumentScannerViewModel.Output> LeaveScreen
        {
            get
            {
                return leaveScreen;
            }
            set
            {
                if (object.Equals(leaveScreen, value))
                {
                    return;
                }
                leaveScreen = value;
                RaisePropertyChanged("LeaveScreen");
            }
        }
        public const string SelectFlashMessage = "SelectFlash";
        public const string SelectShutterModeMessage = "SelectShutterMode";
        public const string TakePictureMessage = "TakePicture";
        private const string DEFAULT_IMPORT_TEXT = "Import";
        #endregion

        #region Fields
        private Command selectMultiPage;
        private Command selectFlash;
        private Command selectShutterMode;
        private Command cancel;
        private Command takePicture;
        private Command import;
        private bool isMultiPageSelected;
        private bool isFlashSelected;
        /// <summary>
        /// Starts true like the Input default, whereas isMultiPageSelected starts false; the
        /// difference only shows when Init gets no Input.
        /// </summary>
        private bool isAutomaticShutterModeSelected = true;
        private int initialPhotoCount;
        private int photoCount;
        private int maxPhotoLimit;
        private string importText = "Import";
        private Action<DocumentScannerViewModel.Output> onScanCompletion;
        /// <summary>
        /// Created with the view model, so each session begins with an empty path list.
        /// </summary>
        private DocumentScannerViewModel.Output response = new DocumentScannerViewModel.Output();
        private Func<string, string, string, string, Task<bool>> displayAlertDialog;
        private Action<DocumentScannerViewModel.Output> leaveScreen;
        #endregion

        #region Constructor

        /// <summary>
        /// Each command wraps its method in an async lambda, and those methods catch their own
        /// exceptions.
        /// </summary>
        public DocumentScannerViewModel(IDocumentScannerService documentScannerService, IGalleryService galleryService) : base()
        {
            DocumentScanner = documentScannerService;
            GalleryService = galleryService;

            //Commands
            SelectMultiPage = new Command(async () => await ExecuteSelectMultiPage());
            SelectFlash = new Command(async () => await ExecuteSelectFlash());
            SelectShutterMode = new Command(async () => await ExecuteSelectShutterMode());
            Cancel = new Command(async () => await ExecuteCancel());
            TakePicture = new Command(async () => await ExecuteTakePicture());
            Import = new Command(async () => await ExecuteImport());
        }
        #endregion
    }
}
