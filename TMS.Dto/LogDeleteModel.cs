/*
 * Describes one deletion log entry: up to two key values, the table name, shipping code and name,
 * the user, and the time, kept both as DateTime and as text.
 */
using System;

namespace TMS.Dto
{
    public class LogDeleteModel : BaseModel
    {

        public string KeyCode { get; set; }
        public string KeyCode2 { get; set; }
        public string ShippingCode { get; set; }
        public string ShippingName { get; set; }
        public DateTime DeleteDate { get; set; }
        public string DeleteUser { get; set; }
        public string TableDelete { get; set; }
        public string DeleteDateTime { get; set; }
        public int Id { get; set; }
    }
}
