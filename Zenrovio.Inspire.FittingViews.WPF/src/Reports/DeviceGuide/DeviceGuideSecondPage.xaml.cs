/*
 * Code-behind for the guide's second page. Its constructor only calls InitializeComponent to load
 * the XAML layout.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// Interaction logic for DeviceGuideSecondPage.xaml
    /// </summary>
    public partial class DeviceGuideSecondPage : UserControl
    {
        public DeviceGuideSecondPage()
        {
            InitializeComponent();
        }
    }
}
