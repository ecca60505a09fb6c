/*
 * A stored document record built on BaseEntity, carrying location and type strings, optional raw
 * bytes and a size.
 */
using System;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class Document : BaseEntity
    {
        public Document()
        {
        }

        public Guid DocumentID { get; set; }

        public string StorageType { get; set; }
        public string EntityID { get; set; }
        public string EntityType { get; set; }
        public string DocumentName { get; set; }
        public string DocumentTypeCode { get; set; }
        public string DocumentUrl { get; set; }

        public byte[] File { get; set; }

        public string ContentType { get; set; }
        /// <summary>
        /// Size is set separately and is not derived from the length of File. IsDefault stays null
        /// until it is assigned.
        /// </summary>
        public int Size { get; set; }
        public bool? IsDefault { get; set; }

    }
}
