/*
 * Links a truck scale number to a shipment number, adding both to the shared BaseModel fields.
 */
namespace TMS.Dto
{
    public class TruckScaleModel : BaseModel
    {
        public string TruckScaleNo { get; set; }
        public string ShipmentNo { get; set; }
    }
}
