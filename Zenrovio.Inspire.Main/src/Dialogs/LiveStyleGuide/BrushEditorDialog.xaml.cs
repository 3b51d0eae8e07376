/*
 * Code-behind for a modal window: OK sets DialogResult to true and Cancel sets it to false, then
 * each closes the window, so a ShowDialog caller can tell which button was pressed.
 */
using System.Windows;


namespace Zenrovio.Inspire.Main.Dialogs.LiveStyleGuide
{
    /// <summary>
    /// Interaction logic for BrushEditorDialog.xaml
    /// </summary>
    public partial class BrushEditorDialog : Window
    {
        public BrushEditorDialog()
        {
            InitializeComponent();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
