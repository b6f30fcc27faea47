/*
 * Converts between the application's LogLevel and Microsoft.Extensions.Logging.LogLevel in both
 * directions. QuareFenLoggerAdapter uses these conversions when it passes levels to a Microsoft
 * logger.
 */
using QuareFen.Core.Contracts.Interfaces;
using System;

namespace QuareFen.Logging
{
    /// <summary>
    /// Extension class for <see cref="Microsoft.Extensions.Logging"/> that converts the application's loglevel to Microsoft LogLevel and vice versa.
    /// </summary>
    public static class MicrosoftLoggerExtensions
    {
        /// <summary>
        /// Info maps to Information and the other three keep their names. Any value outside these
        /// four arms throws NotSupportedException rather than falling back to a default level.
        /// </summary>
        public static Microsoft.Extensions.Logging.LogLevel ToMicrosoftLogLevel(this LogLevel logLevel)
        {
            return logLevel switch
            {
                LogLevel.Debug => Microsoft.Extensions.Logging.LogLevel.Debug,
                LogLevel.Info => Microsoft.Extensions.Logging.LogLevel.Information,
                LogLevel.Warning => Microsoft.Extensions.Logging.LogLevel.Warning,
                LogLevel.Error => Microsoft.Extensions.Logging.LogLevel.Error,
                _ => throw new NotSupportedException($"LogLevel {logLevel} is not supported."),
            };
        }
        /// <summary>
        /// Trace, Critical and None have no arm here and throw NotSupportedException. A round trip
        /// through both methods works only for Debug, Information, Warning and Error.
        /// </summary>
        public static LogLevel ToLogLevel(this Microsoft.Extensions.Logging.LogLevel microsoftLogLevel)
        {
            return microsoftLogLevel switch
            {
                Microsoft.Extensions.Logging.LogLevel.Debug => LogLevel.Debug,
                Microsoft.Extensions.Logging.LogLevel.Information => LogLevel.Info,
                Microsoft.Extensions.Logging.LogLevel.Warning => LogLevel.Warning,
                Microsoft.Extensions.Logging.LogLevel.Error => LogLevel.Error,
                _ => throw new NotSupportedException($"LogLevel {microsoftLogLevel} is not supported."),
            };
        }
    }
}
