/*
 * Code-behind for the Star.link remote guide page. Its constructor only calls InitializeComponent,
 * which builds the layout from XAML.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// Interaction logic for DeviceGuideStarLinkRemotePage.xaml
    /// </summary>
    public partial class DeviceGuideStarLinkRemotePage : UserControl
    {
        public DeviceGuideStarLinkRemotePage()
        {
            InitializeComponent();
        }
    }
}
