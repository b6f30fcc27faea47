using System;
using System.Threading.Tasks;
using QuareFen.Core.Contracts.Interfaces;

namespace QuareFen.AppCenter.Helpers;

public static class TaskExtensions
{
    /// <summary>
    /// Lets a task run on without being awaited; its failure is logged, not rethrown.
    /// </summary>
    public static async void Forget(this Task task, ILogger logger)
    {
        try
        {
            await task;
        }
        catch (Exception ex)
        {
            logger.LogError(ex);
        }
    }
}
