namespace Quarefen.GA4Analytics
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Sends GA4 events. The log events carry a tag and a message.
    /// </summary>
    public interface IAnalytics
    {
        event EventHandler<(string, string)> LogWriteRelease;

        event EventHandler<(string, string)> LogWriteError;

        Event CreateEvent(string name, Dictionary<string, object> parameters = null);

        void TrackRequest(EventRequest eventRequest);

        void Shutdown();
    }
}
