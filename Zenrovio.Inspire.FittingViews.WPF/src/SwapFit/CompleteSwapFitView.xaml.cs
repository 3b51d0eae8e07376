/*
 * Code-behind for a WPF user control; its constructor only calls InitializeComponent to build the
 * XAML-defined content.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CompleteSwapFitView.xaml
    /// </summary>
    public partial class CompleteSwapFitView : UserControl
    {
        public CompleteSwapFitView()
        {
            InitializeComponent();
        }
    }
}
