using System.Windows;
using System.Windows.Controls;

namespace QuareFen.Wpf.Controls
{
    /// <summary>
    /// Represents the context menu of a drop down button.
    /// </summary>
    public class DropDownButtonMenu : ContextMenu
    {
        
    }
}
