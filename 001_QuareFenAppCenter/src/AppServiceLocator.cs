/*
 * Exposes the main window view model, resolving it from the global service locator on every
 * access.
 */
namespace QuareFen.AppCenter
{
    using CommonServiceLocator;
    using QuareFen.AppCenter.ViewModels;

    internal class AppServiceLocator
    {
        private T GetInstance<T>() => ServiceLocator.Current.GetInstance<T>();

        public MainWindowViewModel MainWindowViewModel => this.GetInstance<MainWindowViewModel>();
    }
}
