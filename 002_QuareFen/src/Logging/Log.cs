/*
 * A static front end that turns tagged messages into timestamped text lines and hands them to
 * LoggersRegistry for a given level. Each public Write method fixes a level and calls the private
 * WriteLine. WriteLine first asks LoggersRegistry.HasLoggerFor, so no text is built for a level
 * nothing listens to. The text is then built as "[tag] message exception", prefixed with a
 * local-time stamp, and passed to LoggersRegistry.PrintMessage.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using Windows.System;
using QuareFen.Core.Contracts.Interfaces;

namespace QuareFen.Logging
{
    public static class Log
    {
        /// <summary>
        /// Lets callers skip building costly message strings; it makes the same check WriteLine
        /// makes before formatting.
        /// </summary>
        public static bool HasLoggerFor(Core.Contracts.Interfaces.LogLevel logLevel)
        {
            return LoggersRegistry.HasLoggerFor(logLevel);
        }

        public static void WriteDebug(string tag, string message)
        {
            WriteLine(Core.Contracts.Interfaces.LogLevel.Debug, tag, message);
        }

        public static void WriteDebug(string tag, string message, Exception exception )
        {
            WriteLine(Core.Contracts.Interfaces.LogLevel.Debug, tag, message, exception);
        }

        /// <summary>
        /// "Release" messages are written at the Info level; there is no separate release level.
        /// </summary>
        public static void WriteRelease(string tag, string message)
        {
            WriteLine(Core.Contracts.Interfaces.LogLevel.Info, tag, message);
        }
 
        public static void WriteRelease(string tag, string message, Exception exception)
        {
            WriteLine(Core.Contracts.Interfaces.LogLevel.Info, tag, message, exception);
        }

        public static void WriteWarning(string tag, string message)
        {
            WriteLine(Core.Contracts.Interfaces.LogLevel.Warning, tag, message);
        }

        public static void WriteWarning(string tag, string message, Exception exception)
        {
            WriteLine(Core.Contracts.Interfaces.LogLevel.Warning, tag, message, exception);
        }

        public static void WriteError(string tag, string message)
        {
            WriteLine(Core.Contracts.Interfaces.LogLevel.Error, tag, message);
        }

        public static void WriteError(string tag, string message, Exception exception)
        {
            WriteLine(Core.Contracts.Interfaces.LogLevel.Error, tag, message, exception);
        }
 
        /// <summary>
        /// This overload takes the level first. The other overload takes the finished text first
        /// and the level second.
        /// </summary>
        private static void WriteLine(Core.Contracts.Interfaces.LogLevel logLevel, string tag, string message, Exception? exception = null)
        {
            if (LoggersRegistry.HasLoggerFor(logLevel))
            {
                WriteLine(CreateLogMessage(tag, message, exception), logLevel);
            }
        }

        private static void WriteLine(string message, Core.Contracts.Interfaces.LogLevel logLevel)
        {
            var logMessage = AddTimestamp(message);

            LoggersRegistry.PrintMessage(logLevel, logMessage);
        }

        /// <summary>
        /// For tag "Net", message "down" and an exception, the result is "[Net] down " followed by
        /// exception.ToString(). An empty message with an exception leaves two spaces after the
        /// bracket. A null tag appends nothing, giving "[] ".
        /// </summary>
        private static string CreateLogMessage(string tag, string message, Exception? exception = null)
        {
            var log = new StringBuilder();
            log.Append("[").Append(tag).Append("] ");

            // Append message if available
            if (!string.IsNullOrEmpty(message))
            {
                log.Append(message);
            }

            // Append exception details if available
            if (exception != null)
            {
                log.Append(' ').Append(exception.ToString());
            }

            return log.ToString();
        }

        private static string AddTimestamp(string message)
        {
            // DateTime.Now gives local time. The format has month.day and time to milliseconds but
            // no year, for example "[MM.dd HH:mm:ss.fff] [Net] down".
            return $"[{DateTime.Now:MM.dd HH:mm:ss.fff}] {message}";
        }
    }
}
