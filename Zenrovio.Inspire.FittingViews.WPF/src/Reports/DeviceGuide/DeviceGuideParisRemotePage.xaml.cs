/*
 * Code-behind for the Paris remote guide page. Its constructor only calls InitializeComponent to
 * build the layout defined in XAML.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// Interaction logic for DeviceGuideParisRemotePage.xaml
    /// </summary>
    public partial class DeviceGuideParisRemotePage : UserControl
    {
        public DeviceGuideParisRemotePage()
        {
            InitializeComponent();
        }
    }
}
