/*
 * Turns command-line arguments and the launch context into an AppCenterConfiguration. The protocol
 * prefix is stripped from the first argument, the arguments are parsed for a silent flag, and the
 * launch type depends on whether the app runs as a package. A new tracking id is generated on each
 * parse. Failures are logged and reported to telemetry and surface as a false result.
 */
using QuareFen.AppCenter.Analytics;
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Telemetry;
using Mono.Options;
using System;

namespace QuareFen.AppCenter.Configuration
{
    internal class ConfigurationParser
    {
        private const string protocolPrefix = "quarefen-appcenter-protocol:";
        private readonly ILogger logger;
        private readonly ITelemetry telemetry;

        public ConfigurationParser(ILogger logger, ITelemetry telemetry)
        {
            this.logger = logger;
            this.telemetry = telemetry;
        }

        public bool TryParse(string[] args, LaunchContext launchContext, out AppCenterConfiguration? appCenterConfiguration)
        {
            bool success = false;
            appCenterConfiguration = null;
            try
            {
                // A fresh GUID on each call, so two parses never share a tracking id.
                string trackingId = Guid.NewGuid().ToString();

                var isSilent = false;
                // The silent action receives a non-null value when the flag is given, which sets
                // isSilent to true; without the flag isSilent stays false.
                var options = new OptionSet
                {
                    { "silent", "Run the application silently.", s => isSilent = s != null }
                };

                options.Parse(NormalizeArgs(args));

                // Packaged launches count as User, so through AutoInstallEnabled they auto install
                // only when silent; other launches are AutoInitial.
                AppCenterEvents.LaunchType launchType = launchContext.IsPackage ?
                    AppCenterEvents.LaunchType.User : AppCenterEvents.LaunchType.AutoInitial;

                appCenterConfiguration = new AppCenterConfiguration(
                    launchType,
                    trackingId,
                    isSilent: isSilent);

                success = true;
            }
            catch (Exception ex)
            {
                // On any exception the out value stays null and false is returned.
                logger.LogError(ex);
                telemetry.SendException(ex);
            }
            return success;
        }

        /// <summary>
        /// Strips the protocol prefix from the first argument only. For example,
        /// 'quarefen-appcenter-protocol:--silent' becomes '--silent'.
        /// </summary>
        private string[] NormalizeArgs(string[] args)
        {
            var normalized = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                // Channel based apps can't handle unknown arguments.
                if (i == 0 && args[i].StartsWith(protocolPrefix))
                {
                    // Replace removes every occurrence of the prefix in that argument, not only
                    // the leading one.
                    normalized[i] = args[i].Replace(protocolPrefix, string.Empty);
                }
                else
                {
                    normalized[i] = args[i];
                }
            }
            return normalized;
        }
    }
}
