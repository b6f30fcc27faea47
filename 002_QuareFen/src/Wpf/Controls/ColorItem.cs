/*
 * Pairs a color with an optional tooltip for binding, with equality and hashing based on the color
 * alone.
 */
using Prism.Mvvm;
using System.Windows.Media;

namespace QuareFen.Wpf.Controls
{
    public class ColorItem : BindableBase
    {
        #region Constructors and Destructors

        public ColorItem(Color color, string toolTipString = null)
        {
            Color = color;
            ToolTipString = toolTipString;
        }

        #endregion //Constructors and Destructors

        #region Public Properties

        public Color Color { get; protected set; }

        public string ToolTipString { get; private set; }

        #endregion //Public Properties

        #region Base Overrides

        /// <summary>
        /// Equal to another ColorItem or a boxed Color with the same value; any other object,
        /// including null, compares unequal. Tooltips are ignored, which matches the hash.
        /// </summary>
        public override bool Equals(object other) => Color.Equals(other as ColorItem is ColorItem temp ? temp.Color : (Color?)(other as Color?));

        public override int GetHashCode() => Color.GetHashCode();

        #endregion //Base Overrides
    }
}
