/*
 * Links a cluster code and name to a shipping point code and name.
 */
namespace TMS.Dto
{
    public class ClusterModel : BaseModel
    {
        public string ClusterCode { get; set; }
        public string ShippingCode { get; set; }
        public string ClusterName { get; set; }
        public string ShippingName { get; set; }
    }
}
