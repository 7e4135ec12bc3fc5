/*
 * Describes one delivery line attached to a GPS vehicle view: shipment and order references,
 * parties, material and the balance quantity with its unit. It holds values only and performs no
 * checks.
 */
namespace TMS.Dto
{
    public class GPSVehicleItemViewModel : BaseModel
    {
        public string ShippingCode { get; set; }
        public string ShipmentDate { get; set; }
        public string ShipmentNo { get; set; }
        public string DeliveryStatus { get; set; }
        public string SoldToName { get; set; }
        public string ShipToName { get; set; }
        public string CustomerPO { get; set; }
        public string OrderId { get; set; }
        public string OldMatCode { get; set; }
        public string MaterialCode { get; set; }
        public string MaterialName { get; set; }
        public decimal BalanceQty { get; set; }
        public string QtyUnit { get; set; }
    }
}
