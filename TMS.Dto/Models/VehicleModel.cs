/*
 * Describes one vehicle by plate, truck and trailer license, truck type, carrier, shipping code
 * and province, mostly as code and name pairs. FullLicense is a separate settable string, and
 * nothing here builds it from the other license fields.
 */
namespace TMS.Dto
{
    public class VehicleModel : BaseModel
    {
        public string PlateNo { get; set; }
        public string ShippingCode { get; set; }
        public string ShippingName { get; set; }
        public string TruckLicense { get; set; }
        public string TruckTypeCode { get; set; }
        public string TruckTypeName { get; set; }
        public string TrailerLicense { get; set; }
        public string CarrierCode { get; set; }
        public string CarrierName { get; set; }
        public string ProvinceId { get; set; }
        public string ProvinceName { get; set; }
        public string FullLicense { get; set; }
    }
}
