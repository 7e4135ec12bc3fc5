/*
 * A search filter made of a shipping code, a citizen id and a non-nullable start and end date.
 */
using System;

namespace TMS.Dto
{
    public class DriverDayOffSearchModel
    {
        public string ShippingCode { get; set; }
        public string CitizenId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
