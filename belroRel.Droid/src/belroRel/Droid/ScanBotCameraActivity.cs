/*
 * Runs a full-screen document-scanning camera. A live Scanbot preview runs contour detection,
 * which draws a polygon and feeds guidance text, and pages are captured by the shutter button or
 * by auto-snapping. OnCreate reads the theme colour and page limit from App.SessionState, builds
 * and styles the layout, starts the preview, then calls ResetButtons and RegisterEvents. Each
 * capture arrives in OnPictureTaken, which decodes, scales, greyscales, rotates and runs document
 * detection, then hands the result to SaveBitmap, which writes a file and appends it to
 * App.SessionState.ScannedDocPages. That shared page list drives the page counter and the limit
 * check, and decides whether the activity finishes or returns to the preview.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Android;
using Android.Runtime;
using Android.Content;
using Android.App;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Views;
using Android.Graphics;
using Application = Android.App.Application;
using Button = Android.Widget.Button;
using ImageButton = Android.Widget.ImageButton;
using ProgressBar = Android.Widget.ProgressBar;
using Color = Android.Graphics.Color;
using Android.Widget;
using beldeLin.Languages;
using beldeLin.Utilities.AppSettings;
using Net.Doo.Snap.UI;
using Net.Doo.Snap.Camera;
using ScanbotSDK.Xamarin.Android;
using Net.Doo.Snap.Lib.Detector;
using beldeLin.Controls;

namespace belroRel.Droid
{
    [Activity(Theme = "@style/AppTheme")]
    public class ScanBotCameraActivity : FormsAppCompatActivity, IPictureCallback, ContourDetectorFrameHandler.IResultHandler, ICameraOpenCallback
    {
        protected ScanbotCameraView cameraView;
        /// <summary>
        /// Starts disabled in SetLayoutFromLayout; its Enabled flag is the only record of automatic
        /// mode, flipped by OnAutomatic and read by ResetButtons to colour the Automatic button.
        /// </summary>
        protected AutoSnappingController autoSnappingController;
        /// <summary>
        /// Xamarin.Forms colour from the session, converted with ToAndroid for every widget;
        /// ResetButtons paints active toggles in it and inactive ones DarkGray.
        /// </summary>
        protected Xamarin.Forms.Color ThemeColor;
        /// <summary>
        /// Mirrors the last value passed to UseFlash; starting false means the first tap on the
        /// light button turns the flash on.
        /// </summary>
        protected bool flashEnabled = false;
        protected TextView userGuidanceTextView;
        protected TextView pageCounter;

        /// <summary>
        /// Keys looked up through Internationalization.Translate for button labels and for the
        /// guidance text chosen in HandleResult.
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


        /// <summary>
        /// Set at the end of OnCreate; HandleResult shows the initial hint for the first five
        /// seconds after this moment.
        /// </summary>
        protected DateTime InstantiatedTime;
        /// <summary>
        /// Maximum number of pages; once ScannedDocPages.Count reaches it, ResetButtons forces
        /// MultiPageMode off and OnPictureTaken finishes the activity.
        /// </summary>
        protected int PageLimit;

        private Button btnMultiPage;
        private Button btnLight;
        private Button btnAutoShutter;
        private Button btnCancel;
        private ImageButton btnShutter;
        private Button btnDone;

        private ImageView btnMultiPageImage;
        private ImageView btnLightImage;
        private ImageView btnAutoShutterImage;
        private ImageView btnCancelImage;
        private ImageView btnDoneImage;

        /// <summary>
        /// Visible only while OnPictureTaken processes a capture; HandleResult treats its
        /// visibility as a busy flag and skips frames meanwhile.
        /// </summary>
        ProgressBar processImageProgressBar;

        private ContourDetectorFrameHandler contourDetectorFrameHandler;
        private PolygonView polygonView;

        /// <summary>
        /// True: after each capture the preview restarts for another page. False: the activity
        /// finishes after the next capture.
        /// </summary>
        public bool MultiPageMode = true;
        /// <summary>
        /// Stays false until a capture has been processed in multi-page mode; ResetButtons then
        /// enables the Done button.
        /// </summary>
        public bool DoneEnabled = false;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Read before the layout is built because SetLayoutFromLayout tints every widget with
            // ThemeColor.
            ThemeColor = App.SessionState.ScanColorTheme;
            PageLimit = App.SessionState.ScanPageLimit;

            // Window features must be requested before content is added, so this precedes
            // base.OnCreate; SetLayoutFromLayout later hides the bar through SupportActionBar.
            SupportRequestWindowFeature((int)WindowFeatures.ActionBar);
            base.OnCreate(savedInstanceState);

            SetLayoutFromLayout();


            // Tablets follow the user's rotation and phones are locked to portrait; any other
            // idiom keeps the default orientation.
            if (cameraView != null)
            {
                //Screen Orientation is Dependent of Orientation of Device
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    RequestedOrientation = Android.Content.PM.ScreenOrientation.User;
                }
                else if (Device.Idiom == TargetIdiom.Phone)
                {
                    //Set Screen Orientation to Portrait
                    RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
                }

                // Starts the preview with continuous focus; OnCameraOpened requests focus again
                // once the camera reports it is open.
                cameraView.StartPreview();
                cameraView.ContinuousFocus();
                
            }

            // Needs the views from SetLayoutFromLayout and PageLimit; if earlier pages already
            // fill the limit, this immediately turns MultiPageMode off.
            ResetButtons();
            RegisterEvents();//For all button events
            // Taken last so the five-second initial hint window in HandleResult counts from the
            // end of setup.
            this.InstantiatedTime = DateTime.Now;
            AppSettings.CurrentView = "ScanBotCameraViewController";
        }
        private void SetLayoutFromLayout()
        {
            // The content view must be set before any FindViewById call below can find its views.
            SetContentView(Resource.Layout.cameraview);
            processImageProgressBar = FindViewById<ProgressBar>(Resource.Id.doProcessingProgressBar);

            SupportActionBar.Hide();
            cameraView = FindViewById<ScanbotCameraView>(Resource.Id.camera);

            // One frame handler feeds two result handlers: polygonView draws the detected contour
            // and this activity's HandleResult updates the guidance text.
            contourDetectorFrameHandler = ContourDetectorFrameHandler.Attach(cameraView);
            polygonView = FindViewById<PolygonView>(Resource.Id.polygon_view);

            contourDetectorFrameHandler.AddResultHandler(polygonView);
            contourDetectorFrameHandler.AddResultHandler(this);
            // These score thresholds go to the SDK and shape which DetectionResult values
            // HandleResult receives.
            contourDetectorFrameHandler.SetAcceptedAngleScore(55);
            contourDetectorFrameHandler.SetAcceptedSizeScore(65);
            // Auto-snapping shares the same frame handler and starts disabled, so pictures are
            // taken only by the shutter until Automatic is toggled.
            autoSnappingController = AutoSnappingController.Attach(cameraView, contourDetectorFrameHandler);
            autoSnappingController.Enabled = false;
            contourDetectorFrameHandler.Enabled = true;
            polygonView.Visibility = ViewStates.Visible;
            // Routes captured image bytes into OnPictureTaken; the open callback set next routes
            // into OnCameraOpened.
            cameraView.AddPictureCallback(this);

            cameraView.SetCameraOpenCallback(this);

            // The font is loaded once from the app assets and shared by all labels and buttons
            // below.
            var gestaMedium = Typeface.CreateFromAsset(Forms.Context.ApplicationContext.Assets, "GestaMedium.otf");

            //Guide Text
            userGuidanceTextView = FindViewById<TextView>(Resource.Id.userGuidanceTextView);
            userGuidanceTextView.SetTextColor(ThemeColor.ToAndroid());
            userGuidanceTextView.TextSize = 14;
            userGuidanceTextView.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
            userGuidanceTextView.Typeface = gestaMedium;
            // Guidance text and page counter start hidden; HandleResult and ResetButtons reveal
            // them when there is something to show.
            userGuidanceTextView.Visibility = ViewStates.Gone;
            pageCounter = FindViewById<TextView>(Resource.Id.pageCount);
            pageCounter.SetTextColor(ThemeColor.ToAndroid());
            pageCounter.TextSize = 14;
            pageCounter.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
            pageCounter.Typeface = gestaMedium;
            pageCounter.Visibility = ViewStates.Gone;


            // Each button gets a translated label, the theme colour, 14sp text and the shared
            // font. Its paired ImageView is tinted the same way, and RegisterEvents wires both to
            // one handler.
            btnCancel = FindViewById<Button>(Resource.Id.Cancel_Button);
            btnCancel.Text = Internationalization.Translate(DocScanCameraCancel);
            btnCancel.SetTextColor(ThemeColor.ToAndroid());
            btnCancel.TextSize = 14;
            btnCancel.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
            btnCancel.Typeface = gestaMedium;

            btnCancelImage = FindViewById<ImageView>(Resource.Id.Cancel_Image);
            btnCancelImage.SetColorFilter(ThemeColor.ToAndroid()); //Convert xamarin color to android

            btnShutter = FindViewById<ImageButton>(Resource.Id.Shutter_Button);
            // Only the background is cleared; the shutter keeps its image from the layout.
            btnShutter.SetBackgroundColor(Android.Graphics.Color.Transparent);

            btnDone = FindViewById<Button>(Resource.Id.Done_Button);
            btnDone.Text = Internationalization.Translate(DocScanCameraDone);
            btnDone.SetTextColor(ThemeColor.ToAndroid());
            btnDone.TextSize = 14;
            btnDone.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
            btnDone.Typeface = gestaMedium;

            btnDoneImage = FindViewById<ImageView>(Resource.Id.Done_Image);
            btnDoneImage.SetColorFilter(ThemeColor.ToAndroid());

            btnMultiPage = FindViewById<Button>(Resource.Id.MultiPage_Button);
            btnMultiPage.Text = Internationalization.Translate(DocScanCameraMultiplageMode);
            btnMultiPage.SetTextColor(ThemeColor.ToAndroid());
            btnMultiPage.TextSize = 14;
            btnMultiPage.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
            btnMultiPage.Typeface = gestaMedium;

            btnMultiPageImage = FindViewById<ImageView>(Resource.Id.MultiPage_Image);
            btnMultiPageImage.SetColorFilter(ThemeColor.ToAndroid());

            btnLight = FindViewById<Button>(Resource.Id.LightBulb_Button);
            btnLight.Text = Internationalization.Translate(DocScanCameraFlash);
            btnLight.SetTextColor(ThemeColor.ToAndroid());
            btnLight.TextSize = 14;
            btnLight.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
            btnLight.Typeface = gestaMedium;

            btnLightImage = FindViewById<ImageView>(Resource.Id.LightBulb_Image);
            btnLightImage.SetColorFilter(ThemeColor.ToAndroid());

            btnAutoShutter = FindViewById<Button>(Resource.Id.Automatic_Button);
            btnAutoShutter.Text = Internationalization.Translate(DocScanCameraAutomaticMode);
            btnAutoShutter.SetTextColor(ThemeColor.ToAndroid());
            btnAutoShutter.TextSize = 14;
            btnAutoShutter.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
            btnAutoShutter.Typeface = gestaMedium;

            btnAutoShutterImage = FindViewById<ImageView>(Resource.Id.Automatic_Image);
            btnAutoShutterImage.SetColorFilter(ThemeColor.ToAndroid());

        }

        /// <summary>
        /// Hides every control, the overlays and the camera view; OnCancel and OnDone call it just
        /// before Finish.
        /// </summary>
        private void HideButtons()
        {
            btnMultiPage.Visibility = ViewStates.Gone;
            btnLight.Visibility = ViewStates.Gone;
            btnAutoShutter.Visibility = ViewStates.Gone;
            btnCancel.Visibility = ViewStates.Gone;
            btnShutter.Visibility = ViewStates.Gone;
            btnDone.Visibility = ViewStates.Gone;
            pageCounter.Visibility = ViewStates.Gone;
            userGuidanceTextView.Visibility = ViewStates.Gone;
            polygonView.Visibility = ViewStates.Gone;
            cameraView.Visibility = ViewStates.Gone;

            btnMultiPageImage.Visibility = ViewStates.Gone;
            btnLightImage.Visibility = ViewStates.Gone;
            btnAutoShutterImage.Visibility = ViewStates.Gone;
            btnCancelImage.Visibility = ViewStates.Gone;
            btnDoneImage.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Closes the activity without touching ScannedDocPages, so pages already saved stay in the
        /// session just as they do after Done.
        /// </summary>
        private void OnCancel(object sender, EventArgs e)
        {
            HideButtons();
            Finish();
        }
        /// <summary>
        /// The picture arrives asynchronously through the registered picture callback,
        /// OnPictureTaken.
        /// </summary>
        private void OnShutter(object sender, EventArgs e)
        {
            if (cameraView != null)
            {
                // Take a picture!
                cameraView.TakePicture(false);
            }
        }

        private void OnDone(object sender, EventArgs e)
        {
            HideButtons();
            Finish();
        }

        /// <summary>
        /// Toggles and repaints. At the page limit, ResetButtons sets the flag straight back: with
        /// PageLimit 3 and 3 pages, a tap makes it true and then false again.
        /// </summary>
        private void OnMultiPage(object sender, EventArgs e)
        {
            MultiPageMode = !MultiPageMode;
            ResetButtons();
        }

        /// <summary>
        /// The camera gets the negated flag before the flag flips, so the flag keeps matching the
        /// flash state that was last requested.
        /// </summary>
        private void OnLight(object sender, EventArgs e)
        {
            if (cameraView != null)
            {
                cameraView.UseFlash(!flashEnabled);
                flashEnabled = !flashEnabled;
                ResetButtons();
            }
        }
        /// <summary>
        /// ResetButtons runs even without a controller, which leaves the Automatic button grey.
        /// </summary>
        private void OnAutomatic(object sender, EventArgs e)
        {
            if (autoSnappingController != null)
            {
                autoSnappingController.Enabled = !autoSnappingController.Enabled;
            }
            ResetButtons();
        }

        /// <summary>
        /// Repaints every toggle from state, using the theme colour when on and DarkGray when off.
        /// It is called from OnCreate, from each toggle handler, and after each multi-page capture.
        /// </summary>
        private void ResetButtons()
        {
            // With PageLimit 3 and three saved pages, MultiPageMode becomes false, so the next
            // OnPictureTaken finishes the activity.
            if(App.SessionState.ScannedDocPages.Count >= PageLimit)
            {
                MultiPageMode = false;
            }

            btnMultiPage.SetTextColor(MultiPageMode ? ThemeColor.ToAndroid() : Color.DarkGray);
            btnMultiPageImage.SetColorFilter(MultiPageMode ? ThemeColor.ToAndroid() : Color.DarkGray);

            if (autoSnappingController != null)
            {
                btnAutoShutter.SetTextColor(autoSnappingController.Enabled ? ThemeColor.ToAndroid() : Color.DarkGray);
                btnAutoShutterImage.SetColorFilter(autoSnappingController.Enabled ? ThemeColor.ToAndroid() : Color.DarkGray);
            }
            else
            {
                btnAutoShutter.SetTextColor(Color.DarkGray);
                btnAutoShutterImage.SetColorFilter(Color.DarkGray);
            }

            btnLight.SetTextColor(flashEnabled ? ThemeColor.ToAndroid() : Color.DarkGray);
            btnLightImage.SetColorFilter(flashEnabled ? ThemeColor.ToAndroid() : Color.DarkGray);
            btnDone.SetTextColor(DoneEnabled ? ThemeColor.ToAndroid() : Color.DarkGray);
            btnDoneImage.SetColorFilter(DoneEnabled ? ThemeColor.ToAndroid() : Color.DarkGray);
            // Done is really disabled, not only greyed, until DoneEnabled is set after a capture.
            btnDone.Enabled = DoneEnabled;

            // Posted to the view's queue so the text change runs on the UI thread. A count of 0
            // hides the counter and 2 shows "2".
            pageCounter.Post(() =>
            {
                pageCounter.Text = App.SessionState.ScannedDocPages.Count.ToString();
                pageCounter.Visibility = App.SessionState.ScannedDocPages.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
            });
        }

        /// <summary>
        /// Each text button and its image share one handler, so tapping either has the same effect.
        /// This is called once from OnCreate; a second call would subscribe again and run each
        /// handler twice per tap.
        /// </summary>
        public void RegisterEvents()
        {
            if (btnCancel != null)
            {
                btnCancel.Click += OnCancel;
                btnCancelImage.Click += OnCancel;
            }
            if (btnShutter != null)
            {
                btnShutter.Click += OnShutter;
            }
            if (btnDone != null)
            {
                btnDone.Click += OnDone;
                btnDoneImage.Click += OnDone;
            }
            if (btnLight != null)
            {
                btnLight.Click += OnLight;
                btnLightImage.Click += OnLight;
            }
            if (btnMultiPage != null)
            {
                btnMultiPage.Click += OnMultiPage;
                btnMultiPageImage.Click += OnMultiPage;
            }
            if (btnAutoShutter != null)
            {
                btnAutoShutter.Click += OnAutomatic;
                btnAutoShutterImage.Click += OnAutomatic;
            }

        }
        //Unsubscribe Event Handlers
        public void UnRegisterEvents()
        {
            if (btnCancel != null)
            {
                btnCancel.Click -= OnCancel;
                btnCancelImage.Click -= OnCancel;
            }
            if (btnShutter != null)
            {
                btnShutter.Click -= OnShutter;
            }
            if (btnDone != null)
            {
                btnDone.Click -= OnDone;
                btnDoneImage.Click -= OnDone;
            }
            if (btnLight != null)
            {
                btnLight.Click -= OnLight;
                btnLightImage.Click -= OnLight;
            }
            if (btnMultiPage != null)
            {
                btnMultiPage.Click -= OnMultiPage;
                btnMultiPageImage.Click -= OnMultiPage;
            }
            if (btnAutoShutter != null)
            {
                btnAutoShutter.Click -= OnAutomatic;
                btnAutoShutterImage.Click -= OnAutomatic;
            }
        }

        void SetPhoneLayOut()
        {
        }
        void SetTabletLayout()
        {
        }

        private void SetLayout()
        {
            if (Device.Idiom == TargetIdiom.Phone)
            {
                SetPhoneLayOut();
            }
            else
            {
                SetPhoneLayOut();
            }
        }

        #region "BuildIn

        /// <summary>
        /// Post queues the focus request on the camera view's UI thread once the camera is open.
        /// </summary>
        public void OnCameraOpened()
        {
            cameraView.Post(() =>
            {
                cameraView.ContinuousFocus();
            });
        }

        /// <summary>
        /// Forwards the activity lifecycle to the camera view so its camera follows resume and
        /// pause.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            cameraView.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
            cameraView.OnPause();
        }

        /// <summary>
        /// Detaches the click handlers added in OnCreate.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            UnRegisterEvents();
        }

        /// <summary>
        /// Called by the frame handler for each analysed preview frame, and every path returns
        /// false. While a capture is being processed the frame is ignored and the guidance text is
        /// left as it was.
        /// </summary>
        public bool HandleResult(ContourDetectorFrameHandler.DetectedFrame result)
        {
            if (processImageProgressBar.Visibility == ViewStates.Visible)
            {
                return false;
            }
            string guideText = string.Empty;

            // The first five seconds override the detection result. With setup finishing at t=0, a
            // frame at t=3s shows the initial hint, and a frame at t=6s is mapped by status.
            if (this.InstantiatedTime.AddSeconds(5) > DateTime.Now)
            {
                guideText = Internationalization.Translate(DocScanCameraNoDocumentInitial);
            }
            else if (result.DetectionResult == DetectionResult.Ok)
            {
                guideText = Internationalization.Translate(DocScanCameraDontMove);
            }
            else if (result.DetectionResult == DetectionResult.OkButTooSmall || result.DetectionResult == DetectionResult.OkButBadAngles || result.DetectionResult == DetectionResult.OkButBadAspectRatio)
            {
                guideText = Internationalization.Translate(DocScanCameraMoveCloser);
            }
            else if (result.DetectionResult == DetectionResult.ErrorNothingDetected || result.DetectionResult == DetectionResult.ErrorTooNoisy || result.DetectionResult == DetectionResult.OkBarcode)
            {
                guideText = Internationalization.Translate(DocScanCameraNoDocument); 
            }
            else if (result.DetectionResult == DetectionResult.ErrorTooDark)
            {
                guideText = Internationalization.Translate(DocScanCameraPoorLight);
            }

            // Posted to the UI thread; a text that is empty after trimming hides the view instead
            // of showing a blank line.
            userGuidanceTextView.Post(() =>
            {
                userGuidanceTextView.Text = guideText;
                userGuidanceTextView.Visibility = string.IsNullOrEmpty(guideText.Trim()) ? ViewStates.Gone : ViewStates.Visible;
            });

            return false;
        }

        #endregion

        /// <summary>
        /// Runs after each capture. UI changes go through RunOnUiThread while decoding, filtering,
        /// detection and saving run in this method's own flow.
        /// </summary>
        public void OnPictureTaken(byte[] image, int imageOrientation)
        {
            //Turn on Processing Loader
            this.RunOnUiThread(() =>
            {
                this.processImageProgressBar.Visibility = ViewStates.Visible;
                this.polygonView.Visibility = ViewStates.Gone;
                this.userGuidanceTextView.Visibility = ViewStates.Gone;
            });

            BitmapFactory.Options options = new BitmapFactory.Options();
            // A sample size of 1 decodes at full resolution. The next step scales both sides to
            // 85%, so 4000x3000 becomes 3400x2550.
            options.InSampleSize = 1;
            GC.Collect();

            Bitmap bitmap = BitmapFactory.DecodeByteArray(image, 0, image.Length, options);

            bitmap = Bitmap.CreateScaledBitmap(bitmap, (int)Math.Round((float)bitmap.Width * 0.85), (int)Math.Round((float)bitmap.Height * 0.85), true);


            options.Dispose();
            GC.Collect();

            // The greyscale filter is applied before rotation and detection, so every saved page
            // is greyscale whichever branch saves it.
            bitmap = ScanbotSDK.Xamarin.Android.SBSDK.ApplyImageFilter(bitmap ,ScanbotSDK.Xamarin.ImageFilter.Grayscale);


            // An orientation of 0 means no rotation; any positive value is passed to RotateBitmap.
            if (imageOrientation > 0)
            {
                bitmap = ScanBotImageUtils.RotateBitmap(bitmap, imageOrientation);
            }

            // The preview stops while detection and saving run; only the multi-page branch below
            // restarts it.
            this.RunOnUiThread(() =>
            {
                cameraView.StopPreview();
            });

            var detectionResult = ScanbotSDK.Xamarin.Android.SBSDK.DocumentDetection(bitmap);
            Console.WriteLine("detectionResult.Status: "+ detectionResult.Status.ToString());

            // These four statuses save the detector's output image. Any other status saves the
            // whole filtered capture, so each shot still yields a page attempt. If the output is
            // not a Bitmap, SaveBitmap's exception is caught and no page is added.
            if (detectionResult.Status == ScanbotSDK.Xamarin.DocumentDetectionStatus.Ok ||
                detectionResult.Status == ScanbotSDK.Xamarin.DocumentDetectionStatus.OkBadQuality ||
                detectionResult.Status == ScanbotSDK.Xamarin.DocumentDetectionStatus.OkBadAngles ||
                detectionResult.Status == ScanbotSDK.Xamarin.DocumentDetectionStatus.OkBadAspectRatio)
            {
                var result = detectionResult.Image as Bitmap;
                this.SaveBitmap(result);

            }
            else
            {
                SaveBitmap(bitmap);
            }


            // Frees the filtered capture once it has been written or replaced by the detection
            // output.
            bitmap.Recycle();
            bitmap.Dispose();
            GC.Collect();

            // Finishes after a single-page capture or when the limit is reached. With PageLimit 3,
            // the third saved page finishes the activity even in multi-page mode.
            if (!MultiPageMode || App.SessionState.ScannedDocPages.Count >= PageLimit)
            {
                this.RunOnUiThread(() =>
                {
                    cameraView.Visibility = ViewStates.Gone;
                    cameraView.StopPreview();
                });

                this.Finish();
            }
            else
            {
                //Turn Off Processing Loader        
                this.RunOnUiThread(() =>
                {
                    this.processImageProgressBar.Visibility = ViewStates.Gone;
                    this.polygonView.Visibility = ViewStates.Visible;
                    this.userGuidanceTextView.Visibility = ViewStates.Visible;

                    DoneEnabled = true;
                    ResetButtons();
                });

                // Restarts the preview stopped before detection so the next page can be captured.
                this.RunOnUiThread(() =>
                {
                    cameraView.StartPreview();
                    cameraView.ContinuousFocus();
                });
            }
        }

        /// <summary>
        /// Returns the four corners of the unit square, in the order (0,0), (1,0), (1,1), (0,1).
        /// </summary>
        private IList<Android.Graphics.PointF> CleanPolygon()
        {
            var polygon = new List<Android.Graphics.PointF>();
            polygon.Add(new Android.Graphics.PointF(0, 0));
            polygon.Add(new Android.Graphics.PointF(1, 0));
            polygon.Add(new Android.Graphics.PointF(1, 1));
            polygon.Add(new Android.Graphics.PointF(0, 1));

            return polygon;
        }

        /// <summary>
        /// Writes the page to the app's personal folder and records it in ScannedDocPages. Any
        /// exception is logged and swallowed, so the caller sees no failure and no page is added.
        /// </summary>
        private void SaveBitmap(Bitmap bitmap)
        {
            try
            {

                string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);


                // The counter is incremented before writing, so a failed write still uses up its
                // number. If the name is "page", the counter goes from 4 to 5 and the extension is
                // "jpg", the file is page5.jpg.
                App.SessionState.ImageCounterForNaming++;

                string filename = System.IO.Path.Combine(path, App.SessionState.DocPageImageFileName + App.SessionState.ImageCounterForNaming.ToString() + "." + App.SessionState.DocPageImageFileNameExtension);

                // An existing file with the same name is deleted so the new page replaces it.
                if (System.IO.File.Exists(filename))
                {
                    System.IO.File.Delete(filename);
                }
                if (!System.IO.File.Exists(filename))
                {
                    using (var os = new FileStream(filename, FileMode.Create))
                    {
                        // Only the exact lowercase extension "png" gives PNG output; every other
                        // extension is written as JPEG at quality 100.
                        if (App.SessionState.DocPageImageFileNameExtension == "png")
                        {
                            bitmap.Compress(Bitmap.CompressFormat.Png, 100, os);
                            os.Close();
                        }
                        else
                        {
                            bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, os);
                            os.Close();
                        }
                        // The page is recorded only after compression finished without throwing.
                        App.SessionState.ScannedDocPages.Add(new GalleryImage() { Image = filename });
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
