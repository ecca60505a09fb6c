/*
 * Builds lists of PickerOption entries from several kinds of service entities, and holds the
 * string and int codes that travel to and from the service. Every builder follows the same path.
 * It starts from a new empty list, adds a blank first entry only when the source has items and
 * withEmptyTop is true, then maps each item to a Description and a Value in the order the source
 * gives. The nested static classes are plain constant groups with no behaviour, grouped by the
 * area they belong to. VersionHelper shortens a version string to its first two parts. Nothing
 * here keeps state between calls, so the methods can be called in any order.
 */
using beldeLin.Controls.iOnHealingDataEntities;
using System;
using System.Collections.Generic;

namespace beldeLin.Controls
{
    /// <summary>
    /// Turns service entities into picker options and holds the string and int codes exchanged with
    /// the service. The code values must match the service exactly.
    /// </summary>
    public static class LookUpConverters
    {
        /// <summary>
        /// An empty list gives an empty result with no blank entry, so callers cannot assume the
        /// first item is blank. A null list throws.
        /// </summary>
        public static List<PickerOption> GetPickerOptionsFromPostalCode(this List<City> cities, bool withEmptyTop = true, bool withState = true)
        {
            // Each call allocates its own list, so a caller can add to or reorder the result
            // without changing what later calls return.
            List<PickerOption> pickeroptions = new List<PickerOption>();
            // For two cities A in ST1 and B in ST2 with both flags left true, the result has three
            // entries: the blank one, then "A, ST1" and "B, ST2", in that order.
            if (cities.Count > 0)
            {
                // The blank entry has an empty string in both Description and Value, so a
                // selection handler can treat an empty Value as "nothing chosen".
                if (withEmptyTop)
                    pickeroptions.Add(new PickerOption { Description = "", Value = "" });
                // Cities are neither sorted nor de-duplicated, so two cities with the same name
                // and state give two identical options.
                foreach (var item in cities)
                {
                    if (withState)
                    {
                        // With the state shown, Value carries "City, ST" rather than the bare city
                        // name, so code reading the selection must split it.
                        pickeroptions.Add(new PickerOption { Description = $"{item.CityName}, {item.StateCode}", Value = $"{item.CityName}, {item.StateCode}" });
                    }
                    else
                    {
                        // Without the state, same-named cities in different states give identical
                        // Description and Value, so the selection cannot tell them apart.
                        pickeroptions.Add(new PickerOption { Description = $"{item.CityName}", Value = $"{item.CityName}" });
                    }
                }
            }
            // An empty input still returns a list rather than null.
            return pickeroptions;
        }

        /// <summary>
        /// Unlike the other builders this is not an extension method, so it must be called as
        /// LookUpConverters.GetPickerOptionsFromAccount(list). A null list throws at the Count
        /// check, and an empty list gives an empty result with no blank entry.
        /// </summary>
        public static List<PickerOption> GetPickerOptionsFromAccount(List<CustomerAccount> accountItems, bool withEmptyTop = true)
        {
            // A new list is built per call, as in the other builders.
            List<PickerOption> pickeroptions = new List<PickerOption>();
            // The blank entry depends on this check, so an empty account list never produces a
            // lone blank option.
            if (accountItems.Count > 0)
            {
                // Value for the blank entry is an empty string, which no real SiteUseID is
                // compared against here.
                if (withEmptyTop)
                    pickeroptions.Add(new PickerOption { Description = "", Value = "" });
                foreach (var item in accountItems)
                {
                    // The description comes from ToString on the account, so the picker text
                    // depends on how that override is written.
                    pickeroptions.Add(new PickerOption { Description = item.ToString(), Value = item.SiteUseID });
                }
            }
            // The returned options follow the order of accountItems.
            return pickeroptions;
        }

