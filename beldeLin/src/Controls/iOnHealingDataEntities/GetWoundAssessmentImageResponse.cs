/*
 * Describes a wound image payload: the response lists Sequence entries, and each entry holds
 * BlobFile items with a File string and an integer ImageKey. SequenceCount and BlobFileCount are
 * separate fields and are not computed from the list lengths.
 */
using System.Collections.Generic;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class Sequence
    {
        public int SequenceID { get; set; }
        public List<BlobFile> BlobFiles { get; set; }
        public int BlobFileCount { get; set; }
    }

    public class BlobFile
    {
        public string File { get; set; }
        public int ImageKey { get; set; }
    }

    public class GetWoundAssessmentImageResponse
    {
        public int WoundID { get; set; }
        public int RentalOrderNumber { get; set; }
        public List<Sequence> Sequence { get; set; }
        public int SequenceCount { get; set; }
    }
}
