/*
 * Holds registration search criteria: shipping code, truck type, a register-date range kept as
 * text, citizen id, status, truck license and carrier.
 */
namespace TMS.Dto
{
    public class RegisterSearchModel
    {
        public string ShippingCode { get; set; }
        public string TruckTypeCode { get; set; }
        public string RegisterDateFr { get; set; }
        public string RegisterDateTo { get; set; }
        public string CitizenId { get; set; }
        public string RegisterStatus { get; set; }
        public string TruckLicense { get; set; }
        public string CarrierCode { get; set; }
    }
}
