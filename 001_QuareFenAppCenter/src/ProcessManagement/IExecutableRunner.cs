/*
 * Launches by protocol name with arguments; the task's result reports success.
 */
using System.Threading.Tasks;

namespace QuareFen.AppCenter.ProcessManagement;

public interface IExecutableRunner
{
    Task<bool> LaunchAsync(string protocolName, params string[] args);
}
