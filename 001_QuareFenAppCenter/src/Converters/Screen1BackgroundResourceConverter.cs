/*
 * Maps a UserFlow value to the matching background image loaded from an application pack URI.
 * Other flows throw NotSupportedException, and converting back is not implemented.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace QuareFen.AppCenter.Converters
{
    public class Screen1BackgroundResourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing requires a UserFlow value; any other boxed type throws
            // InvalidCastException.
            UserFlow userFlow = (UserFlow)value;

            return userFlow switch
            {
                UserFlow.ElranexOffice => GetImage("pack://application:,,,/Images/ElranexOffice_Polygons.jpg"),
                UserFlow.ElranexPDF => GetImage("pack://application:,,,/Images/ElranexPDF_Polygons.jpg"),
                UserFlow.ElranexDrive => GetImage("pack://application:,,,/Images/ElranexDrive_Polygons.jpg"),
                _ => throw new NotSupportedException($"UserFlow '{userFlow}' is not supported."),
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private BitmapImage GetImage(string imageUri)
        {
            var bi = new BitmapImage();
            bi.BeginInit();
            // OnLoad decodes the image fully at EndInit instead of on first use, and Freeze makes
            // it read-only so it can be shared across threads.
            bi.CacheOption = BitmapCacheOption.OnLoad;
            bi.UriSource = new Uri(imageUri);
            bi.EndInit();
            bi.Freeze();
            return bi;
        }
    }
}
