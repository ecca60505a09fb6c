// Stand-in for the document scanner SDK's automatic shutter
// (Net.Doo.Snap.Camera.AutoSnappingController). While enabled, it takes one picture about a
// second after the frame in front of the camera is found to hold a page (Ok), if it is still
// enabled and the preview still runs then. It takes no other picture until it is armed again:
// each time it is switched from disabled to enabled (a page already in view is then snapped) and
// each time the preview starts.
using System.Threading.Tasks;
using Net.Doo.Snap.Lib.Detector;
using StandIns;

namespace Net.Doo.Snap.Camera
{
    public class AutoSnappingController
    {
        private const int SnapDelayMilliseconds = 1000;

        private readonly object gate = new object();
        private readonly ScanbotCameraView cameraView;
        private bool enabled;
        // The last frame's result and the preview run (ScanbotCameraView.PreviewStarts) it came in.
        private DetectionResult lastResult = DetectionResult.ErrorNothingDetected;
        private int lastResultPreview = -1;
        // The preview run in which the last picture was taken; -1 when armed anew by enabling.
        private int snappedInPreview = -1;

        private AutoSnappingController(ScanbotCameraView cameraView, ContourDetectorFrameHandler frameHandler)
        {
            this.cameraView = cameraView;
            frameHandler.FrameDetected += OnFrameDetected;
        }

        public bool Enabled
        {
            get
            {
                lock (gate)
                {
                    return enabled;
                }
            }
            set
            {
                bool armed;
                lock (gate)
                {
                    armed = value && !enabled;
                    if (armed)
                    {
                        snappedInPreview = -1;
                    }
                    enabled = value;
                }
                if (armed)
                {
                    TrySnap();
                }
            }
        }

        public static AutoSnappingController Attach(ScanbotCameraView cameraView, ContourDetectorFrameHandler frameHandler)
        {
            return new AutoSnappingController(cameraView, frameHandler);
        }

        private void OnFrameDetected(DetectionResult result)
        {
            int preview = cameraView.PreviewStarts;
            lock (gate)
            {
                lastResult = result;
                lastResultPreview = preview;
            }
            TrySnap();
        }

        private void TrySnap()
        {
            int preview = cameraView.PreviewStarts;
            lock (gate)
            {
                if (!enabled || lastResult != DetectionResult.Ok || lastResultPreview != preview || snappedInPreview == preview)
                {
                    return;
                }
                snappedInPreview = preview;
            }

            PendingWork.Begin();
            Task.Delay(SnapDelayMilliseconds).ContinueWith(_ =>
            {
                try
                {
                    if (Enabled && cameraView.PreviewRunning)
                    {
                        cameraView.TakePicture(false);
                    }
                }
                finally
                {
                    PendingWork.End();
                }
            });
        }
    }
}
