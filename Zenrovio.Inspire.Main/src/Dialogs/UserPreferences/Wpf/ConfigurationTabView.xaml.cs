/*
 * Code-behind for the configuration tab view. Its constructor only loads the XAML-defined content
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    /// <summary>
    /// Interaction logic for ConfigurationTabView.xaml
    /// </summary>
    public partial class ConfigurationTabView : UserControl
    {
        public ConfigurationTabView()
        {
            InitializeComponent();
        }
    }
}
