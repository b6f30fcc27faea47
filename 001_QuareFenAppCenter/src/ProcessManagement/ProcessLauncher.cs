namespace QuareFen.AppCenter.ProcessManagement
{
    /// <summary>
    /// Bound in the composition's Setup (transient); nothing in the program calls a member of it.
    /// </summary>
    public interface IProcessLauncher
    {
    }

    internal class ProcessLauncher : IProcessLauncher
    {
    }
}
