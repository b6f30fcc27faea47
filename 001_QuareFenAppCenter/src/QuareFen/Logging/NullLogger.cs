/*
 * Provides an ILogger that discards every message and exception, for callers that need a logger
 * but want no output.
 */
using QuareFen.Core.Contracts.Interfaces;
using System;

namespace QuareFen.Logging
{
    public class NullLogger : ILogger
    {
        /// <summary>
        /// Returns false for every level, so callers that check IsEnabled first skip building log
        /// messages.
        /// </summary>
        public bool IsEnabled(LogLevel logLevel)
        {
            return false;
        }

        /// <summary>
        /// Each Log overload below has an empty body; nothing is written, stored or thrown.
        /// </summary>
        public void LogDebug(object message)
        {
        }

        public void LogDebug(object message, Exception exception)
        {
        }

        public void LogDebug(string message)
        {
        }

        public void LogDebug(Exception exception)
        {
        }

        public void LogDebug(string message, Exception exception)
        {
        }

        /// <summary>
        /// Errors are dropped as well, so failures that code reports only through logging leave no
        /// trace with this logger.
        /// </summary>
        public void LogError(object message)
        {
        }

        public void LogError(object message, Exception exception)
        {
        }

        public void LogError(string message)
        {
        }

        public void LogError(Exception exception)
        {
        }

        public void LogError(string message, Exception exception)
        {
        }

        public void LogInfo(object message, Exception exception)
        {
        }

        public void LogInfo(object message)
        {
        }

        public void LogInfo(string message)
        {
        }

        public void LogInfo(Exception exception)
        {
        }

        public void LogInfo(string message, Exception exception)
        {
        }

        public void LogWarn(object message)
        {
        }

        public void LogWarn(object message, Exception exception)
        {
        }

        public void LogWarn(string message)
        {
        }

        public void LogWarn(Exception exception)
        {
        }

        public void LogWarn(string message, Exception exception)
        {
        }
    }
}
