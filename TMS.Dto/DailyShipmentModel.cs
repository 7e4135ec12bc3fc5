/*
 * Carries one daily shipment report row together with its filter values: origin, sold-to, ship-to,
 * product, carrier and truck details, scale and pallet data, weights, check-in and check-out text,
 * and statuses.
 */
namespace TMS.Dto
{
    public class DailyShipmentModel : BaseModel
    {        
        public string Origins { get; set; }
        public string ShippingName { get; set; }
        public string SoldTo { get; set; }
        public string SoldToName { get; set; }
        public string Product { get; set; }
        public string ShipTo { get; set; }
        public string ShipToName { get; set; }
        /// <summary>
        /// The From/To pairs, including the inbound and outbound dates, are plain strings; nothing
        /// here parses or orders them.
        /// </summary>
        public string ShipmentNoFrom { get; set; }
        public string ShipmentNoTo { get; set; }
        public string Carrier { get; set; }
        public string CarrierName { get; set; }
        public string InboundDateFrom { get; set; }
        public string InboundDateTo { get; set; }
        public string TruckType { get; set; }
        public string TruckTypeCode { get; set; }
        public string TruckTypeName { get; set; }
        public string OutboundDateFrom { get; set; }
        public string OutboundDateTo { get; set; }
        public string TruckLicense { get; set; }
        public string ShipmentNo { get; set; }
        public string ScaleNo { get; set; }
        public string DriverName { get; set; }
        public string Detail { get; set; }
        public string CheckIn { get; set; }
        public string CheckOut { get; set; }
        public string PalletNo { get; set; }
        /// <summary>
        /// Weights are decimals except DocumentWeight, which is a double, so combining it with the
        /// others needs an explicit conversion.
        /// </summary>
        public decimal LightWeight { get; set; }
        public decimal HavyWeight { get; set; }
        public decimal DPWeight { get; set; }
        public string DeliveryNo { get; set; }
        public decimal PalletWeight { get; set; }
        public decimal ProductWeight { get; set; }
        /// <summary>
        /// UsedTime is text, not a TimeSpan, so duration arithmetic needs parsing first.
        /// </summary>
        public string UsedTime { get; set; }
        public string DPDocument { get; set; }
        public double DocumentWeight { get; set; }
        public string ShipmentStatus { get; set; }
        public string CheckStatus { get; set; }
       

    }
}
