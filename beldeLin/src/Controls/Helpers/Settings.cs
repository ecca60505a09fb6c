/*
 * Persists one string setting through the cross-platform settings plugin, read and written under a
 * single fixed key.
 */
using Plugin.Settings.Abstractions;
using Plugin.Settings;

namespace beldeLin.Controls.Helpers
{
    public static class Settings
    {
        const string SettingsKey = "settings_key";
        static readonly string SettingsDefault = string.Empty;

        static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        public static string GeneralSettings
        {
            get
            {
                // Returns an empty string when nothing has been stored under the key yet.
                return AppSettings.GetValueOrDefault(SettingsKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(SettingsKey, value);
            }
        }

    }

}
