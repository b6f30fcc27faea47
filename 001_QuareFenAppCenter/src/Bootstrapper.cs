/*
 * Drives the process from launch to exit. The constructor wires process-wide exception handlers,
 * creates and registers the logger, then starts the telemetry runtime and builds the other
 * services. RunApp parses the command line into a configuration, guards against a second instance
 * and checks prerequisites. Under a file write lock it then either runs the install silently or
 * runs the WPF App. A finally block releases the instance guard, the action queue and the
 * telemetry runtime on every exit path.
 */
namespace QuareFen.AppCenter
{
    using QuareFen.AppCenter.Analytics;
    using QuareFen.AppCenter.Configuration;
    using QuareFen.AppCenter.Installations;
    using QuareFen.AppCenter.IO;
    using QuareFen.AppCenter.ViewModels;
    using QuareFen.Configuration;
    using QuareFen.Constants;
    using QuareFen.Core.Contracts.Interfaces;
    using QuareFen.Logging;
    using QuareFen.Telemetry;
    using QuareFen.Telemetry.SentryIO;
    using QuareFen.Windows;
    using System;
    using System.Threading.Tasks;
    using System.Windows;

    internal class Bootstrapper
    {
        private const string TelemetryHost = "https://YOUR_SENTRY_KEY@sentry.example/14";

        private readonly ILogger logger;
        private readonly TelemetryRuntime telemetryRuntime;
        private readonly IActionQueue actionQueue;
        private readonly IConfigurationStorage configurationStorage;
        private readonly IFileWriteLockFactory fileWriteLockFactory;
        private readonly IAnalyticsService analyticsService;
        private readonly ITelemetry telemetry;
        private readonly WindowUtils windowUtils;
        private readonly BootstrapperPrerequisiteChecker prerequisiteChecker;

        /// <summary>
        /// Logger, telemetry and lock factory arrive as factories, so each is created at its own
        /// step in the sequence below.
        /// </summary>
        public Bootstrapper(
            Func<ILogger> loggerFactory,
            Func<ITelemetry> telemetryFactory,
            IActionQueue actionQueue,
            IConfigurationStorage configurationStorage,
            IAnalyticsService analyticsService,
            Func<IFileWriteLockFactory> fileWriteLockFactory)
        {
            AppDomain.CurrentDomain.UnhandledException += this.CurrentDomain_UnhandledException;
            TaskScheduler.UnobservedTaskException += this.TaskScheduler_UnobservedTaskException;

            // The logger is created and registered before InitializeTelemetryRuntime, which passes
            // it into the runtime parameters.
            this.logger = loggerFactory();
            LoggersRegistry.Register(this.logger);
            this.telemetryRuntime = this.InitializeTelemetryRuntime();
            this.telemetry = telemetryFactory();
            this.actionQueue = actionQueue;
            this.configurationStorage = configurationStorage;
            this.fileWriteLockFactory = fileWriteLockFactory();
            this.analyticsService = analyticsService;
            this.windowUtils = new WindowUtils(this.logger);
            this.prerequisiteChecker = new BootstrapperPrerequisiteChecker(this.logger, this.telemetry);
        }

