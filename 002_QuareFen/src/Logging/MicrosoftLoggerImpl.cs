/*
 * Wraps a Microsoft.Extensions.Logging logger created from a factory under one category name.
 * Every logging call passes straight through, and the factory lives as long as this object.
 */
using System;
using Microsoft.Extensions.Logging;

namespace QuareFen.Logging
{
    /// <summary>
    /// The Microsoft logger built by ZLoggerBuilder. It owns its logger factory: disposing it
    /// flushes and closes the log file.
    /// </summary>
    public class MicrosoftLoggerImpl : Microsoft.Extensions.Logging.ILogger, IDisposable
    {
        private readonly ILoggerFactory loggerFactory;
        private readonly Microsoft.Extensions.Logging.ILogger logger;

        public MicrosoftLoggerImpl(ILoggerFactory loggerFactory, string categoryName)
        {
            this.loggerFactory = loggerFactory;
            // The inner logger is created once, here. Every entry it writes carries the category
            // name given to the constructor.
            this.logger = loggerFactory.CreateLogger(categoryName);
        }

        public IDisposable BeginScope<TState>(TState state) where TState : notnull
        {
            return logger.BeginScope(state);
        }

        public bool IsEnabled(Microsoft.Extensions.Logging.LogLevel logLevel)
        {
            return logger.IsEnabled(logLevel);
        }

        public void Log<TState>(Microsoft.Extensions.Logging.LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            logger.Log(logLevel, eventId, state, exception, formatter);
        }

        public void Dispose()
        {
            // Disposing the factory ends every logger that it created, not only this one. Dispose
            // this object only once logging through that factory is finished.
            loggerFactory.Dispose();
        }
    }
}
