/*
 * Shows an element only when the bound value is non-null, hiding or collapsing it for null;
 * Inverse flips the test, so null becomes Visible.
 */
using System;
using System.Globalization;
using System.Windows;

namespace QuareFen.Wpf.Converters
{
    /// <summary>
    ///     Converts a null check of a value to Visibility enumartion
    /// </summary>
    public sealed class NullToVisibilityConverter : BaseValueConverter
    {
        public bool HiddenInsteadOfCollapsed { get; set; }
        public bool Inverse { get; set; }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isNull = value == null;
            if (Inverse)
            {
                isNull = !isNull;
            }

            var hiddenOrCollapsedValue = HiddenInsteadOfCollapsed ? Visibility.Hidden : Visibility.Collapsed;

            return isNull ? hiddenOrCollapsedValue : Visibility.Visible;
        }


    }
}
