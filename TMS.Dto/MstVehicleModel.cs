/*
 * Master record of one vehicle. [Key] marks TruckLicense as its identity for tools that honour
 * that attribute. It links to a truck type and carrier by code and also carries their names, plus
 * trailer, province, ship, job and fleet types, load weight and decimal dimensions.
 */
using System.ComponentModel.DataAnnotations;

namespace TMS.Dto
{
    public class MstVehicleModel : BaseModel
    {
        [Key]
        public string TruckLicense { get; set; }
        public string TruckTypeCode { get; set; }
        public string ShippingCode { get; set; }
        public string TrailerLicense { get; set; }
        public string ShipType { get; set; }
        public string CarrierCode { get; set; }
        public string Province { get; set; }
        public string ProvinceName { get; set; }
        public string FullLicense { get; set; }
        public decimal LoadWeight { get; set; }
        public string JobType { get; set; }
        public string FleetType { get; set; }
        public string CarrierName { get; set; }
        public string TruckTypeName { get; set; }
        public decimal Width { get; set; }
        public decimal Length { get; set; }
        public decimal Height { get; set; }
    }
}
