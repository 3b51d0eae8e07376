/*
 * A password prompt that sets its initial text from the constructor and closes its hosting Windows
 * Forms form with an OK or Cancel result.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection
{
    /// <summary>
    /// Interaction logic for RemoteProgrammerPasswordPanel.xaml
    /// </summary>
    public partial class RemoteProgrammerPasswordPanel : WPFUserControlBase
    {
        public RemoteProgrammerPasswordPanel(string password)
        {
            InitializeComponent();
            this.Password = password;
        }

        public string Password
        {
            // Reads the control directly, so the value is the current text in the box, not a copy
            // taken at construction.
            get { return textBox.Password; }
            set
            { 
                textBox.Password = value;
            }
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // The result is set before closing, so the code that showed the form sees OK.
            this.ParentForm.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ParentForm.Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Closes with Cancel; the password remains readable from Password afterwards.
            this.ParentForm.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ParentForm.Close();
        }
    }
}
