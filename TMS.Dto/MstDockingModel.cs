/*
 * Master record for one dock under a shipping code: an integer DockId and its name.
 */
namespace TMS.Dto
{
    public class MstDockingModel : BaseModel
    {
    //Gate(ประตู)
    public string ShippingCode { get; set;}
        public string ShippingName { get; set; }
        public int DockId { get; set;}
        public string DockName { get; set;}
    }
}
