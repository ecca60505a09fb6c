namespace beldeLin.Utilities
{
    /// <summary>
    /// The values of Device.RuntimePlatform that the app tells apart.
    /// </summary>
    public static class DeviceRuntimePlatform
    {
        public const string Android = "Android";
        public const string iOS = "iOS";
    }
}
