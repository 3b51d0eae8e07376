/*
 * Code-behind for the phone calls section view; its constructor only builds the element tree
 * declared in its XAML.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ManagePhoneCallsSection
{
    /// <summary>
    /// Interaction logic for ManagePhoneCallsView.xaml
    /// </summary>
    public partial class ManagePhoneCallsView
    {
        public ManagePhoneCallsView()
        {
            InitializeComponent();
        }
    }
}
