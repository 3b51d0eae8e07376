/*
 * Code-behind for the digital volume control panel user control; its constructor only loads the
 * XAML-defined layout.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// Interaction logic for DigitalVolumeControlPanel
    /// </summary>
    public partial class DigitalVolumeControlPanel : UserControl
    {
        public DigitalVolumeControlPanel()
        {
            InitializeComponent();
        }
    }
}
