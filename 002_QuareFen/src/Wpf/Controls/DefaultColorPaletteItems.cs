/*
 * Holds three fixed sets of color swatches as shared static sequences of ColorItem, for palette
 * controls to use as their item sources. Each set is an array built once when the class is first
 * used, from opaque colors, since Color.FromRgb always sets alpha to 255. The class has no
 * instance state or methods, so every reader gets the same array instances. Because the fields are
 * public and not readonly, assigning one replaces that set for every later reader.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace QuareFen.Wpf.Controls
{
    /// <summary>
    /// Only static fields are declared here, so creating an instance of this class gives access to
    /// nothing extra.
    /// </summary>
    public class DefaultColorPaletteItems
    {
        /// <summary>
        /// Ten entries: white, black, then eight further colors. The count matches the ten columns
        /// that MSColorPalette uses by default, so this set fits on one row at that setting.
        /// </summary>
        public static IEnumerable<ColorItem> MainPaletteItems = new ColorItem[] {
            new ColorItem(Color.FromRgb(255, 255, 255)),
            new ColorItem(Color.FromRgb(0, 0, 0)),
            new ColorItem(Color.FromRgb(238, 236, 225)),
            new ColorItem(Color.FromRgb(31, 73, 125)),
            new ColorItem(Color.FromRgb(79, 129, 189)),
            new ColorItem(Color.FromRgb(192, 80, 77)),
            new ColorItem(Color.FromRgb(155, 187, 89)),
            new ColorItem(Color.FromRgb(128, 100, 162)),
            new ColorItem(Color.FromRgb(75, 172, 198)),
            new ColorItem(Color.FromRgb(247, 150, 70)),
        };

        /// <summary>
        /// Fifty entries in nine runs. The first run is ten neutral grays whose channel values step
        /// from 242 down to 13, each with equal red, green and blue. Eight runs of five follow, and
        /// each run goes from a pale tint down to a dark shade of one hue. Code that slices this
        /// sequence by position depends on that order and those run lengths.
        /// </summary>
        public static IEnumerable<ColorItem> ThemePaletteItems = new ColorItem[]
        {
            new ColorItem(Color.FromRgb(242, 242, 242)),
            new ColorItem(Color.FromRgb(217, 217, 217)),
            new ColorItem(Color.FromRgb(191, 191, 191)),
            new ColorItem(Color.FromRgb(166, 166, 166)),
            new ColorItem(Color.FromRgb(128, 128, 128)),
            new ColorItem(Color.FromRgb(128, 128, 128)),
            new ColorItem(Color.FromRgb(89, 89, 89)),
            new ColorItem(Color.FromRgb(64, 64, 64)),
            new ColorItem(Color.FromRgb(38, 38, 38)),
            new ColorItem(Color.FromRgb(13, 13, 13)),

            new ColorItem(Color.FromRgb(221, 217, 194)),
            new ColorItem(Color.FromRgb(196, 189, 150)),
            new ColorItem(Color.FromRgb(147, 137, 83)),
            new ColorItem(Color.FromRgb(74, 69, 42)),
            new ColorItem(Color.FromRgb(29, 27, 17)),

            new ColorItem(Color.FromRgb(198, 217, 241)),
            new ColorItem(Color.FromRgb(141, 179, 227)),
            new ColorItem(Color.FromRgb(84, 142, 213)),
            new ColorItem(Color.FromRgb(23, 54, 93)),
            new ColorItem(Color.FromRgb(15, 36, 62)),

            new ColorItem(Color.FromRgb(220, 230, 242)),
            new ColorItem(Color.FromRgb(185, 205, 229)),
            new ColorItem(Color.FromRgb(149, 179, 215)),
            new ColorItem(Color.FromRgb(55, 96, 146)),
            new ColorItem(Color.FromRgb(37, 64, 97)),

            new ColorItem(Color.FromRgb(242, 220, 219)),
            new ColorItem(Color.FromRgb(230, 185, 183)),
            new ColorItem(Color.FromRgb(217, 149, 148)),
            new ColorItem(Color.FromRgb(148, 55, 52)),
            new ColorItem(Color.FromRgb(99, 37, 35)),

            new ColorItem(Color.FromRgb(235, 241, 222)),
            new ColorItem(Color.FromRgb(215, 228, 188)),
            new ColorItem(Color.FromRgb(195, 214, 155)),
            new ColorItem(Color.FromRgb(118, 146, 60)),
            new ColorItem(Color.FromRgb(78, 97, 40)),

            new ColorItem(Color.FromRgb(230, 224, 236)),
            new ColorItem(Color.FromRgb(204, 193, 218)),
            new ColorItem(Color.FromRgb(179, 162, 199)),
            new ColorItem(Color.FromRgb(96, 74, 123)),
            new ColorItem(Color.FromRgb(64, 49, 82)),

            new ColorItem(Color.FromRgb(219, 238, 244)),
            new ColorItem(Color.FromRgb(183, 222, 232)),
            new ColorItem(Color.FromRgb(147, 205, 221)),
            new ColorItem(Color.FromRgb(49, 133, 155)),
            new ColorItem(Color.FromRgb(33, 88, 103)),

            new ColorItem(Color.FromRgb(253, 234, 218)),
            new ColorItem(Color.FromRgb(252, 213, 181)),
            new ColorItem(Color.FromRgb(250, 192, 144)),
            new ColorItem(Color.FromRgb(228, 108, 10)),
            new ColorItem(Color.FromRgb(152, 72, 7))
        };

        /// <summary>
        /// Ten saturated colors in a fixed order, one entry per column at the default of ten
        /// columns.
        /// </summary>
        public static IEnumerable<ColorItem> StandardPaletteItems = new ColorItem[]
        {
            new ColorItem(Color.FromRgb(192, 0, 0)),
            new ColorItem(Color.FromRgb(255, 0, 0)),
            new ColorItem(Color.FromRgb(255, 192, 0)),
            new ColorItem(Color.FromRgb(255, 255, 0)),
            new ColorItem(Color.FromRgb(146, 208, 80)),
            new ColorItem(Color.FromRgb(0, 176, 80)),
            new ColorItem(Color.FromRgb(0, 176, 240)),
            new ColorItem(Color.FromRgb(0, 112, 192)),
            new ColorItem(Color.FromRgb(0, 32, 96)),
            new ColorItem(Color.FromRgb(112, 48, 160))
        };
    }
}
