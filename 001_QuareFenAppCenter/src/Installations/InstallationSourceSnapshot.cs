/*
 * Copies every field of an existing source but swaps in a given child list. This keeps the same
 * identity and equality, by family name, while naming which children to install.
 */
using System.Collections.Generic;

namespace QuareFen.AppCenter.Installations
{
    public class InstallationSourceSnapshot : InstallationSource
    {
        /// <summary>
        /// A null children list ends up empty through the base constructor.
        /// </summary>
        public InstallationSourceSnapshot(InstallationSource installationSource, IReadOnlyList<InstallationSource> children)
            : base(
                installationSource.PackageInfo,
                installationSource.Name,
                installationSource.ProtocolName,
                installationSource.ServiceHostProtocolName,
                installationSource.InstallConfigurationDataName,
                installationSource.ServiceHostInitializedEventWaitHandleName,
                children)
        {
        }
    }
}
