/*
 * Defines the shape of wound assessment data: a GetWoundAssessmentMuleResponse holds patient
 * fields and a Wound list, and each GetWound holds its assessments. Each GetAssessment carries
 * measurement, tissue, undermining, tunneling, therapy and provider fields. GetAssessment also
 * exposes read-only derived values computed on every get from the stored fields: defaulted
 * undermining positions, a non-empty provider email, the wound volume as text and as a number, and
 * a dimensions string. Nothing is cached, so changing a measurement changes every derived value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class GetAssessment
    {
        public int assessmentsId { get; set; }
        public string waDeridementLast10Days { get; set; }
        public string waWoundDebriDate { get; set; }
        public string waWoundDebriType { get; set; }
        public string waDebriReqrd { get; set; }

        public string waEvaluationDate { get; set; }
        /// <summary>
        /// Measurements are nullable doubles. A null dimension enters the derived volume
        /// calculations as 0.
        /// </summary>
        public double? waWoundLength { get; set; }

        public double? waWoundWidth { get; set; }
        public double? waWoundDepth { get; set; }

        public int? waBeefyWoundApp { get; set; }
        public int? waDullWoundApp { get; set; }
        public int? waWhiteWoundApp { get; set; }
        public int? waYellowWoundApp { get; set; }
        public string waEscharWoundApp { get; set; }
        public string waWoundexuDateVolume { get; set; }
        public string waExuDateApp { get; set; }
        public string waFullThickNess { get; set; }
        public string waTissueExposed { get; set; }
        public string waSubcutaneousTissueExposed { get; set; }
        public string waMuscleExposed { get; set; }
        public string waBoneExposed { get; set; }
        public string waUnderMining { get; set; }

        public double? waWoundUndmSize { get; set; }
        public double? waWoundUndmFrom { get; set; }
        public double? waWoundUndmTo { get; set; }

        public double? waWoundUndm2Size { get; set; }
        public double? waWoundUndm2From { get; set; }
        public double? waWoundUndm2To { get; set; }

        public string waTunneling { get; set; }
        public double? waWoundTunLength { get; set; }
        public double? waWoundTunLocation { get; set; }
        public double? waWoundTun2Length { get; set; }
        public double? waWoundTun2Location { get; set; }
        public string waTherapyStatus { get; set; }

        public string waTherapyResumptionDate { get; set; }
        public string waTherpyReasonForResume { get; set; }
        public string waTherapyDiscontinueDate { get; set; }
        public string waTherapyResonOfDiscontinu { get; set; }
        public string waTherapyDateOfHold { get; set; }
        public string waTherapyReasonForHold { get; set; }
        public string waVacSerialNo { get; set; }
        public int waProviderID { get; set; }
        public string WA_PROVIDER_NAME { get; set; }
        public string waProviderFacilityName { get; set; }
        public string waProviderLicenseType { get; set; }
        public string waProviderPhoneNo { get; set; }
        public string waProviderEmailAddress { get; set; }
        public string assessmentPerformByOthers { get; set; }

        public string woundAssessorName { get; set; }
        public string woundAssessorLicenseTypeJobRole { get; set; }
        public string woundAssessorFacilityName { get; set; }
        public string woundAssessorPhoneNumber { get; set; }

        public string notes { get; set; }


        /*Get null values if received null from server */
      public double? WoundUndm1From { get { return waWoundUndmFrom == 0 ? 12 : waWoundUndmFrom; } }
      /// <summary>
      /// Like the property above it, this returns 12 when the stored value is exactly 0 and passes
      /// any other value through. A null stays null, because null == 0 is false.
      /// </summary>
      public double? WoundUndm2From { get { return waWoundUndm2From == 0 ? 12 : waWoundUndm2From; } }
      /// <summary>
      /// A null or empty address becomes a single space, never an empty string.
      /// </summary>
      public string ProviderEmailAddress { get { return string.IsNullOrEmpty(waProviderEmailAddress) ? " " : waProviderEmailAddress; } }


        public string Volume
        {
            get
            {
                try
                {
                    // Each nullable double is boxed into Convert.ToDecimal(object), which turns
                    // null into 0. The product is then taken in decimal.
                    var value = Convert.ToDecimal(waWoundLength) * Convert.ToDecimal(waWoundWidth) * Convert.ToDecimal(waWoundDepth);
                    // The "#####.###" pattern keeps at most three decimals and drops insignificant
                    // zeros. For example, 4.3 x 2.1 x 1.2 gives "10.836", and 0.5 x 0.5 x 1 gives
                    // ".25". A zero product, including one caused by a null dimension, gives an
                    // empty string.
                    return value.ToString("#####.###");
                }
                catch
                {
                    // NaN, infinite or out-of-range values make the decimal conversion or the
                    // product throw. The catch turns that failure into an empty string.
                    return string.Empty;
                }

            }
        }

        /// <summary>
        /// The decimal product as a double, so 4.3 x 2.1 x 1.2 gives 10.836 rather than the binary
        /// product 10.835999999999999. Any null dimension makes the result 0.0.
        /// </summary>
        public double VolumeValue
        {
            get
            {
                try
                {
                    return Convert.ToDouble(Convert.ToDecimal(waWoundLength) * Convert.ToDecimal(waWoundWidth) * Convert.ToDecimal(waWoundDepth));
                }
                catch
                {
                    // Overflow or NaN in the conversion ends up here as 0.0, the same value a null
                    // dimension produces.
                    return 0.0;
                }
            }
        }

        public string FormattedWoundDimensions
        {
            get
            {
                // Nulls format as empty text, so length 4.3, no width and depth 1.2 gives "4.3 x
                // x 1.2". Numbers are formatted using the current culture.
                return string.Format("{0} x {1} x {2}", waWoundLength, waWoundWidth, waWoundDepth);
            }
        }

        public string assessType { get; set; }
        public string cycleDateRangeFrom { get; set; }
        public string cycleDateRangeTo { get; set; }
        /// <summary>
        /// Both lists are null unless the payload supplies them.
        /// </summary>
        public List<string> comorbidities { get; set; }
        public List<string> OtherComorbidities { get; set; }
        public double? resumedWoundLength { get; set; }
        public double? resumedWoundWidth { get; set; }
        public double? resumedWoundDepth { get; set; }
        /// <summary>
        /// These is* fields are strings rather than bools, so whatever spelling the sender uses is
        /// kept as is.
        /// </summary>
        public string isEscharPresent { get; set; }
        public string isNoMeasurements { get; set; }

        public string isTherapyInuse { get; set; }
        public string isVactherapyOnhold { get; set; }
        public string isVactherapyResumed { get; set; }
    }

    public class GetWound
    {
        /// <summary>
        /// waWoundID is nullable, so a wound can arrive without an ID. The assessments list is null
        /// unless it is supplied.
        /// </summary>
        public int? waWoundID { get; set; }
        public string waWoundTypeDescription { get; set; }
        public string waWoundLocationDescription { get; set; }
        public string orientation { get; set; }
        public string direction { get; set; }
        public List<GetAssessment> assessments { get; set; }
    }

    public class GetWoundAssessmentMuleResponse
    {
        public string ron { get; set; }
        public string waPatientFirstName { get; set; }
        public string waPatientLastName { get; set; }
        public string waPatientDob { get; set; }
        public string waPatientZipCode { get; set; }
        public List<GetWound> Wound { get; set; }
    }

}
