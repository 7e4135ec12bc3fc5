using CALRENIA.Models;

namespace CALRENIA.UWP.Interfaces
{
    // Implemented by the platform and registered with DependencyService.
    public interface IDeviceInfoService
    {
        /// <summary>
        /// A platform identifier for this device; its format is set by the implementation.
        /// </summary>
        string GetIdentifier();

        // The street address of a position (Latitude, Longitude and Address filled).
        DeviceLocation GetAddress(double latitude, double longitude);
    }
}
