// Stand-in plumbing (no public Android API): the app's process, as the device starts and ends
// it. Start creates the app's Application class ([Application] subclass of
// Android.App.Application, if the app has one) and runs its OnCreate, as Android does before the
// first activity; Reset forgets all state the stand-ins and Xamarin.Forms keep between starts,
// so the device can start the app again in the same process.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Runtime;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AndroidStandIn
{
    public static class AppProcess
    {
        // Creates the app's Application and runs its OnCreate; on the main thread.
        public static Android.App.Application Start(Assembly appAssembly)
        {
            Type type = null;
            if (appAssembly != null)
            {
                Type[] types;
                try
                {
                    types = appAssembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                type = types.FirstOrDefault(t => typeof(Android.App.Application).IsAssignableFrom(t) && !t.IsAbstract && t.GetCustomAttribute<ApplicationAttribute>() != null);
            }
            Android.App.Application application;
            if (type == null)
            {
                application = new Android.App.Application();
            }
            else
            {
                ConstructorInfo java = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
                application = java != null
                    ? (Android.App.Application)java.Invoke(new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer })
                    : (Android.App.Application)Activator.CreateInstance(type, true);
            }
            Android.App.Application.Current = application;
            application.OnCreate();
            return application;
        }

        // Forgets the state of the stand-ins, of Xamarin.Forms and of the popup stack.
        public static void Reset()
        {
            ActivityStack.Reset();
            DeviceDialogs.Reset();
            DeviceOutbox.Drain();
            FormsScreen.Reset();
            ViewTree.Reset();
            AppResources.Reset();
            DevicePush.Reset();
            DragSession.Cancel();
            SharedPreferencesFile.Reset();
            NotificationManager.Reset();
            AppBaseContext.Reset();
            Xamarin.Forms.Forms.Reset();
            Android.App.Application.Current = null;

            Xamarin.Forms.Application.Current = null;
            Ticker.SetDefault(null);
            Invoke(typeof(MessagingCenter), "ClearSubscribers");
            ForgetDependencyInstances();
            ClearPopups();
        }

        static void Invoke(Type type, string method)
        {
            MethodInfo info = type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            info?.Invoke(null, null);
        }

        // DependencyService keeps one instance of each implementation; a new start makes new ones.
        static void ForgetDependencyInstances()
        {
            FieldInfo field = typeof(DependencyService).GetField("DependencyImplementations", BindingFlags.Static | BindingFlags.NonPublic);
            var implementations = field == null ? null : field.GetValue(null) as IDictionary;
            if (implementations == null)
            {
                return;
            }
            lock (implementations)
            {
                foreach (object data in implementations.Values)
                {
                    if (data == null)
                    {
                        continue;
                    }
                    PropertyInfo instance = data.GetType().GetProperty("GlobalInstance", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (instance != null && instance.CanWrite)
                    {
                        instance.SetValue(data, null);
                    }
                }
            }
        }

        // The popup stack stand-in keeps its pages in a static list; a new start begins with none.
        static void ClearPopups()
        {
            Rg.Plugins.Popup.Services.PopupNavigation.DeviceReset();
        }
    }
}
