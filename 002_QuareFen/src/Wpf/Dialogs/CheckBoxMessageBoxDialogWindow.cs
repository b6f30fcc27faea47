using System.Windows;
using System.Windows.Controls;

namespace QuareFen.Wpf.Dialogs
{
    /// <summary>
    /// This class represents a MessageBox style dialog with support for 
    /// custom type property (using the Text property)
    /// </summary>
    public class CheckBoxMessageBoxDialogWindow : MessageBoxDialog
    {
        /// <summary>
        /// This stays null until the content presenter raises ContentChanged, and also if the
        /// template has no "PART_CheckBox".
        /// </summary>
        protected CheckBox checkBox;

        public CheckBoxMessageBoxDialogWindow() : base()
        {
            // ContentChanged routes up from the inner presenter. The checkbox is located only when
            // this handler runs.
            AddHandler(ObservableContentPresenter.ContentChangedEvent, new RoutedEventHandler(OnContentPresenterContentChanged));

            // just to be able to receive notifications in OnContentPresenterContentChanged

            DataContext = new object();
        }

        /// <summary>
        /// Sets or gets the text of the checkbox
        /// </summary>
        /// <value>
        /// The checkbox text
        /// </value>
        public string CheckBoxText { get; set; }

        /// <summary>
        /// This requires checkBox to have been found and Result to hold a MessageBoxResult value.
        /// An unchecked or indeterminate box gives false.
        /// </summary>
        public override object GetResult()
        {
            var result = new CheckboxMessageBoxDialogResult
            {
                MessageBoxResult = (MessageBoxResult)this.Result,
                CheckboxChecked = checkBox.IsChecked.GetValueOrDefault()
            };
            return result;
        }

        /// <summary>
        /// Event arguments notification sent by the framework when the ContentControl container within the Window chagned the Content property
        /// <seealso href="https://msdn.microsoft.com/en-us/library/system.windows.controls.contentcontrol.contentchanged">ContentControl.ContentChanged</seealso>
        /// </summary>
        /// <param name="sender">Should be the ContentPresenter</param>
        /// <param name="e">Event arguments</param>
        void OnContentPresenterContentChanged(object sender, RoutedEventArgs e)
        {
            // This assumes the source is a ContentPresenter with a ContentTemplate whose element
            // named "PART_CheckBox" is a CheckBox. The name is looked up within that presenter.
            var contentPresenter = ((ContentPresenter)e.OriginalSource);
            // find the checkbox control provided by the consumer within the ContentTemplate
            checkBox  = (CheckBox)contentPresenter.ContentTemplate.FindName("PART_CheckBox", contentPresenter);
        }
    }
}
