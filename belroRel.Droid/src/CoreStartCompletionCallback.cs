using Android.Runtime;
using Com.Adobe.Marketing.Mobile;
using System;

/// <summary>
/// Once the Adobe core has started, configures it with the app id from the environment.
/// </summary>
class CoreStartCompletionCallback : Java.Lang.Object, IAdobeCallback
{
    public void Call(Java.Lang.Object callback)
    {
        //This is where you would configure the SDK with your environment file.
        ACPCore.ConfigureWithAppID(belroRel.EnvironmentHelper.Configuration.adobeAnalyticsAppId);
    }
}
