// Stand-in for Plugin.CurrentActivity (CrossCurrentActivity, ICurrentActivity): which activity
// is on top now, for code that has no activity at hand. It is the top of the phone's activity
// stack (AndroidStandIn.ActivityStack), or, while that is empty, the activity last given to Init.
using Android.App;
using Android.OS;
using AndroidStandIn;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; }

        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        private static readonly ICurrentActivity current = new CurrentActivityImplementation();

        public static ICurrentActivity Current
        {
            get { return current; }
        }

        private class CurrentActivityImplementation : ICurrentActivity
        {
            private Activity initialized;

            public Activity Activity
            {
                get { return ActivityStack.Top ?? initialized; }
            }

            public void Init(Activity activity, Bundle bundle)
            {
                initialized = activity;
            }
        }
    }
}
