namespace CALRENIA.Crosses
{
    // Implemented by the platform and registered with DependencyService.
    public interface IBuildVersion
    {
        string GetVersionNumber();

        /// <summary>
        /// Ends the app in whatever way the platform implements it.
        /// </summary>
        void CloseApplication();
    }
}
