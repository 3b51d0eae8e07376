using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingSummary
{
    /// <summary>
    /// This is the visual content for the Fittings Multicurve FittingObjectViewModel.
    /// </summary>
    public partial class MulticurveView : UserControl
    {
        public MulticurveView()
        {
            // Loads the XAML content; the graphs and memory buttons are supplied through the view
            // model's bindings.
            InitializeComponent();
        }
    }
}
