using System;
using QuareFen.Configuration;
using QuareFen.Constants;

namespace QuareFen.Windows
{
    public interface IUpdateUriProvider
    {
        Uri GetUpdateUri(string appName, Version version);
    }

    /// <summary>
    /// The .appinstaller of an app on the update host of its channel:
    /// &lt;host&gt;/&lt;appName&gt;/&lt;appName&gt;.appinstaller for the latest version, and
    /// &lt;host&gt;/&lt;appName&gt;/&lt;version&gt;/&lt;appName&gt;.appinstaller for a pinned one.
    /// The channel is the product's registry setting, else the test configuration's Environment
    /// (read as EnvironmentContext reads it: Production when absent).
    /// </summary>
    public class UpdateUriProvider : IUpdateUriProvider
    {
        private const string AppInstallerExtension = ".appinstaller";

        private readonly IEnvironmentContext environmentContext;
        private readonly IUpdateChannelTypeProvider updateChannelTypeProvider;

        public UpdateUriProvider(ITestConfiguration testConfiguration, IUpdateChannelTypeProvider updateChannelTypeProvider)
        {
            this.environmentContext = new EnvironmentContext(testConfiguration);
            this.updateChannelTypeProvider = updateChannelTypeProvider;
        }

        public Uri GetUpdateUri(string appName, Version version)
        {
            var channel = updateChannelTypeProvider.GetUpdateChannelType() ?? environmentContext.GetEnvironment();
            var host = EnvironmentData.EnvironmentUrlMap[channel];
            var folder = version is null ? appName : $"{appName}/{version}";

            return new Uri($"{host}/{folder}/{appName}{AppInstallerExtension}");
        }
    }
}
