using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// Device Guide Device Information View.
    /// </summary>
    public partial class DeviceGuideDeviceInformationView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceGuideDeviceInformationView" /> class.
        /// </summary>
        public DeviceGuideDeviceInformationView()
        {
            // Loads the XAML markup; the control defines no content of its own.
            InitializeComponent();
        }
    }
}
