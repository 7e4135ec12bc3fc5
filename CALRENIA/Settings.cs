/*
 * Wraps persisted key-value settings. Each property reads CrossSettings.Current under its own name
 * (via nameof) with a fixed default and writes back through AddOrUpdateValue, so values survive
 * restarts; renaming a property leaves its stored value under the old key. Password alone lives in
 * Xamarin.Essentials SecureStorage and is waited on synchronously. App writes Latitude, Longitude,
 * TruckType and IsDriverReject here. Setting Language also calls TextResources.LanguageChanged.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace CALRENIA
{
    // The app's settings, kept in Plugin.Settings so that they persist between runs as on a phone.
    public static class Settings
    {
        /// <summary>
        /// Read on every access rather than cached, so each getter and setter goes to the current
        /// plugin instance.
        /// </summary>
        static ISettings AppSettings
        {
            get { return CrossSettings.Current; }
        }

        public static string BaseURL
        {
            // A default applies only until a value is stored under the key; after that the stored
            // value wins even if the default here changes.
            get { return AppSettings.GetValueOrDefault(nameof(BaseURL), "http://127.0.0.1:5080/api/"); }
            set { AppSettings.AddOrUpdateValue(nameof(BaseURL), value); }
        }

        public static string BaseWebEPOD
        {
            get { return AppSettings.GetValueOrDefault(nameof(BaseWebEPOD), "http://127.0.0.1:5080/epod/"); }
            set { AppSettings.AddOrUpdateValue(nameof(BaseWebEPOD), value); }
        }

        public static string SafetyURL
        {
            get { return AppSettings.GetValueOrDefault(nameof(SafetyURL), "http://127.0.0.1:5080/safety/"); }
            set { AppSettings.AddOrUpdateValue(nameof(SafetyURL), value); }
        }

        public static string BearerToken
        {
            get { return AppSettings.GetValueOrDefault(nameof(BearerToken), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(BearerToken), value); }
        }

        public static string UserName
        {
            get { return AppSettings.GetValueOrDefault(nameof(UserName), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(UserName), value); }
        }

        // Kept in the phone's secure storage, not with the other settings.
        public static string Password
        {
            // GetResult waits until secure storage answers. A missing entry comes back null and
            // becomes "", and an assigned null is stored as "", so a successful read is never
            // null.
            get { return Xamarin.Essentials.SecureStorage.GetAsync(nameof(Password)).GetAwaiter().GetResult() ?? string.Empty; }
            set { Xamarin.Essentials.SecureStorage.SetAsync(nameof(Password), value ?? string.Empty).GetAwaiter().GetResult(); }
        }

        public static string DriverLicense
        {
            get { return AppSettings.GetValueOrDefault(nameof(DriverLicense), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(DriverLicense), value); }
        }

        public static string TruckLicense
        {
            get { return AppSettings.GetValueOrDefault(nameof(TruckLicense), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(TruckLicense), value); }
        }

        public static string TruckType
        {
            get { return AppSettings.GetValueOrDefault(nameof(TruckType), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(TruckType), value); }
        }

        public static string DriverName
        {
            get { return AppSettings.GetValueOrDefault(nameof(DriverName), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(DriverName), value); }
        }

        public static string DeviceID
        {
            get { return AppSettings.GetValueOrDefault(nameof(DeviceID), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(DeviceID), value); }
        }

        public static bool IsDriverReject
        {
            // False until set; App.SetApplicationProperty copies it from the logged-in user's
            // IsDriverReject.
            get { return AppSettings.GetValueOrDefault(nameof(IsDriverReject), false); }
            set { AppSettings.AddOrUpdateValue(nameof(IsDriverReject), value); }
        }

        public static double CheckInDistance
        {
            // 0.0 until a value is stored.
            get { return AppSettings.GetValueOrDefault(nameof(CheckInDistance), 0.0); }
            set { AppSettings.AddOrUpdateValue(nameof(CheckInDistance), value); }
        }

        // -1 = position unknown (no fix or location refused).
        public static double Latitude
        {
            get { return AppSettings.GetValueOrDefault(nameof(Latitude), -1.0); }
            set { AppSettings.AddOrUpdateValue(nameof(Latitude), value); }
        }

        /// <summary>
        /// Written by App.UpdateLocation right after Latitude, with the same -1 for an unknown
        /// position.
        /// </summary>
        public static double Longitude
        {
            get { return AppSettings.GetValueOrDefault(nameof(Longitude), -1.0); }
            set { AppSettings.AddOrUpdateValue(nameof(Longitude), value); }
        }

        // "TH" or "EN": the language of every Resources[...] text.
        public static string Language
        {
            get { return AppSettings.GetValueOrDefault(nameof(Language), "TH"); }
            set
            {
                // The value is stored before LanguageChanged runs, so anything that call reads
                // from Settings.Language already sees the new language.
                AppSettings.AddOrUpdateValue(nameof(Language), value);
                ViewModels.TextResources.LanguageChanged();
            }
        }

        // The day (yyyyMMdd) of the last safety check saved.
        public static string SafetyCheckDate
        {
            // Empty until a first check date is stored.
            get { return AppSettings.GetValueOrDefault(nameof(SafetyCheckDate), string.Empty); }
            set { AppSettings.AddOrUpdateValue(nameof(SafetyCheckDate), value); }
        }
    }
}
