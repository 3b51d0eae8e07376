/*
 * Code-behind for the SurfLink remote device-guide page, a UserControl whose constructor only
 * loads its XAML markup.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// Interaction logic for DeviceGuideSurfLinkRemotePage.xaml
    /// </summary>
    public partial class DeviceGuideSurfLinkRemotePage : System.Windows.Controls.UserControl
    {
        public DeviceGuideSurfLinkRemotePage()
        {
            InitializeComponent();
        }
    }
}
