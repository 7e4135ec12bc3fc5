/*
 * Describes a truck type by code and name, together with the shipping code and name it belongs to.
 */
namespace TMS.Dto
{
    public class TruckTypeModel : BaseModel
    {
        public string TruckTypeCode { get; set; }
        public string ShippingCode { get; set; }
        public string ShippingName { get; set; }
        public string TruckTypeName { get; set; }
    }
}
