// Stand-in for Plugin.Permissions' Android side (PermissionsImplementation.Current
// .OnRequestPermissionsResult): the activity hands the plugin the answers to its permission
// requests. The plugin's answers here come from the device setting (see CrossPermissions in
// stubs/Packages), so nothing waits on them; the last answers are kept.
using System.Collections.Generic;
using Android.Content.PM;

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        private static readonly PermissionsImplementation current = new PermissionsImplementation();

        private readonly Dictionary<string, Permission> results = new Dictionary<string, Permission>();

        public static PermissionsImplementation Current
        {
            get { return current; }
        }

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            lock (results)
            {
                for (int i = 0; i < permissions.Length && i < grantResults.Length; i++)
                {
                    results[permissions[i]] = grantResults[i];
                }
            }
        }
    }
}
