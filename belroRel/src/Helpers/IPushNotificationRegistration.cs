/*
 * Contract for one asynchronous registration call that completes with a bool.
 */
using System.Threading.Tasks;

namespace belroRel.Helpers
{
    public interface IPushNotificationRegistration
    {
        Task<bool> RegisterForGCM();
    }
}
