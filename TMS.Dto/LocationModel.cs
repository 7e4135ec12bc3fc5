/*
 * Records one position sample from a device: tracking time, driver, truck and shipment references,
 * coordinates with altitude, accuracy, speed, direction, mobile number and device identity.
 */
using System;

namespace TMS.Dto
{
    public class LocationModel : BaseModel
    {
        public DateTime TrackingDate { get; set; }
        public string DriverLicense { get; set; }
        public string TruckLicense { get; set; }
        public string ShipmentNo { get; set; }
        public string ShipmentTruck { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        /// <summary>
        /// Accuracy, speed and direction use float while coordinates use double. This class does
        /// not fix their units.
        /// </summary>
        public float Accuracy { get; set; }
        public float TruckSpeed { get; set; }
        public float Direction { get; set; }
        public string MobileNo { get; set; }
        public string ShippingCode { get; set; }
        public string TruckAvailable { get; set; }
        public string DeviceID { get; set; }
    }
}
