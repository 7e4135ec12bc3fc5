/*
 * Starts the app on a splash screen inside a NavigationPage and keeps a static, lock-guarded
 * dictionary of shared objects. Storing a UserLoginModel there also copies its truck type and
 * reject flag into Settings. On start the app reads the phone's last known position at once and
 * then every 30 seconds, and reads it again on resume, saving it in Settings.Latitude/Longitude.
 * View models read the user back through GetApplicationProperty.
 */
using System;
using System.Collections.Generic;
using CALRENIA.Views;
using TMS.Dto;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CALRENIA
{
    public partial class App : Application
    {
        // Key of the logged-in UserLoginModel among the application properties.
        public const string UserInfo = "UserInfo";

        // Shipment statuses that are not the driver's active job: not accepted yet, finished or dropped.
        public static readonly string[] EXCEPT_STATUS = { "ASSIGN", "COMPLETE", "REJECT", "CANCEL" };

        /// <summary>
        /// Static and shared by all callers; every read and write goes through a lock on the
        /// dictionary itself.
        /// </summary>
        static readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public App()
        {
            InitializeComponent();

            MainPage = new NavigationPage(new SplashScreen(true));
        }

        /// <summary>
        /// Returns null both for an unknown key and for a key stored with null, so the two cannot
        /// be told apart; callers cast the result, e.g. to UserLoginModel.
        /// </summary>
        public static object GetApplicationProperty(string key)
        {
            lock (properties)
                return properties.TryGetValue(key, out var value) ? value : null;
        }

        public static void SetApplicationProperty(string key, object value)
        {
            lock (properties)
                properties[key] = value;

            // A missing DriverInfo gives "" and a null IsDriverReject gives false; values of any
            // other type go only into the dictionary.
            if (value is UserLoginModel user)
            {
                Settings.TruckType = user.DriverInfo?.TruckTypeCode ?? "";
                Settings.IsDriverReject = user.IsDriverReject ?? false;
            }
        }

        protected override void OnStart()
        {
            UpdateLocation();
            // Device.StartTimer repeats while the callback returns true, and it always returns
            // true, so the refresh keeps running every 30 seconds.
            Device.StartTimer(TimeSpan.FromSeconds(30), () =>
            {
                UpdateLocation();
                return true;
            });
        }

        protected override void OnResume()
        {
            UpdateLocation();
        }

        // Keeps Settings.Latitude/Longitude at the phone's last known position, -1 when it is unknown.
        async void UpdateLocation()
        {
            Location location = null;
            // Any exception from the geolocation call is written to the console and treated like
            // having no fix.
            try
            {
                location = await Geolocation.GetLastKnownLocationAsync();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            // A null location, from no known fix or from an exception, stores -1 in both
            // coordinates; being async void, callers neither await this nor see its errors.
            Settings.Latitude = location?.Latitude ?? -1;
            Settings.Longitude = location?.Longitude ?? -1;
        }
    }
}
