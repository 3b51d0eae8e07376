/*
 * Code-behind for the location-management panel that exposes its DataContext as a typed view
 * model.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection
{
    /// <summary>
    /// Interaction logic for ManageRemoteProgrammerLocationsPanel.xaml
    /// </summary>
    public partial class ManageRemoteProgrammerLocationsPanel : UserControl
    {
        public ManageRemoteProgrammerLocationsPanel()
        {
            InitializeComponent();
        }

        public ManageRemoteProgrammerLocationsViewModel ViewModel
        {
            get
            {
                return (ManageRemoteProgrammerLocationsViewModel)DataContext;
            }
            set
            {
                 DataContext = value;
            }
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // Focus moves off any edited control before a bound OK command runs, so pending
            // lost-focus bindings commit first.
            okButton.Focus();
        }


    }
}
