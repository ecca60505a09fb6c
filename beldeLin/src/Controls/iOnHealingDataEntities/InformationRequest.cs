/*
 * Represents an information request. Requester, company, territory, provider and license details
 * are flat strings. The answers to its questions sit in an InformationRequestQuestionResponses
 * wrapper, whose Response list holds one InformationRequestQuestionResponse per answer. The
 * classes hold data only, with no behavior or validation.
 */
using System.Collections.Generic;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class InformationRequest
    {
        public InformationRequest()
        {
        }

        public string InformationRequestID { get; set; }

        public string ProviderID { get; set; }
        public string ProviderDisplayName { get; set; }
        public string ProviderEmailAddress { get; set; }
        public string ProviderPhoneNo { get; set; }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string RequesterDisplayName { get; set; }

        public string CompanyName { get; set; }
        /// <summary>
        /// CompanyType, LicenseType and Status each sit beside a matching ...Name string. Nothing
        /// here keeps a pair consistent.
        /// </summary>
        public string CompanyType { get; set; }
        public string CompanyTypeName { get; set; }

        public string CompanyPostalCode { get; set; }
        public string CompanyCity { get; set; }
        public string CompanyState { get; set; }

        public string EmailAddress { get; set; }
        public string PhoneNo { get; set; }

        public string TerritoryCode { get; set; }
        public string TerritoryDescription { get; set; }
        public string TerritoryRep { get; set; }
        public string TerritoryRepEmail { get; set; }
        public string TerritoryRegionDistrict { get; set; }

        public string LicenseType { get; set; }
        public string LicenseTypeName { get; set; }

        public string Notes { get; set; }

        public string Status { get; set; }
        public string StatusName { get; set; }

        /// <summary>
        /// Audit dates are unparsed strings.
        /// </summary>
        public string CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }

        /// <summary>
        /// Null on a new request. The wrapper's Response list is also null until it is assigned, so
        /// both levels need checks before use.
        /// </summary>
        public InformationRequestQuestionResponses Responses { get; set; }

        public string UserID { get; set; }
        public string UserDisplayName { get; set; }

    }

    public class InformationRequestQuestionResponses
    {
        public List<InformationRequestQuestionResponse> Response { get; set; }
    }

    public class InformationRequestQuestionResponse
    {
        public string InformationRequestResponseID { get; set; }
        /// <summary>
        /// Each answer carries its own InformationRequestID string. Nothing in these classes checks
        /// it against the ID of the owning request.
        /// </summary>
        public string InformationRequestID { get; set; }
        public string InformationRequestQuestionID { get; set; }
        public string QuestionCode { get; set; }
        public string QuestionType { get; set; }
        public string QuestionText { get; set; }
        /// <summary>
        /// Response and ResponseText are separate strings, and neither is derived from the other.
        /// </summary>
        public string Response { get; set; }
        public string ResponseText { get; set; }
        public string CreatedOn { get; set; }
        public string CreatedBy { get; set; }
    }

}
