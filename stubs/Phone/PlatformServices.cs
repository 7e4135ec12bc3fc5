// Stands in for the app's Android platform project: its implementations of the app's DependencyService interfaces.
using System;
using System.Globalization;
using CALRENIA;
using CALRENIA.Crosses;
using CALRENIA.Models;
using CALRENIA.UWP.Interfaces;
using Plugin.Settings;
using Xamarin.Essentials;

namespace Phone
{
    // The installed app's version (the APK's versionName: the app assembly's version) and closing the app.
    class BuildVersion : IBuildVersion
    {
        public string GetVersionNumber() => typeof(App).Assembly.GetName().Version.ToString(3);

        public void CloseApplication() => Handset.Close();
    }

    // The push token this install got; kept with the app's settings, so it lasts until the app data is cleared.
    class NotificationInstance : INotificationInstance
    {
        public string GetDeviceToken() => DeviceInfoService.Stored("PhoneDeviceToken");
    }

    class LocSettings : ILocSettings
    {
        public void OpenSettings() => Handset.Notice("the phone's location settings opened (gps LAT LON turns the location on)");
    }

    class DeviceInfoService : IDeviceInfoService
    {
        internal static string Stored(string key)
        {
            var id = CrossSettings.Current.GetValueOrDefault(key, "");
            if (id == "")
                CrossSettings.Current.AddOrUpdateValue(key, id = Guid.NewGuid().ToString("N"));
            return id;
        }

        public string GetIdentifier() => Stored("PhoneDeviceId");

        // No geocoder here: the address is the position itself.
        public DeviceLocation GetAddress(double latitude, double longitude) => new DeviceLocation
        {
            Latitude = latitude,
            Longitude = longitude,
            Address = string.Format(CultureInfo.InvariantCulture, "{0:0.######}, {1:0.######}", latitude, longitude)
        };
    }

    // The phone's GPS fix; -1, -1 without one.
    class Gps : IGPS
    {
        public DeviceLocation getXY()
        {
            var here = Geolocation.PhoneLocation;
            return new DeviceLocation { Latitude = here?.Latitude ?? -1, Longitude = here?.Longitude ?? -1 };
        }
    }
}
