// The device: plays the phone the app runs on. Start sets the phone up (app data folder,
// picture folder, screen, idiom, permissions, notifications, the app's environment settings),
// starts the phone's main thread, creates the app's process and starts its launch activity.
// Send carries out one command as a person would, waits until the app is idle (nothing due on
// the main thread, no HTTP request in flight, the screen unchanged for a moment) and returns
// what the phone shows: the lines of what the app asked of the phone (links, mails, prints,
// notifications, errors), then the screen. Stop ends the app and forgets its state, so a device
// can be started again in the same process.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using AndroidStandIn;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using StandIns;
using Xamarin.Forms;

namespace Device
{
    public sealed class DeviceCore : IDisposable
    {
        static readonly object gate = new object();
        static DeviceCore active;

        static readonly string[] environmentNames =
        {
            "BELROREL_DATA_DIR", "BELROREL_PICTURES_DIR", "BELROREL_CAMERA_PERMISSION", "BELROREL_ENVIRONMENT", "BELROREL_SERVER_PORT",
            "XDG_DOCUMENTS_DIR", "XDG_DATA_HOME", "XDG_CONFIG_HOME"
        };

        readonly Dictionary<string, string> savedEnvironment = new Dictionary<string, string>();
        MainLoop loop;
        Screen lastScreen;
        TextWriter originalOut;
        TextWriter originalError;
        TextWriter log;

        // How long a command may keep the app busy before the device prints the screen anyway.
        public TimeSpan IdleTimeout { get; set; } = TimeSpan.FromSeconds(30);

        // How long the screen must stay the same for the app to count as idle.
        public TimeSpan StableTime { get; set; } = TimeSpan.FromMilliseconds(300);

        public DeviceOptions Options { get; private set; }

        public bool IsRunning
        {
            get { return loop != null; }
        }

        // Whether the app closed (its last activity finished, as the back button does on the
        // first screen).
        public bool AppClosed
        {
            get { return IsRunning && ActivityStack.AppClosed; }
        }

        // The app data folder of the running device.
        public string DataDir
        {
            get { return Options == null ? null : Options.FullDataDir; }
        }

        // Starts the phone and the app; returns the first screen.
        public string Start(DeviceOptions options)
        {
            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }
            lock (gate)
            {
                // The phone's settings live in process-wide environment variables and Console
                // writers, so only one device can run per process; a real phone gives each app its
                // own process.
                if (active != null)
                {
                    throw new InvalidOperationException("A device is already running in this process; stop it first");
                }
                active = this;
            }
            try
            {
                return StartPhone(options);
            }
            catch
            {
                Stop();
                throw;
            }
        }

