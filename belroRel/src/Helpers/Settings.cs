/*
 * Exposes one string setting kept in the Plugin.Settings store under a fixed key, returning an
 * empty string until it is set.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace belroRel.Helpers
{
  public static class Settings {
		private const string SettingsKey = "settings_key";
		static readonly string SettingsDefault = string.Empty;

		/// <summary>
		/// This is expression-bodied, so CrossSettings.Current is read on every access.
		/// </summary>
		static ISettings AppSettings => CrossSettings.Current;

    public static string GeneralSettings {
      get => AppSettings.GetValueOrDefault(SettingsKey, SettingsDefault);
			set => AppSettings.AddOrUpdateValue(SettingsKey, value);
    }

  }
}
