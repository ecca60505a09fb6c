using Android.App;
using Android.Content;
using beldeLin.Helpers.PasswordStorage;
using belroRel.Droid.Helpers;
using Xamarin.Forms;

[assembly: Dependency(typeof(AndroidPasswordStorage))]
namespace belroRel.Droid.Helpers
{
    /// <summary>
    /// Keeps each service's passwords in the app's private preferences named after the service.
    /// </summary>
    public class AndroidPasswordStorage : IPasswordStorage
    {
        static ISharedPreferences Store(string serviceId)
        {
            return Android.App.Application.Context.GetSharedPreferences(serviceId, FileCreationMode.Private);
        }

        /// <summary>
        /// Null when nothing is stored for the user.
        /// </summary>
        public string GetPasswordForUsername(string username, string serviceId)
        {
            return Store(serviceId).GetString(username, null);
        }

        public bool SetPasswordForUsername(string username, string password, string serviceId)
        {
            ISharedPreferencesEditor editor = Store(serviceId).Edit();
            editor.PutString(username, password);
            return editor.Commit();
        }
    }
}
