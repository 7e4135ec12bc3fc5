/*
 * Describes one material master record with names, old code and status, plus packing attributes.
 * The packing figures such as BoxPalet, LayerPalet and WeightBox are strings here, so arithmetic
 * needs parsing first, unlike MstProductBOM where BoxPallet is an int.
 */
namespace TMS.Dto
{
    public class MaterialModel : BaseModel
    {
        public string MaterialCode { get; set; }
        public string ShippingCode { get; set; }
        public string ShippingName { get; set; }
        public string MaterialName { get; set; }
        public string OldMaterialCode { get; set; }
        public string PDISStatus { get; set; }
        public string Flute { get; set; }
        public string Board { get; set; }
        public string Box_Type { get; set; }
        public string RSC_Style { get; set; }
        public string Bun { get; set; }
        public string BunLayer { get; set; }
        public string LayerPalet { get; set; }
        public string BoxPalet { get; set; }
        public string WeightBox { get; set; }
    }
}
