/*
 * Code-behind for the T2 remote device-guide page; its constructor only loads the page's XAML
 * markup.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// Interaction logic for DeviceGuideT2RemotePage.xaml
    /// </summary>
    public partial class DeviceGuideT2RemotePage
    {
        public DeviceGuideT2RemotePage()
        {
            InitializeComponent();
        }
    }
}
