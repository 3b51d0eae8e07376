/*
 * Code-behind for a user control whose constructor only loads its XAML markup through
 * InitializeComponent; the class adds no state or behavior.
 */
using System.Windows.Controls;
using Zenrovio.Shared.Controls.WPF;
using System.Windows;
using System.Windows.Threading;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    /// <summary>
    /// Interaction logic for CompositeIndicatorView.xaml
    /// </summary>
    public partial class CompositeIndicatorView : UserControl
    {
        public CompositeIndicatorView()
        {
            InitializeComponent();
        }
    }
}
