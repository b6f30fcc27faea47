/*
 * A message box style window built on OfficeSuiteDialogWindow, whose text, button set, icon and
 * content template are dependency properties that a style or template can bind to. The static
 * constructor registers these properties and sets the default style. Each instance then centres on
 * its owner and binds Escape to the Close command, and clicking any dialog button closes the
 * window.
 */
using System.Windows;
using System.Windows.Input;

namespace QuareFen.Wpf.Dialogs
{
    /// <summary>
    /// This class represents a MessageBox style dialog with support for 
    /// custom type property (using the Text property)
    /// </summary>
    public class MessageBoxDialog : OfficeSuiteDialogWindow
    {
        public static readonly DependencyProperty TextProperty;
        public static readonly DependencyProperty MessageBoxButtonProperty;
        public static readonly DependencyProperty MessageBoxImageProperty;
        public static readonly DependencyProperty DialogTemplateProperty;

        static MessageBoxDialog()
        {
            TextProperty = DependencyProperty.Register(
                nameof(Text), typeof(string), typeof(MessageBoxDialog),
                new PropertyMetadata());

            MessageBoxButtonProperty = DependencyProperty.Register(
                nameof(MessageBoxButton), typeof(MessageBoxButton), typeof(MessageBoxDialog),
                new PropertyMetadata());

            MessageBoxImageProperty = DependencyProperty.Register(
                nameof(MessageBoxImage), typeof(MessageBoxImage), typeof(MessageBoxDialog),
                new PropertyMetadata());

            DialogTemplateProperty = DependencyProperty.Register(
               nameof(DialogTemplate), typeof(DataTemplate), typeof(MessageBoxDialog),
               new PropertyMetadata());

            // The default style is the resource keyed by this type, looked up once when the type
            // is first used. If no such resource exists, TryFindResource yields null and no
            // default style is applied.
            StyleProperty.OverrideMetadata(
                typeof(MessageBoxDialog),
                new FrameworkPropertyMetadata(Application.Current.TryFindResource(typeof(MessageBoxDialog))));
        }

        public MessageBoxDialog()
        {
            // CenterOwner only takes effect when Owner is set before the window is shown.
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // close in Escape key

            InputBindings.Add(new InputBinding(ApplicationCommands.Close, new KeyGesture(Key.Escape)));
        }

        public MessageBoxButton MessageBoxButton
        {
            get => (MessageBoxButton)GetValue(MessageBoxButtonProperty);
            set => SetValue(MessageBoxButtonProperty, value);
        }

        public MessageBoxImage MessageBoxImage
        {
            get => (MessageBoxImage)GetValue(MessageBoxImageProperty);
            set => SetValue(MessageBoxImageProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public DataTemplate DialogTemplate
        {
            get
            {
                return (DataTemplate)GetValue(DialogTemplateProperty);
            }
            set
            {
                SetValue(DialogTemplateProperty, value);
            }
        }

        /// <summary>
        /// Every dialog button closes the window the same way; this method does not decide which
        /// result was chosen.
        /// </summary>
        protected override void OnDialogButtonClicked()
        {
            Close();
        }

        private void OnCloseCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }
    }
}
