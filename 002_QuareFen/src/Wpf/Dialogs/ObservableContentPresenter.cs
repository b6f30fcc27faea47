using System.Windows;
using System.Windows.Controls;

namespace QuareFen.Wpf.Dialogs
{
    /// <summary>
    /// A content presenter that raises the bubbling ContentChanged event, with itself as the
    /// source, each time the template of its content has been applied, so the dialog window can
    /// look up the named parts of that template.
    /// </summary>
    public class ObservableContentPresenter : ContentPresenter
    {
        public static readonly RoutedEvent ContentChangedEvent = EventManager.RegisterRoutedEvent(
            "ContentChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ObservableContentPresenter));

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            RaiseEvent(new RoutedEventArgs(ContentChangedEvent, this));
        }
    }
}
