// Stand-in plumbing (no public Android API): the app's task, the stack of its activities, as
// Android's activity manager keeps it. Starting an activity of the app creates it on the main
// thread and runs OnCreate, OnStart and OnResume, after pausing the one below (which stops once
// the new one is resumed); finishing one pops it and brings the one below back. An intent for
// another app (no component) goes to the device (DeviceIntents). The device starts the launch
// activity, sends the app to the background and back, presses back and passes the person's
// touches through here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Util;
using Android.Views;

namespace AndroidStandIn
{
    public static class ActivityStack
    {
        static readonly List<Activity> stack = new List<Activity>();

        public static IReadOnlyList<Activity> Activities
        {
            get { return stack.ToList(); }
        }

        public static Activity Top
        {
            get { return stack.Count == 0 ? null : stack[stack.Count - 1]; }
        }

        // The activity the Forms application was loaded into (FormsAppCompatActivity.LoadApplication).
        public static Activity FormsActivity { get; internal set; }

        // Whether the last activity finished, which closes the app.
        public static bool AppClosed { get; private set; }

        // Whether the app was sent to the background (the device's sleep command).
        public static bool InBackground { get; private set; }

        public static void Reset()
        {
            stack.Clear();
            FormsActivity = null;
            AppClosed = false;
            InBackground = false;
        }

        // The device's start: the launch activity of the app, in a new task, with an optional
        // data URI as a link or app shortcut hands it. Runs on the main thread.
        public static void Launch(Type activityType, Android.Net.Uri data)
        {
            var intent = data == null ? new Intent(Intent.ActionMain) : new Intent(Intent.ActionView, data);
            if (data == null)
            {
                intent.AddCategory(Intent.CategoryLauncher);
            }
            intent.Component = new ComponentName(AppBaseContext.Instance, activityType);
            intent.AddFlags(ActivityFlags.NewTask);
            AppClosed = false;
            StartExplicit(intent, activityType);
        }

        internal static void Start(Context from, Intent intent)
        {
            if (intent == null)
            {
                throw new ArgumentNullException(nameof(intent));
            }
            if (!(from is Activity) && (intent.Flags & ActivityFlags.NewTask) == 0)
            {
                throw new AndroidRuntimeException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag. Is this really what you want?");
            }
            Type type = ComponentType(intent);
            // The start itself happens on the main thread after the caller returns, as on Android.
            Post(() =>
            {
                if (type == null)
                {
                    DeviceIntents.Handle(intent);
                }
                else
                {
                    StartExplicit(intent, type);
                }
            });
        }

        static Type ComponentType(Intent intent)
        {
            if (intent.Component == null)
            {
                return null;
            }
            if (intent.Component.Type != null)
            {
                return intent.Component.Type;
            }
            string name = intent.Component.ClassName;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type;
                try
                {
                    type = assembly.GetType(name, false);
                }
                catch (Exception)
                {
                    continue;
                }
                if (type != null && typeof(Activity).IsAssignableFrom(type))
                {
                    return type;
                }
            }
            throw new ActivityNotFoundException("Unable to find explicit activity class {" + intent.Component.FlattenToString() + "}; have you declared this activity in your AndroidManifest.xml?");
        }

        static void StartExplicit(Intent intent, Type type)
        {
            var attribute = type.GetCustomAttribute<ActivityAttribute>();
            bool singleTop = (intent.Flags & ActivityFlags.SingleTop) != 0 || (attribute != null && attribute.LaunchMode == LaunchMode.SingleTop);
            if ((intent.Flags & ActivityFlags.ClearTop) != 0)
            {
                int index = stack.FindLastIndex(a => a.GetType() == type && !a.IsFinishing);
                if (index >= 0)
                {
                    for (int i = stack.Count - 1; i > index; i--)
                    {
                        stack[i].MarkFinishing();
                        FinishNow(stack[i], false);
                    }
                    if (singleTop)
                    {
                        DeliverNewIntent(stack[index], intent);
                        return;
                    }
                    stack[index].MarkFinishing();
                    FinishNow(stack[index], false);
                }
            }
            Activity top = Top;
            if (top != null && singleTop && top.GetType() == type && !top.IsFinishing)
            {
                DeliverNewIntent(top, intent);
                return;
            }

            Activity activity;
            try
            {
                activity = (Activity)Activator.CreateInstance(type);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return;
            }
            activity.Intent = intent;

            if (top != null && top.State == ActivityState.Resumed)
            {
                Step(top.PerformPause);
            }
            stack.Add(activity);
            ViewTree.StartFrames();
            Step(() => activity.PerformCreate(null));
            if (activity.IsFinishing)
            {
                // Finished in OnCreate: it is destroyed without starting.
                stack.Remove(activity);
                Step(activity.PerformDestroy);
                BringBack(Top);
                return;
            }
            Step(activity.PerformStart);
            Step(activity.PerformResume);
            if (top != null && stack.Contains(top) && top.State == ActivityState.Paused)
            {
                Step(top.PerformStop);
            }
        }

