/*
 * Code-behind for a user control that only loads its XAML markup through InitializeComponent and
 * adds no state or behavior.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    /// <summary>
    /// Interaction logic for QuebecCROSIndicatorView.xaml
    /// </summary>
    public partial class QuebecCROSIndicatorView : UserControl
    {
        public QuebecCROSIndicatorView()
        {
            InitializeComponent();
        }
    }
}
