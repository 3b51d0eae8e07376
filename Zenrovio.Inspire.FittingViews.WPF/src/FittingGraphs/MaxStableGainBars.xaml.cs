/*
 * Code-behind for a GraphItemsPanel subclass whose content is defined in its XAML; the constructor
 * only loads that markup.
 */
using Zenrovio.Inspire.FittingViews.WPF.Graphing;
using System.Windows;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for MaxStableGainBars.xaml
    /// </summary>
    public partial class MaxStableGainBars : GraphItemsPanel
    {
        public MaxStableGainBars()
        {
            InitializeComponent();
        }
    }
}
