/*
 * Extends the Fluent ribbon tab control to keep its MinimizeButton template part, which
 * MSRibbonTabControlAutomationPeer adds to the automation children.
 */
using System.Windows.Automation.Peers;
using Fluent;
using Fluent.Automation.Peers;
using QuareFen.Wpf.Controls.Ribbon;

namespace QuareFen.Wpf.Controls
{
	public class MSRibbonTabControl : RibbonTabControl
	{
		internal ToggleButton MinimizeButton { get; private set; } = null;

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			MinimizeButton = GetTemplateChild("MinimizeButton") as ToggleButton;
		}

		protected override AutomationPeer OnCreateAutomationPeer()
			=> new MSRibbonTabControlAutomationPeer(this);
	}
}
