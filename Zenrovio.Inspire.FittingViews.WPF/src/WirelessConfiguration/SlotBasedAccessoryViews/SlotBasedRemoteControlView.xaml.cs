/*
 * Code-behind for a remote-control accessory view. Its constructor only loads the XAML-defined
 * content through InitializeComponent.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration.SlotBasedAccessoryViews {
    /// <summary>
    /// Interaction logic for SlotBasedRemoteControlView.xaml
    /// </summary>
    public partial class SlotBasedRemoteControlView : UserControl {
        public SlotBasedRemoteControlView() {
            InitializeComponent();
        }
    }
}
