/*
 * Lets callers read the deployment type without using the static detector.
 */
using QuareFen.Platform;

namespace QuareFen.Windows
{
    public interface IDeploymentContext
    {
        DeploymentType DeploymentType { get; }
    }
}
