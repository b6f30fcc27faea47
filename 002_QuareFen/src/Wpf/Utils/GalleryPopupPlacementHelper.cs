/*
 * A markup extension that supplies a popup placement callback, which opens a gallery popup at the
 * top edge of its target, on the side given by the application's flow direction. The direction is
 * read once, when the extension is constructed. ProvideValue returns a new callback bound to that
 * instance.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace QuareFen.Wpf.Utils
{
    public class GalleryPopupPlacementHelper : MarkupExtension
    {
        private FlowDirection flowDirection = FlowDirection.LeftToRight;

        public GalleryPopupPlacementHelper()
        {
            // Reads the flow direction from an application resource. If the resource is absent,
            // the field keeps LeftToRight.
            flowDirection =
                Application.Current.TryFindResource("FlowDirection") as FlowDirection? ?? flowDirection;
        }

        public CustomPopupPlacementCallback SimplePlacementCallback =>
            new(GetSimplePlacement);

        /// <summary>
        /// With right-to-left flow the popup is shifted by its own width, so a popup 200 wide is
        /// placed at (-200, 0). Target size and offset are not used, and each call returns a single
        /// placement with no primary axis.
        /// </summary>
        public CustomPopupPlacement[] GetSimplePlacement(Size popupSize, Size targetSize, Point offset)
        {
            if (flowDirection == FlowDirection.LeftToRight)
            {
                return new[]
                {
                    new CustomPopupPlacement
                    {
                        // popup top and left
                        Point = new Point(0, 0),
                        PrimaryAxis = PopupPrimaryAxis.None
                    }
                };
            }
            else
            {
                return new[]
                {
                    new CustomPopupPlacement
                    {
                        // popup top and right
                        Point = new Point(-popupSize.Width, 0),
                        PrimaryAxis = PopupPrimaryAxis.None
                    }
                };
            }
        }

        public override object ProvideValue(IServiceProvider serviceProvider) => SimplePlacementCallback;
    }
}
