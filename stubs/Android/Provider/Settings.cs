// Stand-in for Mono.Android's Android.Provider.Settings (and Settings.Secure): the names of the
// phone's settings screens, for intents that open them, and the phone's secure settings. The
// device's Android id is made on first use and kept in the app data folder (android_id), so it
// stays the same for that folder, as it does for an installed app.
using System;
using System.IO;
using System.Security.Cryptography;
using AndroidStandIn;

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionAppNotificationSettings = "android.settings.APP_NOTIFICATION_SETTINGS";
        public const string ExtraAppPackage = "android.provider.extra.APP_PACKAGE";

        public static class Secure
        {
            public const string AndroidId = "android_id";

            static readonly object gate = new object();

            public static string GetString(Android.Content.ContentResolver resolver, string name)
            {
                if (name != AndroidId)
                {
                    return null;
                }
                lock (gate)
                {
                    string file = Path.Combine(Phone.DataDir, "android_id");
                    if (File.Exists(file))
                    {
                        string kept = File.ReadAllText(file).Trim();
                        if (kept.Length > 0)
                        {
                            return kept;
                        }
                    }
                    string id = Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();
                    Directory.CreateDirectory(Phone.DataDir);
                    File.WriteAllText(file, id);
                    return id;
                }
            }
        }
    }
}
