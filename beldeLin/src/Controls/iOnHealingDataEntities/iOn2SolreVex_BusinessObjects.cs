/*
 * Patient, wound and assessment records, nested as patient to wounds to assessments to photos.
 * Each list sits inside its own wrapper class whose constructor creates an empty list, and each
 * parent's constructor creates its wrapper, so a freshly built tree has no null collections. A few
 * read-only properties derive display values from stored fields: names, age, dimensions, volume,
 * exudate text and the latest assessment time. Assessment is a separate flat record that keeps
 * display strings such as PatientDisplayName and FormattedWoundDimensions as sent instead of
 * computing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class SolreVexPatient
    {
        
        /// <summary>
        /// Starting with an empty wound list lets callers add to or enumerate Wounds.Wound without
        /// a null check, unless a deserializer later assigns null.
        /// </summary>
        public SolreVexPatient()
        {
            this.Wounds = new PatientWounds();
        }
        public string EntityGUID { get; set; }

        public int PatientID { get; set; }

        public int NewActivityForClinician { get; set; }
        public int NewActivityForUser { get; set; }
        public string AndroidDrawableForClinician { get; set; }

        public string PatientFirstName { get; set; }
        public string PatientLastName { get; set; }
        public string PatientMiddleName { get; set; }
        public string PatientDisplayName {
            get
            {
                // No trimming, unlike PhysicianDisplayName: string.Format treats null as empty, so
                // "Ann" with a null last name gives "Ann " with a trailing space.
                return string.Format("{0} {1}", PatientFirstName, PatientLastName);
            }
        }

        public DateTime PatientDOB { get; set; }

        public int Age
        {
            get
            {
                // Days since birth divided by the mean Gregorian year length, truncated toward
                // zero by the cast: 7304 days gives 19.998, so 19. An unset PatientDOB is
                // DateTime.MinValue and yields a very large age; a date 400 days ahead gives -1.
                return (int)((DateTime.Today - this.PatientDOB).TotalDays / 365.2425);
            }
           
        }

        public string PatientGender { get; set; }
        public string PatientGenderName { get; set; }

        public string PatientEthnicity { get; set; }
        public string PatientEthnicityName { get; set; }

        public string PatientHeight { get; set; }
        public string PatientWeight { get; set; }
        public string PatientBMI { get; set; }

        public string PhysicianFirstName { get; set; }
        public string PhysicianLastName { get; set; }
        public string PhysicianDisplayName {
            get
            {
                // Trim drops the separator when a part is missing: only a first name gives just
                // that name, and neither gives an empty string.
                return string.Format("{0} {1}", PhysicianFirstName, PhysicianLastName).Trim();
            }
            
        }
        public string PhysicianSpecialty { get; set; }
        public string PhysicianPhone { get; set; }

        public string InfectionPresent { get; set; }
        public string InfectionPresentName { get; set; }

        public string OsteomyelitisPresent { get; set; }
        public string OsteomyelitisPresentName { get; set; }

        public string Antibiotics { get; set; }
        public string AntibioticsName { get; set; }

        public string AntibioticsName1 { get; set; }
        /// <summary>
        /// Two fixed slots for individual antibiotics, each with a start date that stays null when
        /// not given.
        /// </summary>
        public DateTime? AntibioticsStartDate1 { get; set; }

        public string AntibioticsName2 { get; set; }
        public DateTime? AntibioticsStartDate2 { get; set; }

        public string InfectionSymptoms { get; set; }

        public string SupportSurface { get; set; }
        public string SupportSurfaceName { get; set; }

        public string SupportSurfaceType { get; set; }
        public string SupportSurfaceTypeName { get; set; }

        public string TurningSchedule { get; set; }
        public string TurningScheduleName { get; set; }

        public string Incontinence { get; set; }
        public string IncontinenceName { get; set; }

        public string LowerExtremity { get; set; }
        public string LowerExtremityName { get; set; }

        public string Compression { get; set; }

        public string VascularFunction { get; set; }
        public string VascularFunctionName { get; set; }
        public string CapillaryRefill { get; set; }
        public string CapillaryRefillName { get; set; }
        public string Pulses { get; set; }
        public string PulpPulsesName { get; set; }
        public string ABI { get; set; }
        public string ABIName { get; set; }

        public string NutritionStatus { get; set; }
        public string NutritionStatusName { get; set; }
        public string DietaryConsult { get; set; }
        public string DietaryConsultName { get; set; }
        public DateTime? DietaryConsultDate { get; set; }
        public string DietType { get; set; }

        public string Comorbidities { get; set; }
        public string Notes { get; set; }
        public string GoalMet { get; set; }

        public string Status { get; set; }
        public string StatusName { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public DateTime? DischargedDate { get; set; }
        public string ModifiedBy { get; set; }


        public override string ToString()
        {
            return PatientID.ToString();
        }

        /// <summary>
        /// Assigning null here replaces the empty list the constructor created.
        /// </summary>
        public PatientWounds Wounds { get; set; }

    }

    /// <summary>
    /// Wrapper that gives the wound list its own level, so by-name serialization places it under a
    /// Wound key inside Wounds.
    /// </summary>
    public class PatientWounds
    {
        public PatientWounds()
        {
            this.Wound = new List<SolreVexPatientWound>();
        }
        public List<SolreVexPatientWound> Wound { get; set; }
    }

    public class GetSolreVexPatientDetailResponse
    {
        public SolreVexPatient Patient { get; set; }
    }

    public class GetLatestSolreVexPatientsResponse
    {
        public List<SolreVexPatient> SolreVexPatients { get; set; }

    }

    public class GetSolreVexPatientWoundResponse
    {
        public SolreVexPatientWound Wound { get; set; }
    }

    public class WoundAssessments
    {
        public WoundAssessments()
        {
            this.WoundAssessment = new List<SolreVexPatientWoundAssessment>();
        }
        public List<SolreVexPatientWoundAssessment> WoundAssessment { get; set; }
    }

    public class SolreVexPatientWound
    {
        public SolreVexPatientWound()
        {
            // Created up front so LastAssessment and callers start from an empty, non-null list.
            this.WoundAssessments = new WoundAssessments();
        }
        public string EntityGUID { get; set; }
        public int WoundID { get; set; }
        public int PatientID { get; set; }
        /// <summary>
        /// AssessmentID is text here while WoundAssessmentID on an assessment is an int, so
        /// comparing them needs a conversion.
        /// </summary>
        public string AssessmentID { get; set; }
        public string WoundType { get; set; }
        public string WoundTypeName { get; set; }
        public string WoundLocation { get; set; }
        public string WoundLocationName { get; set; }
        public string WoundAge { get; set; }
        public string WoundAgeName { get; set; }

        /// <summary>
        /// Nullable, so a wound can have no discharge date, unlike the non-nullable DischargeDate
        /// on an assessment.
        /// </summary>
        public DateTime? DischargeDate { get; set; }
        public string WoundOpen { get; set; }

        public string WoundDischargeReason { get; set; }
        public string WoundDischargeReasonName { get; set; }

        public WoundAssessments WoundAssessments { get; set; }
        public string Status { get; set; }
        public string StatusName { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }

        public override string ToString()
        {
            return WoundID.ToString();
        }

        public DateTime LastAssessment
        {
            get
            {
                // Sorting newest first and taking the first item yields the latest CreatedOn; with
                // no assessments First throws InvalidOperationException, so callers need a
                // non-empty list.
                return this.WoundAssessments.WoundAssessment.OrderByDescending(x => x.CreatedOn).First().CreatedOn;
            }
        }

        public string TherapyStatus { get; set; }

    }

    /// <summary>
    /// Discharge summary for one wound; dimensions stay as text, and ToString returns WoundID.
    /// </summary>
    public class SolreVexPatientDischargedWound
    {
        public int WoundID { get; set; }

        public DateTime? DischargeDate { get; set; }
        public string WoundOpen { get; set; }
        public string WoundOpenName { get; set; }
        public string DischargeReason { get; set; }
        public string DischargeReasonName { get; set; }

        public DateTime? WoundMeasurementDate { get; set; }
        public string WoundLength { get; set; }
        public string WoundWidth { get; set; }
        public string WoundDepth { get; set; }

        public SolreVexPatientDischargedWound()
        {
        }

        public override string ToString()
        {
            return WoundID.ToString();
        }

    }

    public class SolreVexPatientWoundAssessment
    {
        /// <summary>
        /// A public field rather than a property, so Xamarin.Forms bindings, which resolve
        /// properties, cannot read it.
        /// </summary>
        public string TherapyStatus;

        public SolreVexPatientWoundAssessment()
        {
            // Starts with an empty photo list so photos can be added straight away.
            this.Photos = new PatientWoundsPhotos();
        }
        public string EntityGUID { get; set; }
        public int SolreVexWoundID { get; set; }
        public int WoundAssessmentID { get; set; }
        public string Debrided { get; set; }
        public string DebridementType { get; set; }
        public string DebridementTypeName { get; set; }
        public DateTime? DebridementDate { get; set; }
        public DateTime MeasurementDate { get; set; }
        public string WoundLength { get; set; }
        public string WoundWidth { get; set; }
        public string WoundDepth { get; set; }

        public string FormattedWoundDimensions
        {
            get
            {
                // Joins the three texts as length x width x depth, for example "4 x 2 x 0.5"; a
                // null part leaves a blank between separators.
                return string.Format("{0} x {1} x {2}", WoundLength, WoundWidth, WoundDepth);
            }
        }

        public string Volume
        {
            get
            {
                try
                {
                    // Convert.ToDecimal parses with the current culture and turns a null string
                    // into 0, so an absent dimension gives a volume of 0 rather than an error;
                    // text that does not parse, or an overflowing product, throws and lands in the
                    // catch.
                    decimal volume = Convert.ToDecimal(this.WoundLength) * Convert.ToDecimal(this.WoundWidth) * Convert.ToDecimal(this.WoundDepth);
                    // Rounds to one decimal place and drops a trailing point: 3, 2 and 0.25 give
                    // "1.5", while 4, 2 and 0.5 give "4".
                    return volume.ToString("#####.#");
                }
                catch
                {
                    // Any failure yields an empty string rather than an exception, so display code
                    // can show the value without guarding it.
                    return string.Empty;
                }

            }
        }

        /// <summary>
        /// Returns the wound volume, or 0 where the dimensions cannot be parsed.
        /// </summary>
        public double VolumeValue {
            get {
                try
                {
                    // Unrounded double counterpart of Volume, with the same null-as-0 conversion;
                    // 3, 2 and 0.25 give 1.5.
                    return Convert.ToDouble(this.WoundLength) * Convert.ToDouble(this.WoundWidth) * Convert.ToDouble(this.WoundDepth);
                }
                catch
                {
                    return 0;
                }
                
            }

        }


        public string BeefyWound { get; set; }
        public string DullWound { get; set; }
        public string WhiteWound { get; set; }
        public string YellowWound { get; set; }
        public string EscharWound { get; set; }

        public string Tunneling { get; set; }
        public string WoundTunneling1 { get; set; }
        public string WoundTunneling2 { get; set; }

        public string Undermining { get; set; }
        public string WoundUndermining1 { get; set; }
        public string WoundUndermining2 { get; set; }

        public string ExposedStructures { get; set; }
        public string WoundExudateAmount { get; set; }
        public string WoundExudateAmountName { get; set; }
        public string WoundExudateAppearance { get; set; }
        public string WoundExudateAppearanceName { get; set; }

        public string WoundExudateDisplay
        {
            get
            {
                // Shows only the amount name when the amount code is "1"; otherwise appends the
                // appearance name, so names "A" and "B" give "A - B", and a null appearance name
                // leaves "A - ".
                return WoundExudateAmountName + (WoundExudateAmount == "1" ? "" : (" - " + WoundExudateAppearanceName));
            }
        }

        public string WoundEdges { get; set; }
        public string Periwound { get; set; }


        public string Notes { get; set; }
        public string DischargeAssessment { get; set; }

        public string PerformAssessmentBySomeOne { get; set; }
        public string WoundAssessor { get; set; }
        public string WoundAssessorLicenseType { get; set; }
        public string WoundAssessorFacilityName { get; set; }
        public string WoundAssessorPhoneNumber { get; set; }
        public PatientWoundsPhotos Photos { get; set; }

        public string Status { get; set; }
        public string StatusName { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }

        /// <summary>
        /// Non-nullable, unlike DebridementDate: an unset hold, resume or discharge date reads as
        /// DateTime.MinValue, not null.
        /// </summary>
        public DateTime HoldDate { get; set; }
        public string HoldReason { get; set; }
        public DateTime ResumeDate { get; set; }
        public string ResumeReason { get; set; }
        public DateTime DischargeDate { get; set; }
        public string DischargeReason { get; set; }

        public override string ToString()
        {
            return WoundAssessmentID.ToString();
        }
    }

    public class PatientWoundsPhotos
    {
        public PatientWoundsPhotos()
        {
            this.Photo = new List<BasePhoto>();
        }

        /// <summary>
        /// Holds BasePhoto items, whose ToString gives the DocumentID.
        /// </summary>
        public List<BasePhoto> Photo { get; set; }
    }


    /// <summary>
    /// Flat assessment record: dates other than the audit fields are strings kept as received, and
    /// patient and wound details are repeated here instead of being reached through
    /// SolreVexPatient.
    /// </summary>
    public class Assessment
    {
        public int AssessmentID { get; set; }

        public string PatientLastName { get; set; }
        public string PatientFirstName { get; set; }
        public string PatientDisplayName { get; set; }
        public string SerialNumber { get; set; }
        public DateTime PatientDOB { get; set; }

        public string TherapyStatus { get; set; }
        public string TherapyStatusName { get; set; }
        public string TherapyHoldStartDate { get; set; }
        public string TherapyHoldReasonCode { get; set; }
        public string TherapyHoldReasonName { get; set; }
        public string TherapyHoldEndDate { get; set; }
        public string TherapyDischargeDate { get; set; }
        public string TherapyDischargeReason { get; set; }
        public string TherapyDischargeReasonCode { get; set; }
        public string TherapyDischargeReasonCodeName { get; set; }

        public string WoundMeasurementDate { get; set; }
        public string WoundLength { get; set; }
        public string WoundWidth { get; set; }
        public string WoundDepth { get; set; }
        /// <summary>
        /// Stored as sent, unlike the computed property of the same name on
        /// SolreVexPatientWoundAssessment.
        /// </summary>
        public string FormattedWoundDimensions { get; set; }
        public string WoundLocation { get; set; }
        public string WoundLocationName { get; set; }
        public string WoundBedAppearance_BrightGranulation { get; set; }
        public string WoundBedAppearance_DullGranulation { get; set; }
        public string WoundBedAppearance_NonViableTissue { get; set; }
        public string WoundBedAppearance_Eschar { get; set; }

        public string WoundExposedStructures { get; set; }

        public string WoundTunneling { get; set; }
        public string WoundTunnelingName { get; set; }
        public string WoundTunnelingNotes { get; set; }

        public string WoundUndermining { get; set; }
        public string WoundUnderminingName { get; set; }
        public string WoundUnderminingNotes { get; set; }

        public string WoundExudateAmount { get; set; }
        public string WoundExudateAmountName { get; set; }
        public string WoundExudateAppearance { get; set; }
        public string WoundExudateAppearanceName { get; set; }

        public string DebridementDone { get; set; }
        public string DebridementType { get; set; }
        public string DebridementTypeName { get; set; }
        public string DebridementDate { get; set; }

        public string Notes { get; set; }

        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
    }

    public class AssessmentResponse
    {
        public Assessment Assessment { get; set; }
    }

    public class Assessments
    {
        /// <summary>
        /// Creates an empty list so an Assessments instance can be enumerated before any are added.
        /// </summary>
        public Assessments()
        {
            this.Assessment = new List<Assessment>();
        }
        public List<Assessment> Assessment { get; set; }
    }
}
