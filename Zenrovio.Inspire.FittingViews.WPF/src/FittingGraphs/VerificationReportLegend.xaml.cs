/*
 * User control that shows a legend, holding its items in the LegendItems dependency property.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for VerificationReportLegend.xaml
    /// </summary>
    public partial class VerificationReportLegend : UserControl
    {
        /// <summary>
        /// Registered without a default value, so LegendItems is null until it is set or bound.
        /// Code reading it must handle that case.
        /// </summary>
        public static readonly DependencyProperty LegendItemsProperty =
            DependencyProperty.Register("LegendItems", typeof(ObservableCollection<LegendItemWrapper>), typeof(VerificationReportLegend));

        public ObservableCollection<LegendItemWrapper> LegendItems
        {
            get
            {
                return (ObservableCollection<LegendItemWrapper>)GetValue(LegendItemsProperty);
            }

            set
            {
                SetValue(LegendItemsProperty, value);
            }
        }

        public VerificationReportLegend()
        {
            InitializeComponent();
        }
    }
}
