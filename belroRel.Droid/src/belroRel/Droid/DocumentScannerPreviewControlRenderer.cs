/*
 * Renders DocumentScannerPreviewControl on Android as a camera preview that outlines detected
 * documents and shows text hints. OnElementChanged builds the native view once through BuildUI,
 * which adds an outline overlay, a hint label and a progress bar to the camera view. It then
 * attaches a contour detector that sends each preview frame's result to both the overlay and this
 * renderer. HandleResult turns each result into a translated hint and posts it to the label.
 * Attaching to and detaching from the window resume and pause the camera, and automatic snapping
 * is attached but switched off.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using beldeLin.Controls;
using beldeLin.Languages;
using Net.Doo.Snap.Camera;
using Net.Doo.Snap.UI;
using Net.Doo.Snap.Lib.Detector;
using LFrameLayout = Android.Widget.FrameLayout;
using Color = Xamarin.Forms.Color;

[assembly: Xamarin.Forms.ExportRenderer(typeof(belroRel.DocumentScannerPreviewControl), typeof(belroRel.Droid.DocumentScannerPreviewControlRenderer))]
namespace belroRel.Droid
{
    public class DocumentScannerPreviewControlRenderer : ViewRenderer<DocumentScannerPreviewControl, ScanbotCameraView>,
            IPictureCallback, ICameraOpenCallback, ContourDetectorFrameHandler.IResultHandler
    {
        #region Properties

        /// <summary>
        /// Stamped at the end of BuildUI, and HandleResult shows the initial hint for five seconds
        /// after it. If setup throws first, it keeps its default value, so that five-second window
        /// has already passed.
        /// </summary>
        protected DateTime InstantiatedTime;

		//---- internal layout ----
		private ScanbotCameraView cameraView;
		/// <summary>
		/// Registered as a detector result handler, so it draws the outline found in each frame
		/// over the preview.
		/// </summary>
		private PolygonView polygon;
		private ContourDetectorFrameHandler contourDetectorFrameHandler;
		private AutoSnappingController autoSnappingController;

		//---- user guidance label  ----
		private TextView userGuidanceTextView;

		//---- image processing  ----
		private ProgressBar processImageProgressBar;

		private LFrameLayout layout;

		#endregion

		public DocumentScannerPreviewControlRenderer(Context context) : base(context)
        {
        }
		#region Constants

		/// <summary>
		/// Keys passed to Internationalization.Translate, not display text.
		/// </summary>
		public const string DocScanCameraTitle              = "DocScanCameraTitle";
        public const string DocScanCameraBackTitle          = "DocScanCameraBackTitle";
        public const string DocScanCameraAutomaticMode      = "DocScanCameraAutomaticMode";
        public const string DocScanCameraMultiplageMode     = "DocScanCameraMultiplageMode";
        public const string DocScanCameraFlash              = "DocScanCameraFlash";

        public const string DocScanCameraCancel             = "DocScanCameraCancel";
        public const string DocScanCameraColor              = "DocScanCameraColor";
        public const string DocScanCameraDone               = "DocScanCameraDone";
        public const string DocScanCameraShutter            = "DocScanCameraShutter";

        /// <summary>
        /// HandleResult translates these five keys to choose the hint shown for each detection
        /// result.
        /// </summary>
        public const string DocScanCameraPoorLight          = "DocScanCameraPoorLight";
        public const string DocScanCameraNoDocumentInitial  = "DocScanCameraNoDocumentInitial";
        public const string DocScanCameraNoDocument         = "DocScanCameraNoDocument";
        public const string DocScanCameraMoveCloser         = "DocScanCameraMoveCloser";
        public const string DocScanCameraDontMove           = "DocScanCameraDontMove";

        #endregion

        protected override void OnElementChanged(ElementChangedEventArgs<DocumentScannerPreviewControl> e)
        {
            base.OnElementChanged(e);

            // Control is null only on the first call. After SetNativeControl, later element
            // changes reuse the same camera view and its children.
            if (Control == null)
            {
                System.Console.WriteLine("OCHU - initial control assignment");

                BuildUI();

                SetNativeControl(cameraView);
            }

            if (e.OldElement != null)
            {
                System.Console.WriteLine("OCHU - need to unsubscribe");
            }

            if (e.NewElement != null)
            {
                // Runs each time a new element is attached, so the preview and focus restart even
                // when the native view already exists.
                cameraView.StartPreview();

                cameraView.ContinuousFocus();

                System.Console.WriteLine("OCHU - need to subscribe");
            }
        }

		private void BuildUI()
		{
			try
			{
				// Converts dp to pixels. With a density of 2.0, DP35 is 70 px, which becomes the
				// hint label's height.
				float density = Resources.DisplayMetrics.Density;
				var DP35 = (int)(35 * density);

				var frameLayoutMatchParentMarginParams = new ViewGroup.LayoutParams(
					ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

				var linearLayoutWrapMatchtParams = new ViewGroup.LayoutParams(
					ViewGroup.LayoutParams.WrapContent, DP35);

				var matchWrapLayoutParams = new ViewGroup.LayoutParams(
					ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

				/*
				* Create the ScanbotCameraView suitable for Document Scanning.
				*/
				cameraView = new ScanbotCameraView(Context);

				// Attach the camera lifecycle observers.

				// OnPictureTaken() callback - useful to show a snap feedback (e.g. animation) to the user.
				cameraView.AddPictureCallback(this);

				// OnCameraOpenedCallback - useful to show usage tipps to the user after the camera is started.
				cameraView.SetCameraOpenCallback(this);

				polygon = new PolygonView(Context);
				polygon.SetStrokeWidth(3);
				polygon.SetStrokeColor(Color.Blue.ToAndroid());

				// Match-parent sizing makes the overlay cover the whole preview, so the drawn
				// outline lines up with the camera image.
				cameraView.AddView(polygon, frameLayoutMatchParentMarginParams);

				/*
				* Create the user guidance widget.
				*/
				userGuidanceTextView = new TextView(Context);
				userGuidanceTextView.TextSize = 14;
				userGuidanceTextView.SetTextSize(Android.Util.ComplexUnitType.Dip, 14);
				// Stays hidden until HandleResult posts non-blank hint text.
				userGuidanceTextView.Visibility = ViewStates.Gone;
				cameraView.AddView(userGuidanceTextView, linearLayoutWrapMatchtParams);

				/*
				* Create the ProgressBar to indicate async processing of the captured document image.
				*/
				processImageProgressBar = new ProgressBar(Context);
				// HandleResult drops frames while this bar is visible.
				processImageProgressBar.Visibility = ViewStates.Gone;
				cameraView.AddView(processImageProgressBar, matchWrapLayoutParams);

				/*
				* Create and configure the ContourDetectorFrameHandler.
				* It will process preview frames to detect document outlines, focus status, camera dark status etc.
				*/
				contourDetectorFrameHandler = ContourDetectorFrameHandler.Attach(cameraView);
				// The overlay and this renderer both receive each frame's result.
				contourDetectorFrameHandler.AddResultHandler(polygon);
				// This renderer will get informed while the analysis is running on each frame.
				contourDetectorFrameHandler.AddResultHandler(this);
				// Score thresholds given to the detector for the angle and size of a detected
				// outline.
				contourDetectorFrameHandler.SetAcceptedAngleScore(55);
				contourDetectorFrameHandler.SetAcceptedSizeScore(65);
				contourDetectorFrameHandler.Enabled = true;

				/*
				 * Create and configure the AutoSnappingController that will adjust the UI and snap automatically when a document is detected.
				 */
				autoSnappingController = AutoSnappingController.Attach(cameraView, contourDetectorFrameHandler);
				// Attached to the same detector but disabled, so no capture happens on its own and
				// the view only shows the outline and hints.
				autoSnappingController.Enabled = false;

				// Set last, so it is stamped only when every earlier setup step succeeded.
				InstantiatedTime = System.DateTime.Now;
			}
			catch (System.Exception ex)
			{
				// Errors are only logged, and setup stops at the step that failed.
				System.Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// Called through SetCameraOpenCallback once the camera is open. The work runs on the
		/// camera view after a 500 ms delay and turns detection and continuous focus back on, with
		/// errors logged.
		/// </summary>
		public void OnCameraOpened()
        {
            System.Console.WriteLine("OCHU - camera opened");

			try
			{
				cameraView.PostDelayed(() =>
				{
					try
					{
						System.Console.WriteLine("OCHU - camera set to continuous focus");

						contourDetectorFrameHandler.Enabled = true;
						cameraView.ContinuousFocus();
					}
					catch (System.Exception ex)
					{
						Console.WriteLine(ex);
					}
				}, 500);
			}
			catch (System.Exception ex)
			{
				Console.WriteLine(ex);
			}
		}

        /// <summary>
        /// Registered through AddPictureCallback. It only logs, and the image bytes are not used.
        /// </summary>
        public void OnPictureTaken(byte[] p0, int p1)
        {
            System.Console.WriteLine("OCHU - picture taken");
		}

        /// <summary>
        /// Pairs with OnDetachedFromWindow, so the camera resumes and previews while the view is in
        /// a window and pauses when it leaves.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            try
            {
                cameraView.OnResume();
				cameraView.StartPreview();
            }
            catch (System.Exception ex)
            {
				System.Console.WriteLine(ex.Message);
			}
		}

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            try
            {
                cameraView.OnPause();
                cameraView.StopPreview();
            }
            catch (System.Exception ex)
            {
				System.Console.WriteLine(ex.Message);
			}
		}
		/// <summary>
		/// Runs once for each analysed preview frame. success is never set to true, so every call
		/// returns false, including the early return.
		/// </summary>
		public bool HandleResult(ContourDetectorFrameHandler.DetectedFrame result)
		{
			bool success = false;
			try
			{
				/*
				* ContourDetectorResultHandler implementation is used to receive analysis results from preview frames.
				*/
				// if we are currently processing an image, do not do anything
				if (processImageProgressBar.Visibility == ViewStates.Visible)
				{
					return success;
				}

				string guideText = string.Empty;

				// The startup hint takes priority over any detection result. With InstantiatedTime
				// at 10:00:00 and a frame at 10:00:03, 10:00:05 is later than now, so the initial
				// hint appears whatever was detected.
				if (InstantiatedTime.AddSeconds(5) > System.DateTime.Now)
				{
					guideText = Internationalization.Translate(DocScanCameraNoDocumentInitial);
				}
				else if (result.DetectionResult == DetectionResult.Ok)
				{
					guideText = Internationalization.Translate(DocScanCameraDontMove);
				}
				else if (result.DetectionResult == DetectionResult.OkButTooSmall ||
					result.DetectionResult == DetectionResult.OkButBadAngles ||
					result.DetectionResult == DetectionResult.OkButBadAspectRatio)
				{
					guideText = Internationalization.Translate(DocScanCameraMoveCloser);
				}
				else if (result.DetectionResult == DetectionResult.ErrorNothingDetected ||
					result.DetectionResult == DetectionResult.ErrorTooNoisy ||
					result.DetectionResult == DetectionResult.OkBarcode)
				{
					guideText = Internationalization.Translate(DocScanCameraNoDocument);
				}
				else if (result.DetectionResult == DetectionResult.ErrorTooDark)
				{
					guideText = Internationalization.Translate(DocScanCameraPoorLight);
				}

				// Post runs the update on the label's UI thread. A result that matches no branch
				// leaves guideText empty, which hides the label.
				userGuidanceTextView.Post(() =>
				{
					userGuidanceTextView.Text = guideText;
					userGuidanceTextView.Visibility = string.IsNullOrEmpty(guideText.Trim()) ? ViewStates.Gone : ViewStates.Visible;
				});
			}
			catch (System.Exception ex)
			{
				System.Console.WriteLine(ex.Message);
			}
			return success;
		}
	}
}
