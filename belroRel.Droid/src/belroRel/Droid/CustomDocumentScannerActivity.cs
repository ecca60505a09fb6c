/*
 * Runs a camera screen that captures document pages. The Scanbot camera view feeds preview frames
 * to a contour detector, which drives the polygon overlay, the guidance text in HandleResult and,
 * when enabled, automatic snapping. Still pictures reach OnPictureTaken through the registered
 * picture callback. ProcessStillImage then stops the preview, downsamples and rotates the bytes,
 * tries to crop the document and passes the bitmap to SaveImageToDisk. Toggles, photo counts, the
 * import label and saved paths live in a DocumentScannerViewModel resolved in OnCreate; each
 * handler changes the model and ResetButtons repaints from it, while the model calls back through
 * the delegates given in its Input.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using beldeLin.Utilities.AppSettings;
using Net.Doo.Snap.Camera;
using Net.Doo.Snap.Lib.Detector;
using Net.Doo.Snap.UI;
using ScanbotSDK.Xamarin;
using ScanbotSDK.Xamarin.Android;
using Xamarin.Forms.Platform.Android;
using XamSvg;
using AndroidX.Core.Content;

namespace belroRel.Droid
{
    [Activity(Theme = "@style/AppTheme")]
    public class CustomDocumentScannerActivity
        : FormsAppCompatActivity, IPictureCallback, ContourDetectorFrameHandler.IResultHandler, ICameraOpenCallback
    {



        #region -- Graphic Controls --

        /// <summary>
        /// The three toggle groups (multi-page, flash, shutter mode) each pair a clickable layout
        /// with an icon and a label. ResetButtons keeps the icon's Selected state and the label's
        /// color in step with the model.
        /// </summary>
        private LinearLayout MultiPage;
        private SvgImageView MultiPageIcon;
        private TextView MultiPageText;

        private LinearLayout Flash;
        private SvgImageView FlashIcon;
        private TextView FlashText;

        private LinearLayout ShutterMode;
        private SvgImageView ShutterModeIcon;
        private TextView ShutterModeText;

        /// <summary>
        /// Cancel and Import run model commands, and Import's label is rewritten from
        /// Model.ImportText. Shutter takes a still picture by hand.
        /// </summary>
        private Button Cancel;
        private Button Import;
        private SvgImageView Shutter;

        private ScanbotCameraView CameraView;

        private PolygonView ScanbotPolygonView;

        /// <summary>
        /// Created in InitializeComponents and shared by the polygon view, this activity's
        /// HandleResult and the auto-snapping controller.
        /// </summary>
        private ContourDetectorFrameHandler ContourDetectorFrameHandler;

        /// <summary>
        /// Attached disabled; it is switched on only when the model reports automatic shutter mode.
        /// </summary>
        private AutoSnappingController AutoSnappingController;

        private TextView userGuidanceTextView;
        /// <summary>
        /// Visible while ProcessStillImage works on a capture. HandleResult checks this visibility
        /// and skips guidance updates during that time.
        /// </summary>
        private ProgressBar processImageProgressBar;

        /// <summary>
        /// Label colors for a selected and an unselected toggle, read from resources at the very
        /// start of OnCreate so ResetButtons can apply them later.
        /// </summary>
        private Color ScanIconTextActive;
        private Color ScanIconTextInactive;

        #endregion

        /// <summary>
        /// Resolved from the FreshMvvm container in OnCreate. ResetButtons and every handler read
        /// it, so none of them may run before Model.Init.
        /// </summary>
        private DocumentScannerViewModel Model { get; set; }

        #region -- Associated Text --

        /// <summary>
        /// Keys for Internationalization.Translate. HandleResult uses four of them (don't move,
        /// move closer, no document, poor light) to build the guidance text.
        /// </summary>
        public const string DocScanCameraTitle = "DocScanCameraTitle";
        public const string DocScanCameraBackTitle = "DocScanCameraBackTitle";
        public const string DocScanCameraAutomaticMode = "DocScanCameraAutomaticMode";
        public const string DocScanCameraMultiplageMode = "DocScanCameraMultiplageMode";
        public const string DocScanCameraFlash = "DocScanCameraFlash";
        public const string DocScanCameraCancel = "DocScanCameraCancel";
        public const string DocScanCameraColor = "DocScanCameraColor";
        public const string DocScanCameraDone = "DocScanCameraDone";
        public const string DocScanCameraShutter = "DocScanCameraShutter";
        public const string DocScanCameraPoorLight = "DocScanCameraPoorLight";
        public const string DocScanCameraNoDocumentInitial = "DocScanCameraNoDocumentInitial";
        public const string DocScanCameraNoDocument = "DocScanCameraNoDocument";
        public const string DocScanCameraMoveCloser = "DocScanCameraMoveCloser";
        public const string DocScanCameraDontMove = "DocScanCameraDontMove";

        #endregion

        /// <summary>
        /// Local time recorded in OnCreate, after the camera preview has been started.
        /// </summary>
        protected DateTime InstantiatedTime;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            ScanIconTextActive = new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.Primary_Medium));
            ScanIconTextInactive = new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.TextColor));

            // The action bar feature is requested before base.OnCreate and before SetContentView
            // in InitializeComponents, because Android rejects window feature requests once
            // content has been added. InitializeComponents then hides that bar.
            SupportRequestWindowFeature((int)WindowFeatures.ActionBar);

            base.OnCreate(savedInstanceState);

            InitializeComponents();

            if (CameraView != null)
            {
                // Tablets follow the user's rotation setting and phones are locked to portrait.
                // Any other idiom keeps whatever orientation was already requested.
                if (Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Tablet)
                {
                    RequestedOrientation = Android.Content.PM.ScreenOrientation.User;
                }
                else if (Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Phone)
                {
                    RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
                }

                CameraView.StartPreview();
                CameraView.ContinuousFocus();
            }

            InstantiatedTime = DateTime.Now;

            AppSettings.CurrentView = "ScanBotCameraViewController";

            // Number of photos the caller already holds, or 0 when the starting intent carries no
            // "PhotoCount" extra. It is handed to the model as the starting count.
            int PhotoCount = Intent.GetIntExtra("PhotoCount", 0);

            // The starting toggles are multi-page on, flash off and manual shutter. MaxPhotoLimit
            // 20 is the count at which ProcessStillImage ends a multi-page session, and the three
            // delegates let the model show dialogs, close this activity and publish its output.
            DocumentScannerViewModel.Input Initialization = new DocumentScannerViewModel.Input()
            {
                IsMultiPageSelected = true,
                IsFlashSelected = false,
                IsAutomaticShutterModeSelected = false,
                PhotoCount = PhotoCount,
                MaxPhotoLimit = 20,
                DisplayAlertDialog = ExecDisplayAlertDialog,
                LeaveScreen = ExecLeaveScreen,
                OnScanCompletion = OnScanCompletion
            };

            Model = FreshMvvm.FreshIOC.Container.Resolve<DocumentScannerViewModel>();
            Model.Init(Initialization);

            // Must come after Model.Init, since it reads the toggle state and import text from the
            // model.
            ResetButtons();

            // InitializeComponents left auto-snapping disabled, so it is aligned here with the
            // model's initial shutter mode.
            AutoSnappingController.Enabled = Model.IsAutomaticShutterModeSelected;
        }

        /// <summary>
        /// Inflates the layout, looks up each view, wires the click handlers and builds the
        /// detection pipeline. OnCreate calls it once, after base.OnCreate.
        /// </summary>
        private void InitializeComponents()
        {
            SetContentView(Resource.Layout.activity_custom_document_scanner);

            SupportActionBar.Hide();

            MultiPage = FindViewById<LinearLayout>(Resource.Id.MultiPage);
            ((View)MultiPage).Click += MultiPage_Click;
            MultiPageIcon = FindViewById<SvgImageView>(Resource.Id.MultiPageIcon);
            MultiPageText = FindViewById<TextView>(Resource.Id.MultiPageText);

            Flash = FindViewById<LinearLayout>(Resource.Id.Flash);
            ((View)Flash).Click += Flash_Click;
            FlashIcon = FindViewById<SvgImageView>(Resource.Id.FlashIcon);
            FlashText = FindViewById<TextView>(Resource.Id.FlashText);

            ShutterMode = FindViewById<LinearLayout>(Resource.Id.ShutterMode);
            ((View)ShutterMode).Click += ShutterMode_Click;
            ShutterModeIcon = FindViewById<SvgImageView>(Resource.Id.ShutterModeIcon);
            ShutterModeText = FindViewById<TextView>(Resource.Id.ShutterModeText);

            Cancel = FindViewById<Button>(Resource.Id.Cancel);
            ((View)Cancel).Click += Cancel_Click;

            Import = FindViewById<Button>(Resource.Id.Import);
            ((View)Import).Click += Import_Click;

            // The camera view must be found before the frame handler and the snapping controller
            // below are attached, because both take it as an argument.
            CameraView = FindViewById<ScanbotCameraView>(Resource.Id.CameraView);

            ScanbotPolygonView = FindViewById<PolygonView>(Resource.Id.ScanbotPolygonView);

            Shutter = FindViewById<SvgImageView>(Resource.Id.Shutter);
            ((View)Shutter).Click += Shutter_Click;

            userGuidanceTextView = FindViewById<TextView>(Resource.Id.userGuidanceTextView);
            processImageProgressBar = FindViewById<ProgressBar>(Resource.Id.processImageProgressBar);

            // Attach a ContourDetectorFrameHandler
            // to observe the camera's preview frames and
            // look for a document and report the current detection
            // status (OK, OK but too noisy, Speckles, ...):
            ContourDetectorFrameHandler = ContourDetectorFrameHandler.Attach(CameraView);

            // Attach observers to the ContourDetector.
            // 1. To display a polygon
            ContourDetectorFrameHandler.AddResultHandler(ScanbotPolygonView);

            // 2. To use the Detection results and implementing user
            //    instructions given by the library (text guidance)
            ContourDetectorFrameHandler.AddResultHandler(this);

            // Angle and size score thresholds are handed to the frame handler, which feeds both
            // the guidance text and auto-snapping.
            ContourDetectorFrameHandler.SetAcceptedAngleScore(55);

            ContourDetectorFrameHandler.SetAcceptedSizeScore(65);

            // Attached to the same camera view and frame handler, so snapping acts on the same
            // detection results the overlay shows.
            AutoSnappingController = AutoSnappingController.Attach(CameraView, ContourDetectorFrameHandler);

            // Left off here. OnCreate and ShutterMode_Click later set it from the model's shutter
            // mode.
            AutoSnappingController.Enabled = false;

            ContourDetectorFrameHandler.Enabled = true;

            ((View)ScanbotPolygonView).Visibility = ViewStates.Visible;

            // Provide a callback for still pictures:
            CameraView.AddPictureCallback(this);

            // Routes the camera-open notification to OnCameraOpened, which re-applies continuous
            // focus.
            CameraView.SetCameraOpenCallback(this);
        }

        /// <summary>
        /// The camera view receives its own resume and pause calls alongside the activity's
        /// lifecycle.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            CameraView.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
            CameraView.OnPause();
        }

        /// <summary>
        /// Turns the dialog's two buttons into a Task&lt;bool&gt;: true for accept, false for
        /// cancel. Dismissing the dialog with back or an outside tap also yields false.
        /// </summary>
        private Task<bool> ExecDisplayAlertDialog(string title, string message, string accept, string cancel)
        {
            // One source serves both buttons and the cancel event. The buttons use SetResult,
            // while the cancel handler uses TrySetResult, which returns false instead of throwing
            // if a result is already set.
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
            {
                alert.SetTitle(title);
                alert.SetMessage(message);

                alert.SetPositiveButton(accept, (senderAlert, args) =>
                {
                    tcs.SetResult(true);
                });

                alert.SetNegativeButton(cancel, (senderAlert, args) =>
                {
                    tcs.SetResult(false);
                });

                Dialog dialog = alert.Create();
                dialog.CancelEvent += (sender, args) =>
                {
                    tcs.TrySetResult(false);
                };
                dialog.Show();

                // The task completes only when the user acts on the dialog, so awaiting callers
                // stay suspended until then.
                return tcs.Task;
            }
        }

        private void ExecLeaveScreen(DocumentScannerViewModel.Output output)
        {
            // Finish is marshalled onto the UI thread, so the model can invoke this delegate from
            // any thread.
            RunOnUiThread(() =>
            {
                Finish();
            }
            );
        }

        /// <summary>
        /// Handlers are async void, so each one wraps its work in try/catch. An exception escaping
        /// an async void method is raised on the synchronization context rather than returned to
        /// the caller.
        /// </summary>
        protected async void MultiPage_Click(object sender, System.EventArgs e)
        {
            System.Console.WriteLine("MultiPage_Click");

            try
            {
                await Model.ExecuteSelectMultiPage();

                // Runs after the model has finished toggling, so the icons show the new state.
                ResetButtons();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        protected async void Flash_Click(object sender, System.EventArgs e)
        {
            System.Console.WriteLine("Flash_Click");

            try
            {
                if (CameraView != null)
                {
                    await Model.ExecuteSelectFlash();

                    ResetButtons();

                    // The torch follows Model.IsFlashSelected after the toggle. With no camera
                    // view, neither the model nor the buttons change.
                    CameraView.UseFlash(Model.IsFlashSelected);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        protected async void ShutterMode_Click(object sender, System.EventArgs e)
        {
            System.Console.WriteLine("ShutterMode_Click");

            try
            {
                await Model.ExecuteSelectShutterMode();

                if (AutoSnappingController != null)
                {
                    // Keeps auto-snapping in step with the shutter mode the model has just
                    // toggled.
                    AutoSnappingController.Enabled = Model.IsAutomaticShutterModeSelected;
                }

                ResetButtons();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        protected void Shutter_Click(object sender, System.EventArgs e)
        {
            System.Console.WriteLine("Shutter_Click");

            try
            {
                // The picture arrives later through OnPictureTaken, the callback registered in
                // InitializeComponents.
                CameraView.TakePicture(false);

                ResetButtons();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        private void Cancel_Click(object sender, System.EventArgs e)
        {
            System.Console.WriteLine("Cancel_Click");

            try
            {
                Model.Cancel.Execute(null);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        private void Import_Click(object sender, System.EventArgs e)
        {
            System.Console.WriteLine("Cancel_Click");

            try
            {
                Model.Import.Execute(null);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        #region ContourDetectorFrameHandler.IResultHandler

        // Optional detection callback of the ContourDetectorFrameHandler
        // that implements user instructions when looking for a document.
        public bool HandleResult(
            ContourDetectorFrameHandler.DetectedFrame result)
        {
            System.Console.WriteLine("ContourDetectorFrameHandler.HandleResult");

            // While a still picture is being processed, frame results are ignored, so the guidance
            // text stays hidden.
            if(processImageProgressBar.Visibility == ViewStates.Visible)
            {
                return false;
            }

            // Starts empty. The chain below maps Ok to the don't-move text, the three OkBut
            // results to move-closer, nothing detected, too noisy or a barcode to no-document, and
            // too dark to poor-light. Any other result keeps it empty.
            string guideText = string.Empty;

            // show the user some instructions
            if (result.DetectionResult == DetectionResult.Ok)
            {
                guideText = beldeLin.Languages.Internationalization.Translate(DocScanCameraDontMove);
            }
            else if(result.DetectionResult == DetectionResult.OkButTooSmall ||
                      result.DetectionResult == DetectionResult.OkButBadAngles ||
                      result.DetectionResult == DetectionResult.OkButBadAspectRatio)
            {
                guideText = beldeLin.Languages.Internationalization.Translate(DocScanCameraMoveCloser);
            }
            else if(result.DetectionResult == DetectionResult.ErrorNothingDetected ||
                      result.DetectionResult == DetectionResult.ErrorTooNoisy ||
                      result.DetectionResult == DetectionResult.OkBarcode)
            {
                guideText = beldeLin.Languages.Internationalization.Translate(DocScanCameraNoDocument);
            }
            else if(result.DetectionResult == DetectionResult.ErrorTooDark)
            {
                guideText = beldeLin.Languages.Internationalization.Translate(DocScanCameraPoorLight);
            }

            // Post runs the change on the view's UI thread. Trim means that empty or
            // whitespace-only text hides the view.
            userGuidanceTextView.Post(() =>
            {
                userGuidanceTextView.Text = guideText;
                userGuidanceTextView.Visibility =  string.IsNullOrEmpty(guideText.Trim()) ? ViewStates.Gone : ViewStates.Visible;
            }
            );

            // Returns false on every path, including the early exit above.
            return false;
        }

        #endregion

        public void OnCameraOpened()
        {
            System.Console.WriteLine("OnCameraOpened");

            // Focus mode is applied again once the camera has actually opened, posted to the
            // view's thread.
            CameraView.Post(() =>
            {
                CameraView.ContinuousFocus();
            }
            );
        }

        public void OnPictureTaken(byte[] image, int imageOrientation)
        {
            System.Console.WriteLine("OnPictureTaken");

            try
            {
                // ProcessStillImage is async void, so this call returns at its first await and
                // does not wait for the page to be saved. Its failures are caught inside it, not
                // here.
                ProcessStillImage(image, imageOrientation);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        private void ResetButtons()
        {
            // Each toggle's icon selection and label color come straight from the model, so this
            // can repaint at any time after Model.Init.
            MultiPageIcon.Selected = Model.IsMultiPageSelected;

            if (Model.IsMultiPageSelected)
            {
                MultiPageText.SetTextColor(ScanIconTextActive);
            }
            else
            {
                MultiPageText.SetTextColor(ScanIconTextInactive);
            }

            FlashIcon.Selected = Model.IsFlashSelected;

            if (Model.IsFlashSelected)
            {
                FlashText.SetTextColor(ScanIconTextActive);
            }
            else
            {
                FlashText.SetTextColor(ScanIconTextInactive);
            }

            ShutterModeIcon.Selected = Model.IsAutomaticShutterModeSelected;

            if (Model.IsAutomaticShutterModeSelected)
            {
                ShutterModeText.SetTextColor(ScanIconTextActive);
            }
            else
            {
                ShutterModeText.SetTextColor(ScanIconTextInactive);
            }

            Import.Text = Model.ImportText;
        }

        private async void ProcessStillImage(byte[] image, int imageOrientation)
        {
            try
            {
                // Width cap, in pixels, for the saved page. The height follows by aspect ratio.
                int maxWidth = 1200;

                int actualImageWidth;
                int actualImageHeight;

                int origImageWidth;
                int origImageHeight;

                int targetImageWidth;
                int targetImageHeight;

                int inSampleSize = 1;

                System.Console.WriteLine("image captured is {0} bytes and orientation is {1} ", image.Length, imageOrientation);

                System.Console.WriteLine("a");

                // UI changes are posted to each view and run on the UI thread in queue order, not
                // immediately. Showing the progress bar also suspends HandleResult's guidance
                // updates.
                CameraView.Post(() =>
                {
                    System.Console.WriteLine("b");

                    CameraView.StopPreview();

                    System.Console.WriteLine("c");
                }
                );

                System.Console.WriteLine("d");

                ScanbotPolygonView.Post(() =>
                {
                    System.Console.WriteLine("e");
                    ScanbotPolygonView.Visibility = ViewStates.Gone;
                    System.Console.WriteLine("f");
                }
                );

                System.Console.WriteLine("g");

                userGuidanceTextView.Post(() =>
                {
                    System.Console.WriteLine("h");
                    userGuidanceTextView.Visibility = ViewStates.Gone;
                    System.Console.WriteLine("i");
                }
                );

                System.Console.WriteLine("j");

                processImageProgressBar.Post(() =>
                {
                    System.Console.WriteLine("k");
                    processImageProgressBar.Visibility = ViewStates.Visible;
                    System.Console.WriteLine("l");
                }
                );

                // With InJustDecodeBounds set, the decode only fills OutWidth and OutHeight and
                // returns no bitmap, so the using block below holds null.
                var options = new BitmapFactory.Options
                {
                    InJustDecodeBounds = true,
                };

                System.Console.WriteLine("m");

                using (var decodedBitmap = await BitmapFactory.DecodeByteArrayAsync(image, 0, image.Length, options))
                {
                    System.Console.WriteLine("n");

                    origImageWidth = options.OutWidth;
                    origImageHeight = options.OutHeight;

                    System.Console.WriteLine("orig image dimensions = {0}x{1}", origImageWidth, origImageHeight);

                    targetImageWidth = origImageWidth;
                    targetImageHeight = origImageHeight;

                    // Example: a 4000x3000 capture gets a target of 1200x900 (1200 / 4000 * 3000).
                    // Images 1200 wide or narrower keep their size. These dimensions are taken
                    // before any rotation.
                    if (origImageWidth > maxWidth)
                    {
                        targetImageWidth = maxWidth;
                        targetImageHeight = (int)(((float)targetImageWidth) / origImageWidth * origImageHeight);
                    }
                }

                System.Console.WriteLine("target image dimensions = {0}x{1}", targetImageWidth, targetImageHeight);

                System.Console.WriteLine("o");

                // For that example CalculateInSampleSize returns 2, so the decode yields 2000x1500
                // rather than 1200x900, because sampling only reduces by powers of two.
                inSampleSize = CalculateInSampleSize(options, targetImageWidth, targetImageHeight);

                System.Console.WriteLine("image sampled down by factor of {0}", inSampleSize);

                // The same options object, now holding the measured size, carries the sample
                // factor into the real decode.
                options.InJustDecodeBounds = false;
                options.InSampleSize = inSampleSize;

                System.Console.WriteLine("p");

                // Forces a collection before the full decode; a second one runs after the bitmaps
                // are recycled.
                System.GC.Collect();

                System.Console.WriteLine("q");

                // GetBitmap also applies the rotation, so the actual width and height may be
                // swapped relative to the target.
                using (var resizedBitmap = await GetBitmap(image, options, imageOrientation))
                {
                    actualImageWidth = resizedBitmap.Width;
                    actualImageHeight = resizedBitmap.Height;

                    System.Console.WriteLine("actual image dimensions = {0}x{1}", actualImageWidth, actualImageHeight);

                    System.Console.WriteLine("r");

                    // First: try do detect the document on the image.
                    // This also crops the image if the detection was successful.
                    DocumentDetectionResult detectionResult = SBSDK.DocumentDetection(resizedBitmap);

                    System.Console.WriteLine("detectionResult.Status: " + detectionResult.Status.ToString());

                    System.Console.WriteLine("s");

                    // On success, the detector's image is saved and recycled; otherwise the whole
                    // resized bitmap is saved. If the status is ok but Image is not a Bitmap, no
                    // page is saved for this capture.
                    if (detectionResult.Status.IsOk())
                    {
                        System.Console.WriteLine("t");

                        if (detectionResult.Image is Bitmap resultBitmap)
                        {
                            SaveImageToDisk(resultBitmap);
                            resultBitmap.Recycle();
                            resultBitmap.Dispose();
                        }
                    }
                    else
                    {
                        System.Console.WriteLine("u");

                        SaveImageToDisk(resizedBitmap);
                    }

                    System.Console.WriteLine("v");
                    resizedBitmap.Recycle();
                    resizedBitmap.Dispose();

                    System.Console.WriteLine("w");
                }

                System.Console.WriteLine("x");

                System.GC.Collect();

                System.Console.WriteLine("y");

                // Hiding the bar lets HandleResult update the guidance text again.
                processImageProgressBar.Post(() =>
                {
                    processImageProgressBar.Visibility = ViewStates.Gone;
                }
                );

                System.Console.WriteLine("z");

                // SaveImageToDisk changed the count, so the label is recomputed and posted to the
                // button.
                Model.UpdateImportText();

                Import.Post(() =>
                {
                    Import.Text = Model.ImportText;
                }
                );

                // In multi-page mode, reaching the limit passed in OnCreate closes the session
                // with all photos; otherwise the preview and overlays are restored for the next
                // page. Single-page mode closes after the first capture.
                if (Model.IsMultiPageSelected)
                {
                    if (Model.PhotoCount >= Model.MaxPhotoLimit)
                    {
                        Model.Close(addPhotosFromSession: true);
                        return;
                    }

                    CameraView.Post(() =>
                    {
                        CameraView.StartPreview();
                    }
                    );

                    ScanbotPolygonView.Post(() =>
                    {
                        ScanbotPolygonView.Visibility = ViewStates.Visible;
                    }
                    );

                    userGuidanceTextView.Post(() =>
                    {
                        userGuidanceTextView.Visibility = ViewStates.Visible;
                    }
                    );

                    return;
                }

                Model.Close(addPhotosFromSession: true);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Decodes with the sampled options. For a positive orientation, the result is replaced
        /// with a rotated copy from ScanBotImageUtils.RotateBitmap and the unrotated bitmap is
        /// recycled. Returns null when the rotation path's decode gives no bitmap.
        /// </summary>
        private async Task<Bitmap> GetBitmap(byte[] image, BitmapFactory.Options options, int imageOrientation)
        {
            System.Console.WriteLine("GetBitmap - {0}", imageOrientation);

            System.Console.WriteLine("aa");
            Bitmap retVal = null;
            System.Console.WriteLine("ab");

            if (imageOrientation > 0)
            {
                System.Console.WriteLine("ac");
                Bitmap decodedByteArray = await BitmapFactory.DecodeByteArrayAsync(image, 0, image.Length, options);
                System.Console.WriteLine("ad");

                if (decodedByteArray != null)
                {
                    retVal = ScanBotImageUtils.RotateBitmap(decodedByteArray, imageOrientation);
                    System.Console.WriteLine("ae");
                    decodedByteArray.Recycle();
                    decodedByteArray.Dispose();
                    System.Console.WriteLine("af");
                }
            }
            else
            {
                System.Console.WriteLine("ag");
                retVal = await BitmapFactory.DecodeByteArrayAsync(image, 0, image.Length, options);
                System.Console.WriteLine("ah");
            }

            return retVal;
        }

        /// <summary>
        /// Static, so the counter persists across scanner sessions in the same process. The first
        /// file saved in a process gets suffix 1, and an older file with the same name is replaced.
        /// </summary>
        private static int imageIndex = 0;
        private void SaveImageToDisk(Bitmap resizedImage)
        {
            string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);

            // Example with an initial count of 3: multi-page mode counts 4, 5, 6 and so on, while
            // single-page mode stays at 4 however many retakes there are.
            if (Model.IsMultiPageSelected)
            {
                Model.PhotoCount += 1;
            }
            else
            {
                Model.PhotoCount = Model.InitialPhotoCount + 1;
            }

            Model.UpdateImportText();

            ++imageIndex;

            // The path is built from the documents folder, the session's base file name, the
            // running index and the session's extension.
            string filePath = System.IO.Path.Combine(folderPath, App.SessionState.DocPageImageFileName + imageIndex.ToString() + "." + App.SessionState.DocPageImageFileNameExtension);

            System.Console.WriteLine("SaveImageToDisk: " + filePath);

            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            if (!File.Exists(filePath))
            {
                System.Console.WriteLine("SaveImageToDisk New File: " + filePath);

                using (FileStream outputStream = new FileStream(filePath, FileMode.Create))
                {
                    // Only the exact lowercase "png" extension selects PNG. Anything else is
                    // written as JPEG, both at quality 100.
                    if (App.SessionState.DocPageImageFileNameExtension == "png")
                    {
                        resizedImage.Compress(Bitmap.CompressFormat.Png, 100, outputStream);
                    }
                    else
                    {
                        resizedImage.Compress(Bitmap.CompressFormat.Jpeg, 100, outputStream);
                    }
                }

                // Single-page mode keeps only the latest path, so a retake replaces the earlier
                // page; multi-page mode appends.
                if (!Model.IsMultiPageSelected)
                {
                    Model.Response.PhotoPaths.Clear();
                }

                Model.Response.PhotoPaths.Add(filePath);
            }
        }

        /// <summary>
        /// Example: a 4000x3000 image with 1200x900 requested gives halves of 2000 and 1500. At
        /// factor 1 both exceed the request, so the factor doubles; at factor 2, 750 is not above
        /// 900, so 2 is returned. Returns 1 when the image is no larger than the request.
        /// </summary>
        public static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            float height = options.OutHeight;
            float width = options.OutWidth;

            // Kept as a double so the divisions in the loop are not integer divisions.
            double inSampleSize = 1;

            if (height > reqHeight || width > reqWidth)
            {
                int halfHeight = (int)(height / 2);
                int halfWidth = (int)(width / 2);

                // Calculate the largest inSampleSize value that is a power of 2 and keeps both
                // height and width larger than the requested height and width.
                while ((halfHeight / inSampleSize) > reqHeight
                    && (halfWidth / inSampleSize) > reqWidth)
                {
                    inSampleSize *= 2;
                }
            }

            return (int)inSampleSize;
        }

        /// <summary>
        /// Publishes the output through MessagingCenter under "OnScanCompletion", with the output
        /// itself as the sender. Any exception thrown from Send is swallowed.
        /// </summary>
        private void OnScanCompletion(DocumentScannerViewModel.Output data)
        {
            try
            {
                Xamarin.Forms.MessagingCenter.Send(data, "OnScanCompletion");
            }
            catch (Exception)
            {

            }
        }
    }
}
