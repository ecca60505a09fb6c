// Stand-in for Mono.Android's manifest attributes (Android.App.ActivityAttribute,
// ApplicationAttribute, ServiceAttribute, IntentFilterAttribute,
// Android.Content.BroadcastReceiverAttribute): on a phone they become the app's manifest. Here
// the activity stack reads LaunchMode; the rest is kept.
using System;
using Android.Content.PM;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Theme { get; set; }

        public bool Exported { get; set; }

        public bool MainLauncher { get; set; }

        public bool ResizeableActivity { get; set; }

        public LaunchMode LaunchMode { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }
    }

    /// <summary>
    /// This stub has no properties, while Mono.Android's ApplicationAttribute carries manifest
    /// settings such as Label, Icon and Theme.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; private set; }

        public string[] Categories { get; set; }
    }
}

namespace Android.Content
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Permission { get; set; }

        public bool Exported { get; set; }
    }

    /// <summary>
    /// This stub declares no OnReceive, while Mono.Android's BroadcastReceiver declares an abstract
    /// OnReceive that subclasses must override.
    /// </summary>
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
    }
}
