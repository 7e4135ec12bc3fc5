/*
 * Pairs a shipment's ship-to location with a registered truck's position and a stored DistanceKM.
 * No distance is computed here, so DistanceKM holds whatever value was assigned to it.
 */
namespace TMS.Dto
{
    public class AutoShiptoModel
    {
        public string ShippingCode { get; set; }
        public string ShipmentNo { get; set; }
        public string TruckType { get; set; }

        public string TruckLicense { get; set; }
        public string ShipToCode { get; set; }
        public string ShipToName { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public double LatitudeTruck { get; set; }
        public double LongitudeTruck { get; set; }
        public double DistanceKM { get; set; }

        public int TruckRegisterId { get; set; }

    }
}
