// Stand-in for Mono.Android's Android.OS.Looper and Handler: the main thread's message queue
// and a handle for posting to it. Here the main looper is the device's main loop
// (AndroidStandIn.MainLoop); other threads have no looper.
using System;
using AndroidStandIn;

namespace Android.OS
{
    public sealed class Looper : Java.Lang.Object
    {
        static Looper main;
        static MainLoop mainLoop;

        Looper(MainLoop loop)
        {
            Loop = loop;
        }

        internal MainLoop Loop { get; private set; }

        public static Looper MainLooper
        {
            get
            {
                MainLoop loop = MainLoop.Current;
                if (loop == null)
                {
                    return null;
                }
                if (main == null || mainLoop != loop)
                {
                    main = new Looper(loop);
                    mainLoop = loop;
                }
                return main;
            }
        }
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper looper;

        public Handler(Looper looper)
        {
            this.looper = looper ?? throw new ArgumentNullException(nameof(looper));
        }

        public bool Post(Action action)
        {
            return looper.Loop.Post(action) != null;
        }
    }
}
