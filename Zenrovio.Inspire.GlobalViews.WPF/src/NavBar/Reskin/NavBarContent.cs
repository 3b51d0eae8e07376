/*
 * Code-behind that loads its XAML content and mirrors mouse hover onto the bound item: entering or
 * leaving a Border sets IsHover on that Border's NavBarItem data context.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin
{
    /// <summary>
    /// Interaction logic for NavBarContent.xaml
    /// </summary>
    public partial class NavBarContent : UserControl
    {
        public NavBarContent()
        {
            this.InitializeComponent();
        }

        #region Events

        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            // Both handlers ignore senders that are not a Border, or whose DataContext is not a
            // NavBarItem, so other elements wired to them change nothing.
            if (sender is Border border)
            {
                if (border.DataContext is NavBarItem navBar)
                {
                    navBar.IsHover = true;
                }
            }
        }

        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is Border border)
            {
                if (border.DataContext is NavBarItem navBar)
                {
                    navBar.IsHover = false;
                }
            }
        }

        #endregion
    }
}
