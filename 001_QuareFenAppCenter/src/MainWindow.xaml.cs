using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using QuareFen.AppCenter.Installations;
using QuareFen.AppCenter.Resources;
using QuareFen.AppCenter.ViewModels;
using QuareFen.Wpf.Dialogs;

namespace QuareFen.AppCenter
{
    public partial class MainWindow : Window
    {
        private readonly MainWindowViewModel viewModel;

        /// <summary>
        /// Set once the window is shown; WindowUtils in a second instance waits on it before it
        /// looks for this window.
        /// </summary>
        private readonly EventWaitHandle mainWindowShown =
            new EventWaitHandle(false, EventResetMode.ManualReset, AppCenterConstants.MainWindowShownEventWaitHandleName);

        public MainWindow()
        {
            InitializeComponent();

            Title = AppCenterConstants.MainWindowTitle;
            viewModel = new AppServiceLocator().MainWindowViewModel;

            Loaded += MainWindow_Loaded;
            Closing += MainWindow_Closing;
            Closed += MainWindow_Closed;
        }

        /// <summary>
        /// The windowed form of Bootstrapper's silent path. UserFlow is set by Initialize and
        /// raises no change, so the DataContext is set after it.
        /// </summary>
        private async void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            viewModel.SendInstallerMainLaunchAnalytic();
            viewModel.Initialize();
            DataContext = viewModel;

            mainWindowShown.Set();

            if (viewModel.InstallMode == InstallMode.AutoInstall)
            {
                await viewModel.InstallAsync();
            }
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            if (viewModel.HasRunningActions)
            {
                // The dialog has only an OK button: OK confirms; closing it (Escape or the close
                // box) leaves its result at Cancel and keeps the window open.
                var messageDialog = new MessageBoxDialog
                {
                    Owner = this,
                    Title = AppCenterConstants.MainWindowTitle,
                    Text = AppResources.QuitInstallerDialogMessage,
                    MessageBoxButton = QuareFen.Wpf.Dialogs.MessageBoxButton.OK,
                    MessageBoxImage = QuareFen.Wpf.Dialogs.MessageBoxImage.Question,
                };

                messageDialog.ShowDialog();

                if (messageDialog.GetResult() is not MessageBoxResult.OK)
                {
                    e.Cancel = true;
                    return;
                }

                viewModel.CancelRunningInstallations();
            }

            viewModel.SendCancelAnalyticsIfNeeded(true);
        }

        private void MainWindow_Closed(object sender, EventArgs e)
        {
            mainWindowShown.Dispose();
        }
    }
}