        static void DeliverNewIntent(Activity activity, Intent intent)
        {
            if (activity.State == ActivityState.Resumed)
            {
                Step(activity.PerformPause);
            }
            Step(() => activity.PerformNewIntent(intent));
            BringBack(activity);
        }

        // Restarts a stopped activity and resumes it, unless the app is in the background.
        static void BringBack(Activity activity)
        {
            if (activity == null || InBackground)
            {
                return;
            }
            if (activity.State == ActivityState.Stopped)
            {
                Step(activity.PerformRestart);
                Step(activity.PerformStart);
            }
            if (activity.State != ActivityState.Resumed)
            {
                Step(activity.PerformResume);
            }
        }

        internal static void Finish(Activity activity)
        {
            Post(() => FinishNow(activity, true));
        }

        static void FinishNow(Activity activity, bool bringBackBelow)
        {
            int index = stack.IndexOf(activity);
            if (index < 0)
            {
                return;
            }
            bool wasTop = index == stack.Count - 1;
            if (activity.State == ActivityState.Resumed)
            {
                Step(activity.PerformPause);
            }
            stack.RemoveAt(index);
            if (wasTop && bringBackBelow)
            {
                BringBack(Top);
            }
            if (activity.State == ActivityState.Paused || activity.State == ActivityState.Started)
            {
                Step(activity.PerformStop);
            }
            Step(activity.PerformDestroy);
            if (stack.Count == 0)
            {
                AppClosed = true;
                DeviceOutbox.Add("the app was closed");
            }
        }

        internal static void FinishAll()
        {
            foreach (Activity activity in stack.ToArray())
            {
                activity.MarkFinishing();
            }
            Post(() =>
            {
                foreach (Activity activity in stack.ToArray().Reverse())
                {
                    FinishNow(activity, false);
                }
            });
        }

        // The device's sleep: the top activity pauses and stops (the app goes to the background).
        public static void MoveToBackground()
        {
            if (InBackground)
            {
                return;
            }
            InBackground = true;
            Activity top = Top;
            if (top == null)
            {
                return;
            }
            if (top.State == ActivityState.Resumed)
            {
                Step(top.PerformPause);
            }
            if (top.State == ActivityState.Paused || top.State == ActivityState.Started)
            {
                Step(top.PerformStop);
            }
        }

        // A tapped notification: the activity it starts comes to the foreground with the app.
        internal static void LeaveBackground()
        {
            InBackground = false;
        }

        // The device's resume: the top activity restarts, starts and resumes.
        public static void BringToForeground()
        {
            if (!InBackground)
            {
                return;
            }
            InBackground = false;
            BringBack(Top);
        }

        // A touch of the person's on the top activity: the down and the up go through its
        // DispatchTouchEvent, as Android dispatches them; views is what the views under the finger
        // do with each event (true when one of them takes it).
        public static void Touch(Func<MotionEvent, bool> views)
        {
            Activity top = Top;
            top.Window.TouchedViews = views;
            try
            {
                top.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 0, 0, 0));
                top.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, 0, 0, 0));
            }
            finally
            {
                top.Window.TouchedViews = null;
            }
        }

        // The hardware back button, as the top activity gets it.
        public static void BackPressed()
        {
            Activity top = Top;
            if (top != null)
            {
                top.OnBackPressed();
            }
        }

        internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            string[] asked = permissions == null ? new string[0] : permissions.ToArray();
            Post(() =>
            {
                Permission[] results = asked.Select(Permissions.Check).ToArray();
                activity.OnRequestPermissionsResult(requestCode, asked, results);
            });
        }

        static void Post(Action action)
        {
            MainLoop loop = MainLoop.Current;
            if (loop == null)
            {
                throw new InvalidOperationException("The phone's main thread is not running");
            }
            loop.Post(action);
        }

        // Runs one lifecycle step; an exception the app throws in it is reported and the device
        // goes on with the next step.
        static void Step(Action step)
        {
            try
            {
                step();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        static void Report(Exception e)
        {
            DeviceOutbox.Add(DeviceErrors.Describe(e));
            Android.Util.Log.Error("AndroidRuntime", e.ToString());
        }
    }
}

namespace Android.Content
{
    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }
}

namespace Android.Util
{
    public class AndroidRuntimeException : Java.Lang.RuntimeException
    {
        public AndroidRuntimeException(string message) : base(message)
        {
        }
    }
}
