using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// Device Guide Main Page.
    /// </summary>
    public partial class DeviceGuideMainPage : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceGuideMainPage" /> class.
        /// </summary>
        public DeviceGuideMainPage()
        {
            // Loads the XAML, which creates the empty contentRoot panel for pages to be added to.
            InitializeComponent();
        }
    }
}
