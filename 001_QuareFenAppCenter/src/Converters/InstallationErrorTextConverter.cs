/*
 * Builds the display text for an installation error. For None it gives a default resource message;
 * for other types it gives the error's bold name, its description and a localized line carrying
 * two help links. Every result starts with six spaces.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Data;
using CommonServiceLocator;
using QuareFen.AppCenter.Localization;
using QuareFen.AppCenter.Resources;

namespace QuareFen.AppCenter.Converters
{
    /// <summary>
    /// This class is used to provide the correct formatted text to be used in the installation error text block.
    /// </summary>
    public class InstallationErrorTextConverter : IValueConverter
    {
        #region Fields

        /// <summary>
        /// Both services are resolved once through ServiceLocator.Current when the type's static
        /// fields initialize, not on each conversion. The locator therefore has to be set up before
        /// the converter type is first used.
        /// </summary>
        private static IInstallationErrorInfoProvider installationErrorInfoProvider = ServiceLocator.Current.GetInstance<IInstallationErrorInfoProvider>();
        private static ILocalizationService localizationService = ServiceLocator.Current.GetInstance<ILocalizationService>();
        private static readonly string LeadingWhiteSpaces = "      ";

        #endregion
        #region Methods

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var errorText = AppResources.InstallationErrorText;

            // The bound value must be an InstallationErrorType. None skips the provider lookup and
            // keeps the default resource text.
            var installationErrorType = (InstallationErrorType)value;
            if (InstallationErrorType.None != installationErrorType)
            {
                var installationErrorInfo = installationErrorInfoProvider.GetInstallationErrorInfo(installationErrorType);
                errorText = GetErrorText(installationErrorInfo);
            }

            // For example, None produces six spaces followed by
            // AppResources.InstallationErrorText.
            return LeadingWhiteSpaces + errorText;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Not needed 
            return null;
        }

        private string GetErrorText(InstallationErrorInfo installationErrorInfo)
        {
            var stringBuilder = new StringBuilder();
            // A null info object (an Unknown error) yields the default text.
            if (installationErrorInfo != null)
            {
                // The bold tags stay in the string as literal text. For an error named X with text
                // Y, this line reads <Bold>X</Bold> - Y, and the link line follows after a
                // newline.
                stringBuilder.Append("<Bold>" + installationErrorInfo.ErrorName + "</Bold> - " + installationErrorInfo.ErrorText);
                stringBuilder.Append(Environment.NewLine);

                // The localized format string receives the error's Hyperlink as {0} and
                // NewHelpCenterRequestHyperlink as {1}.
                var hyperlinkText = string.Format(localizationService.Localize("ErrorView_LearnHowToFixThisTextWithHyperlinks"), installationErrorInfo.Hyperlink, installationErrorInfo.NewHelpCenterRequestHyperlink);
                stringBuilder.Append(hyperlinkText);
            }
            else
            {
                stringBuilder.Append(AppResources.InstallationErrorText);
            }

            return stringBuilder.ToString();
        }

        #endregion
    }
}
