/*
 * Resolves each nickname to a GA4 configuration for the current environment through the static
 * GA4Configurations map, and falls back to the Production entry when the environment has none. A
 * nickname that resolves to nothing is logged as an error and skipped. If no nickname resolves,
 * the injected default configuration is tried with the same environment-then-Production fallback.
 * Missing entries never throw; the result can be empty.
 */
using QuareFen.Constants.Analytics;
using QuareFen.Core.Contracts.Interfaces;
using System.Collections.Generic;
using System.Linq;
using QuareFen.Constants;

namespace QuareFen.AppCenter.Analytics
{
    /// <summary>
    /// Converts a list of nicknames to a list of GAConfigurations.
    /// </summary>
    internal class NicknamesToGAConfigurationConverter
    {
        readonly IEnvironmentContext environmentContext;
        readonly ILogger logger;
        readonly DefaultAnalyticsConfiguration defaultAnalyticsConfiguration;

        /// <summary>
        /// The dependencies are stored without null checks; a null argument only fails once Convert
        /// uses it.
        /// </summary>
        public NicknamesToGAConfigurationConverter(IEnvironmentContext environmentContext, ILogger logger, DefaultAnalyticsConfiguration defaultAnalyticsConfiguration)
        {
            this.environmentContext = environmentContext;
            this.logger = logger;
            this.defaultAnalyticsConfiguration = defaultAnalyticsConfiguration;
        }

        /// <summary>
        /// Get the GA configuration for the nicknames based on the current environment.
        /// </summary>
        /// <param name="nicknames">List of nicknames for which to retreive analytics configuration.</param>
        /// <returns>TheList of configurations which can be used in for sending GA Events</returns>
        public IReadOnlyList<GA4Configuration> Convert(string[] nicknames)
        {
            // At most one configuration is added per nickname, and that count is what the mismatch
            // check below relies on.
            List<GA4Configuration> gaConfigurations = new List<GA4Configuration>();

            // A null array makes the foreach throw NullReferenceException. Duplicate nicknames
            // each add their own entry.
            foreach (string nickname in nicknames)
            {
                // An unknown nickname goes straight to the else branch and adds nothing.
                if (GA4Configurations.GA4ConfigurationMap.TryGetValue(nickname, out var gaConfigurationsForNickname))
                {
                    // The environment is read again for every nickname rather than once per call.
                    var environment = environmentContext.GetEnvironment();
                    if (!gaConfigurationsForNickname.TryGetValue(environment, out var GAConfgiuration))
                    {
                        logger.LogError($"Unable to find {nameof(GA4Configuration)} with nickname {nickname} for environment {environment}");
                        // Fallback: outside production, use the production configuration.
                        if (environment == EnvironmentType.Production || !gaConfigurationsForNickname.TryGetValue(EnvironmentType.Production, out GAConfgiuration))
                        {
                            // Reached when the current environment already is Production, so a
                            // second lookup would repeat the miss, or when Production has no entry
                            // either.
                            logger.LogError($"Unable to find {nameof(GA4Configuration)} with nickname {nickname} for environment {EnvironmentType.Production}. Skipping analtic for this nickname.");
                        }
                        else
                        {
                            // For example, a non-Production environment with no entry but a
                            // Production entry present adds the Production configuration here.
                            gaConfigurations.Add(GAConfgiuration);
                        }
                    }
                    else
                    {
                        gaConfigurations.Add(GAConfgiuration);
                    }
                }
                else
                {
                    logger.LogError("Unable to find " + nameof(GA4Configuration) + " for nickname " + nickname);
                }
            }
            // Counts differ only when at least one nickname was skipped. An empty array gives 0 ==
            // 0, so nothing is logged and the code goes on to the default lookup.
            if (nicknames.Length != gaConfigurations.Count)
            {
                var all_nicknames = string.Join(", ", nicknames);
                // Lists the NickName of each resolved configuration, which shows which of the
                // requested names were found.
                var mapped_nicknames = string.Join(", ", gaConfigurations.Select(x => x.NickName));
                logger.LogError("A configuration has not been found for one or more nicknames! NickNames: " + all_nicknames + ". Found configuration for nicknames: " + mapped_nicknames);
            }
            // The default is used only when nothing resolved; one resolved nickname out of several
            // is enough to skip it.
            if (gaConfigurations.Count == 0)
            {
                logger.LogInfo("Trying to find default configuration.");
                // The default configuration is looked up by environment, with the same Production
                // fallback as the per-nickname lookup.
                if (!defaultAnalyticsConfiguration.Configuration.TryGetValue(environmentContext.GetEnvironment(), out var GAConfgiuration))
                {
                    logger.LogError($"Unable to find default {nameof(GA4Configuration)} for environment {environmentContext.GetEnvironment()}");
                    // Fallback: outside production, use the production configuration.
                    if (environmentContext.GetEnvironment() == EnvironmentType.Production || !defaultAnalyticsConfiguration.Configuration.TryGetValue(EnvironmentType.Production, out GAConfgiuration))
                    {
                        logger.LogError($"Unable to find default {nameof(GA4Configuration)} for environment {EnvironmentType.Production}.");
                    }
                    else
                    {
                        gaConfigurations.Add(GAConfgiuration);
                    }
                }
                else
                {
                    gaConfigurations.Add(GAConfgiuration);
                }
            }
            // The list is returned as IReadOnlyList and is empty when neither the nicknames nor
            // the default configuration resolved.
            return gaConfigurations;
        }
    }

}
