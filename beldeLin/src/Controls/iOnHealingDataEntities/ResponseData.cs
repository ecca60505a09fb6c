/*
 * Carries patient-related results as data classes whose only behaviour is one computed display
 * name. ResponseData pairs a list of GetPatientInfo rows with a success flag. GetPatientInfo is
 * one patient row and builds a "Last, First" name on each read. AddPatientInfoResp holds patient,
 * provider and facility details entirely as strings. PendingAssessments groups a list of WoundData
 * under one patient and assessment code.
 */
using System.Collections.Generic;
namespace beldeLin.Controls.iOnHealingDataEntities
{
    /// <summary>
    /// Data is null until assigned, and Succeeded defaults to false. An unpopulated instance
    /// therefore reads as unsuccessful with no rows.
    /// </summary>
    public class ResponseData
    {
        public List<GetPatientInfo> Data { get; set; }
        public bool Succeeded { get; set; }
    }
    public class GetPatientInfo
    {
        public int PatientID { get; set; }
        public int FacilityID { get; set; }
        public int ProviderID { get; set; }
        public string PatientFirstName { get; set; }
        public string PatientLastName { get; set; }
        /// <summary>
        /// Rebuilt on every read from the two name properties. Null parts render as empty text, so
        /// a row with no names shows ", ".
        /// </summary>
        public string PatientDisplayName { get { return $"{PatientLastName}, {PatientFirstName}"; } }
        public string PatientDOB { get; set; }
        public int Status { get; set; }
        public string OrderStatus { get; set; }
        public string IsLinked { get; set; }
        public System.DateTime ModifiedOn { get; set; }
        public string RentalOrderNo { get; set; }
        public string RONumber { get; set; }
        public string OrderStatusDate { get; set; }
        public string OrderCreationDate { get; set; }
        public string ActivePatient { get; set; }
        public string LastViewedDate { get; set; }
        public string AddedDate { get; set; }
        public string RemovedDate { get; set; }
        public string RequestorID { get; set; }
        public string OrderID { get; set; }
        public string OrderEntrySource { get; set; }
        public string ProviderEmail { get; set; }
        public string UserEmail { get; set; }
        public string IsClinicalInfoExist { get; set; }
        public string isAssessmentPending { get; set; }
        /// <summary>
        /// Kept on each row rather than on ResponseData, so every row carries its own count value.
        /// </summary>
        public int totalCount { get; set; }
        public string ResponseData { get; set; }
        public Address address { get; set; }
    }
    /// <summary>
    /// Holds patient, provider and facility details. Every member is a string, including IDs and
    /// dates that GetPatientInfo types as int or DateTime.
    /// </summary>
    public class AddPatientInfoResp
    {
        public string PatientID { get; set; }
        public string EntityGUID { get; set; }
        public string FacilityID { get; set; }
        public string ProviderID { get; set; }
        public string EngageID { get; set; }
        public string ProviderFirstname { get; set; }
        public string ProviderLastname { get; set; }
        public string ProviderDisplayName { get; set; }
        public string ProviderEmail { get; set; }
        public string ProviderCell { get; set; }
        public string LicenseType { get; set; }
        public string LicenseTypeName { get; set; }
        public string FacilityName { get; set; }
        public string FacilityAddress { get; set; }
        public string FacilityPhone { get; set; }
        public string PatientFirstName { get; set; }
        public string PatientLastName { get; set; }
        public string PatientFullName { get; set; }
        public string PatientDisplayName { get; set; }
        public string PatientDOB { get; set; }
        public string PatientAge { get; set; }
        public string Status { get; set; }
        public string CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public string PatientZipCode { get; set; }
        public string VACTherapySerialNo { get; set; }
        public string RentalOrderNo { get; set; }
        public string IsLinked { get; set; }
    }
    /// <summary>
    /// Groups wound entries under one patient and assessment code. Wounds is null until assigned.
    /// </summary>
    public class PendingAssessments
    {
        public string Ron { get; set; }
        public string PatientID { get; set; }
        public string AssessmentCode { get; set; }
        public List<WoundData> Wounds { get; set; }
    }
}
