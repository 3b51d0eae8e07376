/*
 * Copies the per-side commands and adjustment sequences of an UpDownBinauralAdjustmentViewModel
 * onto a control when the view model is attached through the BinauralAdjustmentContext attached
 * property. Setting the property fires the change callback. The callback checks whether the target
 * is an UpDownBinauralControl or an UpDownSingleContextControl. It then writes the binaural, left
 * and right decrement command, increment command and adjustment sequence into that control's own
 * properties. The copy is made only when the property is assigned, so later reassignments inside
 * the view model reach the control only if the property is set again.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// Provides an attached property container which injects the commands and adjustment sequences
    /// of a binaural adjustment view model into the right, left and binaural execution points
    /// of an UpDownBinauralControl or an UpDownSingleContextControl.
    /// </summary>
    
    public static class AdjustmentBinding
    {
        /// <summary>
        /// The default is null, and the property has a change callback. WPF fires the callback only
        /// when the stored value actually changes, so assigning the same view model instance a
        /// second time does not copy its members again.
        /// </summary>
        public static readonly DependencyProperty BinauralAdjustmentContextProperty =
           DependencyProperty.RegisterAttached("BinauralAdjustmentContext", typeof(Zenrovio.Inspire.Controls.General.WPF.UpDownBinauralAdjustmentViewModel), typeof(AdjustmentBinding), new UIPropertyMetadata(null, BinauralAdjustmentContextPropertyChanged));

        /// <summary>
        /// This attribute only limits which element types designers offer the property on; the
        /// getter, setter and callback accept any DependencyObject.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(Zenrovio.Inspire.Controls.General.WPF.UpDownBinauralControl))]
        public static Zenrovio.Inspire.Controls.General.WPF.UpDownBinauralAdjustmentViewModel GetBinauralAdjustmentContext(DependencyObject obj)
        {
            return (Zenrovio.Inspire.Controls.General.WPF.UpDownBinauralAdjustmentViewModel)obj.GetValue(BinauralAdjustmentContextProperty);
        }
        public static void SetBinauralAdjustmentContext(DependencyObject obj, Zenrovio.Inspire.Controls.General.WPF.UpDownBinauralAdjustmentViewModel value)
        {
            obj.SetValue(BinauralAdjustmentContextProperty, value);

        }
        /// <summary>
        /// The target types are tested in order, and an element that is neither control type is
        /// ignored. A null value, or a value that is not this view model type, makes the as cast
        /// yield null and is also ignored. The old value is never read, so replacing the context
        /// only overwrites sides the new view model provides. For example, if the old view model
        /// set LeftAdjustment and the new one leaves it null, the control keeps the left commands
        /// from the old one.
        /// </summary>
        private static void BinauralAdjustmentContextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UpDownBinauralAdjustmentViewModel newViewModel = e.NewValue as UpDownBinauralAdjustmentViewModel;

            if (d is UpDownBinauralControl)
            {
                UpDownBinauralControl control = d as UpDownBinauralControl;
                if (newViewModel != null && d != null)
                {
                    // Each of the three sides is copied independently. A null side leaves the
                    // control's matching two commands and sequence at whatever they held before.
                    if (newViewModel.BinauralAdjustment != null)
                    {
                        control.BinauralDecrementCommand = newViewModel.BinauralAdjustment.DecrementCommand;
                        control.BinauralIncrementCommand = newViewModel.BinauralAdjustment.IncrementCommand;
                        control.BinauralAdjustmentSequence = newViewModel.BinauralAdjustment.AdjustmentSequence;
                    }

                    if (newViewModel.LeftAdjustment != null)
                    {
                        control.LeftDecrementCommand = newViewModel.LeftAdjustment.DecrementCommand;
                        control.LeftIncrementCommand = newViewModel.LeftAdjustment.IncrementCommand;
                        control.LeftAdjustmentSequence = newViewModel.LeftAdjustment.AdjustmentSequence;
                    }

                    if (newViewModel.RightAdjustment != null)
                    {
                        control.RightDecrementCommand = newViewModel.RightAdjustment.DecrementCommand;
                        control.RightIncrementCommand = newViewModel.RightAdjustment.IncrementCommand;
                        control.RightAdjustmentSequence = newViewModel.RightAdjustment.AdjustmentSequence;
                    }
                }
            }
            else if (d is UpDownSingleContextControl)
            {
                // This branch uses the same mapping as the branch above, because both controls
                // expose the same nine property names. Keep the two branches in step when a side
                // or a member is added.
                UpDownSingleContextControl control = d as UpDownSingleContextControl;
                if (newViewModel != null)
                {
                    if (newViewModel.BinauralAdjustment != null)
                    {
                        control.BinauralDecrementCommand = newViewModel.BinauralAdjustment.DecrementCommand;
                        control.BinauralIncrementCommand = newViewModel.BinauralAdjustment.IncrementCommand;
                        control.BinauralAdjustmentSequence = newViewModel.BinauralAdjustment.AdjustmentSequence;
                    }

                    if (newViewModel.LeftAdjustment != null)
                    {
                        control.LeftDecrementCommand = newViewModel.LeftAdjustment.DecrementCommand;
                        control.LeftIncrementCommand = newViewModel.LeftAdjustment.IncrementCommand;
                        control.LeftAdjustmentSequence = newViewModel.LeftAdjustment.AdjustmentSequence;
                    }

                    if (newViewModel.RightAdjustment != null)
                    {
                        control.RightDecrementCommand = newViewModel.RightAdjustment.DecrementCommand;
                        control.RightIncrementCommand = newViewModel.RightAdjustment.IncrementCommand;
                        control.RightAdjustmentSequence = newViewModel.RightAdjustment.AdjustmentSequence;
                    }
                }
            }

        }
    }
}
