/*
 * Code-behind for the indicator sounds user control; its constructor only loads the XAML-defined
 * content through InitializeComponent.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Shared.Controls.WPF;
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// Interaction logic for IndicatorSoundsControl.xaml
    /// </summary>
    public partial class IndicatorSoundsControl : UserControl
    {
        public IndicatorSoundsControl()
        {
            InitializeComponent();
        }
    }
}
