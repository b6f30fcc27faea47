/*
 * Code-behind for the finish screen view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace QuareFen.AppCenter.Views
{
    public partial class FinishScreenView : UserControl
    {
        public FinishScreenView()
        {
            InitializeComponent();
        }
    }
}
