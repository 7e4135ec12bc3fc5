// Stands in for Xamarin.Essentials (1.4 surface: no PermissionStatus, no Map): network state, position and browser
// as the phone reports them, and secure storage (the phone's keystore: here a file of its own, apart from the settings).
using System;
using System.Collections.Generic;
using System.IO;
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
            // No location permission is checked here, while Xamarin.Essentials throws
            // PermissionException when it is denied.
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
            // launchMode is ignored, so both modes go through Device.OpenUri; Xamarin.Essentials
            // opens SystemPreferred inside the app.
            PhoneOpenedAddress = new Uri(uri);
#pragma warning disable CS0618
            Xamarin.Forms.Device.OpenUri(PhoneOpenedAddress);
#pragma warning restore CS0618
            return Task.CompletedTask;
        }
    }

    public static class SecureStorage
    {
        // Phone side: the file that holds the stored values (the Phone keeps it beside the settings file).
        public static string PhoneFilePath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CALRENIA", "secure.json");

        static readonly object Gate = new object();

        public static Task<string> GetAsync(string key)
        {
            lock (Gate)
                return Task.FromResult(Plugin.Settings.ValuesFile.Load(PhoneFilePath).TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            lock (Gate)
            {
                var values = Plugin.Settings.ValuesFile.Load(PhoneFilePath);
                values[key] = value;
                Plugin.Settings.ValuesFile.Save(PhoneFilePath, values);
            }
            return Task.CompletedTask;
        }
    }
}
