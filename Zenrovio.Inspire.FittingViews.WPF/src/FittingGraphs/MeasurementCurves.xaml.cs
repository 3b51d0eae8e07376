/*
 * Code-behind for a GraphItemsPanel subclass whose content is defined in its XAML; the constructor
 * only loads that markup.
 */
using System.Windows;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for MeasurementCurves.xaml
    /// </summary>
    public partial class MeasurementCurves : GraphItemsPanel
    {
        public MeasurementCurves()
        {
            InitializeComponent();
        }
    }
}
