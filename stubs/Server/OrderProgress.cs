// Stand-in for the app's backend web services: how orders move on, and what the order system
// reports about them (status and tracking, clinical information, due wound assessments).
//
// Orders progress by age. Every OrderStageSeconds (Data/app.json) after it was placed, an order
// moves one stage on:
//   therapy (rental) orders: Received, Benefits Verified, Release to Ship, Out for Delivery,
//     Delivered, Therapy;
//   supply orders: Received, Release to Ship, Out for Delivery, Delivered;
//   resupplies on a rental order: PENDING, RELEASED, SHIPPED, DELIVERED.
// A rental order placed with no prescription attached reports a delay for it.
// A rental order is Closed once its therapy is discontinued or the patient discharged (an
// assessment that says so). Once in Therapy, each open wound of the order is due for an
// assessment in every cycle of AssessmentCycleDays days from the therapy date that has no
// assessment yet.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using beldeLin.Controls.iOnHealingDataEntities;
using Newtonsoft.Json;

namespace belroRel.Server
{
    public static class OrderProgress
    {
        public static readonly string[] TherapyStages = { "Received", "Benefits Verified", "Release to Ship", "Out for Delivery", "Delivered", "Therapy" };
        public static readonly string[] SupplyStages = { "Received", "Release to Ship", "Out for Delivery", "Delivered" };
        public static readonly string[] ResupplyStages = { "PENDING", "RELEASED", "SHIPPED", "DELIVERED" };
        public const string Closed = "Closed";

        const int BenefitsVerified = 1;
        const int ReleaseToShip = 2;
        const int OutForDelivery = 3;
        const int Delivered = 4;
        const int Therapy = 5;
        const int Shipped = 2;

        public static int Stage(Store store, DateTime created, int stageCount)
        {
            double seconds = Math.Max(1, store.Data.Settings.OrderStageSeconds);
            int stage = (int)Math.Floor((DateTime.Now - created).TotalSeconds / seconds);
            return Math.Max(0, Math.Min(stageCount - 1, stage));
        }

        public static DateTime StageDate(Store store, DateTime created, int stage)
        {
            return created.AddSeconds(stage * (double)Math.Max(1, store.Data.Settings.OrderStageSeconds));
        }

        /// <summary>The status name of an order as the order list shows it.</summary>
        public static string StatusName(Store store, OrderRecord order)
        {
            if (order.ClosedOn.HasValue)
                return Closed;
            var stages = order.IsTherapy ? TherapyStages : SupplyStages;
            return stages[Stage(store, order.Created, stages.Length)];
        }

        /// <summary>Brings the stored order's status fields up to its stage.</summary>
        public static void Refresh(Store store, OrderRecord order)
        {
            order.Order.RentalOrderStatusName = StatusName(store, order);
            order.Order.ModifiedOn = order.ClosedOn ?? StageDate(store, order.Created, order.IsTherapy
                ? Stage(store, order.Created, TherapyStages.Length)
                : Stage(store, order.Created, SupplyStages.Length));
            int stage = order.IsTherapy ? Stage(store, order.Created, TherapyStages.Length) : Stage(store, order.Created, SupplyStages.Length) + 1;
            if (stage >= ReleaseToShip && order.TrackingNumber == null)
                order.TrackingNumber = "TRK" + order.Order.OrderID + order.Created.ToString("MMddHHmm", CultureInfo.InvariantCulture);
            order.Order.DeliveryTrackingID = order.TrackingNumber;
        }

        public static DateTime? TherapyDate(Store store, OrderRecord order)
        {
            if (!order.IsTherapy || Stage(store, order.Created, TherapyStages.Length) < Therapy)
                return null;
            return StageDate(store, order.Created, Therapy);
        }