        string StartPhone(DeviceOptions options)
        {
            Options = options;
            string data = options.FullDataDir;
            string pictures = options.FullPicturesDir;
            Directory.CreateDirectory(data);
            Directory.CreateDirectory(pictures);
            string files = Path.Combine(data, "files");
            Directory.CreateDirectory(Path.Combine(files, ".local", "share"));
            Directory.CreateDirectory(Path.Combine(files, ".config"));
            Directory.CreateDirectory(Path.Combine(data, "cache"));
            Directory.CreateDirectory(Path.Combine(data, "external"));

            foreach (string name in environmentNames)
            {
                savedEnvironment[name] = Environment.GetEnvironmentVariable(name);
            }
            Environment.SetEnvironmentVariable("BELROREL_DATA_DIR", data);
            Environment.SetEnvironmentVariable("BELROREL_PICTURES_DIR", pictures);
            Environment.SetEnvironmentVariable("BELROREL_CAMERA_PERMISSION", options.CameraDenied ? "denied" : null);
            if (options.Environment != null)
            {
                Environment.SetEnvironmentVariable("BELROREL_ENVIRONMENT", options.Environment);
            }
            if (options.ServerPort != null)
            {
                Environment.SetEnvironmentVariable("BELROREL_SERVER_PORT", options.ServerPort.Value.ToString(CultureInfo.InvariantCulture));
            }
            // The .NET personal folder is the app's files folder, as on Android.
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", files);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(files, ".local", "share"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(files, ".config"));

            double width = options.WidthDp ?? (options.IsTablet ? 800 : 360);
            double height = options.HeightDp ?? (options.IsTablet ? 1280 : 740);
            float density = options.Density ?? (options.IsTablet ? 2f : 3f);
            AppProcess.Reset();
            HttpRequests.Watch();
            Phone.Configure(data, pictures, width, height, density, options.IsTablet, !options.NotificationsOff);

            // The app's Console output and errors are appended to this file, which takes the place
            // of the phone's logcat.
            log = TextWriter.Synchronized(new StreamWriter(options.LogFile ?? Path.Combine(data, "logcat.txt"), true) { AutoFlush = true });
            Logcat.Writer = log;
            originalOut = Console.Out;
            originalError = Console.Error;
            Console.SetOut(log);
            Console.SetError(log);
            Logcat.Write("--- device started " + DateTime.Now.ToString("s", CultureInfo.InvariantCulture));

            loop = MainLoop.Start();
            loop.UnhandledException += e =>
            {
                DeviceOutbox.Add(DeviceErrors.Describe(e));
                Logcat.Write("Unhandled exception on the main thread: " + e);
            };

            Assembly app = LoadApp(options.AppAssembly);
            AppResources.Load(app);
            Type launch = app.GetType(options.LaunchActivity);
            if (launch == null)
            {
                throw new InvalidOperationException("The app has no activity " + options.LaunchActivity);
            }
            Android.Net.Uri link = options.Link == null ? null : Android.Net.Uri.Parse(options.Link);
            loop.Invoke(() =>
            {
                try
                {
                    AppProcess.Start(app);
                }
                catch (Exception e)
                {
                    DeviceOutbox.Add(DeviceErrors.Describe(e));
                }
                // The launch activity still starts when the app's startup threw: the error goes to
                // the outbox, while on a phone an exception there ends the app's process.
                ActivityStack.Launch(launch, link);
            }, TimeSpan.FromSeconds(60));
            return Output();
        }

