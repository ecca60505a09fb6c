using System;

namespace belroRel.Views
{
    /// <summary>
    /// One row of the dashboard patient list; plain settable properties with no validation.
    /// </summary>
    public class PatientItem
    {
        public string EntityType { get; set; }

        //Patient name
        public string PatientName { get; set; }

        public string LastName { get; set; }

        //Patient DOB
        public string PatientDOB { get; set; }

        /// <summary>
        /// Kept as text alongside ModifiedOnDate, which holds the DateTime value.
        /// </summary>
        public string ModifiedOn { get; set; }

        public int EntityId { get; set; }

        /// <summary>
        /// Read-only display text built from RONumber with the "RO# " prefix; a null or empty
        /// RONumber gives just "RO# ".
        /// </summary>
        public string RentalOrderNumber
        {
            get
            {
                return string.Format("{0}{1}", "RO# ",RONumber);
            }
        }

        /// <summary>
        /// Rental order number
        /// </summary>
        public string RONumber { get; set; }

        /// <summary>
        /// Last Edited Assessment date
        /// </summary>
        public DateTime ModifiedOnDate { get; set; }

        public string CreatedOnDate { get; set; }
        
        public bool NewIndicator { get; set; }

        public bool OpenIndicator { get; set; }

        /// <summary>
        /// Approval Status image source
        /// </summary>
        public string ApprovalStatusIcon { get; set; }

        /// <summary>
        /// StatusName
        /// </summary>
        public string StatusName { get; set; }

        /// <summary>
        /// To string
        /// </summary>
        /// <returns>string value</returns>
        public override string ToString()
        {
            // The list's text form is the patient name alone, so null when PatientName is unset.
            return this.PatientName;
        }

        public bool IsAssessmentDue { get; set; }
    }
}