        /// <summary>The order system's status of a rental order, its flags set up to its stage.</summary>
        public static OrderStatusAnswer Status(Store store, OrderRecord record, string serverBase)
        {
            Refresh(store, record);
            var order = record.Order;
            var provider = store.Provider(record.ProviderID);
            int stage = Stage(store, record.Created, TherapyStages.Length);
            Func<int, string> flag = s => stage >= s ? "Y" : "N";
            Func<int, string> date = s => stage >= s ? Wire.IsoDate(StageDate(store, record.Created, s)) : null;
            var settings = store.Data.Settings;
            var answer = new OrderStatusOrder
            {
                OrderID = order.OrderID,
                OrderNumber = order.CustomerRentalOrderNo,
                OrderType = Convert.ToString(order.OrderType, CultureInfo.InvariantCulture),
                InsuranceProviderTypeName = store.Data.LookupDescription("INSURANCE_PROVIDER_TYPE", order.InsuranceProviderType),
                Courier = record.TrackingNumber != null ? settings.Courier : null,
                TrackingNumber = record.TrackingNumber,
                TrackingLink = record.TrackingNumber != null ? serverBase + "tracking/" + record.TrackingNumber : null,
                SalesRepName = settings.SalesRepName,
                SalesRepPhone = settings.SalesRepPhone,
                SalesRepEmail = settings.SalesRepEmail,
                CSRName = settings.CSRName,
                CSRPhone = settings.CSRPhone,
                CSREmail = settings.CSREmail,
                PatientFirstName = order.CustomerFirstName,
                PatientLastName = order.CustomerLastName,
                PatientPhoneNo = order.CustomerPhoneNo,
                CreatedOn = Wire.IsoDate(record.Created),
                CreatedBy = order.CreatedBy,
                ModifiedBy = order.ModifiedBy,
                ReceivedFlag = "Y",
                ApprovedFlag = flag(BenefitsVerified),
                ValidatedFlag = flag(BenefitsVerified),
                ReleaseToShipFlag = flag(ReleaseToShip),
                outForDeliveryFlag = flag(OutForDelivery),
                DeliveredFlag = flag(Delivered),
                TherapyFlag = flag(Therapy),
                StatusCode = record.ClosedOn.HasValue ? "CLO" : "OPN",
                OrderClosedDate = record.ClosedOn.HasValue ? Wire.IsoDate(record.ClosedOn.Value) : null,
                OrderDate = Wire.IsoDate(record.Created),
                BenefitsComplDate = date(BenefitsVerified),
                ReleaseDate = date(ReleaseToShip),
                outDeliveryDate = date(OutForDelivery),
                DeliveredDate = date(Delivered),
                TherapyDate = date(Therapy),
                RentalProduct = settings.RentalUnitDescription,
                ContactName = provider != null ? provider.Profile.FirstName + " " + provider.Profile.LastName : null,
                ContactPhone = provider != null ? provider.Profile.PhoneNo : null,
                RequestorFirstName = provider != null ? provider.Profile.FirstName : null,
                RequestorLastName = provider != null ? provider.Profile.LastName : null,
                RequestorPhone = provider != null ? provider.Profile.PhoneNo : null,
                RequestorFacility = provider != null ? provider.FacilityName : null,
                // The supplies by position, separated by ';': canisters (none on a therapy
                // order), dressing kits, additional supplies.
                Accessories = string.Join(";", "", order.MainDressingName, order.AdditionalDressingName).TrimEnd(';'),
                LengthofTherapy = store.Data.LookupDescription("THERAPY_DURATION", order.TherapyDuration),
                NeededBy = order.DeliveryDueDate.HasValue ? Wire.IsoDate(NeededBy(order)) : null,
                // Orders here are placed through the app, whose entry source code is IOH.
                orderEntrySource = "IOH",
                patientEmailAddress = order.CustomerEmail,
                deliverySiteType = store.Data.LookupDescription("SITE_TYPE", order.ShippingAddressType),
                deliveryFacilityname = order.ShippingShipToName,
                deliveryAddressline1 = order.ShippingAddressLine1,
                deliveryAddressline2 = order.ShippingAddressLine2,
                deliveryCityStateZipCode = CityStateZip(order.ShippingCity, order.ShippingStateCode, order.ShippingPostalCode),
                homecareFacilityname = order.HCPDressingFacilityName,
                homecarePhonenumber = order.HCPDressingPhoneNo,
                homecareAddressline1 = order.HCPDressingStreetAddress1,
                homecareAddressline2 = order.HCPDressingStreetAddress2,
                homecareCityStateZIPCode = CityStateZip(order.HCPDressingCity, order.HCPDressingState, order.HCPDressingZipCode),
                StatusDelayReasons = DelayReasons(record)
            };
            return new OrderStatusAnswer { OrderStatus = new OrderStatusBody { Order = answer } };
        }

