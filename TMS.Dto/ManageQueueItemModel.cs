/*
 * Represents one queue slot at a dock, with truck, driver, check-in text, status and the shipments
 * it carries. The constructor creates Shipments empty, so it is not null on a new instance.
 */
using System.Collections.Generic;

namespace TMS.Dto
{
    public class ManageQueueItemModel : BaseModel
    {
        public string DockingNo { get; set; }
        public string TruckLicense { get; set; }
        public string ShipmentNo { get; set; }
        public int QueueSeq { get; set; }
        public string DriverName { get; set; }
        public string CheckIn { get; set; }
        public string ShipmentStatus { get; set; }
        public List<ShipmentModel> Shipments { get; set; }
        public ManageQueueItemModel()
        {
            Shipments = new List<ShipmentModel>();
        }
    }
}
