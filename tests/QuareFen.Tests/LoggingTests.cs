/*
 * Tests the logging setup from two angles. A logger built through the ZLogger LoggerFactory
 * extension and wrapped in QuareFenLoggerAdapter must write one rolling file, filtered by the
 * chosen minimum level, with timestamp, thread and level prefixes. AppCenterLoggerFactory must
 * turn the test configuration XML into a minimum level of Debug or Information. Each test works in
 * its own temporary directory or file and removes it in a finally block.
 */
using System;
using System.IO;
using QuareFen.Configuration;
using QuareFen.Logging;
using Xunit;
using LogLevel = QuareFen.Core.Contracts.Interfaces.LogLevel;

namespace QuareFen.Tests
{
    public class LoggingTests
    {
        // Built as AppCenterLoggerFactory builds it: ZLogger through the LoggerFactory extension,
        // wrapped in the adapter the program hands out as ILogger.
        [Theory]
        [InlineData(LogLevel.Info, false)]
        [InlineData(LogLevel.Debug, true)]
        public void LoggerWritesRollingFileAtChosenLevelAndAbove(LogLevel minimumLevel, bool debugWritten)
        {
            // The "N" GUID format gives 32 hex digits with no hyphens, so each theory case gets
            // its own directory and never sees another case's log file.
            var directory = Path.Combine(Path.GetTempPath(), "quarefen-log-" + Guid.NewGuid().ToString("N"));
            try
            {
                var loggerImpl = new LoggerFactory().CreateZLogger(builder => builder
                    .SetMinimumLevel(minimumLevel)
                    .SetRollingFileName(Path.Combine(directory, "AppCenter.log")));
                var logger = new QuareFenLoggerAdapter(loggerImpl);

                logger.LogDebug("debug line");
                logger.LogInfo("info line");
                logger.LogWarn("warn line");
                logger.LogError("error line", new InvalidOperationException("broken"));
                // Disposing the underlying logger before the file is read lets it finish writing
                // and release the file; without this the text read below could be incomplete.
                loggerImpl.Dispose();

                var file = Assert.Single(Directory.GetFiles(directory));
                // The rolling name inserts a date and a three-digit sequence before the extension,
                // so AppCenter.log becomes AppCenter_yyyy-MM-dd_000.log for the first file.
                Assert.Matches(@"AppCenter_\d{4}-\d{2}-\d{2}_000\.log$", file);
                var text = File.ReadAllText(file);
                // With minimum Info the debug line is absent and IsEnabled(Debug) is false; with
                // minimum Debug both are true.
                Assert.Equal(debugWritten, text.Contains("debug line"));
                Assert.Equal(debugWritten, logger.IsEnabled(LogLevel.Debug));
                // Checks the full prefix "[dd.MM HH:mm:ss.fff] [thread] [Information]"; the thread
                // id matches because the log call ran on this test thread, and {{3}} yields a
                // literal {3} in the interpolated pattern.
                Assert.Matches($@"\[\d\d\.\d\d \d\d:\d\d:\d\d\.\d{{3}}\] \[{Environment.CurrentManagedThreadId}\] \[Information\] info line", text);
                Assert.Contains("[Warning] warn line", text);
                Assert.Contains("[Error] error line", text);
                Assert.Contains("System.InvalidOperationException: broken", text);
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        // The program's level: Debug only when the test configuration sets WriteDebugLogsInRelease.
        [Theory]
        [InlineData("<TestConfiguration><WriteDebugLogsInRelease>true</WriteDebugLogsInRelease></TestConfiguration>", true)]
        [InlineData("<TestConfiguration><WriteDebugLogsInRelease>false</WriteDebugLogsInRelease></TestConfiguration>", false)]
        [InlineData("<TestConfiguration />", false)]
        public void AppCenterLoggerFactoryTakesLevelFromTestConfiguration(string xml, bool debugEnabled)
        {
            // The third case has no WriteDebugLogsInRelease element, which must read as false.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(path, xml);
            try
            {
                var testConfiguration = new TestConfiguration(
                    new ReloadingXDocumentProvider(new XDocumentLoader(new NullLogger()), path));
                using var loggerImpl = new AppCenter.AppCenterLoggerFactory().CreateLogger(testConfiguration);

                Assert.Equal(debugEnabled, loggerImpl.IsEnabled(Microsoft.Extensions.Logging.LogLevel.Debug));
                // Information stays enabled in every case, so only the Debug level depends on the
                // flag.
                Assert.True(loggerImpl.IsEnabled(Microsoft.Extensions.Logging.LogLevel.Information));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
