using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace QuareFen.Data
{
    /// <summary>
    /// Reads the "_ga" cookie value without its "GA1.1." version prefix, leaving the client id.
    /// </summary>
    public class AnalyticsIdConverter : JsonConverter<string>
    {
        private readonly GA4VersionRemover ga4VersionRemover = new GA4VersionRemover();

        public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            ga4VersionRemover.TryRemoveVersionPrefix(reader.GetString(), out var analyticsId);
            return analyticsId;
        }

        public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value);
        }
    }
}
