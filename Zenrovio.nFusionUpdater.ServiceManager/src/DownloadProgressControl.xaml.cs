using System.Windows.Controls;

namespace Zenrovio.nFusionUpdater.ServiceManager
{
    /// <summary>
    /// This class is a .cs wrapper for the DownloadProgressControl.xaml file.
    /// </summary>
    public partial class DownloadProgressControl : UserControl
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public DownloadProgressControl()
        {
            // Loads the XAML-defined layout; named elements such as ComboBoxUserChoice are null
            // until this runs.
            InitializeComponent();
        }

        /// <summary>
        /// Resetting the index to -1 keeps the combobox acting as a menu of actions, so the same
        /// item can be picked again; the index guard stops the reset from re-entering this handler.
        /// </summary>
        private void ComboBoxUserChoice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //unselect any selected item.  We are not using this combobox in the traditional confirgurable sense
            if (ComboBoxUserChoice.SelectedIndex != -1)
                ComboBoxUserChoice.SelectedIndex = -1;
        }
    }
}
