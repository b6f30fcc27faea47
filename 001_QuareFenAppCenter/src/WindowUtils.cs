namespace QuareFen.AppCenter
{
    using QuareFen.Core.Contracts.Interfaces;
    using QuareFen.Wpf.Utils;
    using System;
    using System.Diagnostics;
    using System.Threading;

    /// <summary>
    /// Raises the main window of the instance that is already running for this user.
    /// </summary>
    internal class WindowUtils
    {
        /// <summary>
        /// How long to wait for a starting instance to show its main window.
        /// </summary>
        private static readonly TimeSpan MainWindowShownTimeout = TimeSpan.FromSeconds(5);

        private readonly ILogger logger;

        public WindowUtils(ILogger logger)
        {
            this.logger = logger;
        }

        public bool TryBringExistingInstanceToFront()
        {
            try
            {
                // The main window sets this event once it is shown; a silent instance never does.
                if (EventWaitHandle.TryOpenExisting(AppCenterConstants.MainWindowShownEventWaitHandleName, out var mainWindowShown))
                {
                    using (mainWindowShown)
                    {
                        mainWindowShown.WaitOne(MainWindowShownTimeout);
                    }
                }

                var currentProcess = Process.GetCurrentProcess();
                foreach (var process in Process.GetProcessesByName(currentProcess.ProcessName))
                {
                    if (process.Id != currentProcess.Id
                        && process.MainWindowTitle == AppCenterConstants.MainWindowTitle
                        && ApplicationUtils.BringWindowToFront(process))
                    {
                        return true;
                    }
                }

                this.logger.LogWarn($"{nameof(WindowUtils)}: No window of the running instance was found.");
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex);
            }

            return false;
        }
    }
}
