/*
 * Content item for the privacy policy: common item metadata plus the policy link and its
 * implementation date. Keys are fixed by JsonProperty attributes, so C# renames leave the JSON
 * names untouched. Every value, the date included, is a string with no parsing.
 */
using Newtonsoft.Json;
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class SitecorePrivacyPolicyResponse
    {
        [JsonProperty("ItemID")]
        public string ItemID { get; set; }

        [JsonProperty("ItemName")]
        public string ItemName { get; set; }

        [JsonProperty("ItemPath")]
        public string ItemPath { get; set; }

        [JsonProperty("ParentID")]
        public string ParentID { get; set; }

        [JsonProperty("TemplateID")]
        public string TemplateID { get; set; }

        [JsonProperty("TemplateName")]
        public string TemplateName { get; set; }

        [JsonProperty("CloneSource")]
        public string CloneSource { get; set; }

        [JsonProperty("ItemLanguage")]
        public string ItemLanguage { get; set; }

        [JsonProperty("ItemVersion")]
        public string ItemVersion { get; set; }

        [JsonProperty("DisplayName")]
        public string DisplayName { get; set; }

        [JsonProperty("HasChildren")]
        public string HasChildren { get; set; }

        [JsonProperty("ItemIcon")]
        public string ItemIcon { get; set; }

        [JsonProperty("ItemMedialUrl")]
        public string ItemMedialUrl { get; set; }

        [JsonProperty("ItemUrl")]
        public string ItemUrl { get; set; }

        /// <summary>
        /// The date is kept as raw text; any comparison or display format must parse it first.
        /// </summary>
        [JsonProperty("Policy_Implementation_Date")]
        public string Policy_Implementation_Date { get; set; }

        /// <summary>
        /// The link string is kept as received, with no validation here.
        /// </summary>
        [JsonProperty("Privacy_Policy_Link")]
        public string Privacy_Policy_Link { get; set; }
    }
}
