/*
 * Styled Fluent split button with extra appearance properties and its own automation peer. The
 * static constructor points the default style key at this type, so the theme style keyed by
 * MSSplitButton is used. OnApplyTemplate keeps the PART_Button and PART_ButtonBorder parts that
 * the peer exposes to UI Automation. The dependency properties have no change callbacks, so in
 * this code setting them only stores the value.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Fluent;
using Fluent.Automation.Peers;

namespace QuareFen.Wpf.Controls
{
	public class MSSplitButton : SplitButton
	{
		/// <summary>
		/// NaN is the default, which WPF layout treats as no explicit width.
		/// </summary>
		public static readonly DependencyProperty DropDownWidthProperty =
			DependencyProperty.Register("DropDownWidth", typeof(double), typeof(MSSplitButton), new PropertyMetadata(double.NaN));

		public static readonly DependencyProperty ButtonPartCornerRadiusProperty =
			DependencyProperty.Register("ButtonPartCornerRadius", typeof(CornerRadius), typeof(MSSplitButton), new PropertyMetadata(new CornerRadius(0)));

		public static readonly DependencyProperty TrianglePartTemplateProperty =
			DependencyProperty.Register("TrianglePartTemplate", typeof(DataTemplate), typeof(MSSplitButton));

		public static readonly DependencyProperty TrianglePartCornerRadiusProperty =
			DependencyProperty.Register("TrianglePartCornerRadius", typeof(CornerRadius), typeof(MSSplitButton), new PropertyMetadata(new CornerRadius(0)));

		public static readonly DependencyProperty TriangleHiddenInsteadOfCollapseProperty =
			DependencyProperty.Register("TriangleHiddenInsteadOfCollapse", typeof(bool), typeof(MSSplitButton), new PropertyMetadata(false));

		public MSSplitButton()
		{
			// New instances stay out of the Quick Access Toolbar unless a caller sets this back.
			CanAddToQuickAccessToolBar = false;
		}

		static MSSplitButton()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(MSSplitButton), new FrameworkPropertyMetadata(typeof(MSSplitButton)));
			// A null default FocusVisualStyle means no focus rectangle is drawn unless a style
			// sets one.
			FocusVisualStyleProperty.OverrideMetadata(typeof(MSSplitButton), new FrameworkPropertyMetadata((Style)null));
		}

		public CornerRadius ButtonPartCornerRadius
		{
			get => (CornerRadius)GetValue(ButtonPartCornerRadiusProperty);
			set => SetValue(ButtonPartCornerRadiusProperty, value);
		}

		public CornerRadius TrianglePartCornerRadius
		{
			get => (CornerRadius)GetValue(TrianglePartCornerRadiusProperty);
			set => SetValue(TrianglePartCornerRadiusProperty, value);
		}

		public double DropDownWidth
		{
			get => (double)GetValue(DropDownWidthProperty);
			set => SetValue(DropDownWidthProperty, value);
		}

		public bool TriangleHiddenInsteadOfCollapse
		{
			get => (bool)GetValue(TriangleHiddenInsteadOfCollapseProperty);
			set => SetValue(TriangleHiddenInsteadOfCollapseProperty, value);
		}

		public DataTemplate TrianglePartTemplate
		{
			get => (DataTemplate)GetValue(TrianglePartTemplateProperty);
			set => SetValue(TrianglePartTemplateProperty, value);
		}

		/// <summary>
		/// Both parts stay null until OnApplyTemplate runs. They also stay null when the template
		/// has no such part, since the as casts give null.
		/// </summary>
		internal ToggleButton ButtonPart { get; private set; }

		internal Border DropDownButtonBorder { get; private set; } = null;

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			ButtonPart = GetTemplateChild("PART_Button") as ToggleButton;
			DropDownButtonBorder = GetTemplateChild("PART_ButtonBorder") as Border;
		}

		protected override AutomationPeer OnCreateAutomationPeer() => new MSSplitButtonAutomationPeer(this);
	}

    internal class MSSplitButtonAutomationPeer : RibbonSplitButtonAutomationPeer
    {
        public MSSplitButtonAutomationPeer(MSSplitButton owner)
            : base(owner)
        {
            // The owner is kept typed here so that GetChildrenCore needs no cast.
            SplitButtonOnwer = owner;
        }

        private MSSplitButton SplitButtonOnwer { get; }

        /// <summary>
        /// Builds the children from scratch instead of extending the base peer's list: the button
        /// part first, then the border, each only if the template supplied it. Before
        /// OnApplyTemplate both are null and the list is empty.
        /// </summary>
        protected override List<AutomationPeer> GetChildrenCore()
        {
            var children = new List<AutomationPeer>();
            if (SplitButtonOnwer.ButtonPart != null)
            {
                var child = UIElementAutomationPeer.CreatePeerForElement(SplitButtonOnwer.ButtonPart);
                children.Add(child);
            }
            if (SplitButtonOnwer.DropDownButtonBorder != null)
            {
                var secondChild = new FrameworkElementAutomationPeer(SplitButtonOnwer.DropDownButtonBorder);
                children.Add(secondChild);
            }

            return children;
        }
    }
}
