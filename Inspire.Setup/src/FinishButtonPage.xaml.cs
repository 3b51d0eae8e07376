using System.Windows;
using System.Windows.Controls;
using Inspire.Setup.Setup_Log_Files;

namespace Inspire.Setup
{
    /// <summary>
    /// Button row with Finish, which raises AppCommand.finish. After a failed install it also
    /// offers to send the setup log files.
    /// </summary>
    public partial class FinishButtonPage : Page
    {
        private SetupViewModel PageViewModel { get; set; }

        public FinishButtonPage(SetupViewModel setupViewModel, bool failed)
        {
            InitializeComponent();
            PageViewModel = setupViewModel;
            DataContext = setupViewModel;
            SendLogs.Visibility = failed ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SendLogs_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = new SetupLogFilesViewModel();
            var view = new SetupLogFilesView { DataContext = viewModel, Owner = Window.GetWindow(this) };
            viewModel.Closed += (s, args) => view.Close();
            view.ShowDialog();
        }
    }
}
