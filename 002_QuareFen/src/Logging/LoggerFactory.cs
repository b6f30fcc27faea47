/*
 * LoggerFactory holds no state. Its CreateZLogger extension makes a new ZLoggerBuilder, lets the
 * caller's action configure it, and returns what Build produces.
 */
using System;
using ZLogger;
using ZLogger.Providers;

namespace QuareFen.Logging
{
    public class LoggerFactory
    {
        #region Constructors

        public LoggerFactory()
        {
        }

        #endregion
    }

    public static class LoggerFactoryExtensions
    {
        public static MicrosoftLoggerImpl CreateZLogger(this LoggerFactory factory, Action<IZLoggerBuilder> action)
        {
            IZLoggerBuilder builder = new ZLoggerBuilder();
            // The action must be non-null; invoking a null delegate throws NullReferenceException
            // before anything is built.
            action.Invoke(builder);

            return builder.Build();
        }
    }
}
