/*
 * Groups a shipment's header data (truck, carrier, driver, totals with their units) with two
 * position readings and a distance, and holds its delivery lines in Item. The constructor creates
 * an empty Item list, so callers can add lines or iterate without a null check unless something
 * assigns null later.
 */
using System.Collections.Generic;

namespace TMS.Dto
{
    public class GPSVehicleViewModel : BaseModel
    {
        public string ShippingCode { get; set; }
        public string ShipmentDate { get; set; }
        public string ShipmentNo { get; set; }
        public string ShipmentType { get; set; }
        public string ShipmentStatus { get; set; }
        public string ShippingName { get; set; }
        public string TruckTypeCode { get; set; }
        public string TruckTypeName { get; set; }
        public string TruckLicense { get; set; }
        public string Remark { get; set; }
        public decimal TotalQty { get; set; }
        public string QtyUnit { get; set; }
        public decimal TotalWeight { get; set; }
        public string WeightUnit { get; set; }
        public int TotalPallet { get; set; }
        public string ShipmentName { get; set; }
        public string Carrier { get; set; }
        public string CarrierName { get; set; }

        public string MaterialCode { get; set; }
        public string MaterialName { get; set; }
        public string DateTimeShipment { get; set; }
        public string DriverName { get; set; }
        /// <summary>
        /// Two coordinate pairs sit side by side, LastLatitude/LastLongitude and
        /// LatitudeGPS/LongitudeGPS. This class does not compute DistanceKM from them; that value
        /// is filled in separately.
        /// </summary>
        public double LastLatitude { get; set; }
        public double LastLongitude { get; set; }
        public double LatitudeGPS { get; set; }
        public double LongitudeGPS { get; set; }
        public double DistanceKM { get; set; }
        public string XsenseDateString { get; set; }
        public string MobileDateString { get; set; }
        public List<GPSVehicleItemViewModel> Item { get; set; }
        public GPSVehicleViewModel()
        {
            Item = new List<GPSVehicleItemViewModel>();
        }
    }
}