        public void RunApp(string[] args)
        {
            this.logger.LogInfo("AppCenter: RunApp executing...");

            var multiInstanceGuard = new MultiInstanceGuard("QuareFen.AppCenter");

            var launchContext = new LaunchContext();
            var configurationParser = new ConfigurationParser(this.logger, this.telemetry);

            // When the arguments fail to parse, a user-launch configuration with a fresh random
            // GUID string is used instead, so the run continues rather than aborting.
            if (!configurationParser.TryParse(args, launchContext, out var configuration))
            {
                configuration = new AppCenterConfiguration(
                    AppCenterEvents.LaunchType.User,
                    Guid.NewGuid().ToString(),
                    false);
            }

            this.configurationStorage.SetConfiguration(configuration);

            // Both analytics are sent before the single-instance check, so a second instance that
            // exits early still sends them.
            this.analyticsService.SendInstallerBootstrapperStartAnalytic();
            this.analyticsService.SendInstallerBootstrapperSuccessAnalytic();

            try
            {
                // A duplicate instance brings the existing window forward only when not silent,
                // reports itself and returns; the finally block still runs. A failure sending that
                // analytic is logged and does not stop the exit.
                if (multiInstanceGuard.IsAnotherInstanceAlreadyRunning())
                {
                    this.logger.LogWarn("Detected an existing instance of the application running for the current user. The current process will now exit to prevent multiple instances.");

                    if (!configuration.IsSilent)
                    {
                        this.windowUtils.TryBringExistingInstanceToFront();
                    }

                    try
                    {
                        this.analyticsService.SendAnotherInstanceRunningAnalytic();
                    }
                    catch (Exception ex)
                    {
                        this.logger.LogError(ex);
                    }

                    return;
                }

                // The .NET check runs only if the Windows check passes. Either returning false
                // ends the run, and a failed Windows check has already shown its message box.
                if (!this.prerequisiteChecker.CheckWindowsVersionSupported()
                    || !this.prerequisiteChecker.CheckNetFrameworkVersionSupported())
                {
                    return;
                }

                // The write lock on the install configuration data file is held for the whole
                // silent install or the whole App.Run, and released on leaving the using block.
                using (this.fileWriteLockFactory.Create(FilePathConstants.InstallConfigurationDataFilePath))
                {
                    this.logger.LogInfo("AppCenter: Initializing...");

                    if (configuration.IsSilent)
                    {
                        var viewModel = new AppServiceLocator().MainWindowViewModel;
                        viewModel.SendInstallerMainLaunchAnalytic();
                        viewModel.Initialize();
                        // Wait blocks this thread until the install finishes; a failure surfaces
                        // as an AggregateException that leaves RunApp after the finally block
                        // runs.
                        viewModel.InstallAsync().Wait();
                    }
                    else
                    {
                        var app = new App(this.telemetry, this.logger);

                        app.InitializeComponent();
                        app.DispatcherUnhandledException += this.App_DispatcherUnhandledException;
                        // Run blocks until the App shuts down, which App does when its main window
                        // closes or when startup fails.
                        app.Run();
                    }
                }
            }
            finally
            {
                this.logger.LogInfo("AppCenter: Exiting...");

                multiInstanceGuard?.Dispose();
                this.actionQueue.Dispose();
                this.telemetryRuntime?.Dispose();
            }
        }

        /// <summary>
        /// ExceptionObject is typed object and need not be an Exception, so that case is logged and
        /// sent as its string form.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject is Exception exception)
            {
                this.logger.LogError(exception);
                this.telemetry.SendException(exception, false);
            }
            else
            {
                this.logger.LogError(e.ExceptionObject.ToString());
                this.telemetry.SendMessage(e.ExceptionObject.ToString(), SeverityLevel.Error, false);
            }
        }

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            this.logger.LogError(e.Exception);
            this.telemetry.SendException(e.Exception, false);
        }

        /// <summary>
        /// Handled is left unset, so WPF still treats the exception as unhandled after it is logged
        /// and sent.
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            this.logger.LogError(e.Exception);
            this.telemetry.SendException(e.Exception, false);
        }

        /// <summary>
        /// The predicate passed here returns true for any input; the deployment type name is read
        /// at the moment this runs.
        /// </summary>
        private TelemetryRuntime InitializeTelemetryRuntime()
        {
            var parameters = new TelemetryRuntimeParameters(
                "ElranexInstaller",
                TelemetryHost,
                DeploymentTypeDetector.DeploymentType.GetDeploymentTypeName(),
                _ => true,
                this.logger);

            return new TelemetryRuntime(parameters);
        }
    }
}
