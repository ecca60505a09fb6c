// The device's start options: the app data and picture folders, the screen, the idiom, the
// permissions and notifications the person allows, a link to open the app with, and the
// environment settings passed through to the app.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Device
{
    public sealed class DeviceOptions
    {
        // The app data folder (BELROREL_DATA_DIR); default ./appdata.
        public string DataDir { get; set; } = "appdata";

        // The folder the camera and gallery take their pictures from (BELROREL_PICTURES_DIR);
        // default <data>/Pictures.
        public string PicturesDir { get; set; }

        // "phone" or "tablet".
        public string Idiom { get; set; } = "phone";

        // The screen in dp; default 360 x 740 for a phone, 800 x 1280 for a tablet.
        public double? WidthDp { get; set; }

        public double? HeightDp { get; set; }

        // Pixels per dp; default 3 for a phone, 2 for a tablet.
        public float? Density { get; set; }

        // A URI handed to the launch activity as its intent's data (an app link or shortcut).
        public string Link { get; set; }

        public bool CameraDenied { get; set; }

        public bool NotificationsOff { get; set; }

        // BELROREL_ENVIRONMENT and BELROREL_SERVER_PORT for the app, when given.
        public string Environment { get; set; }

        public int? ServerPort { get; set; }

        // The activity the device starts, in the app assembly.
        public string LaunchActivity { get; set; } = "belroRel.Droid.MainActivity";

        public string AppAssembly { get; set; } = "belroRel.Droid";

        // Where the app's log (Console and Android.Util.Log) goes; default <data>/logcat.txt.
        public string LogFile { get; set; }

        public bool IsTablet
        {
            get { return string.Equals(Idiom, "tablet", StringComparison.OrdinalIgnoreCase); }
        }

        // Reads "--idiom phone|tablet", "--size WxH", "--density D", "--data DIR",
        // "--pictures DIR", "--link URI", "--camera denied", "--notifications off",
        // "--environment NAME", "--server-port N", "--log FILE", "--app ASSEMBLY",
        // "--activity TYPE".
        public static DeviceOptions Parse(IList<string> args)
        {
            var options = new DeviceOptions();
            for (int i = 0; i < args.Count; i++)
            {
                string name = args[i];
                if (!name.StartsWith("--", StringComparison.Ordinal))
                {
                    throw new ArgumentException("unknown argument " + name);
                }
                if (i + 1 >= args.Count)
                {
                    throw new ArgumentException(name + " needs a value");
                }
                string value = args[++i];
                switch (name)
                {
                    case "--idiom":
                        if (value != "phone" && value != "tablet")
                        {
                            throw new ArgumentException("--idiom is phone or tablet");
                        }
                        options.Idiom = value;
                        break;
                    case "--size":
                        string[] parts = value.ToLowerInvariant().Split('x');
                        double width;
                        double height;
                        if (parts.Length != 2 || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out width) || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out height) || width <= 0 || height <= 0)
                        {
                            throw new ArgumentException("--size is WxH in dp, e.g. 360x740");
                        }
                        options.WidthDp = width;
                        options.HeightDp = height;
                        break;
                    case "--density":
                        float density;
                        if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out density) || density <= 0)
                        {
                            throw new ArgumentException("--density is a positive number");
                        }
                        options.Density = density;
                        break;
                    case "--data":
                        options.DataDir = value;
                        break;
                    case "--pictures":
                        options.PicturesDir = value;
                        break;
                    case "--link":
                        options.Link = value;
                        break;
                    case "--camera":
                        if (value != "denied" && value != "granted")
                        {
                            throw new ArgumentException("--camera is denied or granted");
                        }
                        options.CameraDenied = value == "denied";
                        break;
                    case "--notifications":
                        if (value != "off" && value != "on")
                        {
                            throw new ArgumentException("--notifications is off or on");
                        }
                        options.NotificationsOff = value == "off";
                        break;
                    case "--environment":
                        options.Environment = value;
                        break;
                    case "--server-port":
                        int port;
                        if (!int.TryParse(value, out port) || port <= 0 || port > 65535)
                        {
                            throw new ArgumentException("--server-port is a port number");
                        }
                        options.ServerPort = port;
                        break;
                    case "--log":
                        options.LogFile = value;
                        break;
                    case "--app":
                        options.AppAssembly = value;
                        break;
                    case "--activity":
                        options.LaunchActivity = value;
                        break;
                    default:
                        throw new ArgumentException("unknown option " + name);
                }
            }
            return options;
        }

        internal string FullDataDir
        {
            get { return Path.GetFullPath(DataDir); }
        }

        internal string FullPicturesDir
        {
            get { return Path.GetFullPath(PicturesDir ?? Path.Combine(FullDataDir, "Pictures")); }
        }
    }
}
