// Stand-in plumbing (no Android API): what the app asked the phone to do outside itself (open a
// link, send a mail, print, show a notification) and errors the app threw. The
// stand-ins add one line for each; the device prints them after the command that caused them.
using System.Collections.Generic;

namespace AndroidStandIn
{
    public static class DeviceOutbox
    {
        static readonly object gate = new object();
        static readonly List<string> lines = new List<string>();

        public static void Add(string line)
        {
            lock (gate)
            {
                lines.Add(line);
            }
        }

        // The lines added since the last call.
        public static List<string> Drain()
        {
            lock (gate)
            {
                var drained = new List<string>(lines);
                lines.Clear();
                return drained;
            }
        }
    }
}
