// Stand-in for Mono.Android's Android.Views.Window, ContextThemeWrapper, MotionEvent and the
// window enums (WindowFeatures, WindowManagerFlags, SoftInput, MotionEventActions): an
// activity's window, whose decor view holds the activity's content view. Here the flags are
// kept; the decor view is a FrameLayout sized to the screen by the device's layout pass.
using System;
using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace Android.Views
{
    public enum WindowFeatures
    {
        OptionsPanel = 0,
        NoTitle = 1,
        Progress = 2,
        LeftIcon = 3,
        RightIcon = 4,
        IndeterminateProgress = 5,
        ContextMenu = 6,
        CustomTitle = 7,
        ActionBar = 8,
        ActionBarOverlay = 9,
        ActionModeOverlay = 10
    }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128,
        LayoutNoLimits = 512,
        Fullscreen = 1024,
        ForceNotFullscreen = 2048,
        Secure = 8192,
        TranslucentStatus = 67108864,
        TranslucentNavigation = 134217728,
        DrawsSystemBarBackgrounds = int.MinValue
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        StateUnchanged = 1,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        StateVisible = 4,
        StateAlwaysVisible = 5,
        AdjustUnspecified = 0,
        AdjustResize = 16,
        AdjustPan = 32,
        AdjustNothing = 48
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        Outside = 4,
        PointerDown = 5,
        PointerUp = 6
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper()
        {
        }

        public ContextThemeWrapper(Context @base, int themeResId) : base(@base)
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

        public WindowManagerFlags Flags { get; private set; }

        public SoftInput SoftInputMode { get; private set; }

        public Color StatusBarColor { get; private set; }

        public Color NavigationBarColor { get; private set; }

        public void AddFlags(WindowManagerFlags flags)
        {
            Flags |= flags;
        }

        public void ClearFlags(WindowManagerFlags flags)
        {
            Flags &= ~flags;
        }

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
        {
            Flags = (Flags & ~mask) | (flags & mask);
        }

        public void SetSoftInputMode(SoftInput mode)
        {
            SoftInputMode = mode;
        }

        public void SetStatusBarColor(Color color)
        {
            StatusBarColor = color;
        }

        public void SetNavigationBarColor(Color color)
        {
            NavigationBarColor = color;
        }

        public bool RequestFeature(WindowFeatures featureId)
        {
            return true;
        }

        public View FindViewById(int id)
        {
            return decor.FindViewById(id);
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

        public MotionEventActions ActionMasked
        {
            get { return Action; }
        }

        public int ActionIndex
        {
            get { return 0; }
        }

        public int PointerCount
        {
            get { return 1; }
        }

        public float GetX()
        {
            return x;
        }

        public float GetY()
        {
            return y;
        }

        public float RawX
        {
            get { return x; }
        }

        public float RawY
        {
            get { return y; }
        }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
        {
            return new MotionEvent(action, x, y);
        }

        public void Recycle()
        {
        }
    }
}
