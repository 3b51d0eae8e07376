namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.StartupWizard
{
    using System.Windows.Controls;
    using System.Windows.Navigation;
    using System.Diagnostics;
    using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

    /// <summary>
    /// Interaction logic for SelectPlatformPanel.xaml
    /// </summary>
    public partial class SelectPlatformPanel : UserControl
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectPlatformPanel"/> class.
        /// </summary>
        public SelectPlatformPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the action of clicking on the link to the release notes
        /// </summary>
        /// <param name="sender">the object being clicked</param>
        /// <param name="e">See RequestNavigateEventArgs</param>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The link target opens in the default handler for its URI scheme, in a maximized
            // window.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { WindowStyle = ProcessWindowStyle.Maximized });
            // Marking the event handled stops the hosting frame from also navigating to the link.
            e.Handled = true;
        }

    }
}
