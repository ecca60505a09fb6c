// Stand-in for the analytics SDK's core (Com.Adobe.Marketing.Mobile: ACPCore, ACPAnalytics,
// ACPLifecycle, LoggingMode, IAdobeCallback). It records what the app sets up: the application,
// the log level, the extensions registered, that it was started and the app id it was
// configured with. It sends nothing anywhere. Start calls back on a background thread, as the
// SDK does once its core is up.
using System.Collections.Generic;
using System.Threading.Tasks;
using StandIns;

namespace Com.Adobe.Marketing.Mobile
{
    public enum LoggingMode
    {
        Debug
    }

    public interface IAdobeCallback
    {
        void Call(Java.Lang.Object result);
    }

    public static class ACPCore
    {
        private static readonly object gate = new object();
        private static readonly List<string> extensions = new List<string>();
        private static bool started;
        private static string appId;

        public static Android.App.Application Application { get; set; }

        public static LoggingMode LogLevel { get; set; }

        public static void Start(IAdobeCallback callback)
        {
            lock (gate)
            {
                started = true;
            }
            if (callback != null)
            {
                PendingWork.Begin();
                Task.Run(() =>
                {
                    try
                    {
                        callback.Call(null);
                    }
                    finally
                    {
                        PendingWork.End();
                    }
                });
            }
        }

        public static void ConfigureWithAppID(string id)
        {
            lock (gate)
            {
                appId = id;
            }
        }

        internal static void RegisterExtension(string name)
        {
            lock (gate)
            {
                if (!extensions.Contains(name))
                {
                    extensions.Add(name);
                }
            }
        }
    }

    public static class ACPAnalytics
    {
        public static void RegisterExtension()
        {
            ACPCore.RegisterExtension("Analytics");
        }
    }

    public static class ACPLifecycle
    {
        public static void RegisterExtension()
        {
            ACPCore.RegisterExtension("Lifecycle");
        }
    }
}
