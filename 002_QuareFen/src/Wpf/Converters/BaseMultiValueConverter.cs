/*
 * Base for multi-binding converters that XAML can use directly as markup extensions, because
 * ProvideValue returns the instance itself; subclasses supply Convert, and ConvertBack returns
 * Binding.DoNothing unless overridden.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace QuareFen.Wpf.Converters
{
	public abstract class BaseMultiValueConverter : MarkupExtension, IMultiValueConverter
	{
		public abstract object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return this;
		}

		public virtual object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			return new[] { Binding.DoNothing };
		}
	}
}