        /// <summary>
        /// This overload is chosen when the list holds LookupItem, because C# picks among the
        /// same-named overloads by the list's element type at compile time.
        /// </summary>
        public static List<PickerOption> GetPickerOptionsFromLookUps(this List<LookupItem> lookupItems, bool withEmptyTop = true)
        {
            List<PickerOption> pickeroptions = new List<PickerOption>();
            // An empty list yields an empty result and a null list throws, as in the other
            // builders.
            if (lookupItems.Count > 0)
            {
                // The blank top entry is added once, before any item.
                if (withEmptyTop)
                    pickeroptions.Add(new PickerOption { Description = "", Value = "" });
                foreach (var item in lookupItems)
                {
                    // LookupItem's description and value are copied without trimming or other
                    // change, so Value is exactly the string the item carries.
                    pickeroptions.Add(new PickerOption { Description = item.LookupDescription, Value = item.LookupValue });
                }
            }
            // Callers get the mapped options in the same order as lookupItems.
            return pickeroptions;
        }

        /// <summary>
        /// extendedDescription changes both fields: the alternate name with the product code
        /// instead of the product name with the product ID. Selection handlers must read Value with
        /// the same flag.
        /// </summary>
        public static List<PickerOption> GetPickerOptionsFromLookUps(this List<Product> lookupItems, bool withEmptyTop = true, bool extendedDescription = false)
        {
            // The new list keeps the result independent of the source list.
            List<PickerOption> pickeroptions = new List<PickerOption>();
            if (lookupItems.Count > 0)
            {
                // The blank option precedes the products only when at least one product exists.
                if (withEmptyTop)
                    pickeroptions.Add(new PickerOption { Description = "", Value = "" });
                foreach (var item in lookupItems)
                {
                    // The flag is fixed for the whole loop, so one result always uses a single
                    // pair of fields and never mixes the two.
                    if (extendedDescription)
                    {
                        // With the flag set, a product shows AlternateName1 and its Value is
                        // ProductCode.
                        pickeroptions.Add(new PickerOption { Description = item.AlternateName1, Value = item.ProductCode });
                    }
                    else
                    {
                        // By default, a product shows ProductName and its Value is ProductID.
                        pickeroptions.Add(new PickerOption { Description = item.ProductName, Value = item.ProductID });
                    }
                }
            }
            return pickeroptions;
        }

        /// <summary>
        /// The overload for List&lt;Size&gt; maps Name to Description and ID to Value.
        /// </summary>
        public static List<PickerOption> GetPickerOptionsFromLookUps(this List<Size> lookupItems, bool withEmptyTop = true)
        {
            List<PickerOption> pickeroptions = new List<PickerOption>();
            if (lookupItems.Count > 0)
            {
                // As elsewhere, the blank entry appears only when sizes are present.
                if (withEmptyTop)
                    pickeroptions.Add(new PickerOption { Description = "", Value = "" });
                foreach (var item in lookupItems)
                {
                    pickeroptions.Add(new PickerOption { Description = item.Name, Value = item.ID });
                }
            }
            // The result holds one option per size, plus the blank one when requested.
            return pickeroptions;
        }

        /// <summary>
        /// The overload for List&lt;ClinicalDocumentType&gt; sets the same ID in two forms: as a
        /// number in ID and as a string in Value.
        /// </summary>
        public static List<PickerOption> GetPickerOptionsFromLookUps(this List<ClinicalDocumentType> lookupItems, bool withEmptyTop = true)
        {
            List<PickerOption> pickeroptions = new List<PickerOption>();
            if (lookupItems.Count > 0)
            {
                // The blank entry's ID is left at its default because only Description and Value
                // are set.
                if (withEmptyTop)
                    pickeroptions.Add(new PickerOption { Description = "", Value = "" });
                foreach (var item in lookupItems)
                {
                    // This is the only builder that also fills ID; Value holds the same document
                    // type ID as a string.
                    pickeroptions.Add(new PickerOption { Description = item.DocumentType, ID = item.ClinicalDocTypeID, Value = item.ClinicalDocTypeID.ToString() });
                }
            }
            // The result holds one option per document type, in input order.
            return pickeroptions;
        }

