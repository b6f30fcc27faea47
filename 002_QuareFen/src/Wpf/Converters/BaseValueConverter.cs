/*
 * Base for single-value converters usable directly as XAML markup extensions, because ProvideValue
 * returns the instance itself; subclasses supply Convert, and ConvertBack returns
 * Binding.DoNothing unless overridden.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace QuareFen.Wpf.Converters
{
	public abstract class BaseValueConverter : MarkupExtension, IValueConverter
	{
		public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return this;
		}

		public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Binding.DoNothing;
		}
	}
}
