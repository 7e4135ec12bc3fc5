/*
 * A delivery search filter holding one status and an array of statuses; StatusList starts as an
 * empty array, not null.
 */
namespace TMS.Dto
{
    public class DeliverySearchModel
    {
        public string DeliveryStatus { get; set; }
        public string[] StatusList { get; set; }

        public DeliverySearchModel()
        {
            StatusList = new string[] { };
        }
    }
}
