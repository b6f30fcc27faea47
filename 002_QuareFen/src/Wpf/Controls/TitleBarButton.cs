/*
 * Button subtype with no members of its own; its distinct type is all that sets it apart.
 */
using System.Windows.Controls;


namespace QuareFen.Wpf.Controls
{
	public class TitleBarButton : Button
	{
	}
}
