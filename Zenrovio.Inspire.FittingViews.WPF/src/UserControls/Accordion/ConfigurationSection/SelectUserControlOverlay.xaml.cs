/*
 * Code-behind for an overlay. A mouse press on the outer grid clears its gesture's sub-options,
 * while presses inside the inner border are marked handled so they don't bubble up to the grid and
 * clear them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection
{
    public partial class SelectUserControlOverlay : UserControl
    {
        public SelectUserControlOverlay()
        {
            this.InitializeComponent();
        }
        private void OuterGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var gestureViewModel = ((Grid)sender).DataContext as GestureViewModel;
            gestureViewModel.ClearSubOptions();
        }

        private void InnerBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
    }
}
