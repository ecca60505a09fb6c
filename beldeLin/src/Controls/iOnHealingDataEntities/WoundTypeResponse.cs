/*
 * A reply that carries one text body under the Body_Text JSON key.
 */
using Newtonsoft.Json;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class WoundTypeResponse
    {
        [JsonProperty("Body_Text")]
        public string Body_Text { get; set; }
    }
}
