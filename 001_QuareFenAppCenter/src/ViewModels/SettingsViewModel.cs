/*
 * Holds two bindable settings flags, and SetProperty raises a change notification only when a
 * value actually changes.
 */
using Prism.Mvvm;

namespace QuareFen.AppCenter.ViewModels
{
    public class SettingsViewModel : BindableBase
    {
        private bool isVisible;
        private bool startAppAfterInstall;

        public SettingsViewModel()
        {
            // Starting the app after install is on by default, while IsVisible starts false.
            this.startAppAfterInstall = true;
        }

        public bool IsVisible
        {
            get => this.isVisible;
            set => SetProperty(ref this.isVisible, value);
        }

        public bool StartAppAfterInstall
        {
            get => startAppAfterInstall;
            set => SetProperty(ref this.startAppAfterInstall, value);
        }
    }
}
