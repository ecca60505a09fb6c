/*
 * Plain data holders with public get/set properties, mostly strings, and almost no logic of their
 * own. Several types only wrap another one, so values sit a few levels deep:
 * InformationRequestsResponse holds InformationRequests, which holds the InformationRequest list,
 * and RentalOrder holds products that in turn hold accessories and work orders. Only three members
 * compute anything: the InformationRequests constructor, LookupItem.ToString and
 * WorkOrder.roprequestorDisplayName. The types share no state. Any property not set stays at its
 * default, which is null for strings and lists and 0 for non-nullable numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace beldeLin.Controls.iOnHealingDataEntities
{
    /// <summary>
    /// Wraps a single InformationRequest one level down, so readers must go through the
    /// InformationRequest property to reach it.
    /// </summary>
    public class InformationRequestResponse
    {
        public InformationRequest InformationRequest { get; set; }
    }

    public class InformationRequests
    {
        /// <summary>
        /// Creates an empty list so a new instance can be added to or enumerated at once; the
        /// public setter can still replace it with null.
        /// </summary>
        public InformationRequests()
        {
            this.InformationRequest = new List<InformationRequest>();
        }

        public List<InformationRequest> InformationRequest { get; set; }
    }

    public class InformationRequestsResponse
    {
        public InformationRequests InformationRequests { get; set; }
    }

    /// <summary>
    /// The constructor does nothing beyond the default, so IsCBA stays null until assigned.
    /// </summary>
    public class IsNotCBAResponse
    {
        public IsNotCBAResponse()
        {

        }
        /// <summary>
        /// The flag is held as text, so callers compare string values rather than test a bool.
        /// </summary>
        public string IsCBA { get; set; }   
    }

    /// <summary>
    /// All three values are strings, so comparing UnsuccessfulAttempts with Limit needs parsing
    /// first; comparing them as text puts "10" before "9".
    /// </summary>
    public class LockoutResponse
    {
        public string UnsuccessfulAttempts { get; set; }
        public string Limit { get; set; }
        public string IsFeatureAvailable { get; set; }
    }

    public class LoginResponse
    {
        public Response Response { get; set; }
    }

    public class LookupItem
    {
        public LookupItem()
        {
        }

        public string LookupType { get; set; }
        public string LookupValue { get; set; }
        public string LookupDescription { get; set; }
        /// <summary>
        /// Sorting on this string is textual, so "10" orders before "2" unless it is parsed to a
        /// number first.
        /// </summary>
        public string LookupSort { get; set; }


        /// <summary>
        /// Any code that turns an item into a string, such as string interpolation, gets the
        /// description; it yields null when LookupDescription is unset.
        /// </summary>
        public override string ToString() => LookupDescription;

    }
    public class ScrollingOption
    {
        public string Type { get; set; }
        public string Key { get; set; }
        public string Image { get; set; }
        public string Label { get; set; }
        /// <summary>
        /// Order is text as well, so it has the same text-ordering behaviour as LookupSort.
        /// </summary>
        public string Order { get; set; }
        public string SubLabel { get; set; }
    }

    public class Lookups
    {
        /// <summary>
        /// Nothing initializes this list, so it is null until assigned and callers must check
        /// before enumerating.
        /// </summary>
        public List<LookupItem> Lookup { get; set; }
    }

    public class ScrollingOptions
    {
        /// <summary>
        /// Declared as IList rather than List and left uninitialized, so it is null until set.
        /// </summary>
        public IList<ScrollingOption> ScrollingOption { get; set; }
    }
    #region MuleSoftEntities

    /// <summary>
    /// Pairs one MuleRentalOrder with one MulePatient; either may be null if not set.
    /// </summary>
    public class MuleOrders
    {
        public MuleRentalOrder rentalOrder { get; set; }
        public MulePatient patient { get; set; }
    }
    public class MuleRentalOrder
    {
        /// <summary>
        /// ron is an int here but a string in MuleReSupplyOrderRequestObject and RentalOrder, so
        /// moving a value between them needs a conversion.
        /// </summary>
        public int ron { get; set; }
        public string status { get; set; }
        public string created_ts { get; set; }
    }

    public class MulePatient
    {
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string dob { get; set; }
    }

    /// <summary>
    /// Only the properties callers assign carry data; the lists and providerInfo stay null when not
    /// set.
    /// </summary>
    public class MuleReSupplyOrderRequestObject
    {
        #region MuleSoftPostRequestParameters
        public string ron { get; set; }
        public string patientId { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string dob { get; set; }
        /// <summary>
        /// Being a bool, this is false unless set, so an unset flag cannot be told apart from an
        /// explicit false.
        /// </summary>
        public bool outOfSuppliesFlag { get; set; }
        public List<Item> items { get; set; }
        /// <summary>
        /// shipAddress is a list, so one request can carry several ShipAddress entries, or none.
        /// </summary>
        public List<ShipAddress> shipAddress { get; set; }
        public ProviderInfo providerInfo { get; set; }
        public string needbyDate { get; set; }
        public string roprequestorFirstname { get; set; }
        public string roprequestorLastname { get; set; }
        public string facilityName { get; set; }
        public string phoneNo { get; set; }
        public string addlNotes { get; set; }
        #endregion
    }

    /// <summary>
    /// Quantities and remaining days are held as text, so arithmetic on them needs parsing.
    /// </summary>
    public class Item
    {
        #region MuleSoftPostRequestParameters
        public string itemId { get; set; }
        public string qty { get; set; }
        public string remaingQty { get; set; }
        public string remaingDays { get; set; }
        #endregion
    }

    public class ProviderInfo
    {
        #region MuleSoftPostRequestParameters
        public string firstname { get; set; }
        public string lastname { get; set; }
        public string emailAddress { get; set; }
        public string facilityName { get; set; }
        public string phoneNo { get; set; }
        #endregion
    }

    /// <summary>
    /// Measurement and colour fields are non-nullable numbers, so an unset one reads as 0 and
    /// cannot be told apart from a real zero.
    /// </summary>
    public class MuleSubmitAssessmentRequest
    {
        public string waDebridementLast10Days { get; set; }
        public string waWoundDebriDate { get; set; }
        public string waWoundDebriType { get; set; }
        public string waDebriReqrd { get; set; }
        public string waEvaluationDate { get; set; }
        /// <summary>
        /// Example: a new instance with only waWoundWidth set to 2.5 still reports waWoundLength
        /// and waWoundDepth as 0.0.
        /// </summary>
        public double waWoundLength { get; set; }
        public double waWoundWidth { get; set; }
        public double waWoundDepth { get; set; }
        public int waBeefyWoundApp { get; set; }
        public int waDullWoundApp { get; set; }
        public int waWhiteWoundAPP { get; set; }
        public int waYellowWoundAPP { get; set; }
        public int waEscharWoundAPP { get; set; }
        public string waWoundExudateVolume { get; set; }
        public string waExudateApp { get; set; }
        public string waFullThickness { get; set; }
        public string waTissueExposed { get; set; }
        public string waSubcutaneousTissueExposed { get; set; }
        public string waMuscleExposed { get; set; }
        public string waBoneExposed { get; set; }
        public string waUnderMining { get; set; }
        public double waWoundUndmSize { get; set; }
        /// <summary>
        /// The from and to positions of each undermining entry are ints, defaulting to 0 when
        /// unset, just like the tunnel locations below.
        /// </summary>
        public int waWoundUndmFrom { get; set; }
        public int waWoundUndmTo { get; set; }
        public double waWoundUndm2Size { get; set; }
        public int waWoundUndm2_From { get; set; }
        public int waWoundUndm2_To { get; set; }
        public string waTunneling { get; set; }
        public double waWoundTunLength { get; set; }
        public int waWoundTunLocation { get; set; }
        public double waWoundTun2Length { get; set; }
        public int waWoundTun2Location { get; set; }
        public string waTherapyStatus { get; set; }
        public string waTherapyResumptionDate { get; set; }
        public string waTherpyReasonForResume { get; set; }
        public string waTherapyDiscontinueDate { get; set; }
        public string waTherapyResonOfDiscontinu { get; set; }
        public string waTherapyDateOfHold { get; set; }
        public string waTherapyReasonForHold { get; set; }
        public int ron { get; set; }
        public string waVacSerialNo { get; set; }
        public int waProviderID { get; set; }
        public string waProviderName { get; set; }
        public string waProviderLicenseType { get; set; }
        public string waProviderFacilityName { get; set; }
        public string waProviderPhoneNumber { get; set; }
        public string waProviderEmailId { get; set; }
        public int waWoundID { get; set; }
        public string waPatientFirstName { get; set; }
        public string waPatientLastName { get; set; }
        public string waPatientDob { get; set; }
        public string waPatientZipCode { get; set; }
        public string waWoundTypeDescription { get; set; }
        public string waWoundLocationDescription { get; set; }
        public string assessmentPerformByOthers { get; set; }
        public string woundAssessorName { get; set; }
        public string woundAssessorLicenseTypeJobRole { get; set; }
        public string woundAssessorFacilityName { get; set; }
        public string woundAssessorPhoneNumber { get; set; }
        public string orientation { get; set; }
        public string direction { get; set; }
        public string notes { get; set; }
        public string assessType { get; set; }
        public string cycleDateRangeFrom { get; set; }
        public string cycleDateRangeTo { get; set; }

        /// <summary>
        /// Both comorbidity lists start as null, not empty, unless a caller assigns them.
        /// </summary>
        public List<string> comorbidities { get; set; }
        public List<string> OtherComorbidities { get; set; }
        /// <summary>
        /// Unlike the wound dimensions above, the resumed dimensions are nullable, so null marks a
        /// value that was never given.
        /// </summary>
        public double? resumedWoundLength { get; set; }
        public double? resumedWoundWidth { get; set; }
        public double? resumedWoundDepth { get; set; }
        public string isEscharPresent { get; set; }
        public string isNoMeasurements { get; set; }
        public string isTherapyInuse { get; set; }
        public string isVactherapyOnhold { get; set; }
        public string isVactherapyResumed { get; set; }
        public string signature { get; set; }
        public List<WoundPhoto> woundPhotos { get; set; }

    }
    /// <summary>
    /// Holds the richer RentalOrder type, not the MuleRentalOrder used by MuleOrders.
    /// </summary>
    public class MuleSupplyOrders
    {
        public RentalOrder rentalOrder { get; set; }
    }
    /// <summary>
    /// Every field, including quantities, price and dates, is a string, so callers parse before
    /// doing arithmetic or date logic.
    /// </summary>
    public class RentalOrderAccessory
    {
        public string roan { get; set; }
        public string itemNumb { get; set; }
        public string itemDesc { get; set; }
        public string status { get; set; }
        public string deliveryDate { get; set; }
        public string qty { get; set; }
        public string remainingQuantities { get; set; }
        public string createdTs { get; set; }
        public string estPrice { get; set; }
    }

    public class WorkOrder
    {
        public string won { get; set; }
        public string status { get; set; }
        public string type { get; set; }
        public string Requestor { get; set; }
        public string roprequestorFirstname { get; set; }
        public string roprequestorLastname { get; set; }
        /// <summary>
        /// Read-only and worked out on each read from the two name properties; nothing is stored.
        /// </summary>
        public string roprequestorDisplayName
        {
            get
            {
                // The check looks only at the first name. Example: first "Ann", last "Lee" gives
                // "Lee, Ann"; first empty gives null even when a last name exists; last null with
                // first "Ann" gives ", Ann", because String.Format writes a null argument as empty
                // text.
                if (string.IsNullOrEmpty(roprequestorFirstname))
                    return null;
                else
                    return String.Format("{0}, {1}", roprequestorLastname, roprequestorFirstname);
            }
        }
        public string roprequestorFacilityname { get; set; }
        public string roprequestorPhonenumber { get; set; }
        public string orderedDate { get; set; }
        public string shippedDate { get; set; }
    }

    public class RentalOrderProduct
    {
        public string ropn { get; set; }
        public string itemId { get; set; }
        public string prdDesc { get; set; }
        public string createdTs { get; set; }
        public string statusDesc { get; set; }
        public string pendingStatusDesc { get; set; }
        public string ordType { get; set; }
        public string deliveredDate { get; set; }
        public string estPrice { get; set; }
        public string ropTrackingnumber { get; set; }
        public string resupplyJust_Spl_Instr { get; set; }
        public string dressingsOnhand { get; set; }
        public string cannistersOnhand { get; set; }
        /// <summary>
        /// Both nested lists are null until set, so code walking products down to accessories or
        /// work orders must check each level.
        /// </summary>
        public List<RentalOrderAccessory> rentalOrderAccessory { get; set; }
        public List<WorkOrder> workOrders { get; set; }
    }

    public class Primary
    {
        public string payor { get; set; }
        public string policyId { get; set; }
        /// <summary>
        /// groupId is typed object here but string in Secondary, so readers must check its runtime
        /// type before using it as text.
        /// </summary>
        public object groupId { get; set; }
        public string relationship { get; set; }
        public string deductible { get; set; }
        /// <summary>
        /// Both percentages default to 0 when missing, so a missing value reads the same as a true
        /// 0 percent.
        /// </summary>
        public int patientPercent { get; set; }
        public int coveragePercent { get; set; }
        public string outOfPocket { get; set; }
    }

    public class Secondary
    {
        public string payor { get; set; }
        public string policyId { get; set; }
        public string groupId { get; set; }
        public string relationship { get; set; }
    }

    public class InsuranceInfo
    {
        public Primary primary { get; set; }
        public Secondary secondary { get; set; }
    }
    public class RentalOrder
    {
        public string ron { get; set; }
        public string swap { get; set; }
        public string stopBillDate { get; set; }
        public string sn { get; set; }
        public string setting { get; set; }
        public string pohd { get; set; }
        public string svcCentre { get; set; }
        public string pohdTemplate { get; set; }
        /// <summary>
        /// The total estimate is a double, while the per-product and per-accessory estPrice values
        /// are strings, so adding them up needs parsing.
        /// </summary>
        public double totalEstResp { get; set; }
        public List<RentalOrderProduct> rentalOrderProduct { get; set; }
        /// <summary>
        /// insuranceInfo is a list of primary and secondary pairs and is null until assigned.
        /// </summary>
        public List<InsuranceInfo> insuranceInfo { get; set; }
    }
    #endregion
}
