/*
 * Code-behind for a WPF user control; its constructor only builds the XAML-defined content through
 * InitializeComponent.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for BeginSwapFitView.xaml
    /// </summary>
    public partial class BeginSwapFitView : UserControl
    {
        public BeginSwapFitView()
        {
            InitializeComponent();
        }
    }
}
