namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DeviceGuideNuanceTableMicPage.xaml.
    /// </summary>
    public partial class DeviceGuideNuanceTableMicPage : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceGuideNuanceTableMicPage"/> class.
        /// </summary>
        public DeviceGuideNuanceTableMicPage()
        {
            // Loads the XAML-defined content; the data context is expected to be a
            // DeviceGuideNuanceTableMicPageViewModel supplied from outside.
            InitializeComponent();
        }
    }
}
