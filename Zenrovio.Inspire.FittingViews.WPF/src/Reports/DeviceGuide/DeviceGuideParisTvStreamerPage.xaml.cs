namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DeviceGuideParisTvStreamerPage.xaml
    /// </summary>
    public partial class DeviceGuideParisTvStreamerPage : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceGuideParisTvStreamerPage"/> class.
        /// </summary>
        public DeviceGuideParisTvStreamerPage()
        {
            // Loads the XAML markup for this page.
            this.InitializeComponent();
        }
    }
}
