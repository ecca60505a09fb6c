/*
 * Content item that carries end-user license agreement text and labels, read with Newtonsoft.Json.
 * Each JsonProperty attribute fixes the exact JSON key, so renaming a C# property leaves the key
 * unchanged. Every field is a string, including HasChildren and EULA_Effective_Date, so no boolean
 * or date conversion happens here.
 */
using Newtonsoft.Json;
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class SiteCoreEULAResponse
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

        [JsonProperty("DisplayName")]
        public string DisplayName { get; set; }

        [JsonProperty("HasChildren")]
        public string HasChildren { get; set; }

        [JsonProperty("ItemIcon")]
        public string ItemIcon { get; set; }

        /// <summary>
        /// The key is spelled ItemMedialUrl both here and in the JSON; changing either side alone
        /// stops the value from binding.
        /// </summary>
        [JsonProperty("ItemMedialUrl")]
        public string ItemMedialUrl { get; set; }

        [JsonProperty("ItemUrl")]
        public string ItemUrl { get; set; }

        [JsonProperty("OSS_Information_Text")]
        public string OSS_Information_Text { get; set; }

        [JsonProperty("EULA_Text")]
        public string EULA_Text { get; set; }

        [JsonProperty("EULA_Approve_Button")]
        public string EULA_Approve_Button { get; set; }

        [JsonProperty("EULA_Banner_Text")]
        public string EULA_Banner_Text { get; set; }

        [JsonProperty("EULA_Effective_Date")]
        public string EULA_Effective_Date { get; set; }
    }
}
