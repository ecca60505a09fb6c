// Stand-in for XamSvg's Android view (XamSvg.SvgImageView): an ImageView that shows an SVG
// picture, used in layouts; the app switches its Selected state (a View property), which the
// device's screen shows.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace XamSvg
{
    public class SvgImageView : ImageView
    {
        public SvgImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public override string DeviceDescription()
        {
            string image = base.DeviceDescription() ?? "icon";
            return Selected ? image + " (selected)" : image;
        }
    }
}
