/*
 * Flips the selection of a bound boolean adjustment when a text element is clicked. Clicks on a
 * disabled element or a disabled view model are ignored.
 */
using System.Windows;
using System.Windows.Input;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion
{
    public partial class UserControlsAccordionContent
    {
        public UserControlsAccordionContent()
        {
            InitializeComponent();
        }

        private void AutomationTextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var textBlock = sender as FrameworkElement;
            if (!textBlock.IsEnabled) return;

            // Elements bound to any other kind of data context are ignored.
            var vm = textBlock.DataContext as IBooleanAdjustmentViewModel;
            if (vm != null)
            {
                if (!vm.IsEnabled) return;
                // Each accepted click inverts IsSelected, so a second click restores the previous
                // state.
                vm.IsSelected = !vm.IsSelected;
            }
        }

    }
}
