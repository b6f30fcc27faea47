/*
 * Maps a UserFlow value to the logos resource stored under the matching key in the application's
 * resources; unsupported flows throw NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace QuareFen.AppCenter.Converters
{
    public class Screen1LogosResourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            UserFlow userFlow = (UserFlow)value;

            // The lookup goes through Application.Current.Resources on every conversion, so only
            // application-level resources are found, not ones local to the view.
            return userFlow switch
            {
                UserFlow.ElranexOffice => Application.Current.Resources["ElranexOffice_Screen_1_Logos"],
                UserFlow.ElranexPDF => Application.Current.Resources["ElranexPDF_Screen_1_Logos"],
                UserFlow.ElranexDrive => Application.Current.Resources["ElranexDrive_Screen_1_Logos"],
                _ => throw new NotSupportedException($"UserFlow '{userFlow}' is not supported.")
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
