using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    /// <summary>
    /// Interaction logic for WirelessRecoveryControl.xaml
    /// </summary>
    public partial class WirelessRecoveryControl : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public WirelessRecoveryControl()
        {
            // Loads the layout from the XAML file.
            InitializeComponent();
        }
    }
}
