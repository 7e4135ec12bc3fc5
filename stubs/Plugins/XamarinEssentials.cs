// Stands in for Xamarin.Essentials (1.4 surface: no PermissionStatus, no Map): network state, position and browser
// as the phone reports them.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public enum ConnectionProfile
    {
        Unknown,
        Bluetooth,
        Cellular,
        Ethernet,
        WiFi
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> connectionProfiles)
        {
            NetworkAccess = access;
            ConnectionProfiles = connectionProfiles;
        }

        public NetworkAccess NetworkAccess { get; }

        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }

    public static class Connectivity
    {
        static bool online = true;

        // Phone side: whether the phone is on its WiFi with internet (true by default); a change raises ConnectivityChanged.
        public static bool PhoneOnline
        {
            get { return online; }
            set
            {
                if (online == value)
                    return;
                online = value;
                ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles));
            }
        }

        public static NetworkAccess NetworkAccess => online ? NetworkAccess.Internet : NetworkAccess.None;

        public static IEnumerable<ConnectionProfile> ConnectionProfiles => online ? new[] { ConnectionProfile.WiFi } : new ConnectionProfile[0];

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public static class Geolocation
    {
        // Phone side: the phone's current position, or null while it has no fix.
        public static Location PhoneLocation { get; set; }

        public static Task<Location> GetLastKnownLocationAsync()
        {
            var here = PhoneLocation;
            return Task.FromResult(here == null ? null : new Location(here.Latitude, here.Longitude));
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Browser
    {
        // Phone side: the last address the app asked the browser to open (the phone shows it through FormsPlatform.UriOpened).
        public static Uri PhoneOpenedAddress { get; private set; }

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            PhoneOpenedAddress = new Uri(uri);
#pragma warning disable CS0618
            Xamarin.Forms.Device.OpenUri(PhoneOpenedAddress);
#pragma warning restore CS0618
            return Task.CompletedTask;
        }
    }
}
