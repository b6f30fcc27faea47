/*
 * Queues installation actions, passes each one a cancellation token, and tells whether any are
 * still running.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace QuareFen.AppCenter.Installations
{
    public interface IActionQueue : IDisposable
    {
        bool HasRunningActions();

        Task<InstallationResult> EnqueueAsync(Func<CancellationToken, Task<InstallationResult>> action, CancellationToken callerCancellationToken);
    }
}
