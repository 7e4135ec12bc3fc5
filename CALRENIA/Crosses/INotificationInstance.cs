namespace CALRENIA.Crosses
{
    // Implemented by the platform and registered with DependencyService: the push-notification token of the device.
    public interface INotificationInstance
    {
        /// <summary>
        /// The token string, the kind RegisterDevice sends as DeviceID.
        /// </summary>
        string GetDeviceToken();
    }
}
