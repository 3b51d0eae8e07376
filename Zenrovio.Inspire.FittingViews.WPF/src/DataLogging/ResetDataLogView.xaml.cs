/*
 * Code-behind for the reset-data-log dialog view; the constructor only loads its XAML content.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// Interaction logic for ResetDataLogView.xaml
    /// </summary>
    public partial class ResetDataLogView : UserControl
    {
        public ResetDataLogView()
        {
            InitializeComponent();
        }
    }
}
