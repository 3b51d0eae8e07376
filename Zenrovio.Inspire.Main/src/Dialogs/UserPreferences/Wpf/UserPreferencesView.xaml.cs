/*
 * Code-behind for the preferences dialog's view: the constructor only loads the XAML markup and
 * adds no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    /// <summary>
    /// Interaction logic for UserPreferencesView.xaml
    /// </summary>
    public partial class UserPreferencesView : System.Windows.Controls.UserControl
    {
        public UserPreferencesView()
        {
            this.InitializeComponent();
        }
    }
}
