using System;

namespace QuareFen.Packages;

/// <summary>
/// A manifest dependency that is not installed and that the descriptor has no package for.
/// </summary>
public class DependencyPackageMissingFromAppInstallerEventArgs : EventArgs
{
    public DependencyPackageMissingFromAppInstallerEventArgs(string name, string publisher)
    {
        Name = name;
        Publisher = publisher;
    }

    public string Name { get; }

    public string Publisher { get; }
}
