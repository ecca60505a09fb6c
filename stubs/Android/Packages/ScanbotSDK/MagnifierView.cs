// Stand-in for the document scanner SDK's magnifier (Net.Doo.Snap.UI.MagnifierView): a view
// that shows an enlarged part of a crop editor's picture around the corner being dragged. It
// keeps the editor it was set up with and draws nothing.
using Android.Content;
using Android.Util;
using Android.Views;

namespace Net.Doo.Snap.UI
{
    public class MagnifierView : View
    {
        private EditPolygonImageView editPolygonImageView;

        public MagnifierView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SetupMagnifier(EditPolygonImageView view)
        {
            editPolygonImageView = view;
        }
    }
}
