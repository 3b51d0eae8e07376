/*
 * Code-behind for a user control whose whole content comes from its XAML, which the constructor
 * loads.
 */
using System.Windows.Controls;


namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for MaxStableGainGraph.xaml
    /// </summary>
    public partial class MaxStableGainGraph : UserControl
    {
        public MaxStableGainGraph()
        {
            this.InitializeComponent();
        }
    }
}
