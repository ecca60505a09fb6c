/*
 * Declares an async permission check and a call that opens settings.
 */
using System.Threading.Tasks;

namespace beldeLin.Controls.Services
{
    public interface INotificationService
    {
        System.Threading.Tasks.Task<bool> AreNotificationsAllowed();

        void OpenSettingsPage();
    }
}
