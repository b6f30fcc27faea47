/*
 * Inserts a bound string into a format string passed as the converter parameter.
 */
using System;
using System.Globalization;

namespace QuareFen.Wpf.Converters
{
    public class TextWithFormatConverter : BaseValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var format = parameter as string;
            var text = value as string;

            // For example, format "({0})" and text "abc" give "(abc)". A null or empty format or
            // text, or a non-string value, is returned unchanged.
            if (!string.IsNullOrEmpty(format) && !string.IsNullOrEmpty(text))
            {
                return string.Format(format, text);
            }

            return value;
        }
    }
}
