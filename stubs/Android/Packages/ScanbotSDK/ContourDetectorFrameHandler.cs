// Stand-in for the document scanner SDK's preview-frame analyser
// (Net.Doo.Snap.Lib.Detector.ContourDetectorFrameHandler, its IResultHandler and DetectedFrame).
// Attached to a camera view, it looks at the camera's current frame (the picture the next shot
// gives) with the ContourDetector each time the preview starts and after each picture, while the
// preview runs and the handler is enabled, and reports the result to each result handler, in the
// order they were added, on a background thread as the camera's frames come.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Util;
using Net.Doo.Snap.Camera;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using StandIns;
using PointF = Android.Graphics.PointF;

namespace Net.Doo.Snap.Lib.Detector
{
    public class ContourDetectorFrameHandler
    {
        private const string Tag = "ContourDetectorFrameHandler";

        private readonly ScanbotCameraView cameraView;
        private readonly List<IResultHandler> resultHandlers = new List<IResultHandler>();
        private readonly object examineGate = new object();
        private volatile bool enabled = true;
        private int acceptedAngleScore;
        private int acceptedSizeScore;

        public interface IResultHandler
        {
            bool HandleResult(DetectedFrame result);
        }

        public class DetectedFrame
        {
            public DetectedFrame(DetectionResult detectionResult, IList<PointF> polygon)
            {
                DetectionResult = detectionResult;
                Polygon = polygon;
            }

            public DetectionResult DetectionResult { get; }

            /// <summary>
            /// The page's corners relative to the frame (0..1); empty when no page was found.
            /// </summary>
            public IList<PointF> Polygon { get; }
        }

        private ContourDetectorFrameHandler(ScanbotCameraView cameraView)
        {
            this.cameraView = cameraView;
            cameraView.PreviewStarted += ExamineFrame;
            cameraView.PictureDelivered += ExamineFrame;
        }

        /// <summary>
        /// Raised after the result handlers with each frame's result.
        /// </summary>
        internal event Action<DetectionResult> FrameDetected;

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        public static ContourDetectorFrameHandler Attach(ScanbotCameraView cameraView)
        {
            if (cameraView == null)
            {
                throw new ArgumentNullException(nameof(cameraView));
            }
            return new ContourDetectorFrameHandler(cameraView);
        }

        public void AddResultHandler(IResultHandler handler)
        {
            lock (resultHandlers)
            {
                if (handler != null && !resultHandlers.Contains(handler))
                {
                    resultHandlers.Add(handler);
                }
            }
        }

        public void SetAcceptedAngleScore(int score)
        {
            acceptedAngleScore = score;
        }

        public void SetAcceptedSizeScore(int score)
        {
            acceptedSizeScore = score;
        }

        private void ExamineFrame()
        {
            if (!enabled || !cameraView.PreviewRunning)
            {
                return;
            }

            PendingWork.Begin();
            Task.Run(() =>
            {
                try
                {
                    lock (examineGate)
                    {
                        Examine();
                    }
                }
                finally
                {
                    PendingWork.End();
                }
            });
        }

        private void Examine()
        {
            string frame = DevicePictures.CurrentFrame();
            if (frame == null)
            {
                return;
            }

            DetectedFrame result;
            try
            {
                using (Image<Rgba32> image = Image.Load<Rgba32>(frame))
                {
                    var detector = new ContourDetector();
                    DetectionResult detection = detector.Detect(image);
                    result = new DetectedFrame(detection, detector.PolygonF);
                }
            }
            catch (Exception ex)
            {
                Log.Error(Tag, "could not read the camera frame: " + ex.Message);
                return;
            }

            IResultHandler[] handlers;
            lock (resultHandlers)
            {
                handlers = resultHandlers.ToArray();
            }
            foreach (IResultHandler handler in handlers)
            {
                try
                {
                    handler.HandleResult(result);
                }
                catch (Exception ex)
                {
                    Log.Error(Tag, "result handler failed: " + ex);
                }
            }

            FrameDetected?.Invoke(result.DetectionResult);
        }
    }
}
