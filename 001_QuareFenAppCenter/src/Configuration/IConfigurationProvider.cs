namespace QuareFen.AppCenter.Configuration
{
    /// <summary>
    /// Reads the configuration parsed from the command line at start.
    /// </summary>
    public interface IConfigurationProvider
    {
        AppCenterConfiguration GetConfiguration();
    }
}
