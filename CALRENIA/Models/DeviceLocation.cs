namespace CALRENIA.Models
{
    // A position of the phone, and its address when known (IGPS, IDeviceInfoService).
    public class DeviceLocation
    {
        /// <summary>
        /// Set without range checks: whatever the caller supplies is stored.
        /// </summary>
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Address { get; set; }
    }
}
