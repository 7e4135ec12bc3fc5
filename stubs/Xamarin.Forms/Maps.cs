// Stands in for Xamarin.Forms.Maps: a map view that keeps its pins and region (nothing drawn).
using System;
using System.Collections.Generic;

namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        /// <summary>
        /// The stub stores latitude and longitude as given, where Xamarin.Forms clamps latitude to
        /// -90..90 and longitude to -180..180.
        /// </summary>
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public struct Distance
    {
        public Distance(double meters) { Meters = meters; }
        public double Meters { get; }
        public double Kilometers => Meters / 1000;
        public static Distance FromMeters(double meters) => new Distance(meters);
        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);
    }

    public sealed class MapSpan
    {
        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }
        public Distance Radius => new Distance(LatitudeDegrees * 111194.9 / 2);

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var lat = 2 * radius.Meters / 111194.9;
            return new MapSpan(center, lat, lat / Math.Max(0.01, Math.Cos(center.Latitude * Math.PI / 180)));
        }
    }

    public class Pin : Element
    {
        public Position Position { get; set; }
        public string Label { get; set; }
        public string Address { get; set; }

        [Obsolete("This event is obsolete as of 4.3.0. Please use MarkerClicked and/or InfoWindowClicked instead.")]
        public event EventHandler Clicked;

        public void SendTap()
        {
#pragma warning disable CS0618
            Clicked?.Invoke(this, EventArgs.Empty);
#pragma warning restore CS0618
        }
    }

    public class Map : View
    {
        public IList<Pin> Pins { get; } = new List<Pin>();
        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan) => VisibleRegion = mapSpan ?? throw new ArgumentNullException(nameof(mapSpan));
    }
}
