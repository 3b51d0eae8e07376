/*
 * Code-behind for a WPF user control; its constructor only loads the content defined in XAML.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public partial class AverageGainAdaptationPanel : UserControl
    {
        public AverageGainAdaptationPanel()
        {
            this.InitializeComponent();
        }
    }
}
