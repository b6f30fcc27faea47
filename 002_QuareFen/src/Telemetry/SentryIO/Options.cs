using System;
using QuareFen.Core.Contracts.Interfaces;

namespace QuareFen.Telemetry.SentryIO
{
    /// <summary>
    /// What SentryIOTelemetry.Init hands to Sentry. Every event and every transaction is sampled
    /// unless a rate says otherwise.
    /// </summary>
    public class Options
    {
        public string Host { get; set; }

        public string Environment { get; set; }

        public float? SampleRate { get; set; } = 1f;

        public double? TracesSampleRate { get; set; } = 1d;

        public bool SendPersonalInformation { get; set; }

        public Func<global::Sentry.SentryLevel, bool> SendFilter { get; set; }

        public string ApplicationName { get; set; }

        public string Platform { get; set; }

        public string OSPlatform { get; set; }

        public string ProcessPlatform { get; set; }

        public ILogger DiagnosticLogger { get; set; }
    }
}
