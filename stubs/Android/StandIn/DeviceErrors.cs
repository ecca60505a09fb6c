// Stand-in plumbing (no Android API): one line describing an exception the app threw, with the
// first stack frame (the first outside the .NET runtime), for the device to print.
using System;
using System.Diagnostics;
using System.Reflection;

namespace AndroidStandIn
{
    public static class DeviceErrors
    {
        public static string Describe(Exception e)
        {
            while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null)
            {
                e = e.InnerException;
            }
            string line = "error: " + e.GetType().Name + ": " + e.Message.Replace("\r", " ").Replace("\n", " ");
            string frame = FirstFrame(e);
            return frame == null ? line : line + " (at " + frame + ")";
        }

        // The first frame of the stack, skipping the runtime's own frames when there are others.
        static string FirstFrame(Exception e)
        {
            string first = null;
            try
            {
                var trace = new StackTrace(e, false);
                foreach (StackFrame frame in trace.GetFrames())
                {
                    MethodBase method = frame.GetMethod();
                    if (method == null)
                    {
                        continue;
                    }
                    string type = method.DeclaringType == null ? string.Empty : method.DeclaringType.FullName;
                    string name = (type.Length == 0 ? string.Empty : type + ".") + method.Name;
                    if (first == null)
                    {
                        first = name;
                    }
                    if (!type.StartsWith("System.", StringComparison.Ordinal) && !type.StartsWith("Microsoft.", StringComparison.Ordinal))
                    {
                        return name;
                    }
                }
            }
            catch (Exception)
            {
            }
            return first;
        }
    }
}
