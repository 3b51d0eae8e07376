/*
 * Code-behind for a tab view whose toggle buttons are always left checked after a click.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    /// <summary>
    /// Interaction logic for TargetTabView.xaml
    /// </summary>
    public partial class TargetTabView : UserControl
    {
        public TargetTabView()
        {
            InitializeComponent();
        }

        private void ToggleButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ToggleButton toggle = sender as ToggleButton;
           
            // Forcing true means that clicking an already checked toggle cannot uncheck it.
            toggle.IsChecked = true;
        }
    }
}