        /// <summary>
        /// The delays of a rental order: one placed with no prescription attached (no photo, no
        /// PDF) waited for the prescription from the day it was received.
        /// </summary>
        static List<StatusDelayReasonList> DelayReasons(OrderRecord record)
        {
            var reasons = new List<StatusDelayReasonList>();
            if (record.Photos.Count == 0 && record.Prescription == null)
                reasons.Add(new StatusDelayReasonList
                {
                    StatusDelayReason = new List<StatusDelayReasonItem>
                    {
                        new StatusDelayReasonItem
                        {
                            StatusName = TherapyStages[0],
                            DelayReason = "Prescription not received",
                            DelayDate = Wire.IsoDate(record.Created),
                            DelayType = "Documentation",
                            DelayDetail = "The order waits for the prescriber's signed prescription."
                        }
                    }
                });
            return reasons;
        }

        /// <summary>The delivery day at the need-by time the form gave ("h:mm tt").</summary>
        static DateTime NeededBy(Order order)
        {
            DateTime time;
            return DateTime.TryParseExact(order.NeedByTime ?? "", "h:mm tt", CultureInfo.InvariantCulture, DateTimeStyles.None, out time)
                ? order.DeliveryDueDate.Value.Date + time.TimeOfDay
                : order.DeliveryDueDate.Value;
        }

        static string CityStateZip(string city, string state, string zip)
        {
            if (string.IsNullOrEmpty(city) && string.IsNullOrEmpty(zip))
                return null;
            return (city + ", " + state + " " + zip).Trim();
        }

        /// <summary>The open rental order with its rental row and its resupplies.</summary>
        public static MuleSupplyOrders OpenRentalOrder(Store store, OrderRecord record)
        {
            var provider = store.Provider(record.ProviderID);
            var rows = new List<RentalOrderProduct>();
            rows.Add(new RentalOrderProduct
            {
                ropn = record.Ron + "00",
                itemId = store.Data.Settings.RentalUnitItemId,
                prdDesc = store.Data.Settings.RentalUnitDescription,
                createdTs = Wire.IsoDate(record.Created),
                statusDesc = StatusName(store, record).ToUpperInvariant(),
                ordType = "REN",
                workOrders = new List<WorkOrder> { Requestor(provider) }
            });
            foreach (var resupply in record.Resupplies)
            {
                int stage = Stage(store, resupply.Created, ResupplyStages.Length);
                var request = resupply.Request;
                rows.Add(new RentalOrderProduct
                {
                    ropn = resupply.Ropn,
                    itemId = request.items != null && request.items.Count > 0 ? request.items[0].itemId : null,
                    prdDesc = "Resupply",
                    createdTs = Wire.IsoDate(resupply.Created),
                    statusDesc = ResupplyStages[stage],
                    pendingStatusDesc = stage == 0 ? "Awaiting review" : null,
                    ordType = "SUP",
                    deliveredDate = stage == ResupplyStages.Length - 1 ? Wire.IsoDate(StageDate(store, resupply.Created, stage)) : null,
                    ropTrackingnumber = stage >= Shipped ? "TRK" + resupply.Ropn : null,
                    resupplyJust_Spl_Instr = request.addlNotes,
                    rentalOrderAccessory = (request.items ?? new List<Item>()).Select(i => new RentalOrderAccessory
                    {
                        itemNumb = i.itemId,
                        itemDesc = ItemDescription(store, i.itemId),
                        qty = i.qty,
                        remainingQuantities = i.remaingQty,
                        status = ResupplyStages[stage],
                        createdTs = Wire.IsoDate(resupply.Created)
                    }).ToList(),
                    workOrders = new List<WorkOrder>
                    {
                        new WorkOrder
                        {
                            won = resupply.Ropn,
                            status = ResupplyStages[stage],
                            type = "SUP",
                            roprequestorFirstname = request.providerInfo != null ? request.providerInfo.firstname : null,
                            roprequestorLastname = request.providerInfo != null ? request.providerInfo.lastname : null,
                            roprequestorFacilityname = request.providerInfo != null ? request.providerInfo.facilityName : null,
                            roprequestorPhonenumber = request.providerInfo != null ? request.providerInfo.phoneNo : null,
                            orderedDate = Wire.IsoDate(resupply.Created),
                            shippedDate = stage >= Shipped ? Wire.IsoDate(StageDate(store, resupply.Created, Shipped)) : null
                        }
                    }
                });
            }
            return new MuleSupplyOrders
            {
                rentalOrder = new RentalOrder
                {
                    ron = record.Ron,
                    sn = record.Order.SerialNumber,
                    setting = store.Data.LookupDescription("SITE_TYPE", record.Order.ShippingAddressType),
                    rentalOrderProduct = rows,
                    insuranceInfo = new List<InsuranceInfo>()
                }
            };
        }

