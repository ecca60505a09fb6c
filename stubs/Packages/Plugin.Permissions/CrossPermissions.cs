// Stand-in for Plugin.Permissions (CrossPermissions): the phone's permission answers.
// Here the camera and photo permissions are granted unless the device was started with
// BELROREL_CAMERA_PERMISSION=denied, in which case they are denied, asked or not. Storage is
// always granted.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        private static readonly IPermissions current = new DevicePermissions();

        public static IPermissions Current
        {
            get { return current; }
        }

        private class DevicePermissions : IPermissions
        {
            public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
            {
                return Task.FromResult(DeviceStatus());
            }

            public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
            {
                var results = new Dictionary<Permission, PermissionStatus>();
                foreach (Permission permission in permissions)
                {
                    results[permission] = permission == Permission.Storage ? PermissionStatus.Granted : DeviceStatus();
                }
                return Task.FromResult(results);
            }

            private static PermissionStatus DeviceStatus()
            {
                string setting = Environment.GetEnvironmentVariable("BELROREL_CAMERA_PERMISSION");
                return string.Equals(setting, "denied", StringComparison.OrdinalIgnoreCase) ? PermissionStatus.Denied : PermissionStatus.Granted;
            }
        }
    }
}
