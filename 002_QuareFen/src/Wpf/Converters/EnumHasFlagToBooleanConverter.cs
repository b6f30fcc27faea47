using System;
using System.Globalization;
using System.Windows.Markup;

namespace QuareFen.Wpf.Converters
{
    /// <summary>
    /// Offers a convertion method between an enum value and a boolean that indicates if the enum
    /// value has the parameter set on.
    /// </summary>
    public class EnumHasFlagToBooleanConverter : BaseValueConverter
    {
        public bool Inverse { get; set; }

        /// <summary>
        /// Returns a boolean that indicates if the value has the parameter set on.
        /// </summary>
        /// <param name="value">The enum value.</param>
        /// <param name="parameter">Parameter to look for.</param>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Enum enumValue = value as Enum;
            Enum enumParameter = parameter as Enum;
            // A missing or non-enum value or parameter gives false even when Inverse is set.
            if (enumValue == null || enumParameter == null)
            {
                return false;
            }

            // HasFlag is true when every bit of the parameter is set in the value, for example
            // Read|Write has Read; a zero parameter is always true, and both must be the same enum
            // type or it throws.
            bool result = enumValue.HasFlag(enumParameter);
            return Inverse ? !result : result;
        }

        /// <summary>
        /// NotSupported.
        /// </summary>
        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
