/*
 * Holds one order's data as settable properties, and derives display strings from them on every
 * read: customer, transition, prescriber, insurance, shipping, therapy and supply details, plus
 * primary and secondary wound assessments. Some properties store into a private backing field and
 * others are auto-properties. Callers see no difference between the two. The read-only members
 * (overview text, tunneling and undermining sentences, dimensions, volumes, exudate text) cache
 * nothing, so they always reflect the values set at that moment. No call order is required. The
 * small wrapper classes at the end nest lists of orders, photos and patient records one level
 * deep.
 */
using System;
using System.Collections.Generic;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    /// <summary>
    /// Plain data holder with a parameterless default constructor. Everything starts null, zero or
    /// DateTime.MinValue until a caller assigns it.
    /// </summary>
    public class Order
    {
        /// <summary>
        /// Each private field below is read and written only through the property of the same or a
        /// similar name. Changing a field therefore changes only that property.
        /// </summary>
        string _orderId;
        /// <summary>
        /// A public field rather than a property. Code that enumerates only properties will not
        /// list it.
        /// </summary>
        public string EntityGUID;
        string _CompanyName;
        string _CustomerFirstName;
        string _CustomerLastName;
        /// <summary>
        /// Non-nullable, so an unset date of birth reads as DateTime.MinValue, not null.
        /// </summary>
        DateTime _CustomerDOB;
        string _IsTransition;
        string _IsTransitionName;
        string _TransitionReason;
        string _TransitionReasonName;
        string _TransitionFromFacilityName;
        string _TransitionFromContactName;
        string _TransitionFromContactPhoneNumber;
        string _TransitionFromFacilityAddress1;
        string _TransitionFromFacilityAddress2;
        string _TransitionFromFacilityPostalCode;
        string _TransitionFromFacilityCity;
        string _TransitionFromFacilityStateCode;
        string _CustomerPhoneNo;
        string _CustomerEmail;
        /// <summary>
        /// This field backs HCPPhoneNo. The class has no property named RequesterPhoneNo.
        /// </summary>
        string _RequesterPhoneNo;
        string _insuranceProviderType;
        string _InsuranceProviderTypeName;
        string _InsuranceProviderName;
        string _InsurancePolicyNumber;
        string _CustomerAddressLine1;
        string _CustomerAddressLine2;
        string _CustomerCity;
        string _CustomerStateCode;
        string _CustomerStateName;
        string _CustomerPostalCode;
        string _CustomerFacilityType;
        string _ReadyCareAccountID;
        string _shippingAddressType;
        /// <summary>
        /// Nullable, unlike the customer date of birth, so a missing therapy due date reads as
        /// null.
        /// </summary>
        DateTime? _TherapyDueDate;
        string _therapyDuration;
        string _therapyGoal;
        /// <summary>
        /// These int? fields let null mean "not set", kept apart from a real value of 0.
        /// </summary>
        int? _status;
        int? _PrescriptionMethod;
        int? _orderType;
        int? _hCPLicenseType;
        int? _hCPFacilityType;
        string _vacUnit;
        string _vacUnitDesc;
        string _replenishmentPeriod;
        string _replenishmentOption;
        string _CustomerRentalOrderNo;
        string _RentalOrderStatusName;
        string _InventoryFrequencyOfChanges;
        string _InventoryFrequencyOfChangesName;
        string _InventoryDressingKits;
        string _InventoryDressingKitsName;
        string _InventoryCanisters;
        string _InventoryCanistersName;
        string _OrderNotes;
        int? _ResupplyJustification;
        string _IsHomeCareProvider;
        string _HProviderPhoneNo;

        /* Properties */
        public string OrderID { get { return _orderId; } set { _orderId = value; } }

        /// <summary>
        /// Plain int, so it reads 0 when never assigned.
        /// </summary>
        public int IsNonLinked { get; set; }

        public string CompanyName { get => _CompanyName; set => _CompanyName = value; }
        public string CustomerFirstName { get => _CustomerFirstName; set => _CustomerFirstName = value; }
        public string CustomerLastName { get => _CustomerLastName; set => _CustomerLastName = value; }
        public DateTime CustomerDOB { get => _CustomerDOB; set => _CustomerDOB = value; }

        public string IsTransition { get => _IsTransition; set => _IsTransition = value; }

        public string IsTransitionName { get => _IsTransitionName; set => _IsTransitionName = value; }

        public string TransitionReason { get => _TransitionReason; set => _TransitionReason = value; }

        public string TransitionReasonName { get => _TransitionReasonName; set => _TransitionReasonName = value; }

        public string TransitionFromFacilityName { get => _TransitionFromFacilityName; set => _TransitionFromFacilityName = value; }

        public string TransitionFromContactName { get => _TransitionFromContactName; set => _TransitionFromContactName = value; }

        public string TransitionFromContactPhoneNumber { get => _TransitionFromContactPhoneNumber; set => _TransitionFromContactPhoneNumber = value; }

        public string TransitionFromFacilityAddress1 { get => _TransitionFromFacilityAddress1; set => _TransitionFromFacilityAddress1 = value; }

        public string TransitionFromFacilityAddress2 { get => _TransitionFromFacilityAddress2; set => _TransitionFromFacilityAddress2 = value; }

        public string TransitionFromFacilityPostalCode { get => _TransitionFromFacilityPostalCode; set => _TransitionFromFacilityPostalCode = value; }

        public string TransitionFromFacilityCity { get => _TransitionFromFacilityCity; set => _TransitionFromFacilityCity = value; }

        public string TransitionFromFacilityStateCode { get => _TransitionFromFacilityStateCode; set => _TransitionFromFacilityStateCode = value; }

        public string TransitionAccountPK { get; set; }

        public string ReadyCareAccountPK { get; set; }

        public string RequesterAccountPK { get; set; }

        public string TransitionAccountID { get; set; }

        public string TransitionSiteUseID { get; set; }


        public string CustomerPhoneNo { get => _CustomerPhoneNo; set => _CustomerPhoneNo = value; }

        public string CustomerEmail { get => _CustomerEmail; set => _CustomerEmail = value; }

        /// <summary>
        /// Reads and writes the field named for the requester phone.
        /// </summary>
        public string HCPPhoneNo { get => _RequesterPhoneNo; set => _RequesterPhoneNo = value; }

        public string HCPName { get; set; }

        public string HCPFacilityName { get; set; }

        public string HCPFacilityAddress1 { get; set; }

        public string HCPFacilityAddress2 { get; set; }

        public string HCPFacilityCity { get; set; }

        public string HCPFacilityState { get; set; }

        public string HCPFacilityPostalCode { get; set; }

        public string RequesterAccountID { get; set; }

        public string RequesterSiteUseID { get; set; }



        public string InsuranceProviderType { get => _insuranceProviderType; set => _insuranceProviderType = value; }

        public string InsuranceProviderTypeName { get => _InsuranceProviderTypeName; set => _InsuranceProviderTypeName = value; }

        public string InsuranceProviderName { get => _InsuranceProviderName; set => _InsuranceProviderName = value; }

        public string InsurancePolicyNumber { get => _InsurancePolicyNumber; set => _InsurancePolicyNumber = value; }

        public string CustomerAddressLine1 { get => _CustomerAddressLine1; set => _CustomerAddressLine1 = value; }

        public string CustomerAddressLine2 { get => _CustomerAddressLine2; set => _CustomerAddressLine2 = value; }

        public string CustomerCity { get => _CustomerCity; set => _CustomerCity = value; }

        public string CustomerStateCode { get => _CustomerStateCode; set => _CustomerStateCode = value; }

        public string CustomerStateName { get => _CustomerStateName; set => _CustomerStateName = value; }

        public string CustomerPostalCode { get => _CustomerPostalCode; set => _CustomerPostalCode = value; }

        public string CustomerFacilityType { get => _CustomerFacilityType; set => _CustomerFacilityType = value; }

        public string ReadyCareAccountID { get => _ReadyCareAccountID; set => _ReadyCareAccountID = value; }

        public string ReadyCareSiteUseID { get; set; }

        public string ShippingAddressType { get => _shippingAddressType; set => _shippingAddressType = value; }


        public string ShippingAddressTypeName { get; set; }

        public DateTime? DeliveryDueDate { get; set; }

        public string ShippingShipToName { get; set; }

        public string ShippingAddressLine1 { get; set; }

        public string ShippingAddressLine2 { get; set; }

        public string ShippingRoomNo { get; set; }

        public string ShippingCity { get; set; }

        public string ShippingStateCode { get; set; }

        public string ShippingStateName { get; set; }

        public string ShippingPostalCode { get; set; }

        public string PrimaryInsurance { get; set; }


        public DateTime? TherapyDueDate { get => _TherapyDueDate; set => _TherapyDueDate = value; }

        public string TherapyDuration { get => _therapyDuration; set => _therapyDuration = value; }

        public string TherapyDurationName { get; set; }

        public string TherapyGoal { get => _therapyGoal; set => _therapyGoal = value; }


        public string SerialNumber { get; set; }


        public string MainDressingName { get; set; }

        public string MainDressingQuantity { get; set; }

        public string CanisterName { get; set; }

        public string CanisterAlternateName2 { get; set; }

        public string CanisterQuantity { get; set; }

        public string AdditionalDressingName { get; set; }

        public string AdditionalDressingQuantity { get; set; }

        public string PrescriberNPI { get; set; }

        public string PrescriberFirstName { get; set; }

        public string PrescriberLastName { get; set; }

        public string PrescriberEmailAddress { get; set; }

        /// <summary>
        /// Nullable status: null means it was never set.
        /// </summary>
        public int? Status { get => _status; set => _status = value; }

        /// <summary>
        /// Non-nullable audit dates default to DateTime.MinValue when the source leaves them unset.
        /// </summary>
        public DateTime CreatedOn { get; set; }

        public string CreatedBy { get; set; }

        public DateTime ModifiedOn { get; set; }

        public string ModifiedBy { get; set; }

        public string PrescriptionMethodName { get; set; }

        public int? PrescriptionMethod { get => _PrescriptionMethod; set => _PrescriptionMethod = value; }

        /// <summary>
        /// OrderType chooses which text OrderItemOverviewDiscription returns; only the value 1 is
        /// tested.
        /// </summary>
        public int? OrderType { get => _orderType; set => _orderType = value; }

        public int? HCPLicenseType { get => _hCPLicenseType; set => _hCPLicenseType = value; }

        public string HCPLicenseTypeName { get; set; }

        public string HCPAdditionalLicenseTypeOrJobRole { get; set; }

        public int? HCPFacilityType { get => _hCPFacilityType; set => _hCPFacilityType = value; }

        public string HCPFacilityTypeName { get; set; }

        public string VacUnit { get => _vacUnit; set => _vacUnit = value; }

        public string VacUnitDescription { get => _vacUnitDesc; set => _vacUnitDesc = value; }

        public string VacUnitName { get; set; }

        public string ReplenishmentPeriod { get => _replenishmentPeriod; set => _replenishmentPeriod = value; }

        public string ReplenishmentPeriodName { get; set; }

        public string ReplenishmentCanisterName { get; set; }

        public string ReplenishmentOption { get => _replenishmentOption; set => _replenishmentOption = value; }

        public string CustomerRentalOrderNo { get => _CustomerRentalOrderNo; set => _CustomerRentalOrderNo = value; }

        public string RentalOrderStatusName { get => _RentalOrderStatusName; set => _RentalOrderStatusName = value; }

        public string CSRName { get; set; }

        public string CSRPhone { get; set; }

        public string CSREmail { get; set; }

        public string DeliveryTrackingID { get; set; }

        public string DeliveryTrackingLink { get; set; }

        public string InventoryFrequencyOfChanges { get => _InventoryFrequencyOfChanges; set => _InventoryFrequencyOfChanges = value; }

        public string InventoryFrequencyOfChangesName { get => _InventoryFrequencyOfChangesName; set => _InventoryFrequencyOfChangesName = value; }

        public string InventoryDressingKits { get => _InventoryDressingKits; set => _InventoryDressingKits = value; }

        public string InventoryDressingKitsName { get => _InventoryDressingKitsName; set => _InventoryDressingKitsName = value; }

        public string InventoryCanisters { get => _InventoryCanisters; set => _InventoryCanisters = value; }

        public string InventoryCanistersName { get => _InventoryCanistersName; set => _InventoryCanistersName = value; }

        public string OrderNotes { get => _OrderNotes; set => _OrderNotes = value; }

        public string ResupplyJustificationName { get; set; }
        public int? ResupplyJustification { get => _ResupplyJustification; set => _ResupplyJustification = value; }

        public string ReplenishmentOptionName { get; set; }

        /// <summary>
        /// Recomputed on each read, from OrderType and three string properties.
        /// </summary>
        public string OrderItemOverviewDiscription
        {
            get
            {
                // A null OrderType compares unequal to 1 and falls to the else branch. Example:
                // OrderType 1 returns ShippingShipToName as stored, null included. OrderType 2
                // with option "A" and period "B" returns "A, B". If both names are null,
                // string.Format renders them as empty and the result is ", ".
                if (OrderType == 1)
                    return ShippingShipToName;
                else
                    return string.Format("{0}, {1}", ReplenishmentOptionName, ReplenishmentPeriodName);
            }
        }

        public string IsHomeCareProvider { get => _IsHomeCareProvider; set => _IsHomeCareProvider = value; }


        public string HProviderName { get; set; }

        public string HProviderFacilityName { get; set; }

        public string HProviderFacilityAddress1 { get; set; }

        public string HProviderFacilityAddress2 { get; set; }

        public string HProviderFacilityCity { get; set; }

        public string HProviderFacilityState { get; set; }

        public string HProviderFacilityPostalCode { get; set; }

        public string HProviderPhoneNo { get => _HProviderPhoneNo; set => _HProviderPhoneNo = value; }
        /// <summary>
        /// The HCPDressing properties hold a second facility's name, phone and address as plain
        /// strings. Nothing here links them to the HCPFacility properties.
        /// </summary>
        public string HCPAdministeringDressingChanges { get; set; }
        public string HCPDressingFacilityName { get; set; }
        public string HCPDressingPhoneNo { get; set; }

        public string HCPDressingStreetAddress1 { get; set; }

        public string HCPDressingStreetAddress2 { get; set; }

        public string HCPDressingZipCode { get; set; }

        public string HCPDressingCity { get; set; }

        public string HCPDressingState { get; set; }
        public string NeedByTime { get; set; }
        /// <summary>
        /// The clinical answers from here on are kept as strings exactly as assigned. Nothing in
        /// this class parses them.
        /// </summary>
        public string PreviousNPWT { get; set; }
        public string NPWTLocation { get; set; }
        public string PreviousNPWTDateInitiated { get; set; }
        public string NutritionStatus { get; set; }
        public string NutritionAction { get; set; }
        public string PreviousTherapies { get; set; }
        public string OtherTherapiesConditionPrevented { get; set; }
        public string ComorbititiesApply { get; set; }
        public string IsComorbititiesDiabeticProgram { get; set; }
        public string ComorbititiesDiabeticProgram { get; set; }
        public string OsteomyelitisPresent { get; set; }
        public string OsteomyelitisTreatmentRegimen { get; set; }
        public string OsteomyelitisRegimenResolve { get; set; }
        public string PrimaryWoundType { get; set; }
        public string PrimaryWoundTypeValue { get; set; }
        public string StageTurnedorPositioned { get; set; }
        public string StageUlcerLocation { get; set; }
        public string StageMoistureManagement { get; set; }
        public string StageGreaterThanThirtyDays { get; set; }
        public string DiabeticUlcer { get; set; }
        public string NeuropathicUlcerPressureReduction { get; set; }
        public string VenousStatisUlcerBandagesApplied { get; set; }
        public string VenousStatisElevationEncouraged { get; set; }
        public string ArterialUlcerPressureRelieved { get; set; }
        public string SurgicallyCreated { get; set; }
        public string SurgicalProcedure { get; set; }
        /// <summary>
        /// Non-nullable DateTime, so an unset procedure date reads as DateTime.MinValue. The other
        /// non-nullable wound dates behave the same way.
        /// </summary>
        public DateTime SurgicalProcedureDate { get; set; }
        public string OtherWoundType { get; set; }
        public string ContributingCauseWoundResult { get; set; }
        public DateTime ContributingCauseAccidentDate { get; set; }
        public string ContributingCauseAccidentType { get; set; }
        public string WoundAge { get; set; }
        public string WoundLocation { get; set; }
        public string Eschar { get; set; }
        public string DebridementAttempt { get; set; }
        public DateTime DebridementDate { get; set; }
        public string DebridementType { get; set; }
        public string DebridementRequired { get; set; }
        public DateTime WoundMeasurementDate { get; set; }
        /// <summary>
        /// The length, width and depth stay strings. They are joined as text in
        /// PrimaryFormattedWoundDimensions and parsed as decimals only inside PrimaryVolume.
        /// </summary>
        public string WoundLength { get; set; }
        public string WoundWidth { get; set; }
        public string WoundDepth { get; set; }
        public string WoundBedTotal { get; set; }
        public string WoundBrightRedTissue { get; set; }
        public string WoundDullTissue { get; set; }
        public string WoundRedTissue { get; set; }
        public string WoundWhiteTissue { get; set; }
        public string WoundYellowSlough { get; set; }
        public string WoundBlackEschar { get; set; }
        public string WoundExudateAmount { get; set; }
        public string WoundExudateAppearance { get; set; }
        public string WoundThickness { get; set; }
        public string WoundMuscleExposed { get; set; }
        public string WoundTunnelingPresent { get; set; }
        /// <summary>
        /// The depth and area pairs feed the PrimaryWoundTunneling and PrimaryWoundUndermining
        /// sentences below.
        /// </summary>
        public string WoundTunnelingLocation1Depth { get; set; }
        public string WoundTunnelingLocation1Area { get; set; }
        public string WoundTunnelingLocation2Depth { get; set; }
        public string WoundTunnelingLocation2Area { get; set; }
        public string WoundUnderminingPresent { get; set; }
        public string WoundUnderminingLocation1Depth { get; set; }
        public string WoundUnderminingLocation1Area { get; set; }
        public string WoundUnderminingLocation2Depth { get; set; }
        public string WoundUnderminingLocation2Area { get; set; }
        /// <summary>
        /// The secondary wound set repeats the primary set field for field. Its computed members
        /// read only these SecondaryWound properties.
        /// </summary>
        public string SecondaryWoundType { get; set; }
        public string SecondaryWoundTypeValue { get; set; }
        public string SecondaryWoundStageTurnedorPositioned { get; set; }
        public string SecondaryWoundStageUlcerLocation { get; set; }
        public string SecondaryWoundStageMoistureManagement { get; set; }
        public string SecondaryWoundStageGreaterThanThirtyDays { get; set; }
        public string SecondaryWoundDiabeticUlcer { get; set; }
        public string SecondaryWoundNeuropathicUlcerPressureReduction { get; set; }
        public string SecondaryWoundVenousStatisUlcerBandagesApplied { get; set; }
        public string SecondaryWoundVenousStatisElevationEncouraged { get; set; }
        public string SecondaryWoundArterialUlcerPressureRelieved { get; set; }
        public string SecondaryWoundSurgicallyCreated { get; set; }
        public string SecondaryWoundSurgicalProcedure { get; set; }
        public DateTime SecondaryWoundSurgicalProcedureDate { get; set; }
        public string SecondaryWoundOtherWoundType { get; set; }
        public string SecondaryWoundContributingCauseResult { get; set; }
        public DateTime SecondaryWoundContributingCauseAccidentDate { get; set; }
        public string SecondaryWoundContributingCauseAccidentType { get; set; }
        public string SecondaryWoundAge { get; set; }
        public string SecondaryWoundLocation { get; set; }
        public string SecondaryWoundEschar { get; set; }
        public string SecondaryWoundDebridementAttempt { get; set; }
        public DateTime SecondaryWoundDebridementDate { get; set; }
        public string SecondaryWoundDebridementType { get; set; }
        public string SecondaryWoundDebridementRequired { get; set; }
        public DateTime SecondaryWoundMeasurementDate { get; set; }
        public string SecondaryWoundLength { get; set; }
        public string SecondaryWoundWidth { get; set; }
        public string SecondaryWoundDepth { get; set; }
        public string SecondaryWoundBedTotal { get; set; }
        public string SecondaryWoundBrightRedTissue { get; set; }
        public string SecondaryWoundDullTissue { get; set; }
        public string SecondaryWoundRedTissue { get; set; }
        public string SecondaryWoundWhiteTissue { get; set; }
        public string SecondaryWoundYellowSlough { get; set; }
        public string SecondaryWoundBlackEschar { get; set; }
        public string SecondaryWoundExudateAmount { get; set; }
        public string SecondaryWoundExudateAppearance { get; set; }
        public string SecondaryWoundThickness { get; set; }
        public string SecondaryWoundMuscleExposed { get; set; }
        public string SecondaryWoundTunnelingPresent { get; set; }
        public string SecondaryWoundTunnelingLocation1Depth { get; set; }
        public string SecondaryWoundTunnelingLocation2Depth { get; set; }
        public string SecondaryWoundTunnelingLocation1Area { get; set; }
        public string SecondaryWoundTunnelingLocation2Area { get; set; }
        public string SecondaryWoundUnderminingPresent { get; set; }
        public string SecondaryWoundUnderminingLocation1Depth { get; set; }
        public string SecondaryWoundUnderminingLocation1Area { get; set; }
        public string SecondaryWoundUnderminingLocation2Depth { get; set; }
        public string SecondaryWoundUnderminingLocation2Area { get; set; }

        /// <summary>
        /// Interpolation renders null parts as empty text. Example: depth "2.5" and area "3" give
        /// "Tunneling of 2.5 cm, at 3 o'clock". With nothing set, the result is "Tunneling of  cm,
        /// at  o'clock".
        /// </summary>
        public string PrimaryWoundTunneling1
        {
            get
            {
                return $"Tunneling of {WoundTunnelingLocation1Depth} cm, at {WoundTunnelingLocation1Area} o'clock";
            }
        }

        /// <summary>
        /// Same sentence as the first tunneling location, built from the second depth and area
        /// pair.
        /// </summary>
        public string PrimaryWoundTunneling2
        {
            get
            {
                return $"Tunneling of {WoundTunnelingLocation2Depth} cm, at {WoundTunnelingLocation2Area} o'clock";
            }
        }

        /// <summary>
        /// Unlike tunneling, the area is appended as given, without "at ... o'clock". Example:
        /// depth "1" and area "3" give "Undermining of 1 cm, 3".
        /// </summary>
        public string PrimaryWoundUndermining1
        {
            get
            {
                return $"Undermining of {WoundUnderminingLocation1Depth} cm, {WoundUnderminingLocation1Area}";
            }
        }

        /// <summary>
        /// Same pattern as the first undermining location, using the second pair.
        /// </summary>
        public string PrimaryWoundUndermining2
        {
            get
            {
                return $"Undermining of {WoundUnderminingLocation2Depth} cm, {WoundUnderminingLocation2Area}";
            }
        }

        /// <summary>
        /// Mirrors PrimaryWoundTunneling1, reading the secondary wound's location 1 fields.
        /// </summary>
        public string SecondaryWoundTunneling1
        {
            get
            {
                return $"Tunneling of {SecondaryWoundTunnelingLocation1Depth} cm, at {SecondaryWoundTunnelingLocation1Area} o'clock";
            }
        }

        /// <summary>
        /// Mirrors PrimaryWoundTunneling2 for the secondary wound.
        /// </summary>
        public string SecondaryWoundTunneling2
        {
            get
            {
                return $"Tunneling of {SecondaryWoundTunnelingLocation2Depth} cm, at {SecondaryWoundTunnelingLocation2Area} o'clock";
            }
        }

        /// <summary>
        /// Mirrors PrimaryWoundUndermining1 for the secondary wound.
        /// </summary>
        public string SecondaryWoundUndermining1
        {
            get
            {
                return $"Undermining of {SecondaryWoundUnderminingLocation1Depth} cm, {SecondaryWoundUnderminingLocation1Area}";
            }
        }

        /// <summary>
        /// Mirrors PrimaryWoundUndermining2 for the secondary wound.
        /// </summary>
        public string SecondaryWoundUndermining2
        {
            get
            {
                return $"Undermining of {SecondaryWoundUnderminingLocation2Depth} cm, {SecondaryWoundUnderminingLocation2Area}";
            }
        }

        /// <summary>
        /// Joins the three raw strings with " x " and adds no unit. Example: "4", "3" and "0.5"
        /// give "4 x 3 x 0.5".
        /// </summary>
        public string PrimaryFormattedWoundDimensions
        {
            get
            {
                return $"{WoundLength} x {WoundWidth} x {WoundDepth}";
            }
        }

        /// <summary>
        /// Multiplies length, width and depth as decimals and formats the product with "#####.#".
        /// The result has at most one decimal place and drops the point when the fraction rounds
        /// away. Example: 4 x 3 x 0.5 = 6.0 gives "6", and 1.26 x 1 x 1 gives "1.3". A product of
        /// zero formats as an empty string. A null dimension converts to 0, so it also yields an
        /// empty string.
        /// </summary>
        public string PrimaryVolume
        {
            get
            {
                // Convert.ToDecimal parses with the current culture. Text it cannot parse, or a
                // value or product too large for decimal, throws inside this try.
                try
                {
                    return (Convert.ToDecimal(WoundLength) * Convert.ToDecimal(WoundWidth) * Convert.ToDecimal(WoundDepth)).ToString("#####.#");
                }
                catch
                {
                    // A failure returns the same empty string a zero volume produces, so callers
                    // cannot tell the two apart.
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// Secondary-wound counterpart of PrimaryFormattedWoundDimensions.
        /// </summary>
        public string SecondaryFormattedWoundDimensions
        {
            get
            {
                return $"{SecondaryWoundLength} x {SecondaryWoundWidth} x {SecondaryWoundDepth}";
            }
        }

        /// <summary>
        /// Same parsing, formatting and failure rules as PrimaryVolume, applied to the secondary
        /// wound's dimensions.
        /// </summary>
        public string SecondaryVolume
        {
            get
            {
                try
                {
                    return (Convert.ToDecimal(SecondaryWoundLength) * Convert.ToDecimal(SecondaryWoundWidth) * Convert.ToDecimal(SecondaryWoundDepth)).ToString("#####.#");
                }
                catch
                {
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// When the appearance is null or empty, the amount is returned alone. Otherwise the result
        /// is "amount - appearance". Example: "Moderate" and "Clear" give "Moderate - Clear". A
        /// null amount with an appearance set gives " - Clear".
        /// </summary>
        public string WoundExudateDisplay
        {
            get
            {
                return (String.IsNullOrEmpty(WoundExudateAppearance)) ? WoundExudateAmount : WoundExudateAmount + " - " + WoundExudateAppearance;
            }
        }

        /// <summary>
        /// Same rule as WoundExudateDisplay, using the secondary wound's amount and appearance.
        /// </summary>
        public string SecondaryWoundExudateDisplay
        {
            get
            {
                return (String.IsNullOrEmpty(SecondaryWoundExudateAppearance)) ? SecondaryWoundExudateAmount : SecondaryWoundExudateAmount + " - " + SecondaryWoundExudateAppearance;
            }
        }
        /// <summary>
        /// Plain settable text. No computed member in this class reads it.
        /// </summary>
        public string WoundLocationWritten { get; set; }
        public string SecondaryWoundLocationWritten { get; set; }
    }
    /// <summary>
    /// Wraps a list of orders under a property named Order. The list is null until assigned, since
    /// it has no initializer.
    /// </summary>
    public class Orders
    {
        public List<Order> Order { get; set; }
    }
    /// <summary>
    /// Adds one more level of nesting, so the orders are reached as response.Orders.Order.
    /// </summary>
    public class OrdersResponse
    {
        public Orders Orders { get; set; }
    }
    /// <summary>
    /// Unlike Orders, this wrapper starts with an empty list. Reading Photo gives null only if null
    /// was assigned.
    /// </summary>
    public class OrderPhotos
    {
        public List<PrescriptionPhoto> Photo { get { return _Photos; } set { _Photos = value; } }
        /// <summary>
        /// Initialised at construction, so callers can add photos without creating the list first.
        /// </summary>
        List<PrescriptionPhoto> _Photos = new List<PrescriptionPhoto>();
    }
    /// <summary>
    /// Wraps patient records. The list is null until assigned.
    /// </summary>
    public class GetPatientInfoList
    {
        public List<GetPatientInfo> GetPatientInfoListData { get; set; }
    }
}
