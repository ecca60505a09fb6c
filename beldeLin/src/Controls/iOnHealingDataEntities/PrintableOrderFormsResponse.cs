/*
 * A reply that describes up to four printable forms. Each form has a label, a sub-label, a purpose
 * and a PDF file value, with fields numbered 1 to 4, and Information_0 stands apart from them.
 * Every JsonProperty attribute repeats its property's name, so renaming a property leaves the JSON
 * key it maps to unchanged.
 */
using Newtonsoft.Json;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class PrintableOrderFormsResponse
    {
        [JsonProperty("Information_0")]
        public string Information_0 { get; set; }

        [JsonProperty("DocumentLabel_1")]
        public string DocumentLabel_1 { get; set; }

        [JsonProperty("DocumentSubLabel_1")]
        public string DocumentSubLabel_1 { get; set; }

        [JsonProperty("FormPurpose_1")]
        public string FormPurpose_1 { get; set; }

        [JsonProperty("PDF_File_1")]
        public string PDF_File_1 { get; set; }

        [JsonProperty("DocumentLabel_2")]
        public string DocumentLabel_2 { get; set; }

        /// <summary>
        /// The key is written with a lower-case 'l', unlike the other three sub-label keys. The
        /// attribute keeps that spelling on serialization.
        /// </summary>
        [JsonProperty("DocumentSublabel_2")]
        public string DocumentSublabel_2 { get; set; }

        [JsonProperty("FormPurpose_2")]
        public string FormPurpose_2 { get; set; }

        [JsonProperty("PDF_File_2")]
        public string PDF_File_2 { get; set; }

        [JsonProperty("DocumentLabel_3")]
        public string DocumentLabel_3 { get; set; }

        [JsonProperty("DocumentSubLabel_3")]
        public string DocumentSubLabel_3 { get; set; }

        [JsonProperty("FormPurpose_3")]
        public string FormPurpose_3 { get; set; }

        [JsonProperty("PDF_File_3")]
        public string PDF_File_3 { get; set; }

        [JsonProperty("DocumentLabel_4")]
        public string DocumentLabel_4 { get; set; }

        [JsonProperty("DocumentSubLabel_4")]
        public string DocumentSubLabel_4 { get; set; }

        [JsonProperty("FormPurpose_4")]
        public string FormPurpose_4 { get; set; }

        [JsonProperty("PDF_File_4")]
        public string PDF_File_4 { get; set; }
    }
}
