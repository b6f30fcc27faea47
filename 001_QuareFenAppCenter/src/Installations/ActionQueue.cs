/*
 * Runs queued asynchronous actions one at a time, in the order they were added, on a single
 * background loop. EnqueueAsync wraps each caller's action in a closure that completes a
 * TaskCompletionSource, so the caller awaits its own result while the loop awaits the closure. The
 * queue's cancellation source stops the loop and is linked with each caller's token for the action
 * itself. Disposal stops the loop first, then drains the remaining closures so their callers'
 * tasks fail instead of waiting forever.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace QuareFen.AppCenter.Installations;

internal class ActionQueue : IActionQueue, IDisposable
{
    private readonly BlockingCollection<Func<Task>> queue = new();
    private CancellationTokenSource cancellationTokenSource;
    private Task processingTask;
    private bool disposedValue;
    private bool isCurrentlyExecutingATask;

    public ActionQueue()
    {
        Start();
    }

    private void Start()
    {
        // A second call while the loop is still alive does nothing, so there is never more than
        // one loop.
        if (processingTask != null && !processingTask.IsCompleted)
        {
            return;
        }

        cancellationTokenSource = new CancellationTokenSource();
        processingTask = Task.Run(ProcessTasksLoopAsync);
    }

    private void Stop()
    {
        cancellationTokenSource?.Cancel();

        if (processingTask != null)
        {
            try
            {
                // Wait returns only after any action in progress has ended, because the loop
                // checks for cancellation between actions. Exceptions from Wait are swallowed so
                // Dispose can go on.
                processingTask.Wait();
            }
            catch 
            { 
            }
        }
    }

    public bool HasRunningActions()
    {
        // The flag covers the action in progress, which the loop has already removed from the
        // collection and so is not in Count.
        return queue.Count > 0 || isCurrentlyExecutingATask;
    }

    public Task<InstallationResult> EnqueueAsync(Func<CancellationToken, Task<InstallationResult>> action, CancellationToken callerCancellationToken)
    {
        if (cancellationTokenSource == null || cancellationTokenSource.IsCancellationRequested)
        {
            throw new InvalidOperationException("Queue is not running.");
        }

        var taskCompletionSource = new TaskCompletionSource<InstallationResult>();

        queue.Add(async () =>
        {
            // The action is cancelled if either the queue is stopped or the caller cancels.
            using (var linkedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationTokenSource.Token,callerCancellationToken))
            {
                try
                {
                    isCurrentlyExecutingATask = true;
                    // An action taken after a queue shutdown fails as cancelled without starting.
                    cancellationTokenSource.Token.ThrowIfCancellationRequested();
                    var result = await action(linkedCancellationTokenSource.Token);
                    taskCompletionSource.SetResult(result);
                }
                catch (Exception ex)
                {
                    // Failures, including cancellation, reach the caller through the returned
                    // task, not through the loop.
                    taskCompletionSource.SetException(ex);
                }
                finally
                {
                    isCurrentlyExecutingATask = false;
                }
            }
        }, cancellationTokenSource.Token);

        // This task completes only when the loop reaches and finishes this action.
        return taskCompletionSource.Task;
    }

    private async Task ProcessTasksLoopAsync()
    {
        try
        {
            foreach (var action in queue.GetConsumingEnumerable(cancellationTokenSource.Token))
            {
                try
                {
                    await action(); // Await the actual execution of each action
                }
                catch (Exception) 
                { 
                }

                // Let the thread be interrupted, only once the action taken above has ended.
                cancellationTokenSource.Token.ThrowIfCancellationRequested();
            }
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception) 
        { 
        }
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                Stop();
                // Runs after Stop, so the loop has already exited when adding is closed. Actions
                // still queued then run only to fail their callers' tasks as cancelled.
                queue.CompleteAdding();
                while (queue.TryTake(out var pendingAction))
                {
                    pendingAction();
                }
                queue.Dispose();
                cancellationTokenSource?.Dispose();
            }

            disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
