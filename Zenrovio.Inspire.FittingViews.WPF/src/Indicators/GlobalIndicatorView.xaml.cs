/*
 * Code-behind for a WPF user control whose constructor only loads its XAML markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    /// <summary>
    /// Interaction logic for GlobalIndicatorView.xaml
    /// </summary>
    public partial class GlobalIndicatorView : UserControl
    {
        public GlobalIndicatorView()
        {
            InitializeComponent();
        }
    }
}
