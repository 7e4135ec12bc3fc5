/*
 * Holds a material's process step number, machine name, BoxPallet count and status under a
 * shipping code.
 */
namespace TMS.Dto
{
    public class MstProductBOM : BaseModel
    {
        public string ShippingCode { get; set; }
        public string ShippingName { get; set; }
        public string MaterialCode { get; set; }
        public string MaterialName { get; set; }
        public int ProcessSeq { get; set; }
        public string MachineName { get; set; }
        public int BoxPallet { get; set; }
        public string PDISStatus { get; set; }
    }
}
