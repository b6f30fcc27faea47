/*
 * Decides whether an installation source gets priority by comparing its install configuration name
 * against install configuration data that is loaded once, on first use. An entry with no parent is
 * treated as a product and can match only the first listed product. An entry with a parent is
 * treated as a module and can match any listed optional module.
 */
namespace QuareFen.AppCenter.Installations;

using System;
using System.Linq;

using QuareFen.AppCenter.Configuration;
using QuareFen.Core.Contracts.Interfaces;

internal class PrioritizedInstallationsProvider : IPrioritizedInstallationsProvider
{
    private readonly ILogger logger;
    private readonly Lazy<Data.InstallConfigurationData> installConfigurationDataLazy;

    public PrioritizedInstallationsProvider(ILogger logger, IInstallConfigurationDataProvider installConfigurationDataProvider)
    {
        this.logger = logger;
        // The provider is not called until the first priority query; the Lazy then caches its
        // result for the life of this instance, so the provider is never called again.
        this.installConfigurationDataLazy = new Lazy<Data.InstallConfigurationData>(() => installConfigurationDataProvider.GetInstallConfigurationData());
    }

    public bool IsPrioritized(IInstallationSourceInfo installationSourceInfo)
    {
        // At most one of these checks can return true, because they test ParentInfo in opposite
        // ways and the other check returns false straight away.
        bool isPrioritized = this.IsPrioritizedProduct(installationSourceInfo) || this.IsPrioritizedModule(installationSourceInfo);

        return isPrioritized;
    }

    private bool IsPrioritizedProduct(IInstallationSourceInfo installationSourceInfo)
    {
        bool isPrioritizedProduct = false;

        if (installationSourceInfo.ParentInfo == null)
        {
            // It is a product, not a module.

            string? priorityProduct = this.installConfigurationDataLazy.Value.Products.FirstOrDefault();
            // Only the first product counts: with products "A" then "B", only A is prioritized. If
            // the list is empty or its first entry is empty, every product query logs this warning
            // and returns false.
            if (!string.IsNullOrEmpty(priorityProduct))
            {
                // Compare by install configuration name because IInstallationSourceInfo.ProductId can be a product full name instead of a specific ID.
                isPrioritizedProduct = installationSourceInfo.InstallationSource.InstallConfigurationDataName == priorityProduct;
            }
            else
            {
                this.logger.LogWarn($"{nameof(PrioritizedInstallationsProvider)}: product is null or empty string.");
            }
        }

        return isPrioritizedProduct;
    }

    private bool IsPrioritizedModule(IInstallationSourceInfo installationSourceInfo)
    {
        bool isPrioritizedModule = false;

        if (installationSourceInfo.ParentInfo != null)
        {
            // It is a module, not a product.

            var optionalModules = this.installConfigurationDataLazy.Value.OptionalModules.ToList();
            // A module is prioritized only when its install configuration name appears in the
            // optional modules list. An empty list prioritizes no module.
            isPrioritizedModule = optionalModules.Contains(installationSourceInfo.InstallationSource.InstallConfigurationDataName);
        }

        return isPrioritizedModule;
    }
}
