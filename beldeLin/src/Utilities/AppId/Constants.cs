/*
 * Device type names as string constants, nested so callers write Constants.DeviceType.Android.
 */
namespace beldeLin.Utilities.AppId
{
    public static class Constants
    {
        public static class DeviceType
        {
            public const string Android = "Android";
            public const string iOS = "iOS";
            public const string WindowsPhone = "WindowsPhone";
            public const string Windows = "Windows";
        }
    }
}
