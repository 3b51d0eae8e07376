/*
 * Callers build the window, may switch it to two buttons, show it and then read getAnswer once it
 * has closed. The answer is its only state and is set by whichever button closes the window.
 */
using System.Windows;
using Inspire.Setup.Translation;

namespace Inspire.Setup
{
    /// <summary>
    /// Modal message with an OK button, or two buttons after SetOKCancel, SetYesNo or
    /// SetYesNoMessageButton. getAnswer is true only when the first button closed it.
    /// </summary>
    public partial class PromptWindow : Window
    {
        /// <summary>
        /// Stays false when the window closes without a button being clicked, for instance through
        /// its title bar.
        /// </summary>
        private bool _answer;

        public PromptWindow(string message)
        {
            InitializeComponent();
            Title = UITranslator.GetString(InspireStringEnums.InspireInstallerStringKeys.Setup);
            Message.Text = message;
            Yes.Content = UITranslator.GetString("OK");
        }

        /// <summary>
        /// Chaining to the message constructor runs InitializeComponent first, so Header exists
        /// when it is set here.
        /// </summary>
        public PromptWindow(string header, string message) : this(message)
        {
            Header.Text = header;
            Header.Visibility = Visibility.Visible;
        }

        public void SetOKCancel()
        {
            SetYesNoMessageButton(UITranslator.GetString("OK"), UITranslator.GetString("Cancel"));
        }

        public void SetYesNo()
        {
            SetYesNoMessageButton(UITranslator.GetString("Yes"), UITranslator.GetString("No"));
        }

        /// <summary>
        /// Only relabels the first button and shows the second; calling it again simply replaces
        /// both labels.
        /// </summary>
        public void SetYesNoMessageButton(string yes, string no)
        {
            Yes.Content = yes;
            No.Content = no;
            No.Visibility = Visibility.Visible;
        }

        public bool getAnswer()
        {
            return _answer;
        }

        private void Yes_Click(object sender, RoutedEventArgs e)
        {
            _answer = true;
            Close();
        }

        private void No_Click(object sender, RoutedEventArgs e)
        {
            _answer = false;
            Close();
        }
    }
}
