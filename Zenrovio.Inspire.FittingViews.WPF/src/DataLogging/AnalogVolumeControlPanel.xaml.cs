using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// This UserControl displays the volume controls.
    /// </summary>
    public partial class AnalogVolumeControlPanel : UserControl
    {
        public AnalogVolumeControlPanel()
        {
            this.InitializeComponent();
        }
    }
}
