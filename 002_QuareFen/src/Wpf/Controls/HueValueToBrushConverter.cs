/*
 * Turns a hue value into a brush of that hue at full saturation and brightness.
 */
using MahApps.Metro.Controls;
using QuareFen.Wpf.Converters;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;


namespace QuareFen.Wpf.Controls
{
    public class HueValueToBrushConverter : BaseValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double dBuff = 0;
            // The value's text is parsed with the current culture. Text that is not a number
            // leaves the target unchanged through Binding.DoNothing.
            if (double.TryParse(value.ToString(), out dBuff))
            {
                var solidColorBrush = new SolidColorBrush();
                solidColorBrush.Color = new HSVColor(dBuff, 1, 1).ToColor();
                return solidColorBrush;
            }
            else
                return Binding.DoNothing;
        }
    }
}
