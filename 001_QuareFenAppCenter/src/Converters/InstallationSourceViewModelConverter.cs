/*
 * Supplies the main window with an installation source view model. The converter parameter selects
 * it, and the single MainWindowViewModel performs the lookup.
 */
using CommonServiceLocator;
using QuareFen.AppCenter.Installations;
using QuareFen.AppCenter.ViewModels;
using System;
using System.Globalization;
using System.Windows.Data;

namespace QuareFen.AppCenter.Converters
{
    /// <summary>
    /// This class is used to provide the correct object to be used as source in the main window.
    /// </summary>
    public class InstallationSourceViewModelConverter : IValueConverter
    {
        #region Fields

        /// <summary>
        /// Resolved once for the type through ServiceLocator.Current, so every instance of this
        /// converter asks the same view model.
        /// </summary>
        private static MainWindowViewModel MainWindowViewModel = ServiceLocator.Current.GetInstance<MainWindowViewModel>();

        #endregion

        #region Public Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value is ignored. The parameter must be a string, and it alone decides
            // which view model is returned.
            string type = (string)parameter;
            InstallationSourceViewModelBase installSourceVM = MainWindowViewModel.GetInstallationSourceViewModel(type);
            return installSourceVM;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion Public Methods
    }
}
