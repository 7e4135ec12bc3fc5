/*
 * Bundles images under a location, shipment and shipping code. The constructor starts ImageList
 * empty, so images can be appended at once.
 */
using System.Collections.Generic;

namespace TMS.Dto
{
    public class ImageStoreModel : BaseModel
    {
        public string LocationCode { get; set; }
        public string ShipmentNo { get; set; }
        public string ShippingCode { get; set; }

        public List<ImageDataModel> ImageList { get; set; }
        public ImageStoreModel()
        {
            ImageList = new List<ImageDataModel>();
        }
    }
}
