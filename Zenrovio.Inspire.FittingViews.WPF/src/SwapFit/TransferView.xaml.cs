namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    using System.Windows.Controls;
 
    /// <summary>
    /// Interaction logic for TransferView.xaml
    /// </summary>
    public partial class TransferView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; all state and behaviour live in TransferViewModel.
        /// </summary>
        public TransferView()
        {
            InitializeComponent();
        }
    }
}
