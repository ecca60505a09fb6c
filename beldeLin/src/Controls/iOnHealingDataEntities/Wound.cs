/*
 * Provides wound records in two flat shapes, plus a container for them. Wound carries
 * uppercase-named clinical fields and computes a volume and a dimensions string from WOUNDLENGTH,
 * WOUNDWIDTH and WOUNDDEPTH. Wounddata holds a similar set of fields but has no computed members.
 * ClinicalInformation groups a clinicalData list with ten fixed lists, wound1data to wound10data,
 * one list per slot rather than an indexed collection. Several same-named fields differ in type
 * between Wound and Wounddata, so moving data from one to the other needs conversion, not a plain
 * copy.
 */
using System;
using System.Collections.Generic;

namespace beldeLin.Controls.iOnHealingDataEntities
{
public class Wound
{
    /// <summary>
    /// Most fields here are non-nullable ints or doubles, so an absent value reads as 0. Only the
    /// three dimensions are nullable.
    /// </summary>
    public int WOUNDID { get; set; }
    public int WOUNDTHICKNESS { get; set; }
    public int DEBRIDEMENTATTEMPT { get; set; }
    public int STAGEMOISTUREMANAGEMENT { get; set; }
    public int WOUNDTUNNELINGLOCATION2AREA { get; set; }
    public int VENUSSTATISULCERBANDAGEAPPLIED { get; set; }
    public int WOUNDMUSCLEEXPOSED { get; set; }
    public int VENUSSTATISELEVATIONENCORAGED { get; set; }
    public int SURGICALLYCREATED { get; set; }
    public int STAGETURNEDORPOSITIONED { get; set; }
    public int STAGEULCERLOCATION { get; set; }
    public string WOUNDLOCATION { get; set; }
    public string WOUNDUNDERMININGLOCATION2AREA { get; set; }
    public string WOUNDEXUDATEAMOUNT { get; set; }
    public double WOUNDUNDERMININGLOCATION2DEPTH { get; set; }
    public int DIABETICULCER { get; set; }
    public double? WOUNDLENGTH { get; set; }
    public int ESCHAR { get; set; }
    public string WOUNDTYPE { get; set; }
    public double? WOUNDWIDTH { get; set; }
    public string WOUNDUNDERMININGLOCATION1AREA { get; set; }
    public int DEBRIDEMENTREQUIRED { get; set; }
    public double WOUNDTUNNELINGLOCATION1DEPTH { get; set; }
    public int STAGEGREATERTHANTHIRTYDAYS { get; set; }
    public int NULCERPRESSUREREDUCTION { get; set; }
    public string WOUNDMEASUREMENTDATE { get; set; }

    public double WOUNDTUNNELINGLOCATION2DEPTH { get; set; }

    public int ARTERIALULCERPRESSURERELIEVED { get; set; }
    public double WOUNDUNDERMININGLOCATION1DEPTH { get; set; }
    public string WOUNDEXUDATEAPPEARANCE { get; set; }
    public double? WOUNDDEPTH { get; set; }

    public string WOUNDAGE { get; set; }
    public int WOUNDTUNNELINGLOCATION1AREA { get; set; }
    public int WOUNDUNDERMININGPRESENT { get; set; }
    public string WOUNDBEDTOTAL { get; set; }

    public int WOUNDTUNNELINGPRESENT { get; set; }
    public string DEBRIDEMENTDATE { get; set; }
    public string SURGICALPROCEDURE { get; set; }
    public string SURGICALPROCEDUREDATE { get; set; }

    public string Volume
    {
        get
        {
            try
            {
                // Follows the same rules as GetAssessment.Volume: null dimensions count as 0, and
                // at most three decimals are kept. A zero product renders as an empty string, and
                // a failed conversion is caught and also returns an empty string. For example, 2 x
                // 3 x 0.5 gives "3".
                var value = Convert.ToDecimal(WOUNDLENGTH) * Convert.ToDecimal(WOUNDWIDTH) * Convert.ToDecimal(WOUNDDEPTH);
                return value.ToString("#####.###");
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
                // Multiplies in double rather than decimal, so, unlike GetAssessment.VolumeValue,
                // the result can carry binary rounding error. A null dimension is boxed to null
                // and converts to 0, which makes the result 0.
                return Convert.ToDouble(WOUNDLENGTH) * Convert.ToDouble(WOUNDWIDTH) * Convert.ToDouble(WOUNDDEPTH);
            }
            catch
            {
                return 0.0;
            }
        }
    }

    public string FormattedWoundDimensions
    {
        get
        {
            // Nulls print as empty text, so with only WOUNDLENGTH set to 5, the result is "5 x  x
            // ".
            return string.Format("{0} x {1} x {2}", WOUNDLENGTH, WOUNDWIDTH, WOUNDDEPTH);
        }
    }

    public string WOUNDLOCATIONASWRITTEN { get; set; }
    public string DEBRIDEMENTTYPE { get; set; }

