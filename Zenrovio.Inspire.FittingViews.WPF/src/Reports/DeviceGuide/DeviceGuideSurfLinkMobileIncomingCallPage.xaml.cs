/*
 * Code-behind for the SurfLink Mobile incoming-call guide page. Its constructor only calls
 * InitializeComponent to build the XAML layout.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// Interaction logic for DeviceGuideSurfLinkMobileIncomingCallPage.xaml
    /// </summary>
    public partial class DeviceGuideSurfLinkMobileIncomingCallPage : UserControl
    {
        public DeviceGuideSurfLinkMobileIncomingCallPage()
        {
            InitializeComponent();
        }
    }
}
