/*
 * Extends the Fluent split button so that UI Automation sees its two template parts.
 * OnApplyTemplate keeps PART_Button and the downBorder border, and the peer lists them as children
 * in that order, skipping any part the template does not supply.
 */
using System.Collections.Generic;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Fluent;
using Fluent.Automation.Peers;

namespace QuareFen.Wpf.Controls
{
    public class MSRibbonSplitButton : SplitButton
    {
        internal ToggleButton ButtonPart { get; private set; } = null;

        internal Border DropDownButtonBorder { get; private set; } = null;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            ButtonPart = GetTemplateChild("PART_Button") as ToggleButton;
            DropDownButtonBorder = GetTemplateChild("downBorder") as Border;
        }

        protected override AutomationPeer OnCreateAutomationPeer()
            => new MSRibbonSplitButtonAutomationPeer(this);
    }

    public class MSRibbonSplitButtonAutomationPeer : FrameworkElementAutomationPeer
    {
        public MSRibbonSplitButtonAutomationPeer(MSRibbonSplitButton owner)
            : base(owner) { }

        /// <summary>
        /// The base peer's children are not consulted, so only these parts appear in the tree. The
        /// border gets a plain FrameworkElementAutomationPeer created directly, while the button
        /// goes through CreatePeerForElement.
        /// </summary>
        protected override List<AutomationPeer> GetChildrenCore()
        {
            List<AutomationPeer> children = new List<AutomationPeer>();
            var ownerTyped = Owner as MSRibbonSplitButton;

            if (ownerTyped.ButtonPart != null)
            {
                var child = UIElementAutomationPeer.CreatePeerForElement(ownerTyped.ButtonPart);
                children.Add(child);
            }

            if (ownerTyped.DropDownButtonBorder != null)
            {
                var secondChild = new FrameworkElementAutomationPeer(ownerTyped.DropDownButtonBorder);
                children.Add(secondChild);
            }

            return children;
        }
    }
}
