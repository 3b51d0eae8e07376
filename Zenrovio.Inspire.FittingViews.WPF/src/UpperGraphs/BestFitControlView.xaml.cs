/*
 * Code-behind for the best-fit control user control; it only loads its XAML layout.
 */
using System.ComponentModel.Composition;

using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.UpperGraphs
{
    public partial class BestFitControlView : UserControl
    {
        public BestFitControlView()
        {
            InitializeComponent();
        }
    }
}
