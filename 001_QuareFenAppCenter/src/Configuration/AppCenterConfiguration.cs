/*
 * Immutable launch settings: launch type, tracking id and silent flag, from which
 * AutoInstallEnabled is derived.
 */
using QuareFen.AppCenter.Analytics;

namespace QuareFen.AppCenter.Configuration
{
    public class AppCenterConfiguration
    {
        internal AppCenterConfiguration(AppCenterEvents.LaunchType launchType, string trackingId, bool isSilent)
        {
            LaunchType = launchType;
            TrackingId = trackingId;
            IsSilent = isSilent;
        }

        internal AppCenterEvents.LaunchType LaunchType { get; }

        public string TrackingId { get; }

        public bool IsSilent { get; }

        /// <summary>
        /// Any non-User launch auto installs, and a User launch does so only when silent; for
        /// example, User with IsSilent false gives false.
        /// </summary>
        public bool AutoInstallEnabled => LaunchType != AppCenterEvents.LaunchType.User || IsSilent;
    }
}
