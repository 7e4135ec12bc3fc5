/*
 * Input for copying a shipment: the source ShipmentModel plus the date, truck type, docking number
 * and remark for the copy.
 */
namespace TMS.Dto
{
    public class CopyShipmentVM
    {
        public ShipmentModel Shipment { get; set; }
        public string ShipmentDate { get; set; }
        public string TruckType { get; set; }
        public string DockingNo { get; set; }
        public string Remark { get; set; }

        public CopyShipmentVM()
        {
            Shipment = new ShipmentModel();
        }

    }
}
