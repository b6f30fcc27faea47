/*
 * Describes a telemetry scope, the object that ITelemetry.WithScope hands to its configure action.
 * It holds the environment, release, user and current transaction, plus extra values, tags and
 * attached files. It also keeps the breadcrumbs collected so far, each a timestamped message with
 * category, type, string data and severity.
 */
using System;
using System.Collections.Generic;

namespace QuareFen.Telemetry
{
    public interface IScope
    {
        string Environment { get; set; }

        string Release { get; set; }

        string User { get; set; }

        ITransaction Transaction { get; set; }

        IReadOnlyDictionary<string, object> Extra { get; }

        IReadOnlyCollection<Breadcrumb> Breadcrumbs { get; }

        ISpan GetSpan();

        void AddExtra(string key, object value);

        void AddMiniDump(string fileName);

        void AddAttachment(string fileName);

        void AddZipFile(string fileName);

        void SetTag(string key, string tag);
    }

    public record Breadcrumb(DateTimeOffset Timestamp, string Message, string Category, string Type, IReadOnlyDictionary<string, string> Data, SeverityLevel Level);
}
