/*
 * Android renderer for the Forms document scanner page: when attached to a window with its
 * container field set, it places a Scanbot camera view with a polygon overlay in that container,
 * attaches a contour detector and an auto-snapping controller, and starts the preview. The
 * renderer registers itself as the picture, camera-open and detection-result callback, so the
 * camera calls back into OnCameraOpened, OnPictureTaken and HandleResult. FindView walks a view
 * tree depth-first to find a view whose content description equals a given automation id.
 */
using System;
using Android.Content;
using Android.Views;
using Net.Doo.Snap.Camera;
using Net.Doo.Snap.UI;
using Net.Doo.Snap.Lib.Detector;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;

[assembly: ExportRenderer(typeof(belroRel.DocumentScannerPage), typeof(belroRel.Droid.DocumentScannerPageRenderer))]
namespace belroRel.Droid
{
    public class DocumentScannerPageRenderer : PageRenderer, IPictureCallback, ICameraOpenCallback, ContourDetectorFrameHandler.IResultHandler
    {

        /// <summary>
        /// Container that receives the camera view; OnAttachedToWindow logs and returns before
        /// creating anything while this field is null.
        /// </summary>
        private ViewGroup scannerView;
        private ViewGroup scannerButtonContainer;

        private ScanbotCameraView cameraView;
        private PolygonView polygon;

        /// <summary>
        /// Receives the preview frames and reports each detection result to the polygon overlay and
        /// to this renderer.
        /// </summary>
        private ContourDetectorFrameHandler contourDetectorFrameHandler;
        /// <summary>
        /// Attached to the same camera view and contour handler, but switched off below, so
        /// detections never trigger a picture on their own.
        /// </summary>
        protected AutoSnappingController autoSnappingController;

        public DocumentScannerPageRenderer(Context context) : base(context)
        {
        }

        public void OnCameraOpened()
        {
            System.Console.WriteLine("OCHU - camera opened");
            // Continuous focus is set 500 ms after the open callback, posted to the camera view's
            // message queue rather than set inside the callback.
            cameraView.PostDelayed(() =>
            {
                System.Console.WriteLine("OCHU - camera set to continuous focus");
                cameraView.ContinuousFocus();
            }, 500);
        }

        public void OnPictureTaken(byte[] p0, int p1)
        {
            System.Console.WriteLine("OCHU - picture taken");
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            try
            {
                System.Console.WriteLine("OCHU - attached to window");

                var activity = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;
                var scannerView = activity.Window.DecorView.RootView as ViewGroup;

                // Setup needs the container field; without it, no camera view, overlay or detector
                // is created.
                if (this.scannerView == null)
                {
                    System.Console.WriteLine("could not find scanner view");
                    return;
                }

                var layoutParams =
                    new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

                // Overlay and camera view are sized to the container's current pixel width and
                // height, not to match-parent.
                ViewGroup.LayoutParams myLayoutParams = new ViewGroup.LayoutParams(this.scannerView.Width, this.scannerView.Height);

                cameraView = new ScanbotCameraView(base.Context);
                cameraView.SetBackgroundColor(Xamarin.Forms.Color.Red.ToAndroid());

                polygon = new PolygonView(this.Context);
                polygon.SetStrokeWidth(3);
                polygon.SetStrokeColor((int)Xamarin.Forms.Color.Blue.ToAndroid());
                // The polygon is a child of the camera view, so it is drawn over the preview; the
                // camera view is then placed in the container.
                cameraView.AddView(polygon, myLayoutParams);
                this.scannerView.AddView(cameraView, myLayoutParams);

                contourDetectorFrameHandler = ContourDetectorFrameHandler.Attach(cameraView);
                contourDetectorFrameHandler.AddResultHandler(polygon);
                contourDetectorFrameHandler.AddResultHandler(this);
                // Minimum angle and size scores the handler accepts for a detected contour.
                contourDetectorFrameHandler.SetAcceptedAngleScore(55);
                contourDetectorFrameHandler.SetAcceptedSizeScore(65);
                autoSnappingController = AutoSnappingController.Attach(cameraView, contourDetectorFrameHandler);
                // Auto-snapping stays off while contour detection is on, so the outline is drawn
                // but no picture is taken automatically.
                autoSnappingController.Enabled = false;
                contourDetectorFrameHandler.Enabled = true;

                // Callbacks are registered before OnResume and StartPreview, so the open callback
                // is in place when the camera starts.
                cameraView.AddPictureCallback(this);
                cameraView.SetCameraOpenCallback(this);

                cameraView.OnResume();
                cameraView.StartPreview();
            }
            catch (Exception ex)
            {
            }
            
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            System.Console.WriteLine("OCHU - detached from window");
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement == null)
            {
                var page = this.Element;
            }

        }

        /// <summary>
        /// Depth-first search that returns the view itself or the first descendant whose
        /// ContentDescription equals AutomationId, visiting children in index order; it returns
        /// null when view is null or nothing matches. Every visited view's type and description are
        /// written to the console.
        /// </summary>
        private View FindView(View view, String AutomationId)
        {
            View returnvalue = null;

            if (view != null)
            {
                System.Console.WriteLine("FIND:" + view.GetType().FullName);
                System.Console.WriteLine("AUTOMATIONID" + view.ContentDescription);

                if (view is FormsTextView)
                {
                    System.Console.WriteLine("textview says - {0}", ((Android.Widget.TextView)(FormsTextView)view).Text);
                }

                if (view.ContentDescription != null && view.ContentDescription == AutomationId)
                {
                    returnvalue = view;
                    return returnvalue;
                }

                var group = view as ViewGroup;

                if (group != null)
                {
                    System.Console.WriteLine("view has {0} children", group.ChildCount);
                    for (int i = 0; i < group.ChildCount; i++)
                    {
                        View child = group.GetChildAt(i);
                        // The first match found in a child's subtree ends the loop, so earlier
                        // children win over later ones.
                        returnvalue = FindView(child, AutomationId);
                        if (returnvalue != null)
                            break;
                    }
                }
                else
                {
                    System.Console.WriteLine("view is not viewgroup");
                }
            }
            return returnvalue;
        }

        /*This method will be invoked when a new quadrilateral detection has been finished.
        p0 is pointing to an instance of DetectedFrame and consists of the results respectively
        detection score, etc.*/
        public bool HandleResult(ContourDetectorFrameHandler.DetectedFrame p0)
        {
            // Returns false without reading the frame.
            return false;
        }
    }
}
