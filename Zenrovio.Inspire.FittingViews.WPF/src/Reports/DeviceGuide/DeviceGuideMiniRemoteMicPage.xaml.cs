namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DeviceGuideMiniRemoteMicPage.xaml.
    /// </summary>
    public partial class DeviceGuideMiniRemoteMicPage : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceGuideMiniRemoteMicPage"/> class.
        /// </summary>
        public DeviceGuideMiniRemoteMicPage()
        {
            // Loads the XAML-defined content; the data context is expected to be a
            // DeviceGuideMiniRemoteMicPageViewModel supplied from outside.
            InitializeComponent();
        }
    }
}
