// Stand-in for Mono.Android's Android.Views.Window, ContextThemeWrapper, MotionEvent and the
// enums WindowFeatures and MotionEventActions: an activity's window, whose decor view holds the
// activity's content view. Here the decor view is a FrameLayout sized to the screen by the
// device's layout pass.
using System;
using Android.Content;
using Android.Widget;

namespace Android.Views
{
    public enum WindowFeatures
    {
        ActionBar = 8
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper()
        {
        }
    }

    public class Window : Java.Lang.Object
    {
        readonly FrameLayout decor;
        readonly FrameLayout content;

        internal Window(Context context)
        {
            Context = context;
            decor = new FrameLayout(context) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) };
            content = new FrameLayout(context) { Id = Android.Resource.Id.Content };
            decor.AddView(content, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public Context Context { get; private set; }

        public View DecorView
        {
            get { return decor; }
        }

        internal FrameLayout Content
        {
            get { return content; }
        }

        public bool RequestFeature(WindowFeatures featureId)
        {
            return true;
        }

        // The views under the person's finger while the device plays a touch (stand-in member):
        // what they do with each event, true when one of them takes it.
        internal Func<MotionEvent, bool> TouchedViews { get; set; }

        // Hands a touch to the window's views; true when one of them takes it.
        public bool SuperDispatchTouchEvent(MotionEvent e)
        {
            return TouchedViews != null && TouchedViews(e);
        }
    }

    // A touch on the screen. The device passes each of the person's gestures, down and up,
    // through the top activity (AndroidStandIn.ActivityStack.Touch).
    public sealed class MotionEvent : Java.Lang.Object
    {
        readonly float x;
        readonly float y;

        MotionEvent(MotionEventActions action, float x, float y)
        {
            Action = action;
            this.x = x;
            this.y = y;
        }

        public MotionEventActions Action { get; private set; }

        public int ActionIndex
        {
            get { return 0; }
        }

        public float GetX()
        {
            return x;
        }

        public float GetY()
        {
            return y;
        }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
        {
            return new MotionEvent(action, x, y);
        }
    }
}
