using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.VerifyComfort {
    /// <summary>
    /// Interaction logic for VerifyComfortView.xaml
    /// </summary>
    public partial class VerifyComfortView : UserControl {
        /// <summary>
        /// No logic; the XAML defines the info buttons and the mask.
        /// </summary>
        public VerifyComfortView() {
            InitializeComponent();
        }
    }
}
