/*
 * Both members translate the Sentry level through ToLogLevel, so the program's logger alone
 * decides which diagnostic lines are kept. Each message is written with a "Sentry: " prefix. The
 * exception goes to the logger overload that takes it only when one is given.
 */
using System;
using QuareFen.Core.Contracts.Interfaces;

namespace QuareFen.Telemetry.SentryIO
{
    /// <summary>
    /// Writes Sentry's own diagnostic messages to the program's log, at the log's level: Sentry's
    /// Debug lines appear only when the log takes Debug.
    /// </summary>
    internal class SentryDiagnosticLogger : global::Sentry.Extensibility.IDiagnosticLogger
    {
        private readonly ILogger logger;

        public SentryDiagnosticLogger(ILogger logger)
        {
            this.logger = logger;
        }

        public bool IsEnabled(global::Sentry.SentryLevel level)
        {
            return logger.IsEnabled(ToLogLevel(level));
        }

        public void Log(global::Sentry.SentryLevel logLevel, string message, Exception exception = null, params object[] args)
        {
            // The message is treated as a format string only when args are given, so braces in a
            // plain message never cause a FormatException; for example, Log(Info, "Sent {0}",
            // null, "event") writes "Sentry: Sent event".
            var text = "Sentry: " + (args.Length == 0 ? message : string.Format(message, args));

            switch (ToLogLevel(logLevel))
            {
                case LogLevel.Debug:
                    if (exception == null) logger.LogDebug(text); else logger.LogDebug(text, exception);
                    break;
                case LogLevel.Info:
                    if (exception == null) logger.LogInfo(text); else logger.LogInfo(text, exception);
                    break;
                case LogLevel.Warning:
                    if (exception == null) logger.LogWarn(text); else logger.LogWarn(text, exception);
                    break;
                // ToLogLevel returns only four levels, so this arm handles Error, which also
                // stands for Sentry's Fatal.
                default:
                    if (exception == null) logger.LogError(text); else logger.LogError(text, exception);
                    break;
            }
        }

        /// <summary>
        /// Sentry's Error and Fatal, and any unlisted level, all become LogLevel.Error, so the log
        /// does not distinguish fatal diagnostics.
        /// </summary>
        private static LogLevel ToLogLevel(global::Sentry.SentryLevel level)
        {
            return level switch
            {
                global::Sentry.SentryLevel.Debug => LogLevel.Debug,
                global::Sentry.SentryLevel.Info => LogLevel.Info,
                global::Sentry.SentryLevel.Warning => LogLevel.Warning,
                _ => LogLevel.Error,
            };
        }
    }
}
