/*
 * Defines a zone by code within a shipping code, with ZoneFr and ZoneTo bounds. ZoneFrTo is a
 * separate combined string that is not built from the bounds here.
 */
namespace TMS.Dto
{
    public class ZoneModel : BaseModel
    {
        public string ZoneCode { get; set; }
        public string ShippingCode { get; set; }
        public string ZoneFr { get; set; }
        public string ZoneTo { get; set; }
        public string ZoneFrTo { get; set; }
    }
}
