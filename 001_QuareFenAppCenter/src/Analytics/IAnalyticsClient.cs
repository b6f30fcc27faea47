/*
 * Sends an analytic event to the default stream or to several streams.
 */
namespace QuareFen.AppCenter.Analytics
{
    internal interface IAnalyticsClient
    {
        void SendAnalytic(AnalyticEvent analyticEvent);

        void SendAnalytic(AppCenterEvents.MultiStreamAnalyticEvent analyticEvent);
    }
}
