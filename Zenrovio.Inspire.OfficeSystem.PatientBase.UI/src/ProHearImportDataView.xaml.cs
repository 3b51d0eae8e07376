/*
 * Code-behind for the import data view: it loads the XAML and opens clicked hyperlinks by passing
 * their absolute URI to Process.Start.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    using System.Diagnostics;
    using System.Windows.Navigation;

    /// <summary>
    /// Interaction logic for ProHearImportDataView.xaml
    /// </summary>
    public partial class ProHearImportDataView
    {
        public ProHearImportDataView()
        {
            this.InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            if (e.Uri != null && !string.IsNullOrEmpty(e.Uri.AbsoluteUri))
            {
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            }

            // Marked handled even when the URI is null or empty, so the event is not passed on to
            // other handlers.
            e.Handled = true;
        }
    }
}
