namespace beldeLin.Utilities.AppSettings
{
    /// <summary>
    /// Values of AppSettings.PushNotificationService: the push service a device registers with.
    /// </summary>
    public static class PushNotificationService
    {
        public const string GCM = "GCM";
    }

    /// <summary>
    /// Values of AppSettings.PushNotificationAppId: the app the backend sends the pushes for.
    /// </summary>
    public static class PushNotificationAppName
    {
        public const string OnTRAC_Clinician = "Clinician";
    }
}
