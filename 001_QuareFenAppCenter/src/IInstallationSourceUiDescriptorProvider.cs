/*
 * Gives the UI descriptor for one installation source.
 */
using QuareFen.AppCenter.Installations;

namespace QuareFen.AppCenter;

public interface IInstallationSourceUiDescriptorProvider
{
    InstallationSourceUiDescriptor GetUiGescriptor(InstallationSource installationSource);
}
