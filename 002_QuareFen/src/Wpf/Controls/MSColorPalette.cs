using QuareFen.Wpf.Controls.ColorPicker;
using QuareFen.Wpf.Converters;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace QuareFen.Wpf.Controls
{
    /// <summary>
    ///     Color palette based on <see cref="ListBox"/>
    /// </summary>
    public class MSColorPalette : ListBox
    {
        /// <summary>
        ///     Identified the <seealso cref="PaletteColumnsCount"/> for the <see cref="MSColorPalette"/>.
        /// </summary>
        public static readonly DependencyProperty PaletteColumnsCountProperty;

        /// <summary>
        ///     Identified the <seealso cref="PaletteOrientation"/> for the <see cref="MSColorPalette"/>.
        /// </summary>
        public static readonly DependencyProperty PaletteOrientationProperty;

        /// <summary>
        ///     Identified the <seealso cref="ColorPropertyPath"/> for the <see cref="MSColorPalette"/>.
        /// </summary>
        public static readonly DependencyProperty ColorPropertyPathProperty;

        static MSColorPalette()
        {
            // Ten columns by default, matching the ten entries per row of the default palette
            // sets.
            PaletteColumnsCountProperty = DependencyProperty.Register("PaletteColumnsCount", typeof(int), typeof(MSColorPalette), new PropertyMetadata(10, OnPaletteColumnsCountPropertyChanged));
            PaletteOrientationProperty = DependencyProperty.Register("PaletteOrientation", typeof(Orientation), typeof(MSColorPalette), new PropertyMetadata(Orientation.Vertical, OnPaletteOrientationPropertyChanged));
            ColorPropertyPathProperty = DependencyProperty.Register("ColorPropertyPath", typeof(string), typeof(MSColorPalette), new PropertyMetadata(string.Empty));

            // Points the default style lookup at this type so the theme style for MSColorPalette
            // is applied instead of the ListBox style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MSColorPalette), new FrameworkPropertyMetadata(typeof(MSColorPalette)));
        }

        public MSColorPalette()
        {
            DefaultStyleKey = typeof(MSColorPalette);
        }

        /// <summary>
        /// Gets or sets the property path for color value
        /// </summary>
        public string ColorPropertyPath
        {
            get { return (string)GetValue(ColorPropertyPathProperty); }
            set { SetValue(ColorPropertyPathProperty, value); }
        }

        /// <summary>
        /// Gets or sets the number of columns that compose the <see cref="MSColorPalette"/>.
        /// </summary>
        public int PaletteColumnsCount
        {
            get { return (int)GetValue(PaletteColumnsCountProperty); }
            set { SetValue(PaletteColumnsCountProperty, value); }
        }

        /// <summary>
        /// Gets or sets the orientation of the <see cref="MSColorPalette"/>.
        /// </summary>
        public Orientation PaletteOrientation
        {
            get { return (Orientation)GetValue(PaletteOrientationProperty); }
            set { SetValue(PaletteOrientationProperty, value); }
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new MSColorPaletteAutomationPeer(this);
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            // Containers always come from GetContainerForItemOverride or are the items themselves,
            // so this cast is expected to yield a palette item.
            var paletteItem = element as MSColorPaletteItem;
            // A template is generated only when the caller supplies none; a custom ItemTemplate is
            // left untouched.
            if (ItemTemplate == null)
            {
                // An item that is its own container shows its own Color as content, so the
                // generated template binds to that Color with the path chosen below.
                if (item is MSColorPaletteItem)
                {
                    paletteItem.Content = paletteItem.Color;
                }

                // Bare Color items, and palette items whose content is their Color, are their own
                // color value, so the binding uses an empty path; other items are read through
                // ColorPropertyPath.
                string path = item is Color || item is MSColorPaletteItem ? string.Empty : ColorPropertyPath;
                paletteItem.ContentTemplate = GetContentTemplate(path);
            }

            // Every container gets a back reference to the owning palette, whether or not a
            // template was generated.
            paletteItem.ColorPaletteControl = this;
        }

        /// <summary>
        /// Palette items placed directly in Items are used as containers instead of being wrapped.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is MSColorPaletteItem;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new MSColorPaletteItem();
        }

        /// <summary>
        /// Writes the new value back to the same property on the palette as its current value, so a
        /// binding or style that supplied it stays in place.
        /// </summary>
        private static void OnPaletteColumnsCountPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var paletteControl = d as MSColorPalette;
            if (paletteControl != null)
            {
                paletteControl.SetCurrentValue(PaletteColumnsCountProperty, (int)e.NewValue);
            }
        }

        private static void OnPaletteOrientationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var paletteControl = d as MSColorPalette;
            if (paletteControl != null)
            {
                paletteControl.SetCurrentValue(PaletteOrientationProperty, (Orientation)e.NewValue);
            }
        }

        /// <summary>
        /// One shared converter serves every generated template, since it holds no per-item state.
        /// </summary>
        private static ColorToBrushConverter colorToBrushConverterInstance = new ColorToBrushConverter();
        /// <summary>
        /// Builds a template that draws each entry as a Rectangle whose Fill is the color at
        /// colorPath, converted to a brush.
        /// </summary>
        private static DataTemplate GetContentTemplate(string colorPath)
        {
            DataTemplate template = null;
            template = new DataTemplate();
            FrameworkElementFactory rectangleFactory = new FrameworkElementFactory(typeof(Rectangle));

            Binding binding = new Binding()
            {
                Path = new PropertyPath(colorPath),
                Converter = colorToBrushConverterInstance
            };

            rectangleFactory.SetBinding(Rectangle.FillProperty, binding);
            template.VisualTree = rectangleFactory;
            // Sealing makes the template read-only before it is assigned to a container.
            template.Seal();

            return template;
        }
    }
}
