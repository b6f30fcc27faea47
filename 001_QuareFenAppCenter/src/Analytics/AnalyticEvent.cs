using System.Collections.Generic;

namespace QuareFen.AppCenter.Analytics
{
    /// <summary>
    /// An event for the default stream: its action and parameters.
    /// </summary>
    internal class AnalyticEvent(string action, IReadOnlyDictionary<string, object> parameters)
    {
        public string Action { get; } = action;

        public IReadOnlyDictionary<string, object> Params { get; } = parameters;
    }
}
