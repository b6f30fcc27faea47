using System.Collections.Generic;

namespace QuareFen.AppCenter.Installations
{
    /// <summary>
    /// A node of the product tree as the auto-install and priority rules read it.
    /// </summary>
    public interface IInstallationSourceInfo
    {
        InstallationSource InstallationSource { get; }

        IInstallationSourceInfo ParentInfo { get; }

        IReadOnlyList<IInstallationSourceInfo> Children { get; }

        bool IsPrioritized { get; }
    }
}
