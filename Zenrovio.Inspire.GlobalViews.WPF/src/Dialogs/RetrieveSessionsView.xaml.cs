/*
 * Code-behind for the session retrieval view that hands each key press to the
 * RetrieveSessionsViewModel set as its data context.
 */
namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Zenrovio.Inspire.GlobalViews.WPF.Toast.ViewModels;
    using Zenrovio.Inspire.OfficeSystem;

    /// <summary>
    /// Interaction logic for RetrieveSessionsView.xaml
    /// </summary>
    public partial class RetrieveSessionsView : UserControl
    {
        public RetrieveSessionsView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The data context must already be a RetrieveSessionsViewModel; otherwise the cast yields
        /// null and the call throws.
        /// </summary>
        private void RetrieveSessionsView_OnKeyDown(object sender, KeyEventArgs e)
        {
            (this.DataContext as RetrieveSessionsViewModel).ProcessKeystroke(e);
        }
    }
}
