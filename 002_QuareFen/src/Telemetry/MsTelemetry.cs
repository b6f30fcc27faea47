namespace QuareFen.Telemetry
{
    /// <summary>
    /// The one telemetry the program hands everywhere. SentryIOTelemetry keeps its state static,
    /// so this sends nothing until TelemetryRuntime has started Sentry.
    /// </summary>
    public static class MsTelemetry
    {
        public static ITelemetry Instance { get; } = new SentryIO.SentryIOTelemetry();
    }
}
