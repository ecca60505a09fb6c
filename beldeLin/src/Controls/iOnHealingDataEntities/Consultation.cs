/*
 * Models a consultation as a flat set of string fields plus two child collections, along with the
 * envelopes it travels in: Consultations and ConsultationResponse wrap one or many Consultation
 * objects. A Consultation reaches its messages and photos through the ConsultationMessages and
 * ConsultationPhotos wrappers, whose inner lists start empty. The classes hold data only. Their
 * only behavior is ToString on the record types, which returns each record's own ID string.
 */
using System;
using System.Collections.Generic;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    /// <summary>
    /// The Consultation list stays null until it is assigned, so callers must check it before
    /// iterating.
    /// </summary>
    public class Consultations
    {
        public List<Consultation> Consultation { get; set; }
    }

    public class Consultation
    {
        /// <summary>
        /// This is a public field rather than a property, and nothing in these classes sets or
        /// reads it.
        /// </summary>
        public string EntityGUID;

        public Consultation() //constructor
        {
        }

        public string ConsultationID { get; set; }

        public string ProviderID { get; set; }
        public string ProviderDisplayName { get; set; }
        public string ProviderPhoneNo { get; set; }
        public string ProviderEmailAddress { get; set; }
        public string LicenseTypeName { get; set; }

        public string AssignedUserID { get; set; }
        public string UserDisplayName { get; set; }

        public string FacilityID { get; set; }
        public string FacilityName { get; set; }

        public string CompanyID { get; set; }
        public string CompanyName { get; set; }
        public string CompanyType { get; set; }
        public string CompanyTypeName { get; set; }

        public string PatientLastName { get; set; }
        public string PatientFirstName { get; set; }
        public string PatientDisplayName { get; set; }
        public string PatientZip { get; set; }

        /// <summary>
        /// Each coded field sits beside a matching ...Name string, such as WoundType and
        /// WoundTypeName. Nothing here derives one from the other, so a caller that changes one
        /// must update its partner as well.
        /// </summary>
        public string WoundType { get; set; }
        public string WoundTypeName { get; set; }

        public string WoundLocation { get; set; }
        public string WoundLocationName { get; set; }

        public string WoundAge { get; set; }
        public string WoundAgeName { get; set; }

        public string WoundLength { get; set; }
        public string WoundWidth { get; set; }
        public string WoundDepth { get; set; }
        /// <summary>
        /// FormattedWoundDimensions is a stored string here. It is not computed from WoundLength,
        /// WoundWidth and WoundDepth, so it can disagree with them.
        /// </summary>
        public string FormattedWoundDimensions { get; set; }

        public string WoundTissueDamage { get; set; }
        public string WoundTissueDamageName { get; set; }

        public string WoundExposedStructures { get; set; }

        public string WoundTunneling { get; set; }
        public string WoundTunnelingName { get; set; }

        public string WoundUndermining { get; set; }
        public string WoundUnderminingName { get; set; }

        public string WoundEschar { get; set; }
        public string WoundEscharName { get; set; }

        public string WoundInfection { get; set; }
        public string WoundInfectionName { get; set; }

        public string WoundNecroticTissue { get; set; }
        public string WoundNecroticTissueName { get; set; }

        public string WoundExudateAmount { get; set; }
        public string WoundExudateAmountName { get; set; }

        public string WoundExudateAppearance { get; set; }
        public string WoundExudateAppearanceName { get; set; }

        public string WoundBedAppearance { get; set; }
        public string WoundBedAppearanceName { get; set; }

        public string ContactPreference { get; set; }
        public string ContactPreferenceName { get; set; }

        public string Notes { get; set; }

        /// <summary>
        /// These counters are plain ints, so they default to 0 when a value is absent.
        /// </summary>
        public int NewActivityForClinician { get; set; }
        public int NewActivityForUser { get; set; }
        public string AndroidDrawableForClinician { get; set; }

        public string Status { get; set; }
        public string StatusName { get; set; }

        /// <summary>
        /// Audit timestamps are kept as unparsed strings.
        /// </summary>
        public string CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }

        /// <summary>
        /// Both properties are null on a new Consultation. Only the wrapper objects pre-create
        /// their inner lists.
        /// </summary>
        public ConsultationMessages Messages { get; set; }
        public ConsultationPhotos Photos { get; set; }

        /// <summary>
        /// Returns ConsultationID, so an object with no ID gives null from ToString.
        /// </summary>
        public override string ToString()
        {
            return ConsultationID;
        }
    }

    public class ConsultationResponse
    {
        public Consultation Consultation { get; set; }
    }

    public class ConsultationMessage
    {
        public ConsultationMessage() //constructor
        {

        }

        public string ConsultationMessageID { get; set; }

        /// <summary>
        /// ConsultationID is an int here, while Consultation and ConsultationPhoto hold it as a
        /// string. Matching a message to its consultation therefore needs a conversion.
        /// </summary>
        public int ConsultationID { get; set; }

        public int MessageDirection { get; set; }

        public string MessageFromType { get; set; }
        public string MessageFrom { get; set; }
        public string FromDisplayName { get; set; }

        public string MessageToType { get; set; }
        public string MessageTo { get; set; }
        public string ToDisplayName { get; set; }

        public string MessageBody { get; set; }
        public string CreatedTimeAgo { get; set; }

        public int Status { get; set; }

        public string CreatedOn { get; set; }
        /// <summary>
        /// CreatedOnDATE is set independently of the CreatedOn string, and neither is derived from
        /// the other.
        /// </summary>
        public DateTime CreatedOnDATE { get; set; }
        public string CreatedBy { get; set; }

        public override string ToString()
        {
            return ConsultationMessageID;
        }
    }

    public class ConsultationMessages
    {
        /// <summary>
        /// Starts as an empty list, so Message is non-null on a new instance, although the setter
        /// accepts null.
        /// </summary>
        private List<ConsultationMessage> _Messages = new List<ConsultationMessage>();

        public List<ConsultationMessage> Message
        {
            get { return _Messages; }
            set { _Messages = value; }
        }
    }

    public class ConsultationPhoto : BasePhoto
    {
        public ConsultationPhoto() //constructor
        {

        }

        public string ConsultationPhotoID { get; set; }

        public string ConsultationID { get; set; }

        public override string ToString()
        {
            return ConsultationPhotoID;
        }
    }

    public class ConsultationPhotos
    {
        /// <summary>
        /// Follows the same pattern as ConsultationMessages: the list starts empty and can be
        /// replaced, or set to null, through Photo.
        /// </summary>
        private List<ConsultationPhoto> _Photos = new List<ConsultationPhoto>();
        public List<ConsultationPhoto> Photo
        {
            get { return _Photos; }
            set { _Photos = value; }
        }
    }
}
