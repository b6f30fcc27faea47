/*
 * Wraps a Color in a new SolidColorBrush and reads the color back from such a brush.
 */
using System;
using System.Globalization;
using System.Windows.Media;

namespace QuareFen.Wpf.Converters
{
    public class ColorToBrushConverter : BaseValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SolidColorBrush brush = new SolidColorBrush();
            // Null yields a brush with the default Color, all channels zero; any other non-Color
            // value throws on the unboxing cast.
            if (value != null)
            {
                brush.Color = (Color)value;
            }

            return brush;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything other than a SolidColorBrush converts back to null.
            SolidColorBrush brush = value as SolidColorBrush;
            if (brush != null)
            {
                return brush.Color;
            }
            return null;
        }
    }
}
