/*
 * WPF value converter that maps any boxed numeric value to true when it is greater than zero.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace QuareFen.AppCenter.Converters
{
    public class IntToBooleanConverter : IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Zero, negative numbers, NaN, null and any non-numeric value all give false; for
            // example, 3L gives true while -1 and "5" give false.
            return value switch
            {
                int n => n > 0,
                long n => n > 0,
                float n => n > 0,
                double n => n > 0,
                decimal n => n > 0,
                short n => n > 0,
                byte n => n > 0,
                sbyte n => n > 0,
                uint n => n > 0,
                ulong n => n > 0,
                ushort n => n > 0,
                _ => false,
            };
        }

        /// <summary>
        /// Converting back always yields null.
        /// </summary>
        public virtual object? ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => null;
    }
}
