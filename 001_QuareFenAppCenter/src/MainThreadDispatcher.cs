/*
 * Forwards work to the WPF application dispatcher so callbacks run on its UI thread. Every method
 * tolerates a missing Application.Current: CheckAccess returns false, the void calls do nothing,
 * InvokeFunc returns default, and the task-returning methods return null instead of a task.
 */
using System.Windows;
using QuareFen.Core.Contracts.Interfaces;
using Task = System.Threading.Tasks.Task;
using DispatcherPriority = QuareFen.Core.Contracts.Interfaces.DispatcherPriority;

namespace QuareFen.AppCenter;

public class MainThreadDispatcher : IDispatcher
{
    public bool CheckAccess()
    {
        return Application.Current?.Dispatcher.CheckAccess() == true;
    }

    public void Invoke<T>(System.Action callback)
    {
        Application.Current?.Dispatcher.Invoke(callback);
    }

    public Task InvokeAsync(System.Action callback)
    {
        return Application.Current?.Dispatcher.InvokeAsync(callback).Task;
    }

    public T InvokeFunc<T>(System.Func<T> callback)
    {
        if (Application.Current != null)
        {
            return Application.Current.Dispatcher.Invoke(callback);
        }

        return default;
    }

    public System.Threading.Tasks.Task<T> InvokeFuncAsync<T>(System.Func<T> callback)
    {
        return Application.Current?.Dispatcher.InvokeAsync(callback).Task;
    }


    public Task InvokeAsync(System.Action callback, DispatcherPriority priority)
    {
        // The project's priority enum is cast numerically to WPF's, so the values of the two enums
        // must stay aligned.
        return Application.Current?.Dispatcher.InvokeAsync(callback, (System.Windows.Threading.DispatcherPriority)priority).Task;
    }

    public void VerifyAccess()
    {
        Application.Current?.Dispatcher.VerifyAccess();
    }
}
