/*
 * Routes mouse events on option elements to the IOptionAdjustmentChoice in their DataContext.
 * Hover previews a choice, hover-behavior changes switch its external description, and a mouse
 * down selects it. Elements whose DataContext is not a choice, or whose choice is disabled, are
 * ignored.
 */
using System.Windows;
using System.Windows.Input;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Controls.General.WPF.Behaviors;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.FeedbackCanceller
{
   public partial class FeedbackCancellerView
   {
      public FeedbackCancellerView()
      {
         InitializeComponent();
      }

      private void Label_MouseDown(object sender, MouseButtonEventArgs e)
      {
         HandleClick(sender);
      }

      /// <summary>
      /// Enter sets and leave clears IsSelectionPreviewed, so these two handlers work as a pair.
      /// </summary>
      private void OptionFrameworkElement_MouseEnter(object sender, MouseEventArgs e)
      {
         var vm = ((FrameworkElement)sender).DataContext as IOptionAdjustmentChoice;
         if (vm != null && vm.IsEnabled)
            vm.IsSelectionPreviewed = true;
      }

      private void OptionFrameworkElement_MouseLeave(object sender, MouseEventArgs e)
      {
         var vm = ((FrameworkElement)sender).DataContext as IOptionAdjustmentChoice;
         if (vm != null && vm.IsEnabled)
            vm.IsSelectionPreviewed = false;
      }

      /// <summary>
      /// Copies the hover flag that MouseHoverBehavior keeps on the sender into
      /// ShowExternalDescription.
      /// </summary>
      private void OptionFrameworkElement_MouseHoverChanged(object sender, RoutedEventArgs e)
      {
         var vm = ((FrameworkElement)sender).DataContext as IOptionAdjustmentChoice;
         if (vm != null && vm.IsEnabled)
            vm.ShowExternalDescription = MouseHoverBehavior.GetIsMouseHover(sender as DependencyObject);
      }

      private static void HandleClick(object sender)
      {
         var viewModel = ((FrameworkElement)sender).DataContext as IOptionAdjustmentChoice;
         if (viewModel != null && viewModel.IsEnabled)
            viewModel.IsSelected = true;
      }
   }
}
