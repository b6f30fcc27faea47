/*
 * Multi-binding converter that returns true only when every bound value is a bool set to true.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using QuareFen.Wpf.Converters;

namespace QuareFen.AppCenter.Converters
{
    class MultiBooleanConverter : BaseMultiValueConverter
    {
        public override object Convert(object[] values, System.Type targetType, object? parameter, CultureInfo culture)
        {
            List<bool> boolValues = values.OfType<bool>().ToList();
            // Any non-bool value makes the counts differ and the result false; an empty array
            // yields true.
            bool result = boolValues.Count == values.Length && boolValues.All(b => b == true);
            return result;
        }
    }
}