        /// <summary>
        /// Each constant's value is identical to its own name. The HCP_-prefixed and unprefixed
        /// groups are not mirror images: stripping HCP_ from HCP_CYLEVANPLUSPATIENTS gives a name
        /// that has no constant in the second group.
        /// </summary>
        public static class AccessPermissions
        {
            public const string HCP_CYLEVANPLUSPATIENTS = "HCP_CYLEVANPLUSPATIENTS";
            public const string HCP_CYLEVANPLUS = "HCP_CYLEVANPLUS";
            public const string HCP_CONNECTCONSULT = "HCP_CONNECTCONSULT";
            public const string HCP_ORDERS = "HCP_ORDERS";
            public const string HCP_MANAGEOUTCOMES = "HCP_MANAGEOUTCOMES";
            public const string HCP_AWDDISTRIBUTOR = "HCP_AWDDISTRIBUTOR";

            /// <summary>
            /// The prefixed group continues here with three more names.
            /// </summary>
            public const string HCP_PRODUCTNAVIGATOR = "HCP_PRODUCTNAVIGATOR";
            public const string HCP_PRODUCTPORFOLIO = "HCP_PRODUCTPORFOLIO";
            public const string HCP_VIDEOTUTORIALS = "HCP_VIDEOTUTORIALS";

            /// <summary>
            /// Unprefixed group, whose values carry no HCP_ prefix.
            /// </summary>
            public const string CYLEVANPLUS = "CYLEVANPLUS";
            public const string CONNECTCONSULT = "CONNECTCONSULT";
            public const string ORDERS = "ORDERS";
            public const string QUICKTRACK = "QUICKTRACK";
            public const string AWDDIUSTRIBUTOR = "AWDDIUSTRIBUTOR";

            public const string PRODUCTNAVIGATOR = "PRODUCTNAVIGATOR";
            public const string PRODUCTPORFOLIO = "PRODUCTPORFOLIO";
            public const string VIDEOTUTORIALS = "VIDEOTUTORIALS";
        }

        /// <summary>
        /// Each value drops the SCROLLINGOPTION_ prefix and the underscores of its constant name.
        /// </summary>
        public static class ScrollingOptionTypes
        {
            /// <summary>
            /// These strings are sent as keys to the service, so each must match the service
            /// exactly.
            /// </summary>
            public const string SCROLLINGOPTION_FACILITY_TYPE = "FACILITYTYPES";
            /// <summary>
            /// The distributor variant is a separate key from the plain facility type key above.
            /// </summary>
            public const string SCROLLINGOPTION_DISTRIBUTOR_FACILITY_TYPE = "DISTRIBUTORFACILITYTYPES";
            /// <summary>
            /// The product-selection variant is a third, separate key for facility types.
            /// </summary>
            public const string SCROLLINGOPTION_PRODUCT_SELECTION_FACILITY_TYPE = "PRODUCTSELECTIONFACILITYTYPES";

            /// <summary>
            /// "WOUNDTYPES" here is a different string from the WOUND_TYPE and
            /// CYLEVANPLUS_WOUNDTYPE lookup types further down.
            /// </summary>
            public const string SCROLLINGOPTION_WOUND_TYPE = "WOUNDTYPES";
            public const string SCROLLINGOPTION_DRAINAGE = "DRAINAGES";

            /// <summary>
            /// The two category keys differ from the ProductLinkTypes values, e.g.
            /// "VIDEOPRODUCTCATEGORIES" versus "VIDEOPRODUCT".
            /// </summary>
            public const string SCROLLINGOPTION_VIDEO_PRODUCT_CATEGORY = "VIDEOPRODUCTCATEGORIES";
            public const string SCROLLINGOPTION_PRODUCT_PORTFOLIO_CATEGORY = "PRODUCTPORTFOLIOCATEGORIES";
        }

        /// <summary>
        /// The codes are stored as strings to match the lookup values returned by the service.
        /// </summary>
        public static class QuickTrackProductType
        {
            /// <summary>
            /// Only two product type codes are defined in this group.
            /// </summary>
            public const string QUATALIX = "4";
            public const string NPWT = "5";
        }

