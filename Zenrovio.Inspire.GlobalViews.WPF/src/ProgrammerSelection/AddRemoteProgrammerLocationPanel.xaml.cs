/*
 * Code-behind for a panel that exposes its DataContext as a typed add-location view model and
 * moves keyboard focus when OK is clicked.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection
{
    /// <summary>
    /// Interaction logic for AddRemoteProgrammerLocationPanel.xaml
    /// </summary>
    public partial class AddRemoteProgrammerLocationPanel : UserControl
    {
        public AddRemoteProgrammerLocationPanel()
        {
            InitializeComponent();
        }

        public AddRemoteProgrammerLocationViewModel ViewModel
        {
            // A DataContext of any other type makes this cast throw InvalidCastException; a null
            // DataContext returns null.
            get { return (AddRemoteProgrammerLocationViewModel)DataContext; }
            set { DataContext = value; }
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // WPF raises Click before it runs any command bound to the button, so taking focus
            // here lets a binding that commits on lost focus (the TextBox.Text default) push its
            // text into the view model first.
            okButton.Focus();
        }

    }
}
