/*
 * Declares getting and setting a password per username and serviceId; setting returns bool.
 */
namespace beldeLin.Helpers.PasswordStorage
{
    public interface IPasswordStorage
    {
        string GetPasswordForUsername(string username, string serviceId);

        bool SetPasswordForUsername(string username, string password, string serviceId);
    }
}
