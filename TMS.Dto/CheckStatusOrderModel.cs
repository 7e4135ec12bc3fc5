/*
 * One sold-to customer's order count and decimal total weight for a due date and zone.
 */
namespace TMS.Dto
{
    public class CheckStatusOrderModel
    {
        public string DueDate { get; set; }
        public string SoldToCode { get; set; }
        public string SoldToName { get; set; }
        public int TotalOrder { get; set; }
        public decimal TotalWeight { get; set; }
        public string ZoneCode { get; set; }
    }
}
