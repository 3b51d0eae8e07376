using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    /// <summary>
    /// Interaction logic for ProgressView.xaml
    /// </summary>
    public partial class ProgressView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; ProgressViewModel supplies the status text and percent.
        /// </summary>
        public ProgressView()
        {
            InitializeComponent();
        }
    }
}
