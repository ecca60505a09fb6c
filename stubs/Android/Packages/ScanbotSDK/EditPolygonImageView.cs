// Stand-in for the document scanner SDK's crop editor view (Net.Doo.Snap.UI.EditPolygonImageView):
// an ImageView showing the picture with the page outline (polygon, corners relative to the
// picture) that the user can drag, and the page's edge lines. It keeps the polygon and lines
// it is given; the outline is moved only by setting Polygon. The device's screen names the
// outline's corners after the picture.
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Widget;
using Net.Doo.Snap.Lib.Detector;
using PointF = Android.Graphics.PointF;

namespace Net.Doo.Snap.UI
{
    public class EditPolygonImageView : ImageView
    {
        private readonly object gate = new object();
        private IList<PointF> polygon = new List<PointF>();
        private IList<Line2D> horizontalLines = new List<Line2D>();
        private IList<Line2D> verticalLines = new List<Line2D>();

        public EditPolygonImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public IList<PointF> Polygon
        {
            get
            {
                lock (gate)
                {
                    return polygon;
                }
            }
            set
            {
                lock (gate)
                {
                    polygon = value ?? new List<PointF>();
                }
            }
        }

        public void SetLines(IList<Line2D> horizontal, IList<Line2D> vertical)
        {
            lock (gate)
            {
                horizontalLines = horizontal ?? new List<Line2D>();
                verticalLines = vertical ?? new List<Line2D>();
            }
        }

        public override string DeviceDescription()
        {
            string image = base.DeviceDescription();
            IList<PointF> outline = Polygon;
            if (outline.Count == 0)
            {
                return image;
            }
            return (image ?? "image") + ", crop outline " + Corners.Describe(outline);
        }
    }
}
