/*
 * Declares three row types for an index view: shipments per shipping point, actual against total
 * shipments per truck type, and an order/supply grid row.
 */
namespace TMS.Dto
{
    public class CTWIndexTruckSupplyModel
    {
        public string ShippingPoint { get; set; }
        public int TotalShipment { get; set; }
    }

    public class CTWIndexTruckActualModel
    {
        public string TruckTypeCode { get; set; }
        public string TruckTypeName { get; set; }
        public int TotalShipment { get; set; }
        public int ActualShipment { get; set; }
    }

    /// <summary>
    /// Has the same field names and types as CTWOrderSupplyPage1 but is a distinct type, so rows
    /// must be copied field by field to move between the two types.
    /// </summary>
    public class CTWIndexOrderSupplyModel
    {
        public string CIP { get; set; }
        public string TRUCK { get; set; }
        public int ORDER { get; set; }
        public int COMPLETE { get; set; }
        public int ACCEPTED { get; set; }
        public int PENDING { get; set; }
        public int AVAILABLE { get; set; }
        public int FORCAST { get; set; }
        public int COMMIT { get; set; }
        public int SUPPLY { get; set; }
        public int DIFF { get; set; }
    }
}
