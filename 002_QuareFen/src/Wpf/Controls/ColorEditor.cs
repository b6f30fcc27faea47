/*
 * Extends the MahApps color canvas with a hex color name property that binds two-way by default,
 * and with two optional template parts. Once the template is applied, clicking the default-color
 * border resets the selection to DefaultColor, and pressing Return in the hex text box can be
 * intercepted.
 */
using MahApps.Metro.Controls;
using QuareFen.Wpf.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QuareFen.Wpf.Controls
{
    [TemplatePart(Name = "PART_DefaultColorBorder", Type = typeof(Border))]
    [TemplatePart(Name = "PART_HEXColorNameTextBox", Type = typeof(TextBox))]
    public class ColorEditor : ColorCanvas
    {
        private Border defaultColorBorder;
        private TextBox hEXColorNameTextBox;

        public static readonly DependencyProperty HEXColorNameProperty =
           DependencyProperty.Register("HEXColorName", typeof(string),
           typeof(ColorEditor), new FrameworkPropertyMetadata(string.Empty,
           FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string HEXColorName
        {
            get
            {
                return (string)GetValue(HEXColorNameProperty);
            }
            set
            {
                SetValue(HEXColorNameProperty, value);
            }
        }

        /// <summary>
        /// Either part may be absent from the template; a missing part simply leaves its handler
        /// unattached.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            defaultColorBorder = (Border)GetTemplateChild("PART_DefaultColorBorder");
            hEXColorNameTextBox = (TextBox)GetTemplateChild("PART_HEXColorNameTextBox");

            if (defaultColorBorder != null)
            {
                defaultColorBorder.MouseUp += DefaultColorBorder_MouseUp;
            }
            if (hEXColorNameTextBox != null)
            {
                hEXColorNameTextBox.PreviewKeyDown += HEXColorNameTextBox_PreviewKeyDown;
            }
        }

        private void HEXColorNameTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var textBox = sender as TextBox;

            // The key is marked handled, and the text box's current text pushed to its bound
            // source, only on Return with text the hex validator rejects; with valid text the key
            // passes on.
            if (textBox != null 
                && e.Key == Key.Return 
                && !HEXValidator.IsValidHex(textBox.Text))
            {
                e.Handled = true;
                textBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }

        }

        private void DefaultColorBorder_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Fires when any mouse button is released over the border.
            SelectedColor = DefaultColor;
        }
    }
}
