// Stand-in plumbing (no public Android API): how the device reads and works native views: one
// line for what a view shows, whether a tap or a long press does something on it, and the
// person's tap (a click, or a long press where the view only takes those).
using Android.Views;

namespace AndroidStandIn
{
    public static class NativeViews
    {
        // One line for what the view shows, or null when it shows nothing by itself.
        public static string Describe(View view)
        {
            return view.DeviceDescription();
        }

        public static bool IsShown(View view)
        {
            return view.Visibility == ViewStates.Visible;
        }

        // Whether the view does something when tapped or long-pressed.
        public static bool TakesTaps(View view)
        {
            return view.HasClickHandlers || view.HasLongClickHandlers || view is Android.Widget.Button || view is Android.Widget.ImageButton;
        }

        public static bool TakesLongPressOnly(View view)
        {
            return !view.HasClickHandlers && view.HasLongClickHandlers;
        }

        // The person's tap: a click, or a long press on a view that only takes long presses.
        // Returns false when the view is disabled.
        public static bool Tap(View view)
        {
            if (!view.Enabled)
            {
                return false;
            }
            if (TakesLongPressOnly(view))
            {
                view.PerformLongClick();
            }
            else
            {
                view.PerformClick();
            }
            return true;
        }

        public static bool LongPress(View view)
        {
            if (!view.Enabled)
            {
                return false;
            }
            view.PerformLongClick();
            return true;
        }

        // The views of an activity's window that the app set as its content.
        public static View ContentOf(Android.App.Activity activity)
        {
            return activity.ContentRoot;
        }
    }
}
