/*
 * Negates a bound boolean in both binding directions.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace QuareFen.Wpf.Converters
{
    /// <summary>
    ///     Inverts a boolean value (true => false or false => true)
    /// </summary>
    public class BooleanToInvertBooleanConverter: BaseValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool original;
            if (value is bool)
            {
                original = (bool)value;
            }
            else
            {
                // Non-boolean input, including null, leaves the target unchanged instead of
                // throwing.
                return Binding.DoNothing;
            }

            return !original;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Negation is its own inverse, so the back direction simply reuses Convert.
            return Convert(value, targetType, parameter, culture);
        }
    }
}