        // The app assembly and everything it references, loaded as a phone loads the app's
        // assemblies, so Forms finds all their exported renderers and dependencies.
        static Assembly LoadApp(string name)
        {
            Assembly app = Assembly.Load(new AssemblyName(name));
            var seen = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            var pending = new Queue<Assembly>();
            pending.Enqueue(app);
            while (pending.Count > 0)
            {
                foreach (AssemblyName reference in pending.Dequeue().GetReferencedAssemblies())
                {
                    if (!seen.Add(reference.Name))
                    {
                        continue;
                    }
                    try
                    {
                        pending.Enqueue(Assembly.Load(reference));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return app;
        }

        // Carries out one command and returns what the phone shows afterwards (or a one-line
        // error when the command cannot be carried out).
        public string Send(string command)
        {
            if (!IsRunning)
            {
                return "error: the device is not running";
            }
            string[] words = (command ?? string.Empty).Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return string.Empty;
            }
            string verb = words[0].ToLowerInvariant();
            try
            {
                switch (verb)
                {
                    case "screen":
                        return Output();
                    case "quit":
                        Stop();
                        return "the device is off";
                    case "wait":
                        double seconds;
                        if (words.Length != 2 || !double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0)
                        {
                            return "error: wait S (seconds)";
                        }
                        Thread.Sleep(TimeSpan.FromSeconds(seconds));
                        return Output();
                    default:
                        Action action = Command(verb, words, (command ?? string.Empty).Trim());
                        RunOnMainThread(action);
                        return Output();
                }
            }
            catch (CommandException e)
            {
                return "error: " + e.Message;
            }
        }

        // The screen again (after waiting for the app to be idle).
        public string Screen()
        {
            return IsRunning ? Output() : "error: the device is not running";
        }

        public void Stop()
        {
            MainLoop running = loop;
            loop = null;
            if (running != null)
            {
                running.Stop();
            }
            AppProcess.Reset();
            Phone.Reset();
            Logcat.Writer = null;
            if (originalOut != null)
            {
                Console.SetOut(originalOut);
                Console.SetError(originalError);
                originalOut = null;
                originalError = null;
            }
            if (log != null)
            {
                log.Dispose();
                log = null;
            }
            foreach (KeyValuePair<string, string> pair in savedEnvironment)
            {
                Environment.SetEnvironmentVariable(pair.Key, pair.Value);
            }
            savedEnvironment.Clear();
            lastScreen = null;
            lock (gate)
            {
                if (active == this)
                {
                    active = null;
                }
            }
        }

        public void Dispose()
        {
            Stop();
        }

        void RunOnMainThread(Action action)
        {
            string problem = null;
            try
            {
                loop.Invoke(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (CommandException e)
                    {
                        problem = e.Message;
                    }
                    catch (Exception e)
                    {
                        DeviceOutbox.Add(DeviceErrors.Describe(e));
                        Logcat.Write("Exception in a command: " + e);
                    }
                }, IdleTimeout);
            }
            catch (TimeoutException)
            {
                throw new CommandException("the app's main thread did not answer within " + IdleTimeout.TotalSeconds + " s");
            }
            if (problem != null)
            {
                throw new CommandException(problem);
            }
        }

        // Waits until the app is idle and returns the outbox lines and the screen.
        string Output()
        {
            Screen screen = WaitIdle();
            var output = new StringBuilder();
            foreach (string line in DeviceOutbox.Drain())
            {
                output.AppendLine("> " + line);
            }
            if (screen != null)
            {
                output.Append(screen.Text);
            }
            return output.ToString().TrimEnd('\n', '\r');
        }

        Screen WaitIdle()
        {
            MainLoop running = loop;
            if (running == null)
            {
                return null;
            }
            var watch = Stopwatch.StartNew();
            string last = null;
            TimeSpan stableSince = TimeSpan.Zero;
            Screen screen = null;
            while (true)
            {
                Thread.Sleep(30);
                if (!running.HasWorkDue && PendingWork.Count == 0)
                {
                    try
                    {
                        screen = running.Invoke(() =>
                        {
                            ViewTree.Frame();
                            return ScreenReader.Read();
                        }, TimeSpan.FromSeconds(10));
                    }
                    catch (TimeoutException)
                    {
                        DeviceOutbox.Add("the app's main thread is not answering");
                        break;
                    }
                    if (screen.Text != last)
                    {
                        last = screen.Text;
                        stableSince = watch.Elapsed;
                    }
                    else if (watch.Elapsed - stableSince >= StableTime)
                    {
                        break;
                    }
                }
                if (watch.Elapsed > IdleTimeout)
                {
                    // Android shows its not-responding report once input has waited about 5 s;
                    // here the main thread's busy time is checked only after IdleTimeout (30 s
                    // unless set) has passed.
                    if (running.BusyFor >= TimeSpan.FromSeconds(5))
                    {
                        // Android would report the app as not responding.
                        DeviceOutbox.Add("the app is not responding: its main thread has been busy for " + Math.Round(running.BusyFor.TotalSeconds) + " s");
                        break;
                    }
                    DeviceOutbox.Add("the app is still busy after " + IdleTimeout.TotalSeconds + " s");
                    if (screen == null)
                    {
                        try
                        {
                            screen = running.Invoke(ScreenReader.Read, TimeSpan.FromSeconds(10));
                        }
                        catch (TimeoutException)
                        {
                        }
                    }
                    break;
                }
            }
            if (screen != null)
            {
                lastScreen = screen;
            }
            return screen;
        }

        Target TargetOf(string[] words, int index)
        {
            int number;
            if (words.Length <= index || !int.TryParse(words[index], NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                throw new CommandException(words[0] + " needs the number of something on the screen");
            }
            Target target = lastScreen == null ? null : lastScreen.Find(number);
            if (target == null)
            {
                throw new CommandException("nothing numbered " + number + " on the screen");
            }
            return target;
        }

        // The work of one command, to run on the main thread.
        Action Command(string verb, string[] words, string line)
        {
            switch (verb)
            {
                case "tap":
                {
                    Target target = TargetOf(words, 1);
                    return Touch(() => Tap(target));
                }
                case "type":
                {
                    Target target = TargetOf(words, 1);
                    string text = TextAfter(line, 2);
                    return Touch(() => TypeInto(target, text));
                }
                case "pick":
                {
                    Target target = TargetOf(words, 1);
                    int index;
                    if (words.Length != 3 || !int.TryParse(words[2], out index))
                    {
                        throw new CommandException("pick N I (I counts from 0)");
                    }
                    return Touch(() => PickIn(target, index));
                }
                case "toggle":
                {
                    Target target = TargetOf(words, 1);
                    return Touch(() => Actions.Toggle(ElementOf(target)));
                }
                case "date":
                {
                    Target target = TargetOf(words, 1);
                    DateTime date;
                    if (words.Length != 3 || !DateTime.TryParseExact(words[2], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    {
                        throw new CommandException("date N yyyy-mm-dd");
                    }
                    return Touch(() => DateIn(target, date));
                }
                case "scroll":
                {
                    Target target = TargetOf(words, 1);
                    return Touch(() => ScrollIn(target));
                }
                case "refresh":
                {
                    Target target = TargetOf(words, 1);
                    return Touch(() => Actions.Refresh(ElementOf(target)));
                }
                case "draw":
                {
                    Target target = TargetOf(words, 1);
                    return Touch(() => Actions.Draw(ElementOf(target)));
                }
                case "swipe":
                {
                    Target target = TargetOf(words, 1);
                    int row = 0;
                    if (words.Length > 3 || (words.Length == 3 && !int.TryParse(words[2], out row)))
                    {
                        throw new CommandException("swipe N [ROW]");
                    }
                    int? chosen = words.Length == 3 ? row : (int?)null;
                    return Touch(() => Actions.Swipe(ElementOf(target), chosen));
                }
                case "drag":
                {
                    Target from = TargetOf(words, 1);
                    Target to = TargetOf(words, 2);
                    return Touch(() => Drag(from, to));
                }
                case "back":
                    return Back;
                case "menu":
                    return OpenMenu;
                case "sleep":
                    return ActivityStack.MoveToBackground;
                case "resume":
                    return ActivityStack.BringToForeground;
                case "screenshot":
                    return TakeScreenshot;
                case "notification":
                    return () =>
                    {
                        // Only the newest notification can be tapped; on a phone a person can tap
                        // any notification in the shade.
                        if (!NotificationManager.DeviceTapLatest())
                        {
                            throw new CommandException("there is no notification");
                        }
                    };
                case "push":
                {
                    Intent message = PushMessage(TextAfter(line, 1));
                    return () =>
                    {
                        if (!DevicePush.Deliver(message))
                        {
                            throw new CommandException("the app has not registered for push messages");
                        }
                    };
                }
                default:
                    throw new CommandException("unknown command '" + verb + "'");
            }
        }

        // The person's finger on the screen: the down and the up pass through the top activity,
        // and the gesture is what the view under the finger does with the down. A target that
        // cannot take the gesture leaves the touch to the activity, and its error comes after.
        static Action Touch(Action gesture)
        {
            return () =>
            {
                CommandException refused = null;
                ActivityStack.Touch(e =>
                {
                    // The gesture runs on the down event, whereas an Android click fires when the
                    // finger lifts.
                    if (e.Action == Android.Views.MotionEventActions.Down)
                    {
                        try
                        {
                            gesture();
                        }
                        catch (CommandException problem)
                        {
                            refused = problem;
                        }
                    }
                    return refused == null;
                });
                if (refused != null)
                {
                    throw refused;
                }
            };
        }

        static string TextAfter(string line, int words)
        {
            string rest = line;
            for (int i = 0; i < words; i++)
            {
                rest = rest.TrimStart();
                int space = rest.IndexOfAny(new[] { ' ', '\t' });
                rest = space < 0 ? string.Empty : rest.Substring(space + 1);
            }
            return rest.Trim();
        }

        static Element ElementOf(Target target)
        {
            if (target.Element == null)
            {
                throw new CommandException("that is not a Forms element");
            }
            return target.Element;
        }

        static void Tap(Target target)
        {
            if (target.Dialog != null)
            {
                if (target.Choice < 0)
                {
                    throw new CommandException("type into it");
                }
                target.Dialog.Choose(target.Choice);
                return;
            }
            if (target.ToolbarItem != null)
            {
                if (!target.ToolbarItem.IsEnabled)
                {
                    throw new CommandException("it is disabled");
                }
                ((IMenuItemController)target.ToolbarItem).Activate();
                return;
            }
            if (target.Tab != null)
            {
                var tabs = (TabbedPage)target.Tab.Parent;
                tabs.CurrentPage = target.Tab;
                return;
            }
            if (target.PopupBackground != null)
            {
                target.PopupBackground.DeviceTapBackground();
                return;
            }
            if (target.Native != null)
            {
                if (!NativeViews.TakesTaps(target.Native))
                {
                    throw new CommandException("it takes no taps");
                }
                if (!NativeViews.Tap(target.Native))
                {
                    throw new CommandException("it is disabled");
                }
                return;
            }
            Action tap = Actions.TapActionFor(target.Element);
            if (tap == null)
            {
                var visual = target.Element as VisualElement;
                throw new CommandException(visual != null && !visual.IsEnabled ? "it is disabled" : "it takes no taps");
            }
            tap();
        }

        static void TypeInto(Target target, string text)
        {
            if (target.Dialog != null)
            {
                if (target.Dialog.Input == null)
                {
                    throw new CommandException("it takes no typing");
                }
                target.Dialog.SetInput(text);
                return;
            }
            var edit = target.Native as Android.Widget.TextView;
            if (edit != null && target.Native is Android.Widget.EditText)
            {
                // A native EditText gets its text in one assignment, with no focus change or
                // keyboard action, which a person's typing would bring.
                edit.Text = text;
                return;
            }
            var visual = ElementOf(target) as VisualElement;
            if (visual != null && !visual.IsEnabled)
            {
                throw new CommandException("it is disabled");
            }
            Actions.Type(target.Element, text);
        }

        static void PickIn(Target target, int index)
        {
            if (target.Dialog != null)
            {
                if (index < 0 || index >= target.Dialog.Choices.Count)
                {
                    throw new CommandException("the dialog has choices 0 to " + (target.Dialog.Choices.Count - 1));
                }
                target.Dialog.Choose(index);
                return;
            }
            Actions.Pick(ElementOf(target), index);
        }

        static void DateIn(Target target, DateTime date)
        {
            if (target.Dialog != null && target.Dialog.Input != null)
            {
                target.Dialog.SetInput(date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                target.Dialog.Choose(target.Dialog.Choices.Count - 1);
                return;
            }
            Actions.Date(ElementOf(target), date);
        }

        static void ScrollIn(Target target)
        {
            var web = target.Native as Android.Webkit.WebView;
            if (web != null)
            {
                web.DeviceScrollToBottom();
                return;
            }
            var recycler = target.Native as AndroidX.RecyclerView.Widget.RecyclerView;
            if (recycler != null)
            {
                var adapter = recycler.GetAdapter();
                if (adapter != null && adapter.ItemCount > 0)
                {
                    // The list jumps to its last item without the gradual scroll that a finger's
                    // fling gives.
                    recycler.ScrollToPosition(adapter.ItemCount - 1);
                }
                return;
            }
            Actions.ScrollToEnd(ElementOf(target));
        }

        static void Drag(Target from, Target to)
        {
            if (from.Native == null || to.Native == null)
            {
                throw new CommandException("drag moves one view of the app's own views onto another");
            }
            if (!NativeViews.LongPress(from.Native))
            {
                throw new CommandException("it is disabled");
            }
            if (!DragSession.IsActive)
            {
                throw new CommandException("a long press on it starts no drag");
            }
            DragSession.DropOn(to.Native);
        }

        // The hardware back button: a dialog over the screen is cancelled; else a popup page
        // gets it (and closes unless it handles it); else the top activity gets it (the Forms
        // pages first, in a Forms activity), which finishes when nothing handles it.
        static void Back()
        {
            Activity top = ActivityStack.Top;
            if (top == null)
            {
                throw new CommandException("the app is closed");
            }
            DeviceDialog dialog = DeviceDialogs.TopFor(top);
            if (dialog != null)
            {
                dialog.Back();
                return;
            }
            if (top == ActivityStack.FormsActivity && PopupNavigation.PopupStack.Count > 0)
            {
                PopupPage popup = PopupNavigation.PopupStack[PopupNavigation.PopupStack.Count - 1];
                if (!popup.SendBackButtonPressed())
                {
                    popup.Navigation.PopPopupAsync();
                }
                return;
            }
            ActivityStack.BackPressed();
        }

        // Presents the flyout (master) page of the flyout page on screen.
        static void OpenMenu()
        {
            if (ActivityStack.Top != ActivityStack.FormsActivity)
            {
                throw new CommandException("there is no menu on this screen");
            }
            Page page = FormsScreen.TopPage;
            while (page != null)
            {
                var flyout = page as FlyoutPage;
                if (flyout != null)
                {
                    flyout.IsPresented = true;
                    return;
                }
                var container = page as IPageContainer<Page>;
                page = container == null || page is ContentPage ? null : container.CurrentPage;
            }
            throw new CommandException("there is no menu on this screen");
        }

        // Saves a picture of the screen in the phone's screenshots folder, as a person taking a
        // screenshot does.
        static void TakeScreenshot()
        {
            string folder = Path.Combine(Phone.ExternalDir, "Pictures", "Screenshots");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "Screenshot_" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff", CultureInfo.InvariantCulture) + ".png");
            // The picture is a blank white image the size of the screen in pixels; a phone's
            // screenshot holds what the screen shows.
            using (var picture = new Image<Rgba32>(Phone.WidthPixels, Phone.HeightPixels, new Rgba32(255, 255, 255)))
            {
                string temporary = Path.Combine(Phone.CacheDir, Path.GetFileName(file));
                Directory.CreateDirectory(Phone.CacheDir);
                picture.SaveAsPng(temporary);
                File.Move(temporary, file);
            }
            DeviceOutbox.Add("screenshot: " + file);
        }

        // A push message: a JSON object of extras, or key=value pairs.
        static Intent PushMessage(string text)
        {
            var intent = new Intent("com.google.android.c2dm.intent.RECEIVE");
            if (text.StartsWith("{", StringComparison.Ordinal))
            {
                JObject json;
                try
                {
                    json = JObject.Parse(text);
                }
                catch (Newtonsoft.Json.JsonException e)
                {
                    throw new CommandException("push: " + e.Message);
                }
                foreach (JProperty property in json.Properties())
                {
                    intent.PutExtra(property.Name, property.Value.Type == JTokenType.String ? (string)property.Value : property.Value.ToString(Newtonsoft.Json.Formatting.None));
                }
            }
            else
            {
                foreach (string pair in text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                {
                    int equals = pair.IndexOf('=');
                    if (equals <= 0)
                    {
                        throw new CommandException("push {json} or push key=value ...");
                    }
                    intent.PutExtra(pair.Substring(0, equals), pair.Substring(equals + 1));
                }
            }
            if (intent.Extras == null)
            {
                throw new CommandException("push {json} or push key=value ...");
            }
            return intent;
        }
    }
}
