namespace Quarefen.GA4Analytics
{
    using System.Collections.Generic;

    /// <summary>
    /// One GA4 event: its name, its parameters and when it happened.
    /// </summary>
    public class Event
    {
        public Event(string name, IReadOnlyDictionary<string, object> parameters, long timestampMicros)
        {
            Name = name;
            Parameters = parameters;
            TimestampMicros = timestampMicros;
        }

        public string Name { get; }

        public IReadOnlyDictionary<string, object> Parameters { get; }

        public long TimestampMicros { get; }
    }
}
