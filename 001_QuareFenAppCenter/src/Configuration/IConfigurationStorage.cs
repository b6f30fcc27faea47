namespace QuareFen.AppCenter.Configuration
{
    /// <summary>
    /// Keeps the configuration parsed from the command line; set once, at start.
    /// </summary>
    public interface IConfigurationStorage
    {
        void SetConfiguration(AppCenterConfiguration configuration);
    }
}
