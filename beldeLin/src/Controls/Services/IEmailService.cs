/*
 * Declares one call that sets up an email from a page; each parameter after EmailBody is optional,
 * with the arrays defaulting to null.
 */
using beldeLin.Controls.Services;
using beldeLin.Controls.Views;
using System.Net.Mail;

namespace beldeLin.Controls.Services
{
    public interface IEmailService
    {
        void SetEmail(BasePage basePage, string EmailSubject, string EmailBody, bool IsHTMLText = false,
            string[] receiverEmailIDs = null, string[] CCs = null, string[] BCCs = null, string FilePathUrl = "", string fileName = "");
    }
}
