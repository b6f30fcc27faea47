namespace QuareFen.AppCenter.Installations
{
    /// <summary>
    /// Handed to PackageUpdater, which calls nothing on it yet.
    /// </summary>
    public interface IApplicationRecoveryAndRestart
    {
    }

    internal class ApplicationRecoveryAndRestart : IApplicationRecoveryAndRestart
    {
    }
}
