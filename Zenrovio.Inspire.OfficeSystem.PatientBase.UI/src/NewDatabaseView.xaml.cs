/*
 * Code-behind for the new-database form: once the form loads, focus goes to the database name box,
 * and pressing Return in a text box moves focus to the next control.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    public partial class NewDatabaseView : UserControl
    {
        public NewDatabaseView()
        {
            InitializeComponent();
            Loaded += NewDatabaseView_Loaded;
        }

        private void NewDatabaseView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The focus request runs on Loaded, when the control is in the visual tree, so it can
            // take effect.
            TextBox_DatabaseName.Focus();
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.Return) || (e.Key == Key.Return))
            {
                var uiElement = sender as UIElement;
                if (uiElement != null)
                {
                    uiElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    uiElement.Focus();
                }
            }
        }
    }
}
