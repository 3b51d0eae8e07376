namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SwapFitPanel.xaml
    /// </summary>
    public partial class SwapFitPanel : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML.
        /// </summary>
        public SwapFitPanel()
        {
            InitializeComponent();
        }
    }
}
