/*
 * Holds an order status result as nested plain data: OrderStatusResponse wraps OrderStatus, which
 * wraps one Order, and each Order carries a list of StatusDelayReason1 wrappers that each hold a
 * list of StatusDelayReason2 entries. Nearly every member is an auto-property with no checks, so
 * any of them may be null. Only PatientName and ReceiveDate compute a value, and both read other
 * properties of the same Order.
 */
using System.Collections.Generic;

namespace belroRel.Views.OrderSearch
{
    /// <summary>
    /// Top of the nesting. Reaching the order goes through OrderStatus.Order, and either step can
    /// be null.
    /// </summary>
    public class OrderStatusResponse
    {
        public OrderStatus OrderStatus { get; set; }
    }

    /// <summary>
    /// One delay entry. Dates are kept as strings. FormatedDelayDate is stored separately and not
    /// derived from DelayDate, so both must be set to stay consistent.
    /// </summary>
    public class StatusDelayReason2
    {
        public string StatusName { get; set; }
        public string DelayReason { get; set; }
        public string DelayDate { get; set; }
        public string DelayType { get; set; }
        public string DelayDetail { get; set; }
        /// <summary>
        /// The three visibility flags default to false until assigned.
        /// </summary>
        public bool DelayReasonVisible { get; set; }
        public bool DelayDetailVisible { get; set; }
        public bool moreVisible { get; set; }
        public string FormatedDelayDate { get; set; }
    }

    /// <summary>
    /// Adds one level of nesting. Each element of Order.StatusDelayReasons holds its own list, so
    /// reading every entry takes two loops, and neither list is created by default.
    /// </summary>
    public class  StatusDelayReason1 
    {
        public List<StatusDelayReason2> StatusDelayReason { get; set; }
    }
        public class Order
        {
            public string OrderID { get; set; }
            public string OrderNumber { get; set; }
            public string OrderType { get; set; }
            public string InsuranceProviderTypeName { get; set; }
            public string Courier { get; set; }
            public string TrackingNumber { get; set; }
            public string TrackingLink { get; set; }
            public string SalesRepName { get; set; }
            public string SalesRepPhone { get; set; }
            public string SalesRepEmail { get; set; }
            public string CSRName { get; set; }
            public string CSRPhone { get; set; }
            public string CSREmail { get; set; }

            public string PatientName
            {
                get
                {
                    // Joins first and last name with one space, and C# treats null strings as
                    // empty here. "Ann" and "Lee" give "Ann Lee", a missing last name gives "Ann
                    // ", and both missing give a single space.
                    return PatientFirstName + " " + PatientLastName;
                }
            }
            public string PatientFirstName { get; set; }
            public string PatientLastName { get; set; }
            public string PatientPhoneNo { get; set; }
            public string CreatedOn { get; set; }
            public string CreatedBy { get; set; }
            public string ModifiedBy { get; set; }
            /// <summary>
            /// Status flags are strings, and this class interprets none of their values.
            /// </summary>
            public string ReceivedFlag { get; set; }
            public string ApprovedFlag { get; set; }
            public string RentalProduct { get; set; }
            public string ReleaseToShipFlag { get; set; }
            public string ValidatedFlag { get; set; }
            public string TherapyFlag { get; set; }
            public string DeliveredFlag { get; set; }
            public string outForDeliveryFlag { get; set; }
            public string StatusCode { get; set; }
            public string OrderClosedDate { get; set; }
            public string OrderDate { get; set; }
            /// <summary>
            /// Read-only alias of OrderDate with no setter, so changing it means setting OrderDate.
            /// </summary>
            public string ReceiveDate
            {
                get { return OrderDate; }
            }
            public string BenefitsComplDate { get; set; }
            public string ReleaseDate { get; set; }
            public string DeliveredDate { get; set; }
            public string outDeliveryDate { get; set; }
            public string TherapyDate { get; set; }
            public string ContactName { get; set; }
            public string ContactPhone { get; set; }
            public string RequestorFirstName { get; set; }
            public string RequestorLastName { get; set; }
            public string RequestorPhone { get; set; }
            public string RequestorPhoneExt { get; set; }
            public string RequestorFacility { get; set; }
            public string Accessories { get; set; }
            public string LengthofTherapy { get; set; }
            public string NeededBy { get; set; }
            public string orderEntrySource { get; set; }
            public string patientEmailAddress { get; set; }
            public string deliverySiteType { get; set; }
            public string deliveryFacilityname { get; set; }
            public string deliveryAddressline1 { get; set; }
            public string deliveryAddressline2 { get; set; }
            public string deliveryCityStateZipCode { get; set; }
            public string homecareFacilityname { get; set; }
            public string homecarePhonenumber { get; set; }
            public string homecareAddressline1 { get; set; }
            public string homecareAddressline2 { get; set; }
            public string homecareCityStateZIPCode { get; set; }
            public List<StatusDelayReason1> StatusDelayReasons { get; set; }
        }

        public class OrderStatus
        {
            public Order Order { get; set; }
        }
    }
