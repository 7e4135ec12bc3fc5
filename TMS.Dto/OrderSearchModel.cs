/*
 * Holds order search criteria: shipping code, order numbers, a due-date range as text, and order,
 * sold-to, ship-to, zone and type filters. How empty values are treated is left to the querying
 * code.
 */
namespace TMS.Dto
{
    public class OrderSearchModel
    {
        public string ShippingCode { get; set; }
        public string OrderNos { get; set; }

        public string DueDateFr { get; set; }

        public string DueDateTo { get; set; }

        public string OrderId { get; set; }


        public string SoldToCode { get; set; }

        public string ShipToCode { get; set; }

        public string ZoneCode { get; set; }

        public string OrderType { get; set; }

    }
}
