/*
 * Device-name editor view code-behind; once loaded, it moves keyboard focus into the name text
 * box.
 */
namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
   using System.Windows.Controls;
    using System.Windows;

    public partial class EditDeviceNameView : UserControl
    {
        public EditDeviceNameView()
        {
            InitializeComponent();
 
            Loaded += (o, args) => deviceNameTextBox.Focus();
        }
    }
}
