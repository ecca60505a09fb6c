// Device plumbing: counts the HTTP requests the app sends through .NET's own HTTP stack (a
// WebClient, which no stand-in handler sees) as work in flight (StandIns.PendingWork), from the
// request and response events of the HTTP handler's diagnostic listener, so that a command is not
// done while such an answer is still on its way.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using StandIns;

namespace Device
{
    static class HttpRequests
    {
        const string Request = "System.Net.Http.Request";
        const string Response = "System.Net.Http.Response";
        static readonly object gate = new object();
        static IDisposable subscription;

        public static void Watch()
        {
            lock (gate)
            {
                if (subscription == null)
                {
                    subscription = DiagnosticListener.AllListeners.Subscribe(new Listeners());
                }
            }
        }

        sealed class Listeners : IObserver<DiagnosticListener>
        {
            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(new Requests(), name => name == Request || name == Response);
                }
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }

        sealed class Requests : IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(KeyValuePair<string, object> value)
            {
                if (value.Key == Request)
                {
                    PendingWork.Begin();
                }
                else if (value.Key == Response)
                {
                    PendingWork.End();
                }
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }
    }
}
