using System;
using System.Runtime.InteropServices;
using QuareFen.Core.Contracts.Interfaces;

namespace QuareFen.Telemetry.SentryIO
{
    public class TelemetryRuntimeParameters
    {
        public TelemetryRuntimeParameters(string applicationName, string host, string environment, Func<global::Sentry.SentryLevel, bool> sendFilter, ILogger logger)
        {
            ApplicationName = applicationName;
            Host = host;
            Environment = environment;
            SendFilter = sendFilter;
            Logger = logger;
        }

        public string ApplicationName { get; }

        /// <summary>
        /// The Sentry DSN the events go to.
        /// </summary>
        public string Host { get; }

        /// <summary>
        /// The deployment type name, e.g. whether the program runs packaged.
        /// </summary>
        public string Environment { get; }

        public Func<global::Sentry.SentryLevel, bool> SendFilter { get; }

        /// <summary>
        /// Receives Sentry's own diagnostic output.
        /// </summary>
        public ILogger Logger { get; }
    }

    /// <summary>
    /// Starts Sentry for MsTelemetry.Instance for as long as it lives; disposing it shuts Sentry
    /// down, which sends what is still queued.
    /// </summary>
    public sealed class TelemetryRuntime : IDisposable
    {
        public TelemetryRuntime(TelemetryRuntimeParameters parameters)
        {
            SentryIOTelemetry.Init(new Options
            {
                Host = parameters.Host,
                Environment = parameters.Environment,
                ApplicationName = parameters.ApplicationName,
                SendFilter = parameters.SendFilter,
                DiagnosticLogger = parameters.Logger,
                OSPlatform = RuntimeInformation.OSArchitecture.ToString(),
                ProcessPlatform = RuntimeInformation.ProcessArchitecture.ToString(),
            });
        }

        public void Dispose()
        {
            SentryIOTelemetry.Shutdown();
        }
    }
}
