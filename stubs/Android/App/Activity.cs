// Stand-in for Mono.Android's Android.App.Activity: one screen of the app, with its lifecycle
// (created, started, resumed, paused, stopped, destroyed), its window and content views, and
// the activities it starts. Here the stand-in's activity stack (AndroidStandIn.ActivityStack)
// runs the lifecycle on the main thread in Android's order; a finished activity leaves the
// stack and the one below comes back, with the result it was waiting for.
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

        protected Activity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        internal ActivityState State { get; set; }

        // Who started this activity for a result, and with which request code.
        internal Activity ResultTo { get; set; }

        internal int RequestCode { get; set; } = -1;

        internal Result ResultCode { get; private set; } = Result.Canceled;

        internal Intent ResultData { get; private set; }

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

        public LayoutInflater LayoutInflater
        {
            get { return LayoutInflater.From(this); }
        }

        public virtual ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

        public string Title { get; set; }

        public bool IsFinishing { get; private set; }

        public bool IsDestroyed
        {
            get { return State == ActivityState.Destroyed; }
        }

        public ComponentName ComponentName
        {
            get { return new ComponentName(this, GetType()); }
        }

        public ComponentName CallingActivity
        {
            get { return ResultTo == null ? null : ResultTo.ComponentName; }
        }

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

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        protected virtual void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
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

        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
        }

        public virtual void OnWindowFocusChanged(bool hasFocus)
        {
        }

        public virtual void OnLowMemory()
        {
        }

        public virtual void SetContentView(int layoutResID)
        {
            FrameLayoutContent.RemoveAllViews();
            LayoutInflater.From(this).Inflate(layoutResID, FrameLayoutContent, true);
        }

        public virtual void SetContentView(View view)
        {
            SetContentView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            FrameLayoutContent.RemoveAllViews();
            FrameLayoutContent.AddView(view, @params);
        }

        public virtual void AddContentView(View view, ViewGroup.LayoutParams @params)
        {
            FrameLayoutContent.AddView(view, @params);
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

        public View FindViewById(int id)
        {
            return Window.DecorView.FindViewById(id);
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
            ActivityStack.Start(this, intent, -1);
        }

        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            ActivityStack.Start(this, intent, requestCode);
        }

        public void StartActivityForResult(Type activityType, int requestCode)
        {
            StartActivityForResult(new Intent(this, activityType), requestCode);
        }

        public void SetResult([Android.Runtime.GeneratedEnum] Result resultCode)
        {
            SetResult(resultCode, null);
        }

        public void SetResult([Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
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

        public void FinishAffinity()
        {
            ActivityStack.FinishAll();
        }

        public void FinishAndRemoveTask()
        {
            ActivityStack.FinishAll();
        }

        public bool MoveTaskToBack(bool nonRoot)
        {
            ActivityStack.MoveToBackground();
            return true;
        }

        // Asks for runtime permissions; the answer comes back on the main thread as a phone's
        // permission dialog gives it (see AndroidStandIn.Permissions).
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            ActivityStack.RequestPermissions(this, permissions, requestCode);
        }

        public bool ShouldShowRequestPermissionRationale(string permission)
        {
            return false;
        }

        internal void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
            State = ActivityState.Created;
            Application?.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));
        }

        internal void PerformStart()
        {
            OnStart();
            State = ActivityState.Started;
            Application?.Dispatch(c => c.OnActivityStarted(this));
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
            Application?.Dispatch(c => c.OnActivityResumed(this));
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
            Application?.Dispatch(c => c.OnActivityPaused(this));
        }

        internal void PerformStop()
        {
            OnStop();
            State = ActivityState.Stopped;
            Application?.Dispatch(c => c.OnActivityStopped(this));
        }

        internal void PerformDestroy()
        {
            OnDestroy();
            State = ActivityState.Destroyed;
            Application?.Dispatch(c => c.OnActivityDestroyed(this));
            if (window != null)
            {
                window.DecorView.DispatchDetachedFromWindow();
            }
        }

        internal void PerformNewIntent(Intent newIntent)
        {
            OnNewIntent(newIntent);
        }

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data)
        {
            OnActivityResult(requestCode, resultCode, data);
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
