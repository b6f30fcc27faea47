/*
 * Exposes the once-per-process detected deployment type through an injectable interface.
 */
using QuareFen.Platform;

namespace QuareFen.Windows
{
    public class DeploymentContext : IDeploymentContext
    {
        public DeploymentType DeploymentType => DeploymentTypeDetector.DeploymentType;
    }
}
