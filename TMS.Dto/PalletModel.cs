/*
 * Records one pallet load: pallet number and integer load quantity, with the order, shipment,
 * material and dock it belongs to.
 */
namespace TMS.Dto
{
    public class PalletModel : BaseModel
    {
        public string ShippingCode { get; set; }
        public int LoadQty { get; set; }
        public string PalletNo { get; set; }
        public string OrderId { get; set; }
        public string ShipmentNo { get; set; }
        public string MaterialCode { get; set; }
        public string MaterialName { get; set; }
        public string OldMatCode { get; set; }

        public string DockingNo { get; set; }
    }
}
