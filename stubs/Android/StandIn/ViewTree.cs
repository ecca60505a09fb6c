// Stand-in plumbing (no public Android API): the screen's frames. Android measures and lays out
// the views on screen once per frame after something asked for it; here a frame runs on the main
// loop every 50 ms (and when the device reads the screen) and does the same for the top
// activity's window, and lets the Forms platform bring its renderers up to date.
using System;
using System.Collections.Generic;
using Android.Views;

namespace AndroidStandIn
{
    public static class ViewTree
    {
        static readonly TimeSpan FrameInterval = TimeSpan.FromMilliseconds(50);
        static readonly List<Action> frameWork = new List<Action>();
        static bool layoutRequested = true;
        static MainLoop framesOn;

        // Work the Forms platform does each frame (renderers, appearing pages, layout).
        internal static event Action FrameWork
        {
            add
            {
                lock (frameWork)
                {
                    frameWork.Add(value);
                }
            }
            remove
            {
                lock (frameWork)
                {
                    frameWork.Remove(value);
                }
            }
        }

        internal static void RequestLayout(View view)
        {
            layoutRequested = true;
        }

        // Starts the frames on the main loop (once per loop).
        internal static void StartFrames()
        {
            MainLoop loop = MainLoop.Current;
            if (loop == null || framesOn == loop)
            {
                return;
            }
            framesOn = loop;
            Action tick = null;
            tick = () =>
            {
                if (framesOn != loop)
                {
                    return;
                }
                try
                {
                    Frame();
                }
                finally
                {
                    loop.PostDelayed(tick, FrameInterval);
                }
            };
            loop.PostDelayed(tick, FrameInterval);
        }

        internal static void Reset()
        {
            framesOn = null;
            lock (frameWork)
            {
                frameWork.Clear();
            }
            layoutRequested = true;
        }

        // One frame, on the main thread: the platform's frame work, then the layout of every
        // activity window.
        public static void Frame()
        {
            Action[] work;
            lock (frameWork)
            {
                work = frameWork.ToArray();
            }
            foreach (Action action in work)
            {
                action();
            }
            LayoutWindows();
        }

        static void LayoutWindows()
        {
            bool requested = layoutRequested;
            layoutRequested = false;
            if (!requested)
            {
                return;
            }
            foreach (Android.App.Activity activity in ActivityStack.Activities)
            {
                View decor = activity.WindowIfCreated == null ? null : activity.WindowIfCreated.DecorView;
                if (decor != null)
                {
                    LayoutRoot(decor, Phone.WidthPixels, Phone.HeightPixels);
                }
            }
        }

        // Lays out a view tree that has no parent in the given pixel size.
        internal static void LayoutRoot(View root, int width, int height)
        {
            Prepare(root);
            root.Measure(width, height);
            root.Layout(0, 0, width, height);
        }

        // Lets list views make their rows before they are measured.
        static void Prepare(View view)
        {
            var recycler = view as AndroidX.RecyclerView.Widget.RecyclerView;
            if (recycler != null)
            {
                recycler.Populate();
            }
            var group = view as ViewGroup;
            if (group != null)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    Prepare(group.GetChildAt(i));
                }
            }
        }
    }

    // A drag the app started from a view (View.StartDragAndDrop); the device moves it over a view
    // and drops it there, as a person's finger does.
    public static class DragSession
    {
        static View source;
        static Android.Content.ClipData clip;
        static Java.Lang.Object localState;
        static readonly List<View> listeners = new List<View>();

        public static bool IsActive
        {
            get { return source != null; }
        }

        internal static bool Start(View from, Android.Content.ClipData data, Java.Lang.Object state)
        {
            if (source != null)
            {
                return false;
            }
            source = from;
            clip = data;
            localState = state;
            listeners.Clear();
            // Every view that listens for drags hears that one started, as on Android.
            foreach (View view in Walk(from.RootView))
            {
                if (view.HasDragHandlers)
                {
                    view.DispatchDragEvent(new DragEvent(DragAction.Started, 0, 0, null, localState, false));
                    listeners.Add(view);
                }
            }
            return true;
        }

        // Moves the drag over the target view and drops it on the target's centre; the nearest
        // view up from the target that listens for drags gets the drop. Returns whether one did.
        public static bool DropOn(View target)
        {
            if (source == null)
            {
                return false;
            }
            bool result = false;
            try
            {
                View receiver = target;
                while (receiver != null && !listeners.Contains(receiver))
                {
                    receiver = receiver.ParentGroup;
                }
                if (receiver != null)
                {
                    float x = target.Width / 2f;
                    float y = target.Height / 2f;
                    View step = target;
                    while (step != receiver)
                    {
                        x += step.Left;
                        y += step.Top;
                        step = step.ParentGroup;
                    }
                    receiver.DispatchDragEvent(new DragEvent(DragAction.Entered, x, y, null, localState, false));
                    receiver.DispatchDragEvent(new DragEvent(DragAction.Location, x, y, null, localState, false));
                    result = receiver.DispatchDragEvent(new DragEvent(DragAction.Drop, x, y, clip, localState, false));
                }
            }
            finally
            {
                End(result);
            }
            return result;
        }

        internal static void Cancel()
        {
            if (source != null)
            {
                End(false);
            }
        }

        static void End(bool result)
        {
            View[] heard = listeners.ToArray();
            Java.Lang.Object state = localState;
            source = null;
            clip = null;
            localState = null;
            listeners.Clear();
            foreach (View view in heard)
            {
                view.DispatchDragEvent(new DragEvent(DragAction.Ended, 0, 0, null, state, result));
            }
        }

        static IEnumerable<View> Walk(View view)
        {
            yield return view;
            var group = view as ViewGroup;
            if (group != null)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    foreach (View child in Walk(group.GetChildAt(i)))
                    {
                        yield return child;
                    }
                }
            }
        }
    }
}
