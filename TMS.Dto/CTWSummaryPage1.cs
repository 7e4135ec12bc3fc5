/*
 * A summary row for one due date on a page: order counts, shipment and acceptance totals, and
 * counts of trucks assigned, registered and available. All counts are ints, and DueDate is kept as
 * text.
 */
namespace TMS.Dto
{
    public class CTWSummaryPage1
    {
        public string DueDate { get; set; }
        public string DueDateText { get; set; }
        public int TotalOrder { get; set; }
        public int OrderComplete { get; set; }
        public int OrderCreated { get; set; }
        public int TotalShipment { get; set; }
        public int TotalAccepted { get; set; }
        public int TruckAssigned { get; set; }
        public int TruckRegister { get; set; }
        public int TruckAvailable { get; set; }
        public int PendingShipment { get; set; }
    }
}
