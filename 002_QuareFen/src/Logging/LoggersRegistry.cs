/*
 * A process-wide list of loggers behind one lock. Register appends a logger. HasLoggerFor and
 * PrintMessage ask each logger whether it takes a level, and PrintMessage sends the text to every
 * logger that does.
 */
using System.Collections.Generic;
using System.Linq;
using QuareFen.Core.Contracts.Interfaces;

namespace QuareFen.Logging
{
    /// <summary>
    /// The loggers that the static Log writes through; the program registers its logger at start.
    /// </summary>
    public static class LoggersRegistry
    {
        /// <summary>
        /// The list is also the lock object. No method removes a logger, so a logger registered
        /// twice gets every message twice.
        /// </summary>
        private static readonly List<ILogger> loggers = new List<ILogger>();

        public static void Register(ILogger logger)
        {
            lock (loggers)
            {
                loggers.Add(logger);
            }
        }

        public static bool HasLoggerFor(LogLevel logLevel)
        {
            lock (loggers)
            {
                // Callers can test this first to skip building a message that no logger would
                // take.
                return loggers.Any(logger => logger.IsEnabled(logLevel));
            }
        }

        public static void PrintMessage(LogLevel logLevel, string message)
        {
            ILogger[] enabledLoggers;
            lock (loggers)
            {
                // The matching loggers are copied under the lock and called after it is released.
                // A slow logger therefore does not block Register or other callers.
                enabledLoggers = loggers.Where(logger => logger.IsEnabled(logLevel)).ToArray();
            }

            foreach (var logger in enabledLoggers)
            {
                switch (logLevel)
                {
                    case LogLevel.Debug:
                        logger.LogDebug(message);
                        break;
                    case LogLevel.Info:
                        logger.LogInfo(message);
                        break;
                    case LogLevel.Warning:
                        logger.LogWarn(message);
                        break;
                    // Every level not matched above, Error included, is written with LogError.
                    default:
                        logger.LogError(message);
                        break;
                }
            }
        }
    }
}
