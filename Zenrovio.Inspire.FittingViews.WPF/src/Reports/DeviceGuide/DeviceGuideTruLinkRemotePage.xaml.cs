/*
 * Code-behind for the TruLink remote guide page. Its constructor only calls InitializeComponent,
 * which builds the layout from XAML.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// Interaction logic for DeviceGuideTruLinkRemotePage.xaml
    /// </summary>
    public partial class DeviceGuideTruLinkRemotePage : UserControl
    {
        public DeviceGuideTruLinkRemotePage()
        {
            InitializeComponent();
        }
    }
}
