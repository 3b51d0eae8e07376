/*
 * Curve panel that loads its XAML and then gives the min-max paths of its fifty and ninety curve
 * controls localized legend texts and sort orders. This has to run after InitializeComponent,
 * because the named curve controls exist only once the markup is loaded.
 */
using System.Windows;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for VerifyComfortCurves.xaml
    /// </summary>
    public partial class VerifyComfortCurves : GraphItemsPanel
    {
        public VerifyComfortCurves()
        {
            InitializeComponent();

            LegendHelper.SetLegendText(_fiftyCurveControl.MinMaxPath, UITranslator.GetString(InspireStringEnums.InspireStringKeys.VerifyComfort_MinMaxFifty));
            // The sort orders 200 and 220 differ, so the two entries keep a fixed order relative
            // to each other in the legend.
            LegendHelper.SetLegendSortOrder(_fiftyCurveControl.MinMaxPath, 200);
            LegendHelper.SetLegendText(_ninetyCurveControl.MinMaxPath, UITranslator.GetString(InspireStringEnums.InspireStringKeys.VerifyComfort_MinMaxNinety));
            LegendHelper.SetLegendSortOrder(_ninetyCurveControl.MinMaxPath, 220);

        }
    }
}
