/*
 * Wraps a Microsoft ILogger behind the application's ILogger interface. Each LogDebug, LogInfo,
 * LogWarn and LogError overload fixes a level and forwards to LogInternal; the overloads that take
 * only an exception pass an empty message. LogInternal checks IsEnabled and converts the level
 * with ToMicrosoftLogLevel. It then logs a ZLoggerAdditionalInfoState holding the message and the
 * calling thread's managed id.
 */
using Microsoft.Extensions.Logging;
using QuareFen.Core.Contracts.Interfaces;
using System;
using System.Threading;
using ILogger = QuareFen.Core.Contracts.Interfaces.ILogger;
using LogLevel = QuareFen.Core.Contracts.Interfaces.LogLevel;

namespace QuareFen.Logging
{
    /// <summary>
    /// Adapter class that wraps a Microsoft Logger instance (<see cref="Microsoft.Extensions.Logging.ILogger"/>) and
    /// implements the <see cref="ILogger"/> interface to provide logging functionality for AppCenter.Link application.
    /// </summary>
    public class QuareFenLoggerAdapter : ILogger
    {
        /// <summary>
        /// Stored exactly as passed to the constructor with no null check, so a null logger fails
        /// on the first IsEnabled call.
        /// </summary>
        private readonly Microsoft.Extensions.Logging.ILogger logger;

        public QuareFenLoggerAdapter(Microsoft.Extensions.Logging.ILogger logger)
        {
            this.logger = logger;
        }
        public bool IsEnabled(LogLevel logLevel)
        {
            // A level with no Microsoft counterpart makes the conversion throw
            // NotSupportedException, so the caller gets that exception instead of false.
            return logger.IsEnabled(logLevel.ToMicrosoftLogLevel());
        }
        private void LogInternal(LogLevel logLevel, string message, Exception? exception = null)
        {
            if (IsEnabled(logLevel))
            {
                // Every entry uses EventId 0. The formatter returns only state.Message, so the
                // exception travels to the logger only as its own argument. The thread id is read
                // here, on the thread that makes the call.
                logger.Log(
                    logLevel.ToMicrosoftLogLevel(),
                    new EventId(0),
                    new ZLoggerAdditionalInfoState(message, Thread.CurrentThread.ManagedThreadId),
                    exception,
                    (state, _) => state.Message);
            }
        }
        public void LogDebug(string message)
        {
            LogInternal(LogLevel.Debug, message);
        }
        /// <summary>
        /// With an empty message the formatter yields an empty string, so the entry's text comes
        /// only from however the logger renders the exception.
        /// </summary>
        public void LogDebug(Exception exception)
        {
            LogInternal(LogLevel.Debug, string.Empty, exception);
        }
        public void LogDebug(string message, Exception exception)
        {
            LogInternal(LogLevel.Debug, message, exception);
        }
        public void LogInfo(string message)
        {
            LogInternal(LogLevel.Info, message);
        }
        public void LogInfo(Exception exception)
        {
            LogInternal(LogLevel.Info, string.Empty, exception);
        }
        public void LogInfo(string message, Exception exception)
        {
            LogInternal(LogLevel.Info, message, exception);
        }
        public void LogWarn(string message)
        {
            LogInternal(LogLevel.Warning, message);
        }
        public void LogWarn(Exception exception)
        {
            LogInternal(LogLevel.Warning, string.Empty, exception);
        }
        public void LogWarn(string message, Exception exception)
        {
            LogInternal(LogLevel.Warning, message, exception);
        }
        public void LogError(string message)
        {
            LogInternal(LogLevel.Error, message);
        }
        public void LogError(Exception exception)
        {
            LogInternal(LogLevel.Error, string.Empty, exception);
        }
        public void LogError(string message, Exception exception)
        {
            LogInternal(LogLevel.Error, message, exception);
        }
    }
}
