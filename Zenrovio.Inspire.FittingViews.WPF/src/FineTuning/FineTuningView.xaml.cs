/*
 * Code-behind for the fine tuning view that forwards slider data-tracking keys to the view model
 * in its DataContext.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    /// <summary>
    /// Interaction logic for FineTuningView.xaml
    /// </summary>
    public partial class FineTuningView : UserControl
    {
        public FineTuningView()
        {
            InitializeComponent();
        }

        private void BinauralAdjustmentSlider_SliderEvent(string dataTrackingKey)
        {
            // Requires DataContext to be a FineTuningViewModel; any other value leaves fvm null.
            FineTuningViewModel fvm = DataContext as FineTuningViewModel;
            fvm.LogDataTrackingEvent(dataTrackingKey);
        }
    }
}
