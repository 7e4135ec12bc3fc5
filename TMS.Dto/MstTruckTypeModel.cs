/*
 * Master record of a truck type with name, shipping code and SeqNo. [Key] marks TruckTypeCode as
 * the identifying property for tools that read DataAnnotations.
 */
using System.ComponentModel.DataAnnotations;

namespace TMS.Dto
{
    public class MstTruckTypeModel : BaseModel
    {
        [Key]
        public string TruckTypeCode { get; set; }
        public string ShippingCode { get; set; }
        public string ShippingName { get; set; }
        public string TruckTypeName { get; set; }
        public int SeqNo { get; set; }
    }
}
