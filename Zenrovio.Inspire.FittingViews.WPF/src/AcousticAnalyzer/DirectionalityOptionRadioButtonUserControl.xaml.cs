/*
 * Code-behind for a WPF user control whose constructor only loads its XAML layout, with no logic
 * of its own.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    /// <summary>
    /// Interaction logic for DirectionalityOptionRadioButtonUserControl.xaml
    /// </summary>
    public partial class DirectionalityOptionRadioButtonUserControl : UserControl
    {
        public DirectionalityOptionRadioButtonUserControl()
        {
            InitializeComponent();
        }
    }
}
