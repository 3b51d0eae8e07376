using Zenrovio.Inspire.Framework.GlobalResources;
using System.Windows;
using System.Windows.Input;


namespace Zenrovio.Inspire.Main.Dialogs.SaveSession
{
	/// <summary>
	/// Interaction logic for SaveSessionView.xaml
	/// </summary>
	public partial class SaveSessionView
	{
        public SaveSessionView()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Gives the description box keyboard focus as soon as it loads, so typing goes straight
        /// into it without a click.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            ((System.Windows.Controls.TextBox)sender).Focus();
        }

        /// <summary>
        /// Text box GotFocus event handler -- Auto select text if text box contains the
        /// default/not set to writing a custom description.
        /// </summary>
        private void CustomMessageBox_GotFocus(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TextBox textBox = sender as System.Windows.Controls.TextBox;
            // Selects all only while the box still holds the translated placeholder text, so the
            // first keystroke replaces it; text the user has typed is left alone.
            if (textBox != null && textBox.Text == UITranslator.GetString(InspireStringEnums.InspireStringKeys.SaveSessionCustomDescriptionText))
            {
                textBox.SelectAll();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Text box Mouse left button down handler -- if the combination of the mouse left button down event + the
        ///  text box contains the default/not set to writing a custom description + whether the text box already had
        ///  keyboard focus using WPF focus tracking are all true, then the mouse click event is blown away; this
        ///  allows the CustomMessageBox_GotFocus event handler to handle the mouse double click underneath as if
        ///  it were a keyboard TAB event into the text box.
        /// </summary>
        private void SelectivelyIgnoreMouseButton(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.TextBox textBox = sender as System.Windows.Controls.TextBox;
            // A click on an unfocused box still holding the placeholder is swallowed and turned
            // into a focus call, so the GotKeyboardFocus handler's SelectAll is not undone by the
            // click placing the caret.
            if (textBox != null && textBox.Text == UITranslator.GetString(InspireStringEnums.InspireStringKeys.SaveSessionCustomDescriptionText) && !textBox.IsKeyboardFocusWithin)
            {
                e.Handled = true;
                textBox.Focus();
            }
        }
    }
}
