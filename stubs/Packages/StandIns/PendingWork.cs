// Shared stand-in plumbing (not a stand-in for a package): counts the work a stand-in has in
// flight that the app is waiting for (HTTP requests of the HTTP handlers), so that the device
// program knows a command is not done while an answer is still on its way.
using System.Threading;

namespace StandIns
{
    public static class PendingWork
    {
        static int count;

        public static int Count
        {
            get { return Volatile.Read(ref count); }
        }

        public static void Begin()
        {
            Interlocked.Increment(ref count);
        }

        public static void End()
        {
            Interlocked.Decrement(ref count);
        }
    }
}
