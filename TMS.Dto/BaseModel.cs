/*
 * Shared audit and display fields inherited by many DTOs. IsActive and both dates are nullable, so
 * an unset value reads as null rather than false or DateTime.MinValue.
 */
using System;

namespace TMS.Dto
{
    public class BaseModel
    {
        public bool? IsActive { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string CreatedUser { get; set; }
        public DateTime? ChangedDate { get; set; }
        public string ChangedUser { get; set; }
        public string DisplayText { get; set; }
        public string Code { get; set; }
        public string Text { get; set; }



    }
}
