/*
 * Three extension methods map severities one to one by name: SeverityLevel to Sentry's event
 * level, SeverityLevel to Sentry's breadcrumb level, and a Sentry breadcrumb back to the program's
 * Breadcrumb record.
 */
namespace QuareFen.Telemetry.SentryIO
{
    /// <summary>
    /// Converts between the program's telemetry types and Sentry's.
    /// </summary>
    internal static class SentryConversions
    {
        public static global::Sentry.SentryLevel ToSentryLevel(this SeverityLevel level)
        {
            // Fatal and any value outside the defined members, such as (SeverityLevel)9, fall to
            // the discard arm, so they map to Sentry's Fatal and never throw.
            return level switch
            {
                SeverityLevel.Debug => global::Sentry.SentryLevel.Debug,
                SeverityLevel.Info => global::Sentry.SentryLevel.Info,
                SeverityLevel.Warning => global::Sentry.SentryLevel.Warning,
                SeverityLevel.Error => global::Sentry.SentryLevel.Error,
                _ => global::Sentry.SentryLevel.Fatal,
            };
        }

        public static global::Sentry.BreadcrumbLevel ToBreadcrumbLevel(this SeverityLevel level)
        {
            // Same mapping as ToSentryLevel, with Fatal and undefined values both becoming
            // BreadcrumbLevel.Fatal.
            return level switch
            {
                SeverityLevel.Debug => global::Sentry.BreadcrumbLevel.Debug,
                SeverityLevel.Info => global::Sentry.BreadcrumbLevel.Info,
                SeverityLevel.Warning => global::Sentry.BreadcrumbLevel.Warning,
                SeverityLevel.Error => global::Sentry.BreadcrumbLevel.Error,
                _ => global::Sentry.BreadcrumbLevel.Fatal,
            };
        }

        public static Breadcrumb ToBreadcrumb(this global::Sentry.Breadcrumb breadcrumb)
        {
            // Any Sentry breadcrumb level not listed here reads back as Fatal.
            var level = breadcrumb.Level switch
            {
                global::Sentry.BreadcrumbLevel.Debug => SeverityLevel.Debug,
                global::Sentry.BreadcrumbLevel.Info => SeverityLevel.Info,
                global::Sentry.BreadcrumbLevel.Warning => SeverityLevel.Warning,
                global::Sentry.BreadcrumbLevel.Error => SeverityLevel.Error,
                _ => SeverityLevel.Fatal,
            };

            // Timestamp, message, category, type and data carry over as Sentry holds them; only
            // the level is translated.
            return new Breadcrumb(breadcrumb.Timestamp, breadcrumb.Message, breadcrumb.Category, breadcrumb.Type, breadcrumb.Data, level);
        }
    }
}
