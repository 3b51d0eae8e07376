namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DeviceGuideRemoteMicPage.xaml
    /// </summary>
    public partial class DeviceGuideRemoteMicPage : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceGuideRemoteMicPage"/> class.
        /// </summary>
        public DeviceGuideRemoteMicPage()
        {
            // Loads the XAML markup for this page.
            this.InitializeComponent();
        }
    }
}
