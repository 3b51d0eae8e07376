namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DeviceGuideManagePhoneCallView.xaml.
    /// </summary>
    public partial class DeviceGuideManagePhoneCallView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceGuideManagePhoneCallView"/> class.
        /// </summary>
        public DeviceGuideManagePhoneCallView()
        {
            // Loads the XAML-defined content; the control has no other code-behind, so layout and
            // bindings live entirely in the markup.
            InitializeComponent();
        }
    }
}
