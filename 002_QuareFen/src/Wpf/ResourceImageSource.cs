using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

namespace QuareFen.Wpf
{
    [MarkupExtensionReturnType(typeof(BitmapImage))]
    public class ResourceImageSource : MarkupExtension
    {
        public IImageLoader ImageLoader { get; set; }

        public FlowDirection FlowDirection { get; set; }

        public string Name { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (ImageLoader != null)
            {
                // Right-to-left looks up a separate asset, for example "back" becomes "back_rtl".
                // The suffix is added to a copy, so Name stays as set for the next call.
                var name = Name;
                if (FlowDirection == System.Windows.FlowDirection.RightToLeft)
                    name += "_rtl";

                return ImageLoader.LoadImage(name);
            }

            // Without a loader the markup resolves to no image.
            return null;
}
    }
}
