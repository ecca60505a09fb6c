// Stand-in for Xamarin.Essentials (Permissions, Permissions.Camera, PermissionStatus): checks
// and requests runtime permissions. Here the camera permission is granted unless the device was
// started with BELROREL_CAMERA_PERMISSION=denied, in which case it is denied, asked or not.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Denied,
        Granted
    }

    public static class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return new TPermission().CheckStatusAsync();
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return new TPermission().RequestAsync();
        }

        public abstract class BasePermission
        {
            public abstract Task<PermissionStatus> CheckStatusAsync();

            public abstract Task<PermissionStatus> RequestAsync();
        }

        public class Camera : BasePermission
        {
            public override Task<PermissionStatus> CheckStatusAsync()
            {
                return Task.FromResult(DeviceStatus());
            }

            public override Task<PermissionStatus> RequestAsync()
            {
                return Task.FromResult(DeviceStatus());
            }

            private static PermissionStatus DeviceStatus()
            {
                string setting = Environment.GetEnvironmentVariable("BELROREL_CAMERA_PERMISSION");
                return string.Equals(setting, "denied", StringComparison.OrdinalIgnoreCase) ? PermissionStatus.Denied : PermissionStatus.Granted;
            }
        }
    }
}