        static WorkOrder Requestor(ProviderAccount provider)
        {
            return new WorkOrder
            {
                type = "REN",
                roprequestorFirstname = provider != null ? provider.Profile.FirstName : null,
                roprequestorLastname = provider != null ? provider.Profile.LastName : null,
                roprequestorFacilityname = provider != null ? provider.FacilityName : null,
                roprequestorPhonenumber = provider != null ? provider.Profile.PhoneNo : null
            };
        }

        static string ItemDescription(Store store, string itemId)
        {
            if (string.IsNullOrEmpty(itemId))
                return null;
            var sub = store.Data.Products.SubProduct.FirstOrDefault(s => s.sku == itemId || s.ProductID == itemId);
            if (sub != null)
                return sub.ProductName;
            var product = store.Data.FindProduct(itemId);
            if (product != null)
                return product.ProductName;
            // A canister's lookup description ends with its item code: "Name (Code)".
            var canister = store.Data.Lookups.FirstOrDefault(l => l.LookupType == "VAC_THERAPY_UNIT_CANISTER_XF" && l.LookupDescription.EndsWith("(" + itemId + ")", StringComparison.Ordinal));
            return canister != null ? canister.LookupDescription.Substring(0, canister.LookupDescription.LastIndexOf('(')).Trim() : itemId;
        }

        /// <summary>
        /// The wounds of an order that are due an assessment, with the cycles that have none yet
        /// (the app's PendingAssessments); null when none is due.
        /// </summary>
        public static PendingAssessments Pending(Store store, OrderRecord order)
        {
            var therapyDate = TherapyDate(store, order);
            if (!therapyDate.HasValue || order.ClosedOn.HasValue)
                return null;
            int days = Math.Max(1, store.Data.Settings.AssessmentCycleDays);
            var wounds = new List<WoundData>();
            foreach (var wound in store.Wounds.Where(w => w.Ron == order.Ron && !w.DischargedOn.HasValue))
            {
                var ranges = new List<CycleRange>();
                for (var from = therapyDate.Value.Date; from <= DateTime.Today; from = from.AddDays(days))
                {
                    var to = from.AddDays(days - 1);
                    if (!wound.Assessments.Any(a => a.CoveredDay.Date >= from && a.CoveredDay.Date <= to))
                        ranges.Add(new CycleRange { FromDate = from, ToDate = to });
                }
                if (ranges.Count > 0)
                    wounds.Add(new WoundData { WoundID = wound.WoundID, CycleRanges = ranges });
            }
            if (wounds.Count == 0)
                return null;
            return new PendingAssessments
            {
                Ron = order.Ron,
                PatientID = order.PatientID.ToString(CultureInfo.InvariantCulture),
                AssessmentCode = store.Data.Settings.AssessmentProgramCode,
                Wounds = wounds
            };
        }

