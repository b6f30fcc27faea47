/*
 * Creates the application's logger from the given test configuration.
 */
namespace QuareFen.AppCenter
{
    using QuareFen.Configuration;
    using QuareFen.Logging;

    internal interface IAppCenterLoggerFactory
    {
        MicrosoftLoggerImpl CreateLogger(ITestConfiguration testConfiguration);
    }
}
