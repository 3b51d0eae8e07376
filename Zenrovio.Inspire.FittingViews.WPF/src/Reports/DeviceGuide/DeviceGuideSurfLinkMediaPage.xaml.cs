/*
 * Code-behind for the SurfLink Media guide page. Its constructor only calls InitializeComponent to
 * load the XAML-defined layout.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// Interaction logic for DeviceGuideSurfLinkMediaPage.xaml
    /// </summary>
    public partial class DeviceGuideSurfLinkMediaPage : UserControl
    {
        public DeviceGuideSurfLinkMediaPage()
        {
            InitializeComponent();
        }
    }
}
