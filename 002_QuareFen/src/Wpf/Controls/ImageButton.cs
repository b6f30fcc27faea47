/*
 * Implements a Button that carries three image sources: Image, ActiveImage and RightImage. They
 * have no change callbacks, and the class only stores them, so how the images appear is left to
 * the control's style or template.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuareFen.Wpf.Controls
{
    public class ImageButton : Button
    {
        /// <summary>
        /// Registered without metadata, so each image defaults to null and can be bound or styled
        /// like any other dependency property.
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(ImageSource), typeof(ImageButton));
        public static readonly DependencyProperty ActiveImageProperty = DependencyProperty.Register("ActiveImage", typeof(ImageSource), typeof(ImageButton));
        public static readonly DependencyProperty RightImageProperty = DependencyProperty.Register("RightImage", typeof(ImageSource), typeof(ImageButton));

        public ImageSource Image
        {
            get { return (ImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public ImageSource ActiveImage
        {
            get { return (ImageSource)GetValue(ActiveImageProperty); }
            set { SetValue(ActiveImageProperty, value); }
        }

        public ImageSource RightImage
        {
            get { return (ImageSource)GetValue(RightImageProperty); }
            set { SetValue(RightImageProperty, value); }
        }
    }
}
