/*
 * Request and response shapes for the printable order forms login: the request carries domain,
 * username and password, and the response carries a token.
 */
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class PrintableOrderFormsLoginService
    {
        public PrintableOrderFormsLoginService()
        {
        }
    }

    public class PrintableOrderFormsLoginReq
    {
        public string domain { get; set; }
        public string username { get; set; }
        public string password { get; set; }
    }

    public class PrintableOrderFormsLoginResp
    {
        public string token { get; set; }
        /// <summary>
        /// Read-only alias that returns the lowercase token field, so the same value can be read
        /// under both casings.
        /// </summary>
        public string Token
        {
            get
            {
                return token;
            }
        }
    }
}
