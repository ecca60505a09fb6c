/*
 * Holds one wound assessment record: measurements, tissue and exudate scores, undermining and
 * tunneling readings, therapy status, provider and assessor contact fields, notes and photos.
 * Besides the stored properties, it derives display strings and a numeric volume from length,
 * width and depth. These are computed on each read, so they follow later changes to the
 * dimensions. Two nested classes group assessments under a wound and wounds under a patient
 * response.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using beldeLin.Controls.iOnHealingDataEntities;

namespace beldeLin.Controls.lanlaLioDataEntities
{
    public class AssessmentWound
    {
        /// <summary>
        /// Fields named as dates here are plain strings, and nothing in this class parses or checks
        /// them, so callers must do any conversion.
        /// </summary>
        public string waDeridementLast10Days { get; set; }
        public string waWoundDebriDate { get; set; }
        public string waWoundDebriType { get; set; }
        public string waDebriReqrd { get; set; }
        public string waEvaluationDate { get; set; }
        /// <summary>
        /// Dimensions are whole numbers, and the derived volume and dimension text below read only
        /// these three.
        /// </summary>
        public int waWoundLength { get; set; }
        public int waWoundWidth { get; set; }
        public int waWoundDepth { get; set; }
        public int waBeefyWoundApp { get; set; }

        public int waDullWoundApp { get; set; }

        public int waWhiteWoundApp { get; set; }

        public int waYellowWoundApp { get; set; }

        public int waEscharWoundApp { get; set; }

        public int waWoundexuDateVolume { get; set; }

        public string waExuDateApp { get; set; }

        public string waFullThickNess { get; set; }

        public string waTissueExposed { get; set; }

        public string waSubcutaneousTissueExposed { get; set; }

        public string waMuscleExposed { get; set; }

        public string waBoneExposed { get; set; }

        public string waUnderMining { get; set; }

        /// <summary>
        /// Undermining and tunneling each carry two sets of readings, the second set marked with a
        /// 2 in its names.
        /// </summary>
        public int waWoundUndmSize { get; set; }
        public int waWoundUndmFrom { get; set; }

        public int waWoundUndmTo { get; set; }

        public int waWoundUndm2Size { get; set; }

        public int waWoundUndm2From { get; set; }

        public int waWoundUndm2To { get; set; }

        public string waTunneling { get; set; }

        public int waWoundTunLength { get; set; }

        public int waWoundTunLocation { get; set; }

        public int waWoundTun2Length { get; set; }

        public int waWoundTun2Location { get; set; }

        public string waTherapyStatus { get; set; }

        public string waTherapyResumptionDate { get; set; }

        public string waTherpyReasonForResume { get; set; }

        public string waTherapyDiscontinueDate { get; set; }

        public string waTherapyResonOfDiscontinu { get; set; }

        public string waTherapyDateOfHold { get; set; }

        public string waTherapyReasonForHold { get; set; }

        public string waVacSerialNo { get; set; }

        public string waRoFk { get; set; }

        public int waProviderID { get; set; }

        public string waProviderFacilityName { get; set; }

        public string waProviderLicenseType { get; set; }

        public string waProviderPhoneNo { get; set; }

        public string waProviderEmailAddress { get; set; }

        public int waWoundID { get; set; }

        public string assessmentPerformByOthers { get; set; }

        public string woundAssessorName { get; set; }

        public string woundAssessorLicenseTypeJobRole { get; set; }

        public string woundAssessorFacilityName { get; set; }

        public string woundAssessorPhoneNumber { get; set; }

        public string notes { get; set; }
        public string signature { get; set; }

        public List<WoundPhoto> woundPhotos { get; set; }

        /// <summary>
        /// Example: length 4, width 3 and depth 2 give "4 x 3 x 2". Unset values show as 0.
        /// </summary>
        public string FormattedWoundDimensions
        {
            get
            {
                return $"{waWoundLength} x {waWoundWidth} x {waWoundDepth}";
            }
        }

        public string WoundExudateDisplay
        {
            get
            {
                return waWoundexuDateVolume.ToString() + (waExuDateApp != "1" ? " - " + waWoundexuDateVolume.ToString() : "");
            }
        }


        public string Volume
        {
            get
            {
                try
                {
                    // Multiplying in decimal keeps the product of three ints from overflowing int
                    // range. For example, 4, 3 and 2 give 24.
                    var val = System.Convert.ToDecimal(waWoundLength) * System.Convert.ToDecimal(waWoundWidth) * System.Convert.ToDecimal(waWoundDepth);

                    // The custom format drops the decimal point when there is no fraction, so 24
                    // prints as "24". A zero volume prints as an empty string, since # shows no
                    // digit for zero.
                    return val.ToString("#####.#");
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        public double VolumeValue
        {

            get
            {
                try
                {
                    // Same product as Volume, but as a double for numeric use. For example, 4, 3
                    // and 2 give 24.0.
                    var val = System.Convert.ToDouble(waWoundLength) * System.Convert.ToDouble(waWoundWidth) * System.Convert.ToDouble(waWoundDepth);

                    return val;
                }
                catch
                {
                    return 0.0f;
                }
            }


        }




        /// <summary>
        /// Groups a wound's descriptive fields with its list of assessments. Its wound id is a
        /// string, unlike the int id on the outer class.
        /// </summary>
        public class WoundDetails
        {
            public string waWoundID { get; set; }
            public string waWoundTypeDescription { get; set; }
            public string waWoundLocationDescription { get; set; }
            public string orientation { get; set; }
            public string direction { get; set; }
            public List<Assessment> assessments { get; set; }
        }
        /// <summary>
        /// Patient identity fields together with that patient's wounds, as one response object.
        /// </summary>
        public class WoundAssessmentOverviewResponse
        {
            public string ron { get; set; }
            public string waPatientFirstName { get; set; }
            public string waPatientLastName { get; set; }
            public string waPatientDob { get; set; }
            public string waPatientZipCode { get; set; }

            public List<Wound> Wounds { get; set; }
        }
    }
}
