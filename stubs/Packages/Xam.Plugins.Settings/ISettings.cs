// Stand-in for Xam.Plugins.Settings (ISettings): the app's persistent key/value settings, for
// the value types the app stores.
using System;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);

        bool GetValueOrDefault(string key, bool defaultValue);

        int GetValueOrDefault(string key, int defaultValue);

        DateTime GetValueOrDefault(string key, DateTime defaultValue);

        bool AddOrUpdateValue(string key, string value);

        bool AddOrUpdateValue(string key, bool value);

        bool AddOrUpdateValue(string key, int value);

        bool AddOrUpdateValue(string key, DateTime value);
    }
}
