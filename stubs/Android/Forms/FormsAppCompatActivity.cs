// Stand-in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: the Android activity that
// hosts a Forms application. LoadApplication makes the application the one on screen (its main
// page, and its modal pages, through AndroidStandIn.FormsScreen); the activity's lifecycle sends
// the application's Start (after the first OnStart), Sleep (when stopped) and Resume (when
// started again), and the back button goes to the Forms pages first.
using System;
using System.ComponentModel;
using Android.OS;
using AndroidStandIn;
using AndroidX.AppCompat.App;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        Xamarin.Forms.Application application;
        LifecycleState previousState;
        LifecycleState currentState;

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Change(LifecycleState.OnCreate);
        }

        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }
            if (!Forms.IsInitialized)
            {
                throw new InvalidOperationException("Call Forms.Init (Activity, Bundle) before this");
            }
            if (this.application != null)
            {
                this.application.PropertyChanged -= OnApplicationPropertyChanged;
            }
            this.application = application;
            Xamarin.Forms.Application.SetCurrentApplication(application);
            ActivityStack.FormsActivity = this;
            application.PropertyChanged += OnApplicationPropertyChanged;
            FormsScreen.Load(this, application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            Change(LifecycleState.OnStart);
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            Change(LifecycleState.OnRestart);
        }

        protected override void OnResume()
        {
            base.OnResume();
            Change(LifecycleState.OnResume);
        }

        protected override void OnPause()
        {
            base.OnPause();
            Change(LifecycleState.OnPause);
        }

        protected override void OnStop()
        {
            base.OnStop();
            Change(LifecycleState.OnStop);
        }

        protected override void OnDestroy()
        {
            if (application != null)
            {
                application.PropertyChanged -= OnApplicationPropertyChanged;
            }
            base.OnDestroy();
            Change(LifecycleState.OnDestroy);
            if (ActivityStack.FormsActivity == this)
            {
                FormsScreen.Unload();
            }
        }

        // The Forms pages get the back button first (the top modal page, else the main page; an
        // unhandled back on a modal page pops it); when none takes it the activity finishes as
        // Android's does.
        public override void OnBackPressed()
        {
            if (application != null && FormsScreen.SendBackButtonPressed())
            {
                return;
            }
            base.OnBackPressed();
        }

        void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Xamarin.Forms.Application.MainPage))
            {
                FormsScreen.SetMainPage(application.MainPage);
            }
        }

        void Change(LifecycleState state)
        {
            previousState = currentState;
            currentState = state;
            if (application == null)
            {
                return;
            }
            if (previousState == LifecycleState.OnCreate && currentState == LifecycleState.OnStart)
            {
                application.SendStart();
            }
            else if (previousState == LifecycleState.OnRestart && currentState == LifecycleState.OnStart)
            {
                application.SendResume();
            }
            else if (previousState == LifecycleState.OnPause && currentState == LifecycleState.OnStop)
            {
                application.SendSleep();
            }
        }

        enum LifecycleState
        {
            OnCreate,
            OnStart,
            OnResume,
            OnPause,
            OnStop,
            OnRestart,
            OnDestroy
        }
    }
}
