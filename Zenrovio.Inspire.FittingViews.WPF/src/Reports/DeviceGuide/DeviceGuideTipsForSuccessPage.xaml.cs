/*
 * Code-behind for the "tips for success" device-guide page; its constructor only loads the page's
 * XAML markup.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// Interaction logic for DeviceGuideTipsForSuccessPage.xaml
    /// </summary>
    public partial class DeviceGuideTipsForSuccessPage 
    {
        public DeviceGuideTipsForSuccessPage()
        {
            InitializeComponent();
        }
    }
}
