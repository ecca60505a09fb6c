// Stand-in for Mono.Android's Android.App.Activity: one screen of the app, with its lifecycle
// (created, started, resumed, paused, stopped, destroyed), its window and content views, and
// the activities it starts. Here the stand-in's activity stack (AndroidStandIn.ActivityStack)
// runs the lifecycle on the main thread in Android's order; a finished activity leaves the
// stack and the one below comes back.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidStandIn;

namespace Android.App
{
    public class Activity : ContextThemeWrapper
    {
        Window window;
        Intent intent;

        public Activity()
        {
        }

        internal ActivityState State { get; set; }

        internal Window WindowIfCreated
        {
            get { return window; }
        }

        public virtual Intent Intent
        {
            get { return intent; }
            set { intent = value; }
        }

        public Application Application
        {
            get { return Application.Current; }
        }

        public Window Window
        {
            get { return window ?? (window = new Window(this)); }
        }

        public virtual ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

        public string Title { get; set; }

        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPostResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults)
        {
        }

        // Every touch comes here first: the window's views get it, and when none of them takes
        // it, OnTouchEvent does.
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            return Window.SuperDispatchTouchEvent(e) || OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            return false;
        }

        public virtual void SetContentView(int layoutResID)
        {
            FrameLayoutContent.RemoveAllViews();
            LayoutInflater.From(this).Inflate(layoutResID, FrameLayoutContent, true);
        }

        ViewGroup FrameLayoutContent
        {
            get { return Window.Content; }
        }

        // The activity's content views, for the device (stand-in member).
        internal ViewGroup ContentRoot
        {
            get { return window == null ? null : window.Content; }
        }

        public T FindViewById<T>(int id) where T : View
        {
            return Window.DecorView.FindViewById<T>(id);
        }

        // Runs the action now on the main thread, or posts it there from another thread.
        public void RunOnUiThread(Action action)
        {
            if (MainLoop.IsMainThread)
            {
                action();
            }
            else
            {
                MainLoop loop = MainLoop.Current;
                if (loop != null)
                {
                    loop.Post(action);
                }
            }
        }

        public override void StartActivity(Intent intent)
        {
            ActivityStack.Start(this, intent);
        }

        public virtual void Finish()
        {
            if (IsFinishing)
            {
                return;
            }
            IsFinishing = true;
            ActivityStack.Finish(this);
        }

        public void FinishAndRemoveTask()
        {
            ActivityStack.FinishAll();
        }

        // Asks for runtime permissions; the answer comes back on the main thread as a phone's
        // permission dialog gives it (see AndroidStandIn.Permissions).
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            ActivityStack.RequestPermissions(this, permissions, requestCode);
        }

        internal void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
            State = ActivityState.Created;
        }

        internal void PerformStart()
        {
            OnStart();
            State = ActivityState.Started;
        }

        internal void PerformRestart()
        {
            OnRestart();
        }

        internal void PerformResume()
        {
            OnResume();
            State = ActivityState.Resumed;
            OnPostResume();
            if (window != null)
            {
                window.DecorView.DispatchAttachedToWindow();
            }
            else
            {
                Window.DecorView.DispatchAttachedToWindow();
            }
        }

        internal void PerformPause()
        {
            OnPause();
            State = ActivityState.Paused;
        }

        internal void PerformStop()
        {
            OnStop();
            State = ActivityState.Stopped;
        }

        internal void PerformDestroy()
        {
            OnDestroy();
            State = ActivityState.Destroyed;
            if (window != null)
            {
                window.DecorView.DispatchDetachedFromWindow();
            }
        }

        internal void PerformNewIntent(Intent newIntent)
        {
            OnNewIntent(newIntent);
        }

        internal void MarkFinishing()
        {
            IsFinishing = true;
        }
    }

    internal enum ActivityState
    {
        Initialized,
        Created,
        Started,
        Resumed,
        Paused,
        Stopped,
        Destroyed
    }
}
