/*
 * Captures once, at construction, whether the running app is deployed as a package.
 */
using QuareFen.Windows;

namespace QuareFen.AppCenter;

public class LaunchContext
{
    public LaunchContext()
    {
        IsPackage = DeploymentTypeDetector.DeploymentType.IsPackage();
    }

    public bool IsPackage { get; }
}
