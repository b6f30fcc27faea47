/*
 * Extends the Fluent in-ribbon gallery so that UI Automation sees its expand button.
 * OnApplyTemplate keeps the PART_ExpandButton template part, and the custom peer reports it as the
 * only child instead of the list the base peer would build. Before a template is applied, or if
 * the part is missing, the peer has no children.
 */
using System.Collections.Generic;
using System.Windows.Automation.Peers;
using Fluent;
using Fluent.Automation.Peers;

namespace QuareFen.Wpf.Controls
{
    public class MSInRibbonGallery : InRibbonGallery
    {
        internal ToggleButton ExpandButton { get; private set; } = null;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            ExpandButton = GetTemplateChild("PART_ExpandButton") as ToggleButton;
        }

        protected override AutomationPeer OnCreateAutomationPeer()
            => new MSInRibbonGalleryAutomationPeer(this);
    }

    public class MSInRibbonGalleryAutomationPeer : RibbonInRibbonGalleryAutomationPeer
    {
        public MSInRibbonGalleryAutomationPeer(MSInRibbonGallery owner)
            : base(owner) { }

        protected override List<AutomationPeer> GetChildrenCore()
        {
            List<AutomationPeer> children = new List<AutomationPeer>();
            var ownerTyped = Owner as MSInRibbonGallery;

            if (ownerTyped.ExpandButton != null)
            {
                var child = UIElementAutomationPeer.CreatePeerForElement(ownerTyped.ExpandButton);
                children.Add(child);
            }

            return children;
        }
    }
}