        /// <summary>
        /// Closed is "0" rather than the next digit, so the code order is not New, Open, Closed
        /// when compared as strings or numbers.
        /// </summary>
        public static class LeadStatus
        {
            public const string New = "1";
            public const string Open = "2";
            public const string Closed = "0";
        }

        /// <summary>
        /// These are the same three digits as LeadStatus, and New and Open match
        /// LOOKUPVALUE_CONSULTSTATUS_NEW and OPEN below, so changing one set without the others
        /// makes them disagree.
        /// </summary>
        public static class ConsultStatus
        {
            public const string New = "1";
            public const string Open = "2";
            public const string Closed = "0";
        }

        /// <summary>
        /// Continue through Hold use the same digits as the LOOKUPVALUE_THERAPYSTATUS constants
        /// below; None "0" has no counterpart there.
        /// </summary>
        public static class TherapyStatus
        {
            /// <summary>
            /// These same digits are the keys the cell image converters switch on.
            /// </summary>
            public const string None = "0";
            /// <summary>
            /// HoldResumption is "2" while Hold is "4", so the digit order does not group the two
            /// hold states together.
            /// </summary>
            public const string Continue = "1";
            public const string HoldResumption = "2";
            public const string Discontinue = "3";
            public const string Hold = "4";
        }

        /// <summary>
        /// Uses the same "1" and "2" as VascularFunction, so the class name is what tells the two
        /// apart.
        /// </summary>
        public static class NutritionalStatus
        {
            public const string Adequate = "1";
            public const string Inadequate = "2";
        }

        /// <summary>
        /// Same digits as NutritionalStatus.
        /// </summary>
        public static class VascularFunction
        {
            public const string Adequate = "1";
            public const string Inadequate = "2";
        }

        /// <summary>
        /// Unlike the other code sets, these are ints.
        /// </summary>
        public static class OrderType
        {
            /// <summary>
            /// Because these are ints, comparing them with the string codes needs a conversion; "1"
            /// == 1 does not compile.
            /// </summary>
            public const int Therapy = 1;
            public const int Disposables = 2;
        }

        public static class ProductLinkTypes
        {
            /// <summary>
            /// Each value is the constant name without its PRODUCTLINKS_ prefix, except VIDEOS maps
            /// to "VIDEOPRODUCT" and TREATMENT to "TREATMENTPRODUCT".
            /// </summary>
            public const string PRODUCTLINKS_PRODUCT_PORTFOLIO = "PRODUCTPORTFOLIO";
            public const string PRODUCTLINKS_PRODUCT_VIDEOS = "VIDEOPRODUCT";
            public const string PRODUCTLINKS_PRODUCT_TREATMENT = "TREATMENTPRODUCT";
        }

        /// <summary>
        /// Values repeat across groups, so "1" is meaningful only together with its lookup type.
        /// </summary>
        public static class LookUpTypeValues
        {
            /// <summary>
            /// The site type codes are not contiguous: 1, 7 and 5 are declared in that order.
            /// </summary>
            public const string LOOKUPVALUE_SITETYPE_PRIVATE = "1";
            public const string LOOKUPVALUE_SITETYPE_READYCARE = "7";
            public const string LOOKUPVALUE_SITETYPE_HOSPITAL = "5";

            /// <summary>
            /// For example, MEDICARE "1" equals SITETYPE_PRIVATE "1", and MANAGEDMEDICAID "7" below
            /// equals SITETYPE_READYCARE "7".
            /// </summary>
            public const string LOOKUPVALUE_INSURANCETYPEMEDICARE = "1";
            public const string LOOKUPVALUE_INSURANCETYPEMEDICAID = "2";
            public const string LOOKUPVALUE_INSURANCEPROVIDER_HEALTHINSURANCE = "3";
            public const string LOOKUPVALUE_INSURANCEPROVIDER_MEDICAREADVANTAGE = "5";

