using System.Windows;

namespace QuareFen.Wpf.Dialogs
{
    /// <summary>
    /// The outcome of a <see cref="CheckBoxMessageBoxDialogWindow"/>.
    /// </summary>
    public class CheckboxMessageBoxDialogResult
    {
        public MessageBoxResult MessageBoxResult { get; set; }

        /// <summary>
        /// False covers both unchecked and indeterminate.
        /// </summary>
        public bool CheckboxChecked { get; set; }
    }
}
