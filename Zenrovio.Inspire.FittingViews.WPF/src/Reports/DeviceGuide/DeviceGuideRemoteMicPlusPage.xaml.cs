/*
 * Code-behind for the Remote MicPlus guide page. It holds no logic beyond the constructor's
 * InitializeComponent call, which builds the XAML layout.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// Interaction logic for DeviceGuideRemoteMicPlusPage.xaml
    /// </summary>
    public partial class DeviceGuideRemoteMicPlusPage : UserControl
    {
        public DeviceGuideRemoteMicPlusPage()
        {
            InitializeComponent();
        }
    }
}
