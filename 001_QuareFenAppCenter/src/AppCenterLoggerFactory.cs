/*
 * Builds the application's rolling-file logger, writing to the main log path that GlobalSettings
 * derives.
 */
namespace QuareFen.AppCenter
{
    using QuareFen.Configuration;
    using QuareFen.Core.Contracts.Interfaces;
    using QuareFen.Logging;

    internal class AppCenterLoggerFactory : IAppCenterLoggerFactory
    {
        public MicrosoftLoggerImpl CreateLogger(ITestConfiguration testConfiguration)
        {
            var globalSettings = new GlobalSettings();

            var minimumLogLevel = LogLevel.Info;

            // Debug level is used only when the test configuration holds WriteDebugLogsInRelease
            // as a readable bool set to true; a missing or unreadable value keeps Info.
            if (testConfiguration.TryReadValue<bool>("WriteDebugLogsInRelease", out var writeDebugLogsInReleaseMode)
                && writeDebugLogsInReleaseMode)
            {
                minimumLogLevel = LogLevel.Debug;
            }

            return new LoggerFactory().CreateZLogger(builder => builder
                .SetMinimumLevel(minimumLogLevel)
                .SetRollingFileName(globalSettings.MainLogFilePath));
        }
    }
}
