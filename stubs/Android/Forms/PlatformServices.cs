// Stand-in for the Android services of Xamarin.Forms.Platform.Android that Forms.Init installs:
// the platform services (main-thread dispatch and timers on the phone's main loop, the animation
// ticker, assemblies, named font sizes, hashes, opening a URI as an intent, sizes of native
// controls for layout), the screen information, the system styles and the store of
// Application.Properties (a file in the app's files folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using AndroidStandIn;
using StandIns;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class AndroidPlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient(new global::Xamarin.Android.Net.AndroidClientHandler());

        public bool IsInvokeRequired
        {
            get { return !MainLoop.IsMainThread; }
        }

        public OSAppTheme RequestedTheme
        {
            // This is always Light here, whereas the Forms platform reads the night-mode bits of
            // the Android configuration.
            get { return OSAppTheme.Light; }
        }

        public string RuntimePlatform
        {
            get { return Device.Android; }
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            // After the device stopped, work for the main thread is dropped.
            MainLoop.Current?.Post(action);
        }

        public Ticker CreateTicker()
        {
            return new LooperTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input ?? string.Empty));
                var builder = new StringBuilder();
                foreach (byte b in hash)
                {
                    builder.Append(b.ToString("x2"));
                }
                return builder.ToString();
            }
        }

        // Android's sizes in sp, as the Forms platform gives them.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Default:
                    if (typeof(Button).IsAssignableFrom(targetElementType))
                    {
                        return 14;
                    }
                    if (typeof(Label).IsAssignableFrom(targetElementType))
                    {
                        return 14;
                    }
                    if (typeof(Editor).IsAssignableFrom(targetElementType) || typeof(Entry).IsAssignableFrom(targetElementType) || typeof(SearchBar).IsAssignableFrom(targetElementType))
                    {
                        return 18;
                    }
                    return 14;
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                    return 14;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                case NamedSize.Header:
                    return 96;
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Title:
                    return 24;
                default:
                    throw new ArgumentOutOfRangeException(nameof(size));
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            PendingWork.Begin();
            try
            {
                HttpResponseMessage response = await http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }
                return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            }
            finally
            {
                PendingWork.End();
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new IsolatedStorageFolder(Path.Combine(Phone.FilesDir, ".isolated-storage"));
        }

        // Opens the URI with whatever app handles it (a browser, the dialler, mail), as an intent.
        public void OpenUriAction(Uri uri)
        {
            var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.OriginalString));
            intent.AddFlags(ActivityFlags.NewTask);
            global::Android.App.Application.Context.StartActivity(intent);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            MainLoop loop = MainLoop.Current;
            if (loop == null)
            {
                return;
            }
            Action tick = null;
            tick = () =>
            {
                if (callback())
                {
                    loop.PostDelayed(tick, interval);
                }
            };
            loop.PostDelayed(tick, interval);
        }

        public void QuitApplication()
        {
            global::Android.App.Activity activity = ActivityStack.FormsActivity;
            if (activity != null)
            {
                activity.FinishAndRemoveTask();
            }
        }

        // A plausible size for a native control, from its kind and text, in dp.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Sizes here are estimated from the control's kind and text length instead of
            // measuring a native view as the Forms renderers do. An infinite or non-positive width
            // falls back to the screen width.
            double available = double.IsInfinity(widthConstraint) || widthConstraint <= 0 ? Phone.WidthDp : widthConstraint;
            var label = view as Label;
            if (label != null)
            {
                string text = label.FormattedText != null ? label.FormattedText.ToString() : label.Text;
                return TextSize(text, label.FontSize > 0 ? label.FontSize : 14, available, 0, 0);
            }
            var button = view as Button;
            if (button != null)
            {
                SizeRequest text = TextSize(button.Text, button.FontSize > 0 ? button.FontSize : 14, available - 32, 0, 0);
                return Fit(text.Request.Width + 32, Math.Max(48, text.Request.Height + 24), widthConstraint, heightConstraint);
            }
            if (view is Editor)
            {
                return Fit(available, 96, widthConstraint, heightConstraint);
            }
            if (view is Entry || view is SearchBar || view is Picker || view is DatePicker || view is TimePicker)
            {
                return Fit(Math.Min(available, 200), 48, widthConstraint, heightConstraint);
            }
            if (view is Switch)
            {
                return Fit(52, 32, widthConstraint, heightConstraint);
            }
            if (view is CheckBox)
            {
                return Fit(32, 32, widthConstraint, heightConstraint);
            }
            if (view is Slider || view is ProgressBar)
            {
                return Fit(available, view is Slider ? 32 : 8, widthConstraint, heightConstraint);
            }
            if (view is Stepper)
            {
                return Fit(100, 40, widthConstraint, heightConstraint);
            }
            if (view is ActivityIndicator)
            {
                return Fit(40, 40, widthConstraint, heightConstraint);
            }
            if (view is WebView)
            {
                return Fit(available, Phone.HeightDp / 2, widthConstraint, heightConstraint);
            }
            if (view is Image || view is ImageButton)
            {
                return Fit(48, 48, widthConstraint, heightConstraint);
            }
            return Fit(40, 40, widthConstraint, heightConstraint);
        }

        static SizeRequest TextSize(string text, double fontSize, double available, double extraWidth, double extraHeight)
        {
            text = text ?? string.Empty;
            double charWidth = fontSize * 0.55;
            double lineHeight = fontSize * 1.3;
            double widest = 0;
            int lines = 0;
            foreach (string paragraph in text.Replace("\r\n", "\n").Split('\n'))
            {
                double width = paragraph.Length * charWidth;
                int paragraphLines = available > 0 ? Math.Max(1, (int)Math.Ceiling(width / available)) : 1;
                lines += paragraphLines;
                widest = Math.Max(widest, Math.Min(width, available));
            }
            var size = new Size(Math.Ceiling(widest) + extraWidth, Math.Ceiling(lines * lineHeight) + extraHeight);
            return new SizeRequest(size, new Size(Math.Min(size.Width, charWidth * 4), lineHeight));
        }

        static SizeRequest Fit(double width, double height, double widthConstraint, double heightConstraint)
        {
            if (!double.IsInfinity(widthConstraint) && widthConstraint > 0)
            {
                width = Math.Min(width, widthConstraint);
            }
            if (!double.IsInfinity(heightConstraint) && heightConstraint > 0)
            {
                height = Math.Min(height, heightConstraint);
            }
            return new SizeRequest(new Size(width, height));
        }
    }

    // The animation ticker, ticking on the main loop about 60 times a second while animations run.
    internal sealed class LooperTicker : Ticker
    {
        static readonly TimeSpan Interval = TimeSpan.FromMilliseconds(16);
        int generation;

        protected override void EnableTimer()
        {
            MainLoop loop = MainLoop.Current;
            if (loop == null)
            {
                return;
            }
            int mine = ++generation;
            Action tick = null;
            tick = () =>
            {
                if (mine != generation)
                {
                    return;
                }
                SendSignals();
                if (mine == generation)
                {
                    loop.PostDelayed(tick, Interval);
                }
            };
            loop.PostDelayed(tick, Interval);
        }

        protected override void DisableTimer()
        {
            generation++;
        }
    }

    internal sealed class AndroidDeviceInfo : DeviceInfo
    {
        public AndroidDeviceInfo()
        {
            // Orientation is set once here from the screen size, whereas the Forms platform
            // updates it when the Android configuration changes.
            CurrentOrientation = Phone.WidthDp > Phone.HeightDp ? DeviceOrientation.Landscape : DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize
        {
            get { return new Size(Phone.WidthPixels, Phone.HeightPixels); }
        }

        public override Size ScaledScreenSize
        {
            get { return new Size(Phone.WidthDp, Phone.HeightDp); }
        }

        public override double ScalingFactor
        {
            get { return Phone.Density; }
        }
    }

    // The styles Device.Styles names, at Android's sizes.
    internal sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            // Each style only sets a fixed font size, whereas the Forms platform builds these
            // styles from the Android theme's text appearances.
            var dictionary = new ResourceDictionary();
            dictionary[Device.Styles.TitleStyleKey] = LabelStyle(24);
            dictionary[Device.Styles.SubtitleStyleKey] = LabelStyle(16);
            dictionary[Device.Styles.BodyStyleKey] = LabelStyle(14);
            dictionary[Device.Styles.CaptionStyleKey] = LabelStyle(12);
            dictionary[Device.Styles.ListItemTextStyleKey] = LabelStyle(16);
            dictionary[Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14);
            return dictionary;
        }

        static Style LabelStyle(double fontSize)
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fontSize });
            return style;
        }
    }

    // Application.Properties, kept in the file PropertyStore.forms of the app's files folder.
    internal sealed class PropertiesDeserializer : IDeserializer
    {
        static string StoreFile
        {
            get { return Path.Combine(Phone.FilesDir, "PropertyStore.forms"); }
        }

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            return Task.Run(() =>
            {
                string file = StoreFile;
                if (!File.Exists(file))
                {
                    return (IDictionary<string, object>)null;
                }
                try
                {
                    using (Stream stream = File.OpenRead(file))
                    {
                        var serializer = new DataContractSerializer(typeof(Dictionary<string, object>));
                        return (IDictionary<string, object>)serializer.ReadObject(stream);
                    }
                }
                catch (Exception e)
                {
                    global::Android.Util.Log.Warn("Xamarin.Forms", "Could not read the application properties: " + e.Message);
                    return null;
                }
            });
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            var copy = new Dictionary<string, object>(properties);
            return Task.Run(() =>
            {
                Directory.CreateDirectory(Phone.FilesDir);
                string temporary = StoreFile + ".tmp";
                using (Stream stream = File.Create(temporary))
                {
                    var serializer = new DataContractSerializer(typeof(Dictionary<string, object>));
                    serializer.WriteObject(stream, copy);
                }
                File.Copy(temporary, StoreFile, true);
                File.Delete(temporary);
            });
        }
    }

    internal sealed class IsolatedStorageFolder : IIsolatedStorageFile
    {
        readonly string root;

        public IsolatedStorageFolder(string root)
        {
            this.root = root;
            Directory.CreateDirectory(root);
        }

        string Full(string path)
        {
            return Path.Combine(root, path.TrimStart('/'));
        }

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            return Task.FromResult(Directory.Exists(Full(path)));
        }

        public Task<bool> GetFileExistsAsync(string path)
        {
            return Task.FromResult(File.Exists(Full(path)));
        }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return Task.FromResult((Stream)new FileStream(Full(path), mode, access));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult((Stream)new FileStream(Full(path), mode, access, share));
        }
    }
}
