/*
 * Code-behind for the SurfLink mobile device-guide page; its constructor only loads the page's
 * XAML markup.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// Interaction logic for DeviceGuideSurfLinkMobilePage.xaml
    /// </summary>
    public partial class DeviceGuideSurfLinkMobilePage 
    {
        public DeviceGuideSurfLinkMobilePage()
        {
            InitializeComponent();
        }
    }
}
