using System.Windows;

namespace QuareFen.Wpf.Windows
{
    /// <summary>
    /// Base window of the suite's dialogs (<see cref="Dialogs.OfficeSuiteDialogWindow"/>). The
    /// dialogs use only what <see cref="Window"/> provides.
    /// </summary>
    public class OfficeSuiteWindow : Window
    {
    }
}
