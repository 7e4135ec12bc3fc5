/*
 * Describes one queue entry identified by a Guid, with type, code, truck, location, status, remark
 * and InQueueDate, OnQueueDate and CompleteDate. Unset dates stay at DateTime.MinValue.
 */
using System;

namespace TMS.Dto
{
    public class QueueModel
    {
        public Guid QueueGuid { get; set; }
        public string QueueType { get; set; }
        public string QueueCode { get; set; }
        public string TruckLicense { get; set; }
        public string Location { get; set; }
        public string QueueStatus { get; set; }
        public DateTime InQueueDate { get; set; }
        public DateTime OnQueueDate { get; set; }
        public DateTime CompleteDate { get; set; }
        public string Remark { get; set; }
    }
}
