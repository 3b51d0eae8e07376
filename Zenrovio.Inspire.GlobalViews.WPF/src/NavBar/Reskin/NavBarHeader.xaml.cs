/*
 * Code-behind whose constructor only loads the control's XAML content; it has no further logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin
{
    /// <summary>
    /// Interaction logic for NavBarHeader.xaml
    /// </summary>
    public partial class NavBarHeader : UserControl
    {
        public NavBarHeader()
        {
            this.InitializeComponent();
        }
    }
}
