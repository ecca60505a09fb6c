/*
 * Holds a distributor's contact, web and label strings plus a set of integer fields. It is a
 * standalone property bag that, unlike Company and Document, does not derive from BaseEntity.
 */
namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class Distributor
    {
        public Distributor()
        { }


        public int DistributorID { get; set; }
        public string DistributorName { get; set; }

        public string DistributorHomeOffice { get; set; }
        public string DistributorHomeOfficeCityStateZip { get; set; }
        public string DistributorPhone { get; set; }
        public string DistributorHelpDeskHours { get; set; }

        public string DistributorWeb { get; set; }
        public string DistributorWebsiteTitle { get; set; }

        public string DistributorLevelLabel { get; set; }

        public string CylevanChannelsOwner { get; set; }
        public string CylevanChannelsEmail { get; set; }

        /// <summary>
        /// These fields and the facility-named fields below are non-nullable ints. A value missing
        /// from the input therefore reads as 0 and cannot be told apart from an explicit 0.
        /// </summary>
        public int QUATALIXQuestionYes { get; set; }
        public int QUATALIXQuestionNo { get; set; }

        public int DistributorALF { get; set; }
        public int DistributorHHA { get; set; }
        public int DistributorHospital { get; set; }
        public int DistributorLTAC { get; set; }
        public int DistributorOSC { get; set; }
        public int DistributorPhysician { get; set; }
        public int DistributorRehab { get; set; }
        public int DistributorSNF { get; set; }
        public int DistributorWCC { get; set; }

        public int Status { get; set; }
    }
}
