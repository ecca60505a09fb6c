// Stand-in plumbing (no Android API): the phone's main thread. One dedicated thread runs a
// message loop of posted actions, each at its due time in the order posted, with a
// SynchronizationContext installed so that awaits in UI code resume on it. The Looper and
// Handler stand-ins, the Forms platform services and the device post their work here. An
// exception that escapes an action is handed to UnhandledException and the loop goes on.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace AndroidStandIn
{
    public sealed class MainLoop
    {
        static MainLoop current;

        readonly object gate = new object();
        readonly SortedSet<Item> items = new SortedSet<Item>(new ItemOrder());
        readonly Stopwatch clock = Stopwatch.StartNew();
        readonly Thread thread;
        long sequence;
        bool stopping;
        bool running;
        TimeSpan runningSince;

        MainLoop()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
        }

        // The running loop, or null before the device starts one.
        public static MainLoop Current
        {
            get { return current; }
        }

        public static bool IsMainThread
        {
            get
            {
                MainLoop loop = current;
                return loop != null && Thread.CurrentThread == loop.thread;
            }
        }

        // Raised on the main thread with an exception that escaped a posted action.
        public event Action<Exception> UnhandledException;

        public static MainLoop Start()
        {
            if (current != null)
            {
                throw new InvalidOperationException("The main loop is already running");
            }
            var loop = new MainLoop();
            current = loop;
            loop.thread.Start();
            return loop;
        }

        // Ends the loop; work still queued is dropped.
        public void Stop()
        {
            lock (gate)
            {
                stopping = true;
                items.Clear();
                Monitor.PulseAll(gate);
            }
            if (Thread.CurrentThread != thread)
            {
                thread.Join(TimeSpan.FromSeconds(10));
            }
            if (current == this)
            {
                current = null;
            }
        }

        public object Post(Action action)
        {
            return PostDelayed(action, TimeSpan.Zero);
        }

        // Queues the action to run after the delay; the returned token removes it again.
        public object PostDelayed(Action action, TimeSpan delay)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            lock (gate)
            {
                if (stopping)
                {
                    return null;
                }
                var item = new Item
                {
                    Due = clock.Elapsed + (delay < TimeSpan.Zero ? TimeSpan.Zero : delay),
                    Sequence = sequence++,
                    Action = action
                };
                items.Add(item);
                Monitor.PulseAll(gate);
                return item;
            }
        }

        // Whether an action is running or due now; work waiting for a later time does not count.
        public bool HasWorkDue
        {
            get
            {
                lock (gate)
                {
                    if (running)
                    {
                        return true;
                    }
                    return items.Count > 0 && items.Min.Due <= clock.Elapsed;
                }
            }
        }

        // How long the action running now has been running (zero when none runs).
        public TimeSpan BusyFor
        {
            get
            {
                lock (gate)
                {
                    return running ? clock.Elapsed - runningSince : TimeSpan.Zero;
                }
            }
        }

        // Runs the function on the main thread and returns its result, waiting for it when called
        // from another thread.
        public T Invoke<T>(Func<T> function, TimeSpan timeout)
        {
            if (Thread.CurrentThread == thread)
            {
                return function();
            }
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        result = function();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                if (!done.Wait(timeout))
                {
                    throw new TimeoutException("The main thread did not answer within " + timeout.TotalSeconds + " s");
                }
            }
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
            return result;
        }

        public void Invoke(Action action, TimeSpan timeout)
        {
            Invoke<object>(() =>
            {
                action();
                return null;
            }, timeout);
        }

        void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new LoopContext(this));
            while (true)
            {
                Item next;
                lock (gate)
                {
                    while (true)
                    {
                        if (stopping)
                        {
                            return;
                        }
                        if (items.Count > 0)
                        {
                            TimeSpan wait = items.Min.Due - clock.Elapsed;
                            if (wait <= TimeSpan.Zero)
                            {
                                next = items.Min;
                                items.Remove(next);
                                running = true;
                                runningSince = clock.Elapsed;
                                break;
                            }
                            Monitor.Wait(gate, wait < TimeSpan.FromMilliseconds(1) ? TimeSpan.FromMilliseconds(1) : wait);
                        }
                        else
                        {
                            Monitor.Wait(gate);
                        }
                    }
                }
                try
                {
                    next.Action();
                }
                catch (Exception e)
                {
                    Action<Exception> handler = UnhandledException;
                    if (handler != null)
                    {
                        try
                        {
                            handler(e);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                finally
                {
                    lock (gate)
                    {
                        running = false;
                    }
                }
            }
        }

        sealed class Item
        {
            public TimeSpan Due;
            public long Sequence;
            public Action Action;
        }

        sealed class ItemOrder : IComparer<Item>
        {
            public int Compare(Item x, Item y)
            {
                int byTime = x.Due.CompareTo(y.Due);
                return byTime != 0 ? byTime : x.Sequence.CompareTo(y.Sequence);
            }
        }

        sealed class LoopContext : SynchronizationContext
        {
            readonly MainLoop loop;

            public LoopContext(MainLoop loop)
            {
                this.loop = loop;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                loop.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                loop.Invoke(() => d(state), Timeout.InfiniteTimeSpan);
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
