/*
 * Sizes an Image inside the control's template to 80% of the Width and Height of the DrawingImage
 * assigned to Source. The size is applied when the template is applied and again whenever Source
 * changes, so the two can happen in either order. Both paths pass through SetImageSize, which does
 * nothing until the template part has been found.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuareFen.Wpf.Controls
{
    public class FixedSizeDrawingImage : Control
    {
        public static readonly DependencyProperty SourceProperty;

        private Image image;

        /// <summary>
        /// Registers Source with a change callback and keys the default style by this type, so its
        /// template can supply PART_Image.
        /// </summary>
        static FixedSizeDrawingImage()
        {
            SourceProperty = DependencyProperty.Register(
                nameof(Source),
                typeof(DrawingImage),
                typeof(FixedSizeDrawingImage),
                new PropertyMetadata(OnSourcePropertyChanged));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(FixedSizeDrawingImage), new FrameworkPropertyMetadata(typeof(FixedSizeDrawingImage)));
        }

        public DrawingImage Source 
        { 
            get => (DrawingImage)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public override void OnApplyTemplate()
        {
            // Stays null if the template has no Image named PART_Image, and every later size
            // update is then skipped.
            image = GetTemplateChild("PART_Image") as Image;

            // A Source set before the template existed had no image to size yet, so its size is
            // applied here.
            if (Source != null)
            {
                SetImageSize(image, new Size(Source.Width, Source.Height));
            }
        }

        private static void OnSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var value = (DrawingImage)e.NewValue;
            var fixedSizeDrawingImage = (FixedSizeDrawingImage)d;

            // Clearing Source shrinks the image to 0 by 0.
            if (value == null)
            {
                SetImageSize(fixedSizeDrawingImage.image, new Size(0, 0));
                return;
            }

            // A zero Width or Height from the callback throws here instead of producing an image
            // with no size.
            if (value.Width == 0 || value.Height == 0)
            {
                throw new InvalidOperationException("DrawingImage is missing valid dimensions. The Width and Height must be set to non-zero values. If your DrawingImage is derived from an SVG, ensure its conversion or design parameters produce valid dimensions, or consult your design team for adjustments");
            }

            SetImageSize(fixedSizeDrawingImage.image, new Size(value.Width, value.Height));
        }

        private static void SetImageSize(Image image, Size size)
        {
            if (image != null)
            {
                // Scales both sides by 0.8: a 40 by 20 drawing gives a 32 by 16 image.
                image.Width = size.Width * 0.8;
                image.Height = size.Height * 0.8;
            }
        }
    }
}
