/*
 * Shows an element only when a bound enum value matches the enum given as the converter parameter,
 * comparing both as integers, and hides or collapses it otherwise. Inverse swaps which case is
 * visible. Converting back, a visible state yields the parameter's integer and any other state
 * leaves the source alone.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using QuareFen.Wpf.Converters;

namespace QuareFen.AppCenter.Converters
{
    /// <summary>
    /// Converts an enum value to value and visibility values.
    /// </summary>
    public class EnumToVisibilityConverter : BaseValueConverter
    {
        #region Properties

        public bool HiddenInsteadOfCollapsed { get; set; }

        public bool Inverse { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Defaults: a non-match yields Hidden, which keeps the element's layout space, and the
        /// comparison is not inverted.
        /// </summary>
        public EnumToVisibilityConverter()
        {
            HiddenInsteadOfCollapsed = true;
            Inverse = false;
        }

        #endregion

        #region Methods

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility invisibilityVisibilityValue = HiddenInsteadOfCollapsed ? Visibility.Hidden : Visibility.Collapsed;

            // A missing value or parameter yields the invisible state even when Inverse is set,
            // because this check runs before Inverse is applied.
            if (value == null || parameter == null)
            {
                return invisibilityVisibilityValue;
            }

            int intValue = (int)System.Convert.ChangeType(value, typeof(int));
            int intParameter = (int)System.Convert.ChangeType(parameter, typeof(int));

            // The XOR binds tighter than the conditional. A match with Inverse false gives
            // Visible, while the same match with Inverse true gives the invisible state; a
            // non-match with Inverse true gives Visible.
            Visibility visibility = intValue.Equals(intParameter) ^ Inverse ? Visibility.Visible : invisibilityVisibilityValue;

            return visibility;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return System.Windows.Data.Binding.DoNothing;
            }

            // The parameter is written back as an int, not as the enum type, and only when Visible
            // XOR Inverse holds. With Inverse set, Hidden and Collapsed both qualify.
            int intValue = (int)System.Convert.ChangeType(parameter, typeof(int));
            return value.Equals(Visibility.Visible) ^ Inverse ? intValue : System.Windows.Data.Binding.DoNothing;
        }

        #endregion
    }
}
