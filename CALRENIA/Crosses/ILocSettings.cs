namespace CALRENIA
{
    // Implemented by the platform and registered with DependencyService: opens the phone's location settings.
    public interface ILocSettings
    {
        /// <summary>
        /// Returns nothing, so callers cannot learn whether location was turned on.
        /// </summary>
        void OpenSettings();
    }
}
