/*
 * Code-behind for a WPF user control that only loads its XAML layout in the constructor and adds
 * no behaviour of its own.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    /// <summary>
    /// Interaction logic for DirectionalSwitchingOptionRadioButtonUserControl.xaml
    /// </summary>
    public partial class DirectionalSwitchingOptionRadioButtonUserControl : UserControl
    {
        public DirectionalSwitchingOptionRadioButtonUserControl()
        {
            InitializeComponent();
        }
    }
}
