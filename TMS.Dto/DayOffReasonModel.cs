/*
 * A day-off reason code and name with audit fields. Unlike the BaseModel types, IsActive and the
 * dates are non-nullable, so unset values read as false and DateTime.MinValue.
 */
using System;

namespace TMS.Dto
{
    public class DayOffReasonModel
    {
        public string ReasonCode { get; set; }
        public string ReasonName { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreatedDate { get; set; }
        public string CreatedUser { get; set; }
        public DateTime ChangedDate { get; set; }
        public string ChangedUser { get; set; }
    }
}
