/*
 * Pairs a ship-to party under a shipping code with an integer TimeUnit value.
 */
namespace TMS.Dto
{
    public class MstShiptoArrivalModel
    {
        public string ShippingCode { get; set; }

        //ShipToCode
        public string ShipToCode { get; set; }

        //ShipToName
        public string ShipToName { get; set; }

        //TimeUnit
        public int TimeUnit { get; set; }
    }
}
