/*
 * Content item holding the HIPAA privacy link plus common item metadata (ID, path, template,
 * language, version). JsonProperty attributes pin each JSON key, so renaming a C# property does
 * not change the wire name. All values are strings, including ItemVersion and HasChildren.
 */
using Newtonsoft.Json;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class SitecoreHipaaPolicyResponse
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
        /// The policy link arrives as a plain string; nothing here validates it as a URL.
        /// </summary>
        [JsonProperty("HIPAA_Privacy_Link")]
        public string HIPAA_Privacy_Link { get; set; }
    }
}
