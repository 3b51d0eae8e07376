/*
 * Code-behind for the swap-fit steps view; it only loads the XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    /// <summary>
    /// Interaction logic for SwapFitStepsView.xaml
    /// </summary>
    public partial class SwapFitStepsView : UserControl
    {
        public SwapFitStepsView()
        {
            InitializeComponent();
        }
    }
}
