/*
 * A graph items panel for the max output curve, built from its markup, that sets legend metadata
 * on the MinMaxPath element of that markup.
 */
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.Common;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for MaxOutputCurve.xaml
    /// </summary>
    public partial class MaxOutputCurve : GraphItemsPanel
    {
        public MaxOutputCurve()
        {
            InitializeComponent();
            // Legend text comes from the translated string resource.
            Zenrovio.Inspire.FittingViews.WPF.Graphing.LegendHelper.SetLegendText(_maxoutputCurveControl.MinMaxPath, UITranslator.GetString(InspireStringKeys.MinMax));
            // Sort value 190 places this entry among the other legend entries according to their
            // own sort values.
            Zenrovio.Inspire.FittingViews.WPF.Graphing.LegendHelper.SetLegendSortOrder(_maxoutputCurveControl.MinMaxPath, 190);
            // Collapsed hides the entry in the report legend only.
            Zenrovio.Inspire.FittingViews.WPF.Graphing.LegendHelper.SetReportLegendVisibility(_maxoutputCurveControl.MinMaxPath, Visibility.Collapsed);
        }
    }
}
