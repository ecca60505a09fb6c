// Stand-in for Mono.Android's Android.Views.View (with its listener interfaces, event argument
// classes and DragShadowBuilder) and the enums ViewStates and DragAction: a rectangle of the
// screen that shows something and takes taps, long presses and drags. Here nothing is drawn;
// the device reads the view tree and plays the person's taps (PerformClick), long presses
// (PerformLongClick) and drags (a drag started here ends where the device drops it). Sizes come
// from a simple measure and layout pass the device runs before reading the screen.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using AndroidStandIn;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum DragAction
    {
        Started = 1,
        Location = 2,
        Drop = 3,
        Ended = 4,
        Entered = 5
    }

    public interface IViewParent : Android.Runtime.IJavaObject
    {
    }

    public class View : Java.Lang.Object
    {
        ViewStates visibility;
        bool enabled = true;
        int scrollX;
        int scrollY;
        IOnLongClickListener longClickListener;
        EventHandler click;
        EventHandler<DragEventArgs> drag;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public Context Context { get; private set; }

        public virtual Resources Resources
        {
            get { return Context == null ? AppResources.Resources : Context.Resources; }
        }

        public virtual int Id { get; set; } = -1;

        public string ContentDescription { get; set; }

        public virtual ViewStates Visibility
        {
            get { return visibility; }
            set { visibility = value; }
        }

        public virtual bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        public bool Clickable { get; set; }

        public bool LongClickable { get; set; }

        public virtual bool Selected { get; set; }

        internal ViewGroup ParentGroup { get; set; }

        public View RootView
        {
            get
            {
                View view = this;
                while (view.ParentGroup != null)
                {
                    view = view.ParentGroup;
                }
                return view;
            }
        }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public int Left { get; private set; }

        public int Top { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public int MeasuredWidth { get; private set; }

        public int MeasuredHeight { get; private set; }

        public int MinimumWidth { get; private set; }

        public int MinimumHeight { get; private set; }

        public int PaddingLeft { get; private set; }

        public int PaddingTop { get; private set; }

        public int PaddingRight { get; private set; }

        public int PaddingBottom { get; private set; }

        public float TranslationX { get; set; }

        public float TranslationY { get; set; }

        public float X
        {
            get { return Left + TranslationX; }
            set { TranslationX = value - Left; }
        }

        public float Y
        {
            get { return Top + TranslationY; }
            set { TranslationY = value - Top; }
        }

        public int ScrollX
        {
            get { return scrollX; }
            set { ScrollTo(value, scrollY); }
        }

        public bool IsAttachedToWindow { get; private set; }

        // The background colour set on the view, if any (stand-in member, for the device).
        internal Color? BackgroundColor { get; private set; }

        public void SetX(float x)
        {
            X = x;
        }

        public void SetY(float y)
        {
            Y = y;
        }

        public void SetMinimumWidth(int minWidth)
        {
            MinimumWidth = minWidth;
        }

        public void SetMinimumHeight(int minHeight)
        {
            MinimumHeight = minHeight;
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public virtual void SetBackgroundColor(Color color)
        {
            BackgroundColor = color;
        }

        public virtual void RequestLayout()
        {
            ViewTree.RequestLayout(this);
        }

        public bool Post(Action action)
        {
            MainLoop loop = MainLoop.Current;
            // With no current main loop the action is dropped and false returned; Android queues
            // an action posted before the view is attached and returns true.
            return loop != null && loop.Post(action) != null;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            MainLoop loop = MainLoop.Current;
            return loop != null && loop.PostDelayed(action, TimeSpan.FromMilliseconds(delayMillis)) != null;
        }

        public event EventHandler Click
        {
            add
            {
                click += value;
                Clickable = true;
            }
            remove
            {
                click -= value;
            }
        }

        public event EventHandler<DragEventArgs> Drag
        {
            add
            {
                drag += value;
            }
            remove
            {
                drag -= value;
            }
        }

        public event EventHandler<ScrollChangeEventArgs> ScrollChange;

        public void SetOnLongClickListener(IOnLongClickListener l)
        {
            longClickListener = l;
            if (l != null)
            {
                LongClickable = true;
            }
        }

        // Whether a tap on the view does something (stand-in member, for the device).
        internal bool HasClickHandlers
        {
            get { return click != null; }
        }

        internal bool HasLongClickHandlers
        {
            get { return longClickListener != null; }
        }

        internal bool HasDragHandlers
        {
            get { return drag != null; }
        }

        public virtual bool PerformClick()
        {
            bool handled = false;
            if (click != null)
            {
                // Only the click handlers run here; Android's performClick also plays the click
                // sound and sends an accessibility event.
                click(this, EventArgs.Empty);
                handled = true;
            }
            return handled;
        }

        public virtual bool PerformLongClick()
        {
            bool handled = false;
            if (longClickListener != null)
            {
                // Only the listener's answer is returned here; Android also gives haptic feedback
                // on success and goes on to show a context menu when the listener does not handle
                // it.
                handled = longClickListener.OnLongClick(this);
            }
            return handled;
        }

        [Obsolete("deprecated")]
        public bool StartDrag(ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, int flags)
        {
            return StartDragAndDrop(data, shadowBuilder, myLocalState, flags);
        }

        // Starts a drag from this view; the device moves and drops it (see DragSession).
        public bool StartDragAndDrop(ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, int flags)
        {
            // The shadow builder and flags are ignored here; Android draws the drag shadow from
            // the builder and reads the flags.
            return DragSession.Start(this, data, myLocalState);
        }

        public virtual bool DispatchDragEvent(DragEvent e)
        {
            // Drag handlers run inside OnDragEvent here, so an override that skips the base never
            // raises Drag; on Android the drag listener runs first in dispatchDragEvent, and
            // OnDragEvent runs only when the listener does not handle the event.
            return OnDragEvent(e);
        }

        public virtual bool OnDragEvent(DragEvent e)
        {
            bool handled = false;
            if (drag != null)
            {
                var args = new DragEventArgs(false, e);
                drag(this, args);
                handled = handled || args.Handled;
            }
            return handled;
        }

        public void ScrollTo(int x, int y)
        {
            if (x == scrollX && y == scrollY)
            {
                return;
            }
            int oldX = scrollX;
            int oldY = scrollY;
            scrollX = x;
            scrollY = y;
            OnScrollChanged(x, y, oldX, oldY);
        }

        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
            ScrollChange?.Invoke(this, new ScrollChangeEventArgs(this, l, t, oldl, oldt));
        }

        public T FindViewById<T>(int id) where T : View
        {
            View found = FindViewById(id);
            if (found == null)
            {
                return null;
            }
            var typed = found as T;
            if (typed == null)
            {
                throw new InvalidCastException("Unable to convert instance of type '" + found.GetType().FullName + "' to type '" + typeof(T).FullName + "'.");
            }
            return typed;
        }

        public View FindViewById(int id)
        {
            return FindViewTraversal(id);
        }

        internal virtual View FindViewTraversal(int id)
        {
            return Id == id ? this : null;
        }

        protected virtual void OnAttachedToWindow()
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        internal virtual void DispatchAttachedToWindow()
        {
            if (IsAttachedToWindow)
            {
                return;
            }
            IsAttachedToWindow = true;
            OnAttachedToWindow();
        }

        internal virtual void DispatchDetachedFromWindow()
        {
            if (!IsAttachedToWindow)
            {
                return;
            }
            IsAttachedToWindow = false;
            OnDetachedFromWindow();
        }

        // The device's measure pass: the view's size within the space it is given.
        internal void Measure(int availableWidth, int availableHeight)
        {
            // This takes plain pixel sizes rather than the packed MeasureSpec values of Android's
            // Measure.
            if (Visibility == ViewStates.Gone)
            {
                MeasuredWidth = 0;
                MeasuredHeight = 0;
                return;
            }
            ViewGroup.LayoutParams layout = LayoutParameters ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            int contentWidthLimit = layout.Width >= 0 ? layout.Width : availableWidth;
            int contentHeightLimit = layout.Height >= 0 ? layout.Height : availableHeight;
            int contentWidth;
            int contentHeight;
            MeasureContent(Math.Max(0, contentWidthLimit - PaddingLeft - PaddingRight), Math.Max(0, contentHeightLimit - PaddingTop - PaddingBottom), out contentWidth, out contentHeight);
            contentWidth += PaddingLeft + PaddingRight;
            contentHeight += PaddingTop + PaddingBottom;
            int width = layout.Width == ViewGroup.LayoutParams.MatchParent ? availableWidth : layout.Width == ViewGroup.LayoutParams.WrapContent ? Math.Min(contentWidth, availableWidth) : layout.Width;
            int height = layout.Height == ViewGroup.LayoutParams.MatchParent ? availableHeight : layout.Height == ViewGroup.LayoutParams.WrapContent ? Math.Min(contentHeight, availableHeight) : layout.Height;
            MeasuredWidth = Math.Max(width, MinimumWidth);
            MeasuredHeight = Math.Max(height, MinimumHeight);
        }

        // The size of what the view shows, within the given space.
        internal virtual void MeasureContent(int availableWidth, int availableHeight, out int width, out int height)
        {
            width = 0;
            height = 0;
        }

        // The device's layout pass: places the view at (left, top) of its parent.
        internal void Layout(int left, int top, int width, int height)
        {
            // This takes a width and height, where Android's Layout takes the right and bottom
            // edges.
            Left = left;
            Top = top;
            Width = width;
            Height = height;
            LayoutChildren(width, height);
        }

        internal virtual void LayoutChildren(int width, int height)
        {
        }

        // One line for the device's screen, naming what the view shows; null shows nothing for
        // the view itself. A view class of another stand-in may say more (stand-in member).
        public virtual string DeviceDescription()
        {
            return null;
        }

        internal static int Dp(float dp)
        {
            return (int)Math.Round(dp * Phone.Density);
        }

        public interface IOnLongClickListener : Android.Runtime.IJavaObject
        {
            bool OnLongClick(View v);
        }

        public class DragShadowBuilder : Java.Lang.Object
        {
            public DragShadowBuilder(View view)
            {
                View = view;
            }

            /// <summary>
            /// Only the view is kept; Android's builder also sizes and draws the shadow, which is
            /// never drawn here.
            /// </summary>
            public View View { get; private set; }
        }

        public class DragEventArgs : EventArgs
        {
            public DragEventArgs(bool handled, DragEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public DragEvent Event { get; private set; }
        }

        public class ScrollChangeEventArgs : EventArgs
        {
            public ScrollChangeEventArgs(View v, int scrollX, int scrollY, int oldScrollX, int oldScrollY)
            {
                V = v;
                ScrollX = scrollX;
                ScrollY = scrollY;
                OldScrollX = oldScrollX;
                OldScrollY = oldScrollY;
            }

            public View V { get; private set; }

            public int ScrollX { get; private set; }

            public int ScrollY { get; private set; }

            public int OldScrollX { get; private set; }

            public int OldScrollY { get; private set; }
        }
    }

    public class DragEvent : Java.Lang.Object
    {
        readonly float x;
        readonly float y;

        internal DragEvent(DragAction action, float x, float y, ClipData clipData, Java.Lang.Object localState, bool result)
        {
            Action = action;
            this.x = x;
            this.y = y;
            ClipData = clipData;
            LocalState = localState;
            Result = result;
        }

        public DragAction Action { get; private set; }

        public ClipData ClipData { get; private set; }

        public Java.Lang.Object LocalState { get; private set; }

        public bool Result { get; private set; }

        public float GetX()
        {
            return x;
        }

        public float GetY()
        {
            return y;
        }
    }
}
