/*
 * Holds one abnormal-event report for a shipment: truck and driver ids, a reason code, a remark, a
 * position and images, plus the BaseModel audit fields.
 */
using System.Collections.Generic;

namespace TMS.Dto
{
    public class AbnormalModel : BaseModel
    {
        public int CaseNo { get; set; }
        public string ShipmentNo { get; set; }
        public string TruckLicense { get; set; }
        public string DriverLecense { get; set; }
        public string ReasonCode { get; set; }
        public string RemarkText { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public List<ImageDataModel> ImageList { get; set; }
        /// <summary>
        /// ImageList starts as an empty list, so images can be added without a null check.
        /// </summary>
        public AbnormalModel()
        {
            ImageList = new List<ImageDataModel>();
        }
    }
}
