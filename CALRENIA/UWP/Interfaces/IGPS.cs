using CALRENIA.Models;

namespace CALRENIA.UWP.Interfaces
{
    // Implemented by the platform and registered with DependencyService: the phone's current position.
    public interface IGPS
    {
        /// <summary>
        /// Returns the position synchronously as a DeviceLocation.
        /// </summary>
        DeviceLocation getXY();
    }
}
