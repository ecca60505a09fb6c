// Stand-in for Mono.Android's Android.App.Application (and Service): the app's process-wide
// context. The device creates the app's [Application] subclass, or a plain Application, before
// the first activity; Application.Context is the app's context from then on.
using Android.Content;
using AndroidStandIn;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        static Application current;

        public Application()
        {
        }

        internal static Application Current
        {
            get { return current; }
            set { current = value; }
        }

        public static Context Context
        {
            get { return (Context)current ?? AppBaseContext.Instance; }
        }

        public override Context ApplicationContext
        {
            get { return this; }
        }

        public virtual void OnCreate()
        {
        }
    }

    public class Service : ContextWrapper
    {
        public Service()
        {
        }
    }
}
