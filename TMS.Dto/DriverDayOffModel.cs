/*
 * One day-off entry for a driver, keyed by citizen id: the date and reason as text, a remark, a
 * title, a check flag and a date range.
 */
using System;

namespace TMS.Dto
{
    public class DriverDayOffModel
    {
        public string CitizenId { get; set; }
        public string OffDate { get; set; }
        public string ReasonCode { get; set; }
        public string ReasonName { get; set; }
        public DateTime CreatedDate { get; set; }
        public string Remark { get; set; }
        public string DateString { get; set; }
        public string NameTitle { get; set; }
        public string IsCheck { get; set; }

        /// <summary>
        /// TotalDate is stored, not derived from StartDate and EndDate.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public double TotalDate { get; set; }
    }
}
