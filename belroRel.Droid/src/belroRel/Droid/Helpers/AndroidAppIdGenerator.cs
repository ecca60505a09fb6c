using System;
using Android.App;
using Android.OS;
using Android.Provider;
using beldeLin.Utilities.AppId;
using belroRel.Droid.Helpers;
using Xamarin.Forms;

[assembly: Dependency(typeof(AndroidAppIdGenerator))]
namespace belroRel.Droid.Helpers
{
    /// <summary>
    /// Device facts and the app id the backend registers the device under.
    /// </summary>
    public class AndroidAppIdGenerator : IAppIdGenerator
    {
        /// <summary>
        /// The phone id, or a new random id, between the optional prefix and suffix.
        /// </summary>
        public string GenerateAppId(bool usingPhoneId = false, string prefix = null, string suffix = null)
        {
            string id = usingPhoneId ? PhoneId : Guid.NewGuid().ToString("N");
            return (prefix ?? string.Empty) + id + (suffix ?? string.Empty);
        }

        public string PhoneId
        {
            get { return Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Settings.Secure.AndroidId); }
        }

        public string PhoneModel
        {
            get { return Build.Model; }
        }

        public string PhoneExtModel
        {
            get { return Build.Manufacturer + " " + Build.Model; }
        }

        public string OsVersion
        {
            get { return Build.VERSION.Release; }
        }

        public string Platform
        {
            get { return "Android"; }
        }
    }
}
