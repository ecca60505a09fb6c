// Stand-in for Xamarin.Forms.Platform.Android's Xamarin.Forms.Forms (Init, Context, SetFlags)
// and ExportRendererAttribute: sets Xamarin.Forms up to run on this (stand-in) Android. Init
// installs the platform services on the phone's main loop, the screen information and idiom,
// the system styles and the store of Application.Properties, and registers the renderers and
// dependencies the app's assemblies export ([assembly: ExportRenderer], [assembly: Dependency]).
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using Android.OS;
using AndroidStandIn;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        static readonly List<string> flags = new List<string>();
        static Context initContext;

        public static bool IsInitialized { get; private set; }

        // The current activity (the one on top of the app's stack), else the one Init was given.
        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static Context Context
        {
            get { return (Context)ActivityStack.Top ?? initContext; }
        }

        public static void SetFlags(params string[] flagNames)
        {
            if (flagNames != null)
            {
                flags.AddRange(flagNames);
            }
        }

        public static void Init(Context activity, Bundle bundle)
        {
            Init(activity, bundle, Assembly.GetCallingAssembly());
        }

        public static void Init(Context activity, Bundle bundle, Assembly resourceAssembly)
        {
            initContext = activity;
            Device.PlatformServices = new AndroidPlatformServices();
            DeviceInfo oldInfo = null;
            try
            {
                oldInfo = Device.Info;
            }
            catch (InvalidOperationException)
            {
            }
            Device.Info = new AndroidDeviceInfo();
            oldInfo?.Dispose();
            Device.SetIdiom(Phone.IsTablet ? TargetIdiom.Tablet : TargetIdiom.Phone);
            Device.SetFlags(flags.ToArray());
            Ticker.SetDefault(null);

            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, PropertiesDeserializer>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });

            FormsScreen.Initialize();
            IsInitialized = true;
        }

        // Forgets the context and flags, for a new start of the device.
        internal static void Reset()
        {
            initContext = null;
            flags.Clear();
            IsInitialized = false;
        }
    }
}
