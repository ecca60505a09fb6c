/*
 * Newtonsoft.Json target for an about-page item: each JSON key is mapped to a property, and every
 * value is kept as text except CloneSource.
 */
using Newtonsoft.Json;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class AboutPageResponse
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
        /// <summary>
        /// Typed as object, so any JSON token shape, including null, can be read here without a
        /// fixed type.
        /// </summary>
        [JsonProperty("CloneSource")]
        public object CloneSource { get; set; }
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
        [JsonProperty("Updated")]
        public string Updated { get; set; }
        /// <summary>
        /// The attribute is what binds this property, since a JSON key containing spaces cannot be
        /// a C# name.
        /// </summary>
        [JsonProperty("Privacy Policy")]
        public string PrivacyPolicy { get; set; }
        [JsonProperty("EULA")]
        public string EULA { get; set; }
        /// <summary>
        /// Here the C# name differs from the key, so changing the attribute string, not the
        /// property name, changes what is read.
        /// </summary>
        [JsonProperty("Texting Terms and Conditions")]
        public string TermsAndConditions { get; set; }
    }
}
