/*
 * A ContentControl with two extra dependency properties for a dialog's button area: Buttons holds
 * any object as content, and ButtonsTemplate holds the DataTemplate that presents it. The CLR
 * properties only wrap GetValue and SetValue, so bindings, styles and templates all set the same
 * stored values.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuareFen.Wpf.Dialogs
{
    public class DialogView : ContentControl
    {
        public static readonly DependencyProperty ButtonsTemplateProperty = DependencyProperty.Register(
            nameof(ButtonsTemplate), typeof(DataTemplate), typeof(DialogView));

        public DataTemplate ButtonsTemplate
        {
            get
            {
                return (DataTemplate)GetValue(ButtonsTemplateProperty);
            }
            set
            {
                SetValue(ButtonsTemplateProperty, value);
            }
        }

        public static readonly DependencyProperty ButtonsProperty = DependencyProperty.Register(
             nameof(Buttons), typeof(object), typeof(DialogView), new PropertyMetadata());

        public object Buttons
        {
            get
            {
                return GetValue(ButtonsProperty);
            }
            set
            {
                SetValue(ButtonsProperty, value);
            }
        }
    }
}
