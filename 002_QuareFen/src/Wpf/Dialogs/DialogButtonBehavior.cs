/*
 * Defines an attached MessageBoxResult property that any DependencyObject can carry, for example a
 * dialog button. It is typed object and defaults to null, and XAML reads and writes it through the
 * static Get and Set methods.
 */
using System.Windows;

namespace QuareFen.Wpf.Dialogs
{
    public class DialogButtonBehavior
    {
        public static readonly DependencyProperty MessageBoxResultProperty = DependencyProperty.RegisterAttached(
            "MessageBoxResult", typeof(object), typeof(DialogButtonBehavior), new PropertyMetadata(null));

        public static object GetMessageBoxResult(DependencyObject obj)
        {
            return (obj.GetValue(MessageBoxResultProperty));
        }

        public static void SetMessageBoxResult(DependencyObject obj, object value)
        {
            obj.SetValue(MessageBoxResultProperty, value);
        }
    }
}
