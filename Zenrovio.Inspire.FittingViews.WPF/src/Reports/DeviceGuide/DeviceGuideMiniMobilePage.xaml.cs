namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DeviceGuideMiniMobilePage.xaml.
    /// </summary>
    public partial class DeviceGuideMiniMobilePage : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceGuideMiniMobilePage"/> class.
        /// </summary>
        public DeviceGuideMiniMobilePage()
        {
            // Loads the XAML-defined content; the data context is expected to be a
            // DeviceGuideMiniMobilePageViewModel supplied from outside.
            InitializeComponent();
        }
    }
}