    public string WOUNDBRIGHTREDTISSUE { get; set; }
    public string WOUNDDULLTISSUE { get; set; }
    public string WOUNDREDTISSUE { get; set; }
    public string WOUNDWHITETISSUE { get; set; }
    public string WOUNDYELLOWSLOUGH { get; set; }
    public string WOUNDBLACKESCHAR { get; set; }
    public string WOUNDEXUDATEDISPLAY { get; set; }
    /// <summary>
    /// PRIMARYFORMATTEDWOUNDDIMENSIONS is a stored string, independent of the computed
    /// FormattedWoundDimensions above.
    /// </summary>
    public string PRIMARYFORMATTEDWOUNDDIMENSIONS { get; set; }
    /// <summary>
    /// WOUNDNOTAVAILABLE and WOUND_NOT_AVAILABLE are separate properties, as are
    /// WOUNDLOCATIONASWRITTEN and WOUNDLOCATIONWRITTEN. Each one is set on its own.
    /// </summary>
    public string WOUNDNOTAVAILABLE { get; set; }
    public string WOUND_NOT_AVAILABLE { get; set; }
    public string WOUNDLOCATIONWRITTEN { get; set; }
}


public class Wounddata
{
    /// <summary>
    /// Unlike Wound, this class has no Volume, VolumeValue or FormattedWoundDimensions members, so
    /// callers must compute those values themselves.
    /// </summary>
    public int WOUNDID { get; set; }
    public string WOUND_NOT_AVAILABLE { get; set; }
    public string SURGICALPROCEDURE { get; set; }
    public int WOUNDTHICKNESS { get; set; }
    public int DEBRIDEMENTATTEMPT { get; set; }
    public int STAGEMOISTUREMANAGEMENT { get; set; }
    /// <summary>
    /// WOUNDTUNNELINGLOCATION2AREA is a string here but an int in Wound. The undermining and
    /// tunneling depths are also strings here, except WOUNDUNDERMININGLOCATION1DEPTH, which is a
    /// nullable double.
    /// </summary>
    public string WOUNDTUNNELINGLOCATION2AREA { get; set; }
    public int VENUSSTATISULCERBANDAGEAPPLIED { get; set; }
    public int WOUNDMUSCLEEXPOSED { get; set; }
    public int VENUSSTATISELEVATIONENCORAGED { get; set; }
    public int SURGICALLYCREATED { get; set; }
    public int STAGETURNEDORPOSITIONED { get; set; }
    public int STAGEULCERLOCATION { get; set; }
    public string WOUNDLOCATION { get; set; }
    public string WOUNDUNDERMININGLOCATION2AREA { get; set; }
    public string WOUNDEXUDATEAMOUNT { get; set; }
    public string WOUNDUNDERMININGLOCATION2DEPTH { get; set; }
    public int DIABETICULCER { get; set; }
    public double? WOUNDLENGTH { get; set; }
    public int ESCHAR { get; set; }
    public string WOUNDTYPE { get; set; }
    public double? WOUNDWIDTH { get; set; }
    public string WOUNDUNDERMININGLOCATION1AREA { get; set; }
    public int DEBRIDEMENTREQUIRED { get; set; }
    public string WOUNDTUNNELINGLOCATION1DEPTH { get; set; }
    public string SURGICALPROCEDUREDATE { get; set; }
    public int STAGEGREATERTHANTHIRTYDAYS { get; set; }
    public string WOUNDLOCATIONWRITTEN { get; set; }
    public int NULCERPRESSUREREDUCTION { get; set; }
    public string WOUNDMEASUREMENTDATE { get; set; }
    public string WOUNDTUNNELINGLOCATION2DEPTH { get; set; }
    public int ARTERIALULCERPRESSURERELIEVED { get; set; }
    public double? WOUNDUNDERMININGLOCATION1DEPTH { get; set; }
    public string WOUNDEXUDATEAPPEARANCE { get; set; }
    public double? WOUNDDEPTH { get; set; }
    public string WOUNDAGE { get; set; }
    public string WOUNDTUNNELINGLOCATION1AREA { get; set; }
    public int WOUNDUNDERMININGPRESENT { get; set; }
    public string WOUNDBEDTOTAL { get; set; }
    public int WOUNDTUNNELINGPRESENT { get; set; }
    public string DEBRIDEMENTDATE { get; set; }
    public string DEBRIDEMENTTYPE { get; set; }
}


public class ClinicalInformation
{
    /// <summary>
    /// Every list, including the ten numbered wound slots, is null until it is assigned.
    /// </summary>
    public List<ClinicalData> clinicalData { get; set; }
    public List<Wounddata> wound1data { get; set; }
    public List<Wounddata> wound2data { get; set; }
    public List<Wounddata> wound3data { get; set; }
    public List<Wounddata> wound4data { get; set; }
    public List<Wounddata> wound5data { get; set; }
    public List<Wounddata> wound6data { get; set; }
    public List<Wounddata> wound7data { get; set; }
    public List<Wounddata> wound8data { get; set; }
    public List<Wounddata> wound9data { get; set; }
    public List<Wounddata> wound10data { get; set; }
}



}
