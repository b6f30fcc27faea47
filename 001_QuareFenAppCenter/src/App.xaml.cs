/*
 * Hosts the WPF application for the interactive path. On startup it creates and shows the main
 * window and ties process shutdown to that window closing. An exception while creating or showing
 * the window is sent to telemetry and logged. The user then sees a modal error box, and Shutdown
 * follows. The constructor takes the logger and telemetry as arguments, so the caller builds the
 * instance rather than WPF.
 */
namespace QuareFen.AppCenter
{
    using QuareFen.AppCenter.ViewModels;
    using QuareFen.Core.Contracts.Interfaces;
    using QuareFen.Telemetry;
    using QuareFen.Wpf.Dialogs;
    using System;

    public partial class App : System.Windows.Application
    {
        private readonly ITelemetry telemetry;
        private readonly ILogger logger;

        public App(ITelemetry telemetry, ILogger logger)
        {
            this.telemetry = telemetry;
            this.logger = logger;
        }

        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            try
            {
                var mainWindow = new MainWindow();
                mainWindow.Show();

                // Shutdown is tied to this window's Closed event, so closing the window ends the
                // caller's Run loop.
                mainWindow.Closed += this.MainWindow_Closed;
            }
            catch (Exception ex)
            {
                this.telemetry.SendException(ex, false);
                this.logger.LogError(ex);

                this.ShowGeneralErrorDialog(ex);

                this.Shutdown();
            }

            base.OnStartup(e);
        }

        private void MainWindow_Closed(object sender, EventArgs e)
        {
            this.Shutdown();
        }

        private void ShowGeneralErrorDialog(Exception ex)
        {
            var logMessage = string.Format("ElranexInstaller failed.");

            this.logger.LogError(logMessage, ex);

            var messageDialog = new MessageBoxDialog
            {
                Title = "ElranexInstaller",
                Text = logMessage,
                MessageBoxButton = MessageBoxButton.OK,
                MessageBoxImage = MessageBoxImage.Hand,
            };

            messageDialog.ShowDialog();
        }
    }
}