        /// <summary>Sets isAssessmentPending and ResponseData of a patient row from its order.</summary>
        public static void FillPending(Store store, GetPatientInfo info)
        {
            var order = store.RentalOrder(info.RONumber);
            var pending = order != null ? Pending(store, order) : null;
            info.isAssessmentPending = pending != null ? "1" : "0";
            info.ResponseData = pending != null ? JsonConvert.SerializeObject(pending, Wire.Settings) : null;
        }

        /// <summary>The clinical information of an order as the order system reports it.</summary>
        public static ClinicalInfoResponse ClinicalInformation(Store store, OrderRecord order)
        {
            var info = new ClinicalInformation();
            if (order == null || order.Clinical == null)
            {
                info.clinicalData = new List<ClinicalData> { new ClinicalData { CLINICAL_INFO_NOT_AVAILABLE = "CLINICAL INFO NOT AVAILABLE" } };
                info.wound1data = new List<Wounddata> { new Wounddata { WOUND_NOT_AVAILABLE = "WOUND NOT AVAILABLE" } };
                return new ClinicalInfoResponse { ClinicalInformation = info };
            }
            var clinical = order.Clinical;
            var data = new ClinicalData();
            var clinicalNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "OSTEO_TREATMENTREGIMEN", "OsteomyelitisTreatmentRegimen" },
                { "ISCOMORBITITISDIABETICPRGRAM", "IsComorbititiesDiabeticProgram" },
                { "OTHRTHRAPISCNDITINPRVNTED", "OtherTherapiesConditionPrevented" }
            };
            foreach (var property in typeof(ClinicalData).GetProperties())
            {
                string key;
                if (!clinicalNames.TryGetValue(property.Name, out key))
                    key = clinical.Keys.FirstOrDefault(k => string.Equals(k, property.Name, StringComparison.OrdinalIgnoreCase));
                string value;
                if (key != null && clinical.TryGetValue(key, out value))
                    SetLenient(data, property, value);
            }
            info.clinicalData = new List<ClinicalData> { data };
            var wounds = store.Wounds.Where(w => w.Ron == order.Ron).OrderBy(w => w.WoundID).ToList();
            info.wound1data = new List<Wounddata> { Named(store, ClinicalWound(clinical, false, wounds.Count > 0 ? wounds[0].WoundID : 0)) };
            if (!string.IsNullOrEmpty(Value(clinical, "SecondaryWoundType")))
                info.wound2data = new List<Wounddata> { Named(store, ClinicalWound(clinical, true, wounds.Count > 1 ? wounds[1].WoundID : 0)) };
            return new ClinicalInfoResponse { ClinicalInformation = info };
        }

        static readonly Dictionary<string, string> WoundNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "WOUNDTYPE", "PrimaryWoundType" },
            { "NULCERPRESSUREREDUCTION", "NeuropathicUlcerPressureReduction" },
            { "VENUSSTATISULCERBANDAGEAPPLIED", "VenousStatisUlcerBandagesApplied" },
            { "VENUSSTATISELEVATIONENCORAGED", "VenousStatisElevationEncouraged" }
        };

        /// <summary>The order system names a wound's type, location and exudate, as the lookups describe the form's codes.</summary>
        static Wounddata Named(Store store, Wounddata wound)
        {
            wound.WOUNDTYPE = store.Data.LookupDescription("WOUND_TYPE_THERAPY", wound.WOUNDTYPE);
            wound.WOUNDLOCATION = store.Data.LookupDescription("WOUND_LOCATION_THERAPY", wound.WOUNDLOCATION);
            wound.WOUNDEXUDATEAMOUNT = store.Data.LookupDescription("WOUND_EXUDATE_AMOUNT_TYPE", wound.WOUNDEXUDATEAMOUNT);
            wound.WOUNDEXUDATEAPPEARANCE = store.Data.LookupDescription("WOUND_EXUDATE_APPEARANCE_TYPE_XF", wound.WOUNDEXUDATEAPPEARANCE);
            return wound;
        }

        static Wounddata ClinicalWound(Dictionary<string, string> clinical, bool secondary, int woundId)
        {
            var wound = new Wounddata { WOUNDID = woundId };
            var primaryKeys = clinical.Keys.Where(k => !k.StartsWith("SecondaryWound", StringComparison.OrdinalIgnoreCase)).ToList();
            foreach (var property in typeof(Wounddata).GetProperties())
            {
                string key;
                if (!WoundNames.TryGetValue(property.Name, out key))
                    key = primaryKeys.FirstOrDefault(k => string.Equals(k, property.Name, StringComparison.OrdinalIgnoreCase));
                if (key == null)
                    continue;
                if (secondary)
                    key = key == "PrimaryWoundType" ? "SecondaryWoundType" : "SecondaryWound" + (key.StartsWith("Wound", StringComparison.Ordinal) ? key.Substring(5) : key);
                // A blank answer is no value, as the order system's numeric fields give it.
                string value = Value(clinical, key);
                if (!string.IsNullOrEmpty(value))
                    SetLenient(wound, property, value);
            }
            return wound;
        }

        public static string Value(Dictionary<string, string> values, string key)
        {
            string value;
            return values != null && values.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>Sets a property from text: numbers as numbers, Yes/No and true/false as 1/0.</summary>
        static void SetLenient(object target, PropertyInfo property, string text)
        {
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            if (type == typeof(string))
            {
                property.SetValue(target, text);
                return;
            }
            double number;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                string word = text.Trim().ToLowerInvariant();
                if (word == "yes" || word == "true" || word == "y")
                    number = 1;
                else if (word == "no" || word == "false" || word == "n")
                    number = 0;
                else
                    return;
            }
            if (type == typeof(int))
                property.SetValue(target, (int)number);
            else if (type == typeof(double))
                property.SetValue(target, number);
        }

        /// <summary>The lines of an order's summary document.</summary>
        public static List<string> SummaryLines(Store store, OrderRecord record)
        {
            Refresh(store, record);
            var order = record.Order;
            var provider = store.Provider(record.ProviderID);
            var lines = new List<string>
            {
                "Order ID: " + order.OrderID,
                "Rental order number: " + order.CustomerRentalOrderNo,
                "Order type: " + (record.IsTherapy ? "Therapy" : "Supplies"),
                "Placed on: " + Wire.IsoDate(record.Created),
                "Status: " + order.RentalOrderStatusName,
                "",
                "Patient: " + order.CustomerFirstName + " " + order.CustomerLastName,
                "Date of birth: " + order.CustomerDOB.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture),
                "Address: " + string.Join(", ", new[] { order.CustomerAddressLine1, order.CustomerAddressLine2, order.CustomerCity, order.CustomerStateCode, order.CustomerPostalCode }.Where(s => !string.IsNullOrWhiteSpace(s))),
                "",
                "Requested by: " + (provider != null ? provider.Profile.FirstName + " " + provider.Profile.LastName + ", " + provider.FacilityName : order.HCPName),
            };
            if (!string.IsNullOrEmpty(order.MainDressingName))
                lines.Add("Dressing: " + order.MainDressingName + (string.IsNullOrEmpty(order.MainDressingQuantity) ? "" : " x " + order.MainDressingQuantity));
            if (!string.IsNullOrEmpty(order.AdditionalDressingName))
                lines.Add("Additional supplies: " + order.AdditionalDressingName + (string.IsNullOrEmpty(order.AdditionalDressingQuantity) ? "" : " x " + order.AdditionalDressingQuantity));
            if (!string.IsNullOrEmpty(order.CanisterQuantity))
                lines.Add("Canisters: " + order.CanisterQuantity);
            if (!string.IsNullOrEmpty(order.OrderNotes))
                lines.Add("Notes: " + order.OrderNotes);
            var therapyOrder = record.IsTherapy ? record : store.RentalOrder(order.CustomerRentalOrderNo);
            if (therapyOrder != null && therapyOrder.Clinical != null)
            {
                lines.Add("");
                lines.Add("Clinical information");
                foreach (var pair in therapyOrder.Clinical.Where(p => !string.IsNullOrWhiteSpace(p.Value) && p.Key != "key"))
                    lines.Add(pair.Key + ": " + pair.Value);
            }
            return lines;
        }
    }
}
