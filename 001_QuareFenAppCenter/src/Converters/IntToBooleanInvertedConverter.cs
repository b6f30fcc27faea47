/*
 * Negates the base converter, so zero, negatives, null and non-numeric values become true and
 * positive numbers become false.
 */
using System;
using System.Globalization;

namespace QuareFen.AppCenter.Converters
{
    public class IntToBooleanInvertedConverter : IntToBooleanConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)base.Convert(value, targetType, parameter, culture);
        }
    }
}
