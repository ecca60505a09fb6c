// Stand-in plumbing (no Android API): the phone's log. Android.Util.Log writes here; the device
// points it at a file (and sends the app's Console output there too), as logcat collects a
// phone's output away from its screen.
using System;
using System.IO;

namespace AndroidStandIn
{
    public static class Logcat
    {
        static readonly object gate = new object();
        static TextWriter writer;

        public static TextWriter Writer
        {
            get
            {
                lock (gate)
                {
                    return writer;
                }
            }
            set
            {
                lock (gate)
                {
                    writer = value;
                }
            }
        }

        public static void Write(string line)
        {
            lock (gate)
            {
                if (writer != null)
                {
                    writer.WriteLine(line);
                    writer.Flush();
                }
            }
        }
    }
}
