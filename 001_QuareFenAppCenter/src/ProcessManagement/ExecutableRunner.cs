/*
 * Launches an app through a URI protocol with Windows.System.Launcher. It builds the URI from the
 * protocol name and the space-joined arguments and returns whether the launch succeeded.
 */
using QuareFen.Core.Contracts.Interfaces;
using QuareFen.Telemetry;
using System;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.System;

namespace QuareFen.AppCenter.ProcessManagement;

internal class ExecutableRunner : IExecutableRunner
{
    private readonly ILogger logger;
    private readonly ITelemetry telemetry;

    public ExecutableRunner(ILogger logger, ITelemetry telemetry)
    {
        this.logger = logger;
        this.telemetry = telemetry;
    }

    public async Task<bool> LaunchAsync(string protocolName, params string[] args)
    {
        bool isSuccessfulLaunch = false;

        try
        {
            // A null or empty protocol name returns false without any launch attempt.
            if (!string.IsNullOrEmpty(protocolName))
            {
                string argumentsLine = HasArguments(args) ? FormatArguments(args) : string.Empty;
                // For example, protocol "myapp" with args "a=1" and "b=2" gives "myapp:a=1 b=2",
                // and with no args it gives "myapp:".
                var argumentPairsString = $"{protocolName}:{argumentsLine}";
                // A malformed string makes this constructor throw, and the exception is logged and
                // returns false.
                var uri = new Uri(argumentPairsString);

                isSuccessfulLaunch = await Launcher.LaunchUriAsync(uri);
            }
        }
        catch (Exception e)
        {
            logger.LogError(e);
            telemetry.SendException(e, false);
        }

        return isSuccessfulLaunch;
    }

    private bool HasArguments(string[] args)
    {
        return args != null && args.Length > 0;
    }

    private string FormatArguments(string[] argumentPairs)
    {
        return string.Join(" ", argumentPairs);
    }
}
