using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Tinnitus fitting graph
    /// </summary>
    public partial class TinnitusFittingGraph : UserControl
    {
        /// <summary>
        /// This is registered without metadata, so it defaults to 0.
        /// </summary>
        public static readonly DependencyProperty TopMarginProperty = DependencyProperty.Register("TopMargin", typeof(int), typeof(TinnitusFittingGraph));

        public TinnitusFittingGraph()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clicks on bars or indicators are expected to be handled before they reach the graph.
        /// Selections are kept in the wizard graph.
        /// </summary>
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // If the user clicks the graph but not on a specific gain stack or selected stimuli indicator, clear any selections that have been made.
            FittingGraphViewModel vm = DataContext as FittingGraphViewModel;
            if (null != vm && vm.IsTinnitusWizardGraph == false)
            {
                vm.TinnitusBars.ClearAllSelections();
            }
        }

        /// <summary>
        /// Gets the top margin
        /// </summary>
        /// <value>The top margin.</value>
        public int TopMargin
        {
            get { return (int)GetValue(TopMarginProperty); }
            set { SetValue(TopMarginProperty, value); }
        }

        /// <summary>
        /// Calculate the scale factor for the widget text and custom thresholds the wizard graph.
        /// </summary>
        private double CalculateCurrentScaleRatio()
        {
            // 372 is the reference size at which the scale is 1. The ratio is capped at 1, so a
            // 186-wide control gives 0.5 and a 500-wide control gives 1.
            double originalHeight = 372;
            double actualHeight = _graphControl.ActualWidth;
            double scaleRatio = System.Math.Min(1.0, actualHeight / originalHeight);
            return scaleRatio;
        }
    }
}
