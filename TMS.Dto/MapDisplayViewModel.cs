/*
 * Carries two positions for a map display: a driver's mobile position with a geocoded address, and
 * a GPS position with its location text. It also holds a DistanceKM value and each reading's time
 * as text.
 */
namespace TMS.Dto
{
    public class MapDisplayViewModel
    {
        public string DriverName { get; set; }
        public string TruckLicense { get; set; }
        public double MobileLatitude { get; set; }
        public double MobileLongitude { get; set; }
        public string GeoAddress { get; set; }
        public double GPSLatitude { get; set; }
        public double GPSLongitude { get; set; }
        public string GPSLocation { get; set; }
        public decimal DistanceKM { get; set; }
        public string XsenseDateString { get; set; }
        public string MobileDateString { get; set; }
    }
}
