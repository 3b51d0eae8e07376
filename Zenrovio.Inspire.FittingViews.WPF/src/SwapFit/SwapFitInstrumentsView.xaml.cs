/*
 * Code-behind for the swap-fit instruments view; it only loads the XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    /// <summary>
    /// Interaction logic for SwapFitInstrumentsView.xaml
    /// </summary>
    public partial class SwapFitInstrumentsView : UserControl
    {
        public SwapFitInstrumentsView()
        {
            InitializeComponent();
        }
    }
}
