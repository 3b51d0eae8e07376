/*
 * Graph items panel whose content comes entirely from its markup, which the constructor loads.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Automation;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for InputStimulusCurves.xaml
    /// </summary>
    public partial class InputStimulusCurves : Graphing.GraphItemsPanel
    {
        public InputStimulusCurves()
        {
            InitializeComponent();
        }
    }
}
