namespace Quarefen.GA4Analytics
{
    using System.Collections.Generic;

    /// <summary>
    /// An event for one GA4 stream (measurement id and API secret), sent for a user and a client,
    /// with user properties added through AddProperty.
    /// </summary>
    public class EventRequest
    {
        private readonly Dictionary<string, string> userProperties = new Dictionary<string, string>();

        public EventRequest(string measurementId, string apiSecret, string userId, string clientId, Event @event)
        {
            MeasurementId = measurementId;
            ApiSecret = apiSecret;
            UserId = userId;
            ClientId = clientId;
            Event = @event;
        }

        public string MeasurementId { get; }

        public string ApiSecret { get; }

        public string UserId { get; }

        public string ClientId { get; }

        public Event Event { get; }

        public IReadOnlyDictionary<string, string> UserProperties => userProperties;

        public EventRequest AddProperty(string name, string value)
        {
            userProperties[name] = value;
            return this;
        }
    }
}
