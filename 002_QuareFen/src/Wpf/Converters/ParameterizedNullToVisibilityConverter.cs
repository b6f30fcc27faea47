using System;
using System.Globalization;
using System.Windows;

namespace QuareFen.Wpf.Converters
{
    public class ParameterizedNullToVisibilityConverter : BaseValueConverter
    {
        /// <summary>
        /// A gets or sets the value that defines the Visibility value when the source value is null.
        /// <remarks>By default is Collapsed.</remarks>
        /// </summary>
        public Visibility NullVisibility { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// A gets or sets the value that defines the Visibility value when is not null.
        /// <remarks>By default is Visible.</remarks>
        /// </summary>
        public Visibility NotNullVisibility { get; set; } = Visibility.Visible;

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only null versus non-null counts; an empty string or zero still gets
            // NotNullVisibility.
            return value != null ? NotNullVisibility : NullVisibility;
        }
    }
}
