/*
 * Decides whether an installation source should install automatically by testing its
 * configuration-data name against a list computed once in the constructor. Silent mode yields a
 * fixed list of seven names. Otherwise, when auto-install is enabled, the products and optional
 * modules in the install configuration data choose the list. In every other case the list stays
 * empty, so IsAutoInstall returns false for all sources.
 */
namespace QuareFen.AppCenter.Installations
{
    using QuareFen.AppCenter.Configuration;
    using QuareFen.Data;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class AutoInstallationsProvider : IAutoInstallationsProvider
    {
        private readonly AppCenterConfiguration configuration;
        /// <summary>
        /// The Lazy defers the provider call, so the install configuration data is read only when
        /// the auto-install branch runs, and never in silent mode or with auto-install disabled.
        /// </summary>
        private readonly Lazy<InstallConfigurationData> installConfigurationDataLazy;
        private readonly IReadOnlyList<string> autoInstallSourceNames;

        public AutoInstallationsProvider(
            IConfigurationProvider configurationProvider,
            IInstallConfigurationDataProvider installConfigurationDataProvider)
        {
            this.configuration = configurationProvider.GetConfiguration();
            this.installConfigurationDataLazy = new Lazy<InstallConfigurationData>(
                installConfigurationDataProvider.GetInstallConfigurationData);
            // This must run after the configuration and the lazy field are assigned, because
            // GetAutoInstallSourceNames reads both; the resulting list stays fixed for the life of
            // the instance.
            this.autoInstallSourceNames = this.GetAutoInstallSourceNames();
        }

        public bool IsAutoInstall(IInstallationSourceInfo installationSourceInfo)
        {
            // Only membership is tested, with default string equality, so the order of the names
            // does not matter and matching is exact and case-sensitive.
            return this.autoInstallSourceNames
                .Contains(installationSourceInfo.InstallationSource.InstallConfigurationDataName);
        }

        private List<string> GetAutoInstallSourceNames()
        {
            // Autoinstall suites (fully silent install).
            List<string> autoInstallSourceNames = new List<string>();

            // If the user installed via silent install, we will install all packages.
            if (this.configuration.IsSilent)
            {
                autoInstallSourceNames = new List<string>
                {
                    "mobioffice",
                    "documents",
                    "sheets",
                    "slides",
                    "mail",
                    "mobipdf",
                    "mobidrive",
                };
            }
            else if (this.configuration.AutoInstallEnabled)
            {
                InstallConfigurationData installConfigurationData = this.installConfigurationDataLazy.Value;
                List<string> products = installConfigurationData.Products.ToList();
                List<string> optionalModules = installConfigurationData.OptionalModules.ToList();

                // Only exactly one product selects a list; zero or several products, or a single
                // unrecognised product, leave it empty. For example, products ["mobioffice"] with
                // modules ["sheets"] give ["mobioffice", "sheets"], while zero or two modules give
                // all seven names.
                if (products.Count == 1)
                {
                    if (products[0] == "mobioffice")
                    {
                        // ElranexOffice with one optional module.
                        if (optionalModules.Count == 1)
                        {
                            autoInstallSourceNames = new List<string>
                            {
                                "mobioffice",
                                optionalModules[0],
                            };
                        }
                        else
                        {
                            // ElranexOffice with all optional modules.
                            autoInstallSourceNames = new List<string>
                            {
                                "mobioffice",
                                "documents",
                                "sheets",
                                "slides",
                                "mail",
                                "mobipdf",
                                "mobidrive",
                            };
                        }
                    }
                    else if (products[0] == "mobipdf")
                    {
                        // These are the same seven names as the silent list, in a different order,
                        // which has no effect on IsAutoInstall.
                        autoInstallSourceNames = new List<string>
                        {
                            "mobipdf",
                            "mobidrive",
                            "mobioffice",
                            "documents",
                            "sheets",
                            "slides",
                            "mail",
                        };
                    }
                    else if (products[0] == "mobidrive")
                    {
                        autoInstallSourceNames = new List<string>
                        {
                            "mobidrive",
                        };
                    }
                }
            }

            return autoInstallSourceNames;
        }
    }
}
