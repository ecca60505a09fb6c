// Stand-in for the push client library's constants (Gcm.Client.Constants): the permission a
// push sender holds and the broadcast actions by which pushes reach the app's receiver.
namespace Gcm.Client
{
    public static class Constants
    {
        public const string PERMISSION_GCM_INTENTS = "gcm.permission.SEND";
        public const string INTENT_FROM_GCM_MESSAGE = "gcm.intent.RECEIVE";
        public const string INTENT_FROM_GCM_REGISTRATION_CALLBACK = "gcm.intent.REGISTRATION";
        public const string INTENT_FROM_GCM_LIBRARY_RETRY = "gcm.intent.RETRY";
    }
}
