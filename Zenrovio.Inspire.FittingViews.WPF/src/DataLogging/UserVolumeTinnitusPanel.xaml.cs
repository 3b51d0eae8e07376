/*
 * Code-behind for a WPF panel whose constructor only loads its content defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// Interaction logic for UserVolumeTinnitusPanel.xaml
    /// </summary>
    public partial class UserVolumeTinnitusPanel : UserControl
    {
        public UserVolumeTinnitusPanel()
        {
            this.InitializeComponent();
        }
    }
}