            public const string LOOKUPVALUE_MANAGEDMEDICAID = "7";

            /// <summary>
            /// These are declared in descending order, 3, 2, 1.
            /// </summary>
            public const string LOOKUPVALUE_PRESCRIPTIONMETHOD_FAXINLATER = "3";
            public const string LOOKUPVALUE_PRESCRIPTIONMETHOD_EPRESCRIPTION = "2";
            public const string LOOKUPVALUE_PRESCRIPTIONMETHOD_RXPHOTO = "1";

            /// <summary>
            /// The password request method codes go with the LOOKUP_PASSWORD_REQUEST_METHOD lookup
            /// type in LookUpTypes.
            /// </summary>
            public const string LOOKUP_PASSWORD_REQUEST_METHOD_EMAIL = "1";
            public const string LOOKUP_PASSWORD_REQUEST_METHOD_SMS = "2";

            //Therapy status
            public const string LOOKUPVALUE_THERAPYSTATUS_CONTINUE = "1";
            /// <summary>
            /// This repeats TherapyStatus.HoldResumption; both must stay equal.
            /// </summary>
            public const string LOOKUPVALUE_THERAPYSTATUS_HOLDRESUMPTION = "2";
            public const string LOOKUPVALUE_THERAPYSTATUS_DISCONTINUE = "3";
            public const string LOOKUPVALUE_THERAPYSTATUS_HOLD = "4";

            //product type
            public const string PRODUCTVALUE_PRODUCTTYPE_MAINDRESSING = "1";
            /// <summary>
            /// The additional dressing code follows the main dressing code "1".
            /// </summary>
            public const string PRODUCTVALUE_PRODUCTTYPE_ADDITIONALDRESSING = "2";

            /// <summary>
            /// The two replenishment option codes pair with
            /// LOOKUP_THERAPYREPLENISHMENTOPTION_OPTIONS in LookUpTypes.
            /// </summary>
            public const string LOOKUP_THERAPYREPLENISHMENTOPTION_SELECTDRESSINGSANDSUPPLIES = "1";
            public const string LOOKUP_THERAPYREPLENISHMENTOPTION_RESUPPLYPREVIOUSORDER = "2";

            //exudate options
            public const string LOOKUPVALUE_EXUDATE_NONE = "1";

            //consult status

            public const string LOOKUPVALUE_CONSULTSTATUS_NEW = "1";
            /// <summary>
            /// Open is "2", matching ConsultStatus.Open.
            /// </summary>
            public const string LOOKUPVALUE_CONSULTSTATUS_OPEN = "2";
            /// <summary>
            /// The new-activity flag shares "1" with the NEW status, so the constant used decides
            /// the meaning.
            /// </summary>
            public const string LOOKUPVALUE_CONSULTNEWACTIVITY = "1";

            //patient status
            public const string LOOKUPVALUE_APLUSPATIENTNEWACTIVITY = "1";
            /// <summary>
            /// As with consults, the new-activity code and the NEW status are both "1".
            /// </summary>
            public const string LOOKUPVALUE_APLUSPATIENTSTATUSNEW = "1";
            public const string LOOKUPVALUE_APLUSPATIENTSTATUSOPEN = "2";
            /// <summary>
            /// Discharged "3" sits between Open "2" and Closed "0", which keeps the New/Open/Closed
            /// digits of LeadStatus and adds one more.
            /// </summary>
            public const string LOOKUPVALUE_APLUSPATIENTSTATUSDISCHARGED = "3";
            public const string LOOKUPVALUE_APLUSPATIENTSTATUSCLOSED = "0";

