/*
 * Lists a dock's queue items for a shipping code. QueueItemList has no initializer and starts
 * null.
 */
using System.Collections.Generic;

namespace TMS.Dto
{
    public class ManageQueueModel : BaseModel
    {
        public string DockingNo { get; set; }
        public string ShippingCode { get; set; }
        public List<ManageQueueItemModel> QueueItemList { get; set; }
    }
}
