/*
 * Holds daily figures per shipping code: total orders, total overdue, the TORRELIXOverdue count
 * and DateCIP as text.
 */
namespace TMS.Dto
{
    public class NotiDailyReportModel
    {
        public string ShippingCode { get; set; }
        public string ShortName { get; set; }
        public int TotalOrders { get; set; }
        public int TotalOverdue { get; set; }
        public int TORRELIXOverdue { get; set; }
        public string DateCIP { get; set; }
    }
}
