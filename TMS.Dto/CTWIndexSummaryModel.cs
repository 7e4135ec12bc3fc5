/*
 * Whole-number order, truck and shipment counts for one summary. The fields are plain ints, so an
 * unset count reads as 0 rather than as missing.
 */
namespace TMS.Dto
{
    public class CTWIndexSummaryModel
    {
        public int TotalOrder { get; set; }
        public int OrderComplete { get; set; }
        public int AcceptedOrder { get; set; }
        public int PendingOrder { get; set; }
        public int TruckAvaliable { get; set; }
        public int TruckForecast { get; set; }
        public int TotalShipment { get; set; }
        public int PendingShipment { get; set; }
        public int TruckCommit { get; set; }
    }
}
