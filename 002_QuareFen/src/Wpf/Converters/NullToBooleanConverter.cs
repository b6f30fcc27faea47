/*
 * Returns true for null and false for any other value, and InvertValue flips that, so "abc" with
 * InvertValue set gives true.
 */
using System;
using System.Globalization;

namespace QuareFen.Wpf.Converters
{
    public class NullToBooleanConverter: BaseValueConverter
    {
        public bool InvertValue { get; set; }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture = null)
        {
            var result = false;
            if (value == null)
            {
                result = true;
            }

            if (InvertValue)
            {
                result = !result;
            }

            return result;
        }
    }
}
