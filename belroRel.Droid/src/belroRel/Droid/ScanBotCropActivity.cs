/*
 * Android activity that shows a captured page with an editable crop polygon and lets the user
 * reset the border, detect the document outline, rotate the image a quarter turn, and crop and
 * save it back over the source file. OnCreate reads the file path from the intent, builds the
 * layout, loads the image and hooks the five buttons and their icons to handlers. Two bitmaps are
 * kept: originalBitmap as loaded and editedImage, which starts as the same bitmap and is replaced
 * on each rotation. The view shows a copy scaled so its longer side is 1000 px, while cropping
 * runs on the full-size editedImage.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Net.Doo.Snap.Lib.Detector;
using Net.Doo.Snap.Util.Bitmap;
using Net.Doo.Snap.UI;
using Xamarin.Forms.Platform.Android;
using beldeLin.Languages;
using System.IO;
using Android.Graphics;

namespace belroRel.Droid
{
    [Activity(Theme = "@style/AppTheme")]

    public class ScanBotCropActivity : FormsAppCompatActivity 
    {
        protected Xamarin.Forms.Color ThemeColor;
        protected Xamarin.Forms.Color ThemeColorInverted = Xamarin.Forms.Color.White;
        /// <summary>
        /// InitDefaultPolygon replaces this with a new list on every call, so a list already handed
        /// to the view is never changed by a later reset.
        /// </summary>
        private IList<PointF> DEFAULT_POLYGON = new List<PointF>();

        /// <summary>
        /// Intent extra key for the image path; ScanBot_Droid.StartCroppingUi sets it and OnCreate
        /// reads it.
        /// </summary>
        public static String EXTRAS_ARG_IMAGE_FILE_URI = "EXTRAS_ARG_IMAGE_FILE_URI";
        /// <summary>
        /// These five constants are translation keys for the button captions.
        /// </summary>
        public const String DocScanCropSave = "DocScanCropSave";
        public const String DocScanCropCancel = "DocScanCropCancel";
        public const String DocScanCropResetBorder = "DocScanCropResetBorder";
        public const String DocScanCropDetectDocument = "DocScanCropDetectDocument";
        public const String DocScanCropRotate = "DocScanCropRotate";
        public const String DocScanCropColor = "DocScanCropColor";

        /// <summary>
        /// Plain file path taken from the intent; loading reads it and SaveBitmap overwrites it, so
        /// saving replaces the source image.
        /// </summary>
        private String ImageFilename; 
         private Android.Net.Uri ImageFilenameUri;

        private Android.Graphics.Bitmap originalBitmap;
        /// <summary>
        /// Full-resolution working image; rotation replaces it, and cropping reads it.
        /// </summary>
        private Android.Graphics.Bitmap editedImage;

        private EditPolygonImageView editPolygonImageView;
        private MagnifierView scanbotMagnifierView;
        private ProgressBar processImageProgressBar;

        private Button btnCancel;
        private Button btnResetBorder;
        private Button btnDetectDocument;
        private Button btnRotate;
        private Button btnSave;
        private ImageView btnCancelImage;
        private ImageView btnResetBorderImage;
        private ImageView btnDetectDocumentImage;
        private ImageView btnRotateImage;
        private ImageView btnSaveImage;

        #region Initialization
        /// <summary>
        /// Corners in relative coordinates from 0 to 1, clockwise from top-left, covering the whole
        /// image; because they are relative, the same polygon fits both the 1000 px preview and the
        /// full-size editedImage.
        /// </summary>
        private void InitDefaultPolygon()
        {
            DEFAULT_POLYGON = new List<PointF>();

            DEFAULT_POLYGON.Add(new PointF(0, 0));
            DEFAULT_POLYGON.Add(new PointF(1, 0));
            DEFAULT_POLYGON.Add(new PointF(1, 1));
            DEFAULT_POLYGON.Add(new PointF(0, 1));
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            ThemeColor = App.SessionState.ScanColorTheme;
            // The path is read and parsed before the layout is built, because SetLayoutFromLayout
            // loads the image from it.
            ImageFilename = (Intent.Extras.GetString(EXTRAS_ARG_IMAGE_FILE_URI));
            ImageFilenameUri = Android.Net.Uri.Parse(ImageFilename);
            InitDefaultPolygon();

            // Requested before base.OnCreate and SetContentView, as Android requires for window
            // features; SetLayoutFromLayout then hides the bar.
            SupportRequestWindowFeature((int)WindowFeatures.ActionBar);

            base.OnCreate(savedInstanceState);

            SetLayoutFromLayout();

            ResetButtons();
            RegisterEvents();

            // Records the current screen name in the shared app settings.
            beldeLin.Utilities.AppSettings.AppSettings.CurrentView = "ScanBotCropViewController";
        }



        /// <summary>
        /// Inflates the crop layout, binds its views, styles the five buttons and their icons in
        /// the theme colors, then loads the image; it must run before RegisterEvents, which needs
        /// the buttons bound.
        /// </summary>
        private void SetLayoutFromLayout()
        {
            SetContentView(Resource.Layout.SCCropEditImage);

            processImageProgressBar = FindViewById<ProgressBar>(Resource.Id.processImageProgressBar);
            editPolygonImageView = FindViewById<EditPolygonImageView>(Resource.Id.editPolygonImageView);
            scanbotMagnifierView = FindViewById<MagnifierView>(Resource.Id.scanbotMagnifierView);

            SupportActionBar.Hide();

            // Every button caption uses this font, loaded from the app's assets.
            Android.Graphics.Typeface customFont = Android.Graphics.Typeface.CreateFromAsset(global::Xamarin.Forms.Forms.Context.ApplicationContext.Assets, "GestaMedium.otf");

            LinearLayout BottomBarContainer = FindViewById<LinearLayout>(Resource.Id.BottomBarContainer);
            BottomBarContainer.SetBackgroundColor(ThemeColor.ToAndroid());

            btnCancel = FindViewById<Button>(Resource.Id.btnCancel);
            btnCancel.Text = Internationalization.Translate(DocScanCropCancel);
            btnCancel.SetTextColor(ThemeColorInverted.ToAndroid());
            btnCancel.TextSize = 14;
            // The TextSize setter uses scaled pixels; this call replaces it with 14 dip, so the
            // caption size does not follow the user's font scale.
            btnCancel.SetTextSize(Android.Util.ComplexUnitType.Dip, 14);
            btnCancel.Typeface = customFont;
            btnCancelImage = FindViewById<ImageView>(Resource.Id.btnCancelImage);
            btnCancelImage.SetColorFilter(ThemeColorInverted.ToAndroid());

            btnResetBorder = FindViewById<Button>(Resource.Id.btnResetBorder);
            btnResetBorder.Text = Internationalization.Translate(DocScanCropResetBorder);
            btnResetBorder.SetTextColor(ThemeColorInverted.ToAndroid());
            btnResetBorder.TextSize = 14;
            btnResetBorder.SetTextSize(Android.Util.ComplexUnitType.Dip, 14);
            btnResetBorder.Typeface = customFont;
            btnResetBorderImage = FindViewById<ImageView>(Resource.Id.btnResetBorderImage);
            btnResetBorderImage.SetColorFilter(ThemeColorInverted.ToAndroid());

            btnDetectDocument = FindViewById<Button>(Resource.Id.btnDetectDocument);
            btnDetectDocument.Text = Internationalization.Translate(DocScanCropDetectDocument);
            btnDetectDocument.SetTextColor(ThemeColorInverted.ToAndroid());
            btnDetectDocument.TextSize = 14;
            btnDetectDocument.SetTextSize(Android.Util.ComplexUnitType.Dip, 14);
            btnDetectDocument.Typeface = customFont;
            btnDetectDocumentImage = FindViewById<ImageView>(Resource.Id.btnDetectDocumentImage);
            btnDetectDocumentImage.SetColorFilter(ThemeColorInverted.ToAndroid());

            btnRotate = FindViewById<Button>(Resource.Id.btnRotate);
            btnRotate.Text = Internationalization.Translate(DocScanCropRotate);
            btnRotate.SetTextColor(ThemeColorInverted.ToAndroid());
            btnRotate.TextSize = 14;
            btnRotate.SetTextSize(Android.Util.ComplexUnitType.Dip, 14);
            btnRotate.Typeface = customFont;
            btnRotateImage = FindViewById<ImageView>(Resource.Id.btnRotateImage);
            btnRotateImage.SetColorFilter(ThemeColorInverted.ToAndroid());

            btnSave = FindViewById<Button>(Resource.Id.btnSave);
            btnSave.Text = Internationalization.Translate(DocScanCropSave);
            btnSave.SetTextColor(ThemeColorInverted.ToAndroid());
            btnSave.TextSize = 14;
            btnSave.SetTextSize(Android.Util.ComplexUnitType.Dip, 14);
            btnSave.Typeface = customFont;
            btnSaveImage = FindViewById<ImageView>(Resource.Id.btnSaveImage);
            btnSaveImage.SetColorFilter(ThemeColorInverted.ToAndroid());

            InitImageView();
        }

        /// <summary>
        /// Loads the image file on a worker task, keeps it as both original and edited image, shows
        /// a scaled copy with the magnifier, and sets the full-image polygon. The UI thread blocks
        /// in Wait, so the posted view updates run only after the task ends. A load failure is only
        /// logged, and the view stays empty.
        /// </summary>
        private void InitImageView()
        {
            Task.Run(() =>
            {
                try
                {
                    InitDefaultPolygon();
                    var polygon = DEFAULT_POLYGON;

                    originalBitmap = ScanBotImageUtils.LoadImage(ImageFilename);

                    var resizedBitmap = ScanBotImageUtils.ResizeImage(originalBitmap, 1000, 1000);

                    // Editing starts from the unscaled bitmap, so later crops keep full
                    // resolution.
                    editedImage = originalBitmap;

                    RunOnUiThread(() =>
                    {
                        editPolygonImageView.SetImageBitmap(resizedBitmap);
                        scanbotMagnifierView.SetupMagnifier(editPolygonImageView);
                    });

                    // Posted after the bitmap update, so the polygon is set once the view already
                    // holds the image.
                    RunOnUiThread(() =>
                    {
                        editPolygonImageView.Polygon = polygon;
                    });
                }
                catch (Exception)
                {
                    Console.WriteLine("Could not initialize image view");
                }
            }).Wait();
        }

        /// <summary>
        /// Reset-border action: puts the full-image polygon back on a fresh scaled copy of
        /// editedImage.
        /// </summary>
        private void InitPolygon()
        {
            Task.Run(() =>
            {
                try
                {
                    InitDefaultPolygon();
                    var polygon = DEFAULT_POLYGON;
                    // Resetting the border keeps any rotation: the copy shown is taken from
                    // editedImage and limited to 1000 px like the other views.
                    var resizedBitmap = ScanBotImageUtils.ResizeImage(editedImage, 1000, 1000);

                    RunOnUiThread(() =>
                    {
                        editPolygonImageView.SetImageBitmap(resizedBitmap);
                        editPolygonImageView.Polygon = polygon;
                    });
                }
                catch (Exception)
                {
                    Console.WriteLine("Could not initialize image view");
                }
            }).Wait();
        }

        /// <summary>
        /// Runs the contour detector on the scaled copy of editedImage and shows the polygon and
        /// lines it finds. If the detector does not return one of the accepted results, the
        /// full-image polygon is shown.
        /// </summary>
        private void DetectDocument()
        {
            Task.Run(() =>
            {
                try
                {
                    InitDefaultPolygon();
                    
                    var polygon = DEFAULT_POLYGON;
                    var resizedBitmap = ScanBotImageUtils.ResizeImage(editedImage, 1000, 1000);

                    RunOnUiThread(() =>
                    {
                        editPolygonImageView.SetImageBitmap(resizedBitmap);
                        scanbotMagnifierView.SetupMagnifier(editPolygonImageView);
                    });

                    var detector = new ContourDetector();

                    var detectionResult = detector.Detect(resizedBitmap);

                    // An outline flagged for bad angles, small size or bad aspect ratio is still
                    // used; any other result keeps the default polygon.
                    if (detectionResult == DetectionResult.Ok
                        || detectionResult == DetectionResult.OkButBadAngles
                        || detectionResult == DetectionResult.OkButTooSmall
                        || detectionResult == DetectionResult.OkButBadAspectRatio)
                    {
                        polygon = detector.PolygonF;
                        Console.WriteLine("Detected polygon: ");
                    }

                    RunOnUiThread(() =>
                    {
                        editPolygonImageView.Polygon = polygon;
                        // The detector's horizontal and vertical lines are passed to the view
                        // whether or not its polygon was accepted.
                        editPolygonImageView.SetLines(detector.HorizontalLines, detector.VerticalLines);
                    });
                }
                catch (Exception)
                {
                    Console.WriteLine("Could not initialize image view");
                }
            }).Wait();
        }

        /// <summary>
        /// Crops the full-size editedImage with the polygon currently in the view, then writes the
        /// result over the source file; the UI thread waits until the write has finished.
        /// </summary>
        private void CropAndSaveImage()
        {
            Task.Run(() =>
            {
                try
                {
                    var processor = new ContourDetector();
                    var resultImg = processor.ProcessImageAndRelease(editedImage, editPolygonImageView.Polygon, 0);

                    //Save the image to a file
                    SaveBitmap(resultImg);

                    
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }).Wait();
        }

        /// <summary>
        /// Turns editedImage by -90 degrees, which is a quarter turn counter-clockwise in Android's
        /// rotation direction, and redisplays it. The polygon's relative corners are put back
        /// unchanged, so the outline does not turn with the image. Four presses bring the image
        /// back to its starting orientation.
        /// </summary>
        private void RotateImage()
        {
            Task.Run(() =>
            {
                try
                {
                    var polygon = editPolygonImageView.Polygon;

                    // The rotated bitmap replaces editedImage, so rotations add up and a later
                    // crop uses the rotated image.
                    editedImage = ScanBotImageUtils.RotateBitmap(editedImage, -90);

                    var resizedBitmap = ScanBotImageUtils.ResizeImage(editedImage, 1000, 1000);

                    RunOnUiThread(() =>
                    {
                        editPolygonImageView.SetImageBitmap(resizedBitmap);
                        scanbotMagnifierView.SetupMagnifier(editPolygonImageView);
                    });

                    RunOnUiThread(() =>
                    {
                        editPolygonImageView.Polygon = polygon;
                    });
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }).Wait();
            // Hides the progress bar that OnRotate showed.
            processImageProgressBar.Visibility = ViewStates.Invisible; 
        }

        /// <summary>
        /// A button and its icon share one handler, so tapping either runs the same action. Only
        /// the button is null-checked, so the layout must provide the icon whenever the button
        /// exists.
        /// </summary>
        public void RegisterEvents()
        {
            if (btnCancel != null)
            {
                btnCancel.Click += OnCancel;
                btnCancelImage.Click += OnCancel;
            }

            if (btnResetBorder != null)
            {
                btnResetBorder.Click += OnResetBorder;
                btnResetBorderImage.Click += OnResetBorder;
            }
            if (btnDetectDocument != null)
            {
                btnDetectDocument.Click += OnDetectDocument;
                btnDetectDocumentImage.Click += OnDetectDocument;
            }
            if (btnRotate != null)
            {
                btnRotate.Click += OnRotate;
                btnRotateImage.Click += OnRotate;
            }
            if (btnSave != null)
            {
                btnSave.Click += OnSave;
                btnSaveImage.Click += OnSave;
            }
        }

        /// <summary>
        /// Removes each handler that RegisterEvents added, pair for pair; OnDestroy calls it.
        /// </summary>
        public void UnRegisterEvents()
        {
            if (btnCancel != null)
            {
                btnCancel.Click -= OnCancel;
                btnCancelImage.Click -= OnCancel;
            }
            if (btnResetBorder != null)
            {
                btnResetBorder.Click -= OnResetBorder;
                btnResetBorderImage.Click -= OnResetBorder;
            }
            if (btnDetectDocument != null)
            {
                btnDetectDocument.Click -= OnDetectDocument;
                btnDetectDocumentImage.Click -= OnDetectDocument;
            }
            if (btnRotate != null)
            {
                btnRotate.Click -= OnRotate;
                btnRotateImage.Click -= OnRotate;
            }
            if (btnSave != null)
            {
                btnSave.Click -= OnSave;
                btnSaveImage.Click -= OnSave;
            }
        }
        #endregion

        #region Layout Management

        private void SetPhoneLayOut()
        {
        }

        private void SetTabletLayout()
        {
        }

        private void SetLayout()
        {
            if ((Xamarin.Forms.Device.Idiom == Xamarin.Forms.TargetIdiom.Phone))
            {
                SetPhoneLayOut();
                return;
            }

            SetPhoneLayOut();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }
        #endregion

        #region Destruction
        
        /// <summary>
        /// Button handlers are removed after base.OnDestroy.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            UnRegisterEvents();
        }
        #endregion

        #region Save Bitmap to a file
        /// <summary>
        /// Writes the bitmap at quality 100 over ImageFilename. Errors are only logged, so callers
        /// cannot tell whether the save succeeded.
        /// </summary>
        private void SaveBitmap(Android.Graphics.Bitmap bitmap)
        {
            try
            {
                // The new image is written to a temporary file first and only replaces the
                // existing file once it has been written in full.
                string tempFilename = ImageFilename + ".tmp";
                // A temp file left over from an earlier attempt is removed first, so the stream
                // starts from an empty file.
                if (File.Exists(tempFilename))
                {
                    File.Delete(tempFilename);
                }

                if (!File.Exists(tempFilename))
                {
                    System.IO.FileStream fs = new FileStream(tempFilename, FileMode.Create);
                    bool written;

                    // The session's extension setting picks the format, so the bytes match the
                    // extension of the file name; PNG ignores the quality value.
                    if (App.SessionState.DocPageImageFileNameExtension == "png")
                    {
                        written = bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, fs);
                        fs.Close();
                    }
                    else
                    {
                        written = bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 100, fs);
                        fs.Close();
                    }

                    // If Compress reports failure, the partial temp file is deleted before the
                    // throw, which the catch below only logs; the original file is left in place.
                    if (!written)
                    {
                        File.Delete(tempFilename);
                        throw new IOException("Could not write image");
                    }

                    // File.Move with two arguments does not overwrite, so an existing target is
                    // deleted first.
                    if (File.Exists(ImageFilename))
                    {
                        File.Delete(ImageFilename);
                    }
                    File.Move(tempFilename, ImageFilename);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Closes without saving; the file on disk is left unchanged.
        /// </summary>
        private void OnCancel(object sender, EventArgs e)
        {
            Finish();
        }

        private void OnResetBorder(object sender, EventArgs e)
        {
            InitPolygon();
        }

        private void OnDetectDocument(object sender, EventArgs e)
        {
            DetectDocument();
        }

        private void OnRotate(object sender, EventArgs e)
        {
            processImageProgressBar.Visibility = ViewStates.Visible;
            RotateImage();
        }

        private void OnSave(object sender, EventArgs e)
        {
            processImageProgressBar.Visibility = ViewStates.Visible;
            CropAndSaveImage();
            // Finish runs only after CropAndSaveImage has waited for the write, so the previous
            // screen sees the saved file unless the save failed and was only logged.
            Finish();
        }

        #endregion

        private void ResetButtons()
        {
           
        }
    }
}
