// Stand-in for the document scanner SDK's page outline overlay (Net.Doo.Snap.UI.PolygonView):
// a view over the camera preview that outlines the page found in the current frame. As a result
// handler of the frame handler it keeps the last frame's polygon; stroke colour and width are
// kept. It draws nothing; the device's screen names the outline's corners.
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Net.Doo.Snap.Lib.Detector;
using PointF = Android.Graphics.PointF;

namespace Net.Doo.Snap.UI
{
    public class PolygonView : View, ContourDetectorFrameHandler.IResultHandler
    {
        private readonly object gate = new object();
        private IList<PointF> polygon = new List<PointF>();
        private int strokeColor;
        private float strokeWidth;

        public PolygonView(Context context) : base(context)
        {
        }

        public PolygonView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// The outline of the page in the last frame, corners relative to the frame (0..1);
        /// empty when no page was found.
        /// </summary>
        public IList<PointF> Polygon
        {
            get
            {
                lock (gate)
                {
                    return polygon;
                }
            }
        }

        public void SetStrokeColor(int color)
        {
            strokeColor = color;
        }

        public void SetStrokeWidth(float width)
        {
            strokeWidth = width;
        }

        public bool HandleResult(ContourDetectorFrameHandler.DetectedFrame result)
        {
            lock (gate)
            {
                polygon = result.Polygon ?? new List<PointF>();
            }
            return false;
        }

        public override string DeviceDescription()
        {
            IList<PointF> outline = Polygon;
            if (outline.Count == 0)
            {
                return null;
            }
            return "page outline " + Corners.Describe(outline);
        }
    }
}
