/*
 * Code-behind whose constructor only builds the XAML-defined content through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;


namespace Zenrovio.Inspire.Main.Dialogs.AboutDialogs
{
    /// <summary>
    /// Interaction logic for AboutDSLv5View.xaml
    /// </summary>
    public partial class AboutDSLv5View : UserControl
    {
        public AboutDSLv5View()
        {
            InitializeComponent();
        }
    }
}
