/*
 * A reply that carries the SMS terms and conditions text under the TermsandConditions JSON key.
 */
using Newtonsoft.Json;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class SiteCoreSMSTermsResponse
    {
        [JsonProperty("TermsandConditions")]
        public string TermsandConditions { get; set; }
    }
}
