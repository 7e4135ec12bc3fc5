/*
 * Plain data classes with public get/set properties and no logic: shipping points, carriers and
 * drivers with their codes and coordinates, plus three HM-prefixed classes whose lowercase
 * property names stay as written. HMWayPointModel holds an HMPositionModel for both its mapped and
 * its original position.
 */
using System.Collections.Generic;

namespace TMS.Dto
{
    public class MstShippingPointModel
    {
        public string ShippingCode { get; set; }
        public string ShippingName { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class MstCarrierModel
    {
        public string CarrierCode { get; set; }
        public string ShippingCode { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class MstDriverModel
    {
        public string CitizenId { get; set; }
        public string DriverCode { get; set; }
        public string DriverName { get; set; }
        public string TruckTypeCode { get; set; }
        public string TruckLicense { get; set; }
        public string CarrierCode { get; set; }
        public string DeliveryStatus { get; set; }
    }

    public class HMMetaInfoModel
    {
        /// <summary>
        /// timestamp and the three version fields are plain strings, so no date or version parsing
        /// happens in this class.
        /// </summary>
        public string timestamp { get; set; }
        public string mapVersion { get; set; }
        public string moduleVersion { get; set; }
        public string interfaceVersion { get; set; }
    }

    public class HMWayPointModel
    {
        public string linkId { get; set; }
        public HMPositionModel mappedPosition { get; set; }
        public HMPositionModel originalPosition { get; set; }
        public string label { get; set; }
    }

    public class HMSummaryModel
    {
        public double distance { get; set; }
        public double trafficTime { get; set; }
        public double baseTime { get; set; }
        public double travelTime { get; set; }
        public string text { get; set; }
    }
}