            /// <summary>
            /// The discharge wound status codes run 1 to 5 with no gaps.
            /// </summary>
            public const string LOOKUPVALUE_APLUSDISCHARGEWOUNDSTATUS_ADEQUATEGRANULATION = "1";
            public const string LOOKUPVALUE_APLUSDISCHARGEWOUNDSTATUS_NONCOMPLIANT = "2";
            public const string LOOKUPVALUE_APLUSDISCHARGEWOUNDSTATUS_FACILITYDISCHARGED = "3";
            public const string LOOKUPVALUE_APLUSDISCHARGEWOUNDSTATUS_PATIENTEXPIRED = "4";
            public const string LOOKUPVALUE_APLUSDISCHARGEWOUNDSTATUS_WOUNDUNRESPONSIVE = "5";
        }

        /// <summary>
        /// Lookup type names sent to the service. The constant names do not always match their
        /// values (for example SUPPORTSURFACE maps to SUPPORTSERVICETYPE), so use the value when
        /// checking what the service receives.
        /// </summary>
        public static class LookUpTypes
        {
            /// <summary>
            /// These values drop the LOOKUP_ prefix. Some also drop SITECORE_, e.g.
            /// LOOKUP_SITECORE_EULA sends "EULA".
            /// </summary>
            public const string LOOKUP_SITECORE_PASSWORD = "SITECORE_PASSWORD";
            public const string LOOKUP_SITECORE_EULA = "EULA";
            public const string LOOKUP_SITECORE_PRIVACY_POLICY = "PRIVACY_POLICY";
            public const string LOOKUP_SITECORE = "SITECORE";
            public const string LOOKUP_SITECORE_SMS_TERMS = "SMS_TERMS";
            public const string LOOKUP_SOLVALIA800_DIAL_PAUSE = "SOLVALIA800_DIAL_PAUSE";
            public const string LOOKUP_SITECORE_HIPAA_PRIVACY = "HIPAA_PRIVACY";
            public const string LOOKUP_LICENSE_TYPE = "LICENSE_TYPE";

            /// <summary>
            /// The communication type constant sends "COMMUNICATION_METHOD", not
            /// "COMMUNICATION_TYPE".
            /// </summary>
            public const string LOOKUP_COMPANY_TYPE = "COMPANY_TYPE";
            public const string LOOKUP_COMMUNICATION_TYPE = "COMMUNICATION_METHOD";
            public const string LOOKUP_PASSWORD_REQUEST_METHOD = "PASSWORD_REQUEST_METHOD";
            public const string LOOKUP_CYLEVANPLUS_REGISTRATION_REASON = "CYLEVANPLUS_REGISTRATION_REASON";
            public const string LOOKUP_CYLEVANPLUS_GENDER = "CYLEVANPLUS_GENDER";
            public const string LOOKUP_CYLEVANPLUS_ETHNICITY = "CYLEVANPLUS_ETHNICITY";
            public const string LOOKUP_CYLEVANPLUS_INFECTIONSYMPTOMS = "CYLEVANPLUS_INFECTIONSYMPTOMS";
            public const string LOOKUP_CYLEVANPLUS_INCONTINENCE = "CYLEVANPLUS_INCONTINENCE";
            public const string LOOKUP_CYLEVANPLUS_VASCULARFUNCTION = "CYLEVANPLUS_VASCULARFUNCTION";
            public const string LOOKUP_CYLEVANPLUS_NUTRITIONSTATUS = "CYLEVANPLUS_NUTRITIONSTATUS";
            public const string LOOKUP_CYLEVANPLUS_COMORBIDITIES = "CYLEVANPLUS_COMORBIDITIES";

