/*
 * Limits a TextBlock's MaxHeight to a number of text lines. It measures one line of the block's
 * text in the block's own font, multiplies that height by MaxLines, then adds the top and bottom
 * padding. The limit is computed once on attach and again after every size change, so a change to
 * the text or font alone does not update it until the size changes too.
 */
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace QuareFen.Wpf.Behaviors
{
    public class TextBlockMaxLinesBehavior : Behavior<TextBlock>
    {
        /// <summary>
        /// Zero, the default, turns the limit off. With zero, or with empty text, MaxHeight is left
        /// as it was.
        /// </summary>
        public uint MaxLines { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            UpdateMaxHeight();
            AssociatedObject.SizeChanged += OnSizeChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.SizeChanged -= OnSizeChanged;
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateMaxHeight();
        }



        private void UpdateMaxHeight()
        {
            if (MaxLines > 0 && AssociatedObject != null && !string.IsNullOrEmpty(AssociatedObject.Text))
            {
                // Builds the typeface from the block's own family, style, weight and stretch, so
                // the measured line uses the same font the block renders with.
                var typeface = new Typeface(new FontFamily(AssociatedObject.FontFamily.Source),
                    AssociatedObject.FontStyle, AssociatedObject.FontWeight,
                    AssociatedObject.FontStretch);

                var formattedText = new FormattedText(
                    AssociatedObject.Text,
                    System.Globalization.CultureInfo.CurrentCulture,
                    AssociatedObject.FlowDirection,
                    typeface,
                    AssociatedObject.FontSize,
                    AssociatedObject.Foreground,
                    new NumberSubstitution(),
                    1);

                // No MaxTextWidth is set and only the first line is kept, so the text is measured
                // unwrapped and its height is one line even when the text holds line breaks.
                formattedText.MaxLineCount = 1;
                var lineHeight = formattedText.Height;

                // Example: a line height of 16, MaxLines of 3 and padding of 2 on top and 4 on the
                // bottom give a MaxHeight of 16*3+2+4 = 54.
                AssociatedObject.MaxHeight = lineHeight * MaxLines + AssociatedObject.Padding.Top +
                                             AssociatedObject.Padding.Bottom;
            }
        }
    }
}
