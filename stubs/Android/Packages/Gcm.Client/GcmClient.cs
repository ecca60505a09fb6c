// Stand-in for the push client library (Gcm.Client.GcmClient). Registering makes the device's
// registration token (random, kept in the app data folder, so it is the same on every start)
// and hands it, on a background thread as a push service is run, to the app's push service: the
// T of the app's GcmBroadcastReceiverBase<T> subclass, found in the app's assemblies. From then
// on the device's push messages (AndroidStandIn.DevicePush) go to a new instance of that service
// (OnMessage). The device and manifest checks pass.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Android.Content;
using Android.Util;
using AndroidStandIn;
using StandIns;

namespace Gcm.Client
{
    public static class GcmClient
    {
        private const string Tag = "GcmClient";
        private static readonly object gate = new object();

        public static void CheckDevice(Context context)
        {
        }

        public static void CheckManifest(Context context)
        {
        }

        public static void Register(Context context, params string[] senderIds)
        {
            PendingWork.Begin();
            Task.Run(() =>
            {
                try
                {
                    Type serviceType = FindServiceType();
                    if (serviceType == null)
                    {
                        Log.Warn(Tag, "the app declares no GcmBroadcastReceiverBase<T> receiver");
                        return;
                    }
                    string token = RegistrationToken();
                    DevicePush.SetReceiver((messageContext, intent) => CreateService(serviceType, senderIds).DeliverMessage(messageContext, intent));
                    CreateService(serviceType, senderIds).DeliverRegistration(context, token);
                }
                catch (Exception ex)
                {
                    Log.Error(Tag, "registration failed: " + ex);
                }
                finally
                {
                    PendingWork.End();
                }
            });
        }

        /// <summary>
        /// The device's token: read from the app data folder, or made and kept there the first
        /// time.
        /// </summary>
        private static string RegistrationToken()
        {
            lock (gate)
            {
                string dataDir = Phone.DataDir;
                string file = Path.Combine(dataDir, "push-registration-token");
                if (File.Exists(file))
                {
                    string kept = File.ReadAllText(file).Trim();
                    if (kept.Length > 0)
                    {
                        return kept;
                    }
                }
                byte[] random = RandomNumberGenerator.GetBytes(48);
                string token = Convert.ToBase64String(random).TrimEnd('=').Replace('+', '-').Replace('/', '_');
                Directory.CreateDirectory(dataDir);
                File.WriteAllText(file, token);
                return token;
            }
        }

        /// <summary>
        /// A new instance of the app's push service.
        /// </summary>
        internal static GcmServiceBase CreateService(Type serviceType, string[] senderIds)
        {
            ConstructorInfo parameterless = serviceType.GetConstructor(Type.EmptyTypes);
            return parameterless != null
                ? (GcmServiceBase)parameterless.Invoke(null)
                : (GcmServiceBase)Activator.CreateInstance(serviceType, new object[] { senderIds ?? new string[0] });
        }

        /// <summary>
        /// The push service named by the app's receiver, or null when the app declares none.
        /// </summary>
        private static Type FindServiceType()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }
                foreach (Type type in types)
                {
                    if (type.IsAbstract)
                    {
                        continue;
                    }
                    for (Type baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
                    {
                        if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(GcmBroadcastReceiverBase<>))
                        {
                            return baseType.GetGenericArguments()[0];
                        }
                    }
                }
            }
            return null;
        }
    }
}