            //Cylevan+ TurningSchedule etc Look Up types
            public const string LOOKUP_CYLEVANPLUS_CAPILLARYREFILL = "CYLEVANPLUS_CAPILLARYREFILL";
            /// <summary>
            /// The CYLEVANPLUS lookup types keep the prefix in their values, with an underscore
            /// after it.
            /// </summary>
            public const string LOOKUP_CYLEVANPLUS_TURNINGSCHEDULE = "CYLEVANPLUS_TURNINGSCHEDULE";
            public const string LOOKUP_CYLEVANPLUS_SUPPORTSURFACE = "CYLEVANPLUS_SUPPORTSERVICETYPE";
            public const string LOOKUP_CYLEVANPLUS_OFFLOADING = "CYLEVANPLUS_OFFLOADING";
            public const string LOOKUP_CYLEVANPLUS_WOUNDEDGES = "CYLEVANPLUS_WOUNDEDGES";
            public const string LOOKUP_CYLEVANPLUS_PERIWOUND = "CYLEVANPLUS_PERIWOUND";
            /// <summary>
            /// The name is plural but the value is singular, "CYLEVANPLUS_WOUNDTYPE".
            /// </summary>
            public const string LOOKUP_CYLEVANPLUS_WOUNDTYPES = "CYLEVANPLUS_WOUNDTYPE";
            /// <summary>
            /// The value adds an underscore, "DISCHARGE_WOUNDSTATUS", that the constant name lacks.
            /// </summary>
            public const string LOOKUP_CYLEVANPLUS_DISCHARGEWOUNDSTATUS = "CYLEVANPLUS_DISCHARGE_WOUNDSTATUS";
            //vac options
            public const string LOOKUP_VAC_OPTIONS = "VAC_OPTION";
            /// <summary>
            /// Each value here spells out words that the constant name runs together, e.g.
            /// DERMALREPLACEMENT becomes "DERMAL_REPLACEMENT_OPTION".
            /// </summary>
            public const string LOOKUP_DERMALREPLACEMENT_OPTIONS = "DERMAL_REPLACEMENT_OPTION";
            public const string LOOKUP_ADVANCEDDRESSINGS_OPTIONS = "ADVANCED_DRESSING_OPTION";
            public const string LOOKUP_SERVICES_OPTIONS = "SERVICES_OPTION";
            public const string LOOKUP_FOLLOWUP_OPTIONS = "FOLLOWUP_OPTION";
            /// <summary>
            /// Consult status is sent as "CONSULTATION_STATUS", and lead status two lines below as
            /// "INFORMATION_REQUEST_STATUS".
            /// </summary>
            public const string LOOKUP_CONSULTSTATUS_OPTIONS = "CONSULTATION_STATUS";
            public const string LOOKUP_ORDERSTATUS_OPTIONS = "ORDER_STATUS";
            public const string LOOKUP_LEADSTATUS_OPTIONS = "INFORMATION_REQUEST_STATUS";

            /// <summary>
            /// The plain wound location and type keys are separate from the _THERAPY keys that
            /// follow, so each pair returns its own list.
            /// </summary>
            public const string LOOKUP_WOUNDLOCATION_OPTIONS = "WOUND_LOCATION";
            public const string LOOKUP_WOUNDTYPE_OPTIONS = "WOUND_TYPE";
            public const string LOOKUP_WOUND_LOCATION_THERAPY_OPTIONS = "WOUND_LOCATION_THERAPY";
            public const string LOOKUP_WOUND_TYPE_THERAPY_OPTIONS = "WOUND_TYPE_THERAPY";
            public const string LOOKUP_WOUNDAPPEARANCE_OPTIONS = "WOUND_BED_APPEARANCE";
            public const string LOOKUP_WOUNDAGE_OPTIONS = "WOUND_AGE_TYPE";
            public const string LOOKUP_EXUDATEAMOUNT_OPTIONS = "WOUND_EXUDATE_AMOUNT_TYPE";
            /// <summary>
            /// Some values carry an _XF suffix that the constant names omit, so search by value
            /// when tracing a request.
            /// </summary>
            public const string LOOKUP_EXUDATEAPPEARANCE_OPTIONS = "WOUND_EXUDATE_APPEARANCE_TYPE_XF";

            public const string LOOKUP_SITETYPE_OPTIONS = "SITE_TYPE";
            public const string LOOKUP_STATE_OPTIONS = "STATE";
            public const string LOOKUP_THERAPYDURATION_OPTIONS = "THERAPY_DURATION";

