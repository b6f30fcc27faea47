/*
 * WPF value converter that shows an element for positive numbers and collapses it otherwise,
 * covering the same numeric types as IntToBooleanConverter.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace QuareFen.AppCenter.Converters
{
    public class IntToVisibilityConverter : IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Collapsed rather than Hidden, so a non-positive value also frees the element's
            // layout space. Zero, NaN, null and non-numeric input all collapse; for example, 2
            // gives Visible and 0u gives Collapsed.
            return value switch
            {
                int n => n > 0 ? Visibility.Visible : Visibility.Collapsed,
                long n => n > 0 ? Visibility.Visible : Visibility.Collapsed,
                float n => n > 0 ? Visibility.Visible : Visibility.Collapsed,
                double n => n > 0 ? Visibility.Visible : Visibility.Collapsed,
                decimal n => n > 0 ? Visibility.Visible : Visibility.Collapsed,
                short n => n > 0 ? Visibility.Visible : Visibility.Collapsed,
                byte n => n > 0 ? Visibility.Visible : Visibility.Collapsed,
                sbyte n => n > 0 ? Visibility.Visible : Visibility.Collapsed,
                uint n => n > 0 ? Visibility.Visible : Visibility.Collapsed,
                ulong n => n > 0 ? Visibility.Visible : Visibility.Collapsed,
                ushort n => n > 0 ? Visibility.Visible : Visibility.Collapsed,
                _ => Visibility.Collapsed,
            };
        }

        /// <summary>
        /// Binding back is not supported; it always returns null.
        /// </summary>
        public virtual object? ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => null;
    }
}
