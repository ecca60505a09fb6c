// Stand-in for the app's backend web services: the order status answer of the order system.
// The app reads it into belroRel.Views.OrderSearch.OrderStatusResponse, a class of the app
// itself (not of beldeLin), so its shape is written out here with the same names.
using System.Collections.Generic;

namespace belroRel.Server
{
    public sealed class OrderStatusAnswer
    {
        public OrderStatusBody OrderStatus { get; set; }
    }

    public sealed class OrderStatusBody
    {
        public OrderStatusOrder Order { get; set; }
    }

    public sealed class StatusDelayReasonList
    {
        public List<StatusDelayReasonItem> StatusDelayReason { get; set; }
    }

    public sealed class StatusDelayReasonItem
    {
        public string StatusName { get; set; }
        public string DelayReason { get; set; }
        public string DelayDate { get; set; }
        public string DelayType { get; set; }
        public string DelayDetail { get; set; }
    }

    public sealed class OrderStatusOrder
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
        public string PatientFirstName { get; set; }
        public string PatientLastName { get; set; }
        public string PatientPhoneNo { get; set; }
        public string CreatedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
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
        public List<StatusDelayReasonList> StatusDelayReasons { get; set; }
    }
}