            /// <summary>
            /// The value carries a suffix beyond what the constant name shows.
            /// </summary>
            public const string LOOKUP_PRESCRIPTIONMETHOD_OPTIONS = "PRESCRIPTION_METHOD_TYPE_XF_SCANNER";
            public const string LOOKUP_INSURANCEPROVIDER_OPTIONS = "INSURANCE_PROVIDER_TYPE";
            public const string LOOKUP_TRANSITIONREASON_OPTIONS = "TRANSITION_REASON_TYPE";
            public const string LOOKUP_VACTHERAPYUNIT_OPTIONS = "VAC_THERAPY_UNIT_XF";
            public const string LOOKUP_VACTHERAPYUNITCANISTERS_OPTIONS = "VAC_THERAPY_UNIT_CANISTER_XF";
            public const string LOOKUP_THERAPYREPLENISHMENTPERIOD_OPTIONS = "THERAPY_REPLENISHMENT_PERIOD_XF";
            public const string LOOKUP_THERAPYREPLENISHMENTOPTION_OPTIONS = "THERAPY_REPLENISHMENT_OPTION";
            public const string LOOKUP_DEBRIDEMENT_OPTIONS = "DEBRIDEMENT_TYPE";

            /// <summary>
            /// The three assessment lookup types each keep the ASSESSMENT_ prefix in their values.
            /// </summary>
            public const string LOOKUP_ASSESSMENTTHERAPYSTATUS_OPTIONS = "ASSESSMENT_THERAPY_STATUS";
            public const string LOOKUP_ASSESSMENTHOLDREASON_OPTIONS = "ASSESSMENT_HOLD_REASON";
            public const string LOOKUP_ASSESSMENTDISCHARGEREASON_OPTIONS = "ASSESSMENT_DISCHARGE_REASON";

            public const string LOOKUP_TREATMENTGOAL_OPTIONS = "TREATMENT_GOAL";

            /// <summary>
            /// The inventory values match their constant names minus the LOOKUP_ prefix.
            /// </summary>
            public const string LOOKUP_INVENTORY_FREQUENCYOFDRESSINGCHANGES = "INVENTORY_FREQUENCYOFDRESSINGCHANGES";
            public const string LOOKUP_INVENTORY_DRESSINGKITS = "INVENTORY_DRESSINGKITS";
            public const string LOOKUP_INVENTORY_CANISTERS = "INVENTORY_CANISTERS";
            public const string LOOKUP_RESUPPLY_JUSTIFICATIONS = "RESUPPLY_JUSTIFICATIONS";

            /// <summary>
            /// "COMORBIDITIES" is a different key from "CYLEVANPLUS_COMORBIDITIES" above.
            /// </summary>
            public const string LOOKUP_COMORBIDITIES = "COMORBIDITIES";
        }
    }

    /// <summary>
    /// This class sits beside LookUpConverters in the namespace, not inside it, and shares nothing
    /// with it.
    /// </summary>
    public static class VersionHelper
    {
        /// <summary>
        /// Keeps only the first two dot-separated parts, e.g. "12.4.1" gives "12.4". A version with
        /// no dot, e.g. "12", is returned as it is, and a null version throws.
        /// </summary>
        public static string iOSMajorMediumVersion(string version)
        {
            // Split keeps empty parts, so "12." becomes ["12", ""] and yields "12.", and ".5"
            // yields ".5".
            string[] splittedVersion = version.Split('.');
            // Parts past the second are dropped without being checked, so "12.4.x" also gives
            // "12.4".
            return splittedVersion.Length > 1 ? $"{splittedVersion[0]}.{splittedVersion[1]}" : version;
        }

        /// <summary>
        /// Same rule as the iOS helper: "9.0.1" gives "9.0".
        /// </summary>
        public static string AndroidMajorMediumVersion(string version)
        {
            // This is a separate copy of the same logic, so a change to the iOS helper does not
            // reach this one.
            string[] splittedVersion = version.Split('.');
            // A single part such as "9" comes back as the same string instance that was passed in.
            return splittedVersion.Length > 1 ? $"{splittedVersion[0]}.{splittedVersion[1]}" : version;
        }
    }
}
