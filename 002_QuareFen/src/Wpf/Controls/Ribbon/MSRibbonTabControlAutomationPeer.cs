/*
 * Automation peer for MSRibbonTabControl that keeps the children the Fluent base peer reports and
 * appends the minimize button when the template supplied one; a null base list is replaced by an
 * empty one.
 */
using System.Collections.Generic;
using System.Windows.Automation.Peers;
using Fluent;
using Fluent.Automation.Peers;

namespace QuareFen.Wpf.Controls.Ribbon
{
	public class MSRibbonTabControlAutomationPeer : RibbonTabControlAutomationPeer
	{
		public MSRibbonTabControlAutomationPeer(MSRibbonTabControl owner)
			: base(owner)
		{
		}

		protected override List<AutomationPeer> GetChildrenCore()
		{
			var children = base.GetChildrenCore() ?? new List<AutomationPeer>();
			var ownerTyped = Owner as MSRibbonTabControl;

			if (ownerTyped.MinimizeButton != null)
			{
			    var child = UIElementAutomationPeer.CreatePeerForElement(ownerTyped.MinimizeButton);
			    children.Add(child);
            }

			return children;
		}
	}
}
