/*
 * Converts a list of names to and from one comma-joined JSON string, so an IEnumerable<string>
 * property is stored as plain text.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace QuareFen.Data
{
    /// <summary>
    /// Names are kept in JSON as one comma-separated string, e.g. "mobioffice,mobipdf".
    /// </summary>
    public class CommaSeparatedStringConverter : JsonConverter<IEnumerable<string>>
    {
        public override IEnumerable<string> Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Empty parts and the spaces around names are dropped. " a, ,b" reads as ["a", "b"],
            // and "" reads as an empty array.
            return reader.GetString().Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }

        public override void Write(Utf8JsonWriter writer, IEnumerable<string> value, JsonSerializerOptions options)
        {
            // Names are joined without escaping, so a name that contains a comma reads back as two
            // names.
            writer.WriteStringValue(string.Join(",", value));
        }
    }
}
