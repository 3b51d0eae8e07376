/*
 * Code-behind for an on/off choice view whose option elements each have an IOptionAdjustmentChoice
 * as data context. Hover handlers set that choice's IsSelectionPreviewed or
 * ShowExternalDescription. Clicks and label presses go through HandleClick, which refuses to turn
 * the feature on when the view's SelfLearningOnOffViewModel reports a conflict, otherwise selects
 * the choice, and records the chosen state for data tracking.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Controls.General.WPF.Behaviors;

namespace Zenrovio.Inspire.FittingViews.WPF.SelfLearning
{
    /// <summary>
    /// Interaction logic for SelfLearningOnOffView.xaml
    /// </summary>
    public partial class SelfLearningOnOffView : UserControl
    {
        public SelfLearningOnOffView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Label presses and option clicks share one path, so both get the same conflict check and
        /// tracking.
        /// </summary>
        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            HandleClick(sender);
        }

        /// <summary>
        /// Elements whose data context is not an IOptionAdjustmentChoice are ignored, here and in
        /// the other hover handlers.
        /// </summary>
        private void OptionFrameworkElement_MouseEnter(object sender, MouseEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is IOptionAdjustmentChoice)
            {
                ((IOptionAdjustmentChoice)((FrameworkElement)sender).DataContext).IsSelectionPreviewed = true;
            }
        }

        /// <summary>
        /// Clears the preview that mouse enter set.
        /// </summary>
        private void OptionFrameworkElement_MouseLeave(object sender, MouseEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is IOptionAdjustmentChoice)
            {
                ((IOptionAdjustmentChoice)((FrameworkElement)sender).DataContext).IsSelectionPreviewed = false;
            }
        }

        private void OptionFrameworkElement_Click(object sender, RoutedEventArgs e)
        {
            HandleClick(sender);
        }

        private void OptionFrameworkElement_MouseHoverChanged(object sender, RoutedEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is IOptionAdjustmentChoice)
            {
                // The hover state is read from the attached MouseHoverBehavior property, not from
                // the event arguments.
                bool isMouseHover = MouseHoverBehavior.GetIsMouseHover(sender as DependencyObject);
                ((IOptionAdjustmentChoice)((FrameworkElement)sender).DataContext).ShowExternalDescription = isMouseHover;
            }
        }

        private void HandleClick(object sender)
        {
            // A sender without a choice as data context makes the method do nothing.
            IOptionAdjustmentChoice selectedOption = ((FrameworkElement) sender).DataContext as IOptionAdjustmentChoice;
            if (selectedOption != null)
            {
                if (selectedOption.IsEnabled)
                {
                    // Only a switch to On is checked for a conflict; on a conflict an error box is
                    // shown and the method returns before selection and tracking.
                    if ((OnOff)selectedOption.ID == OnOff.On &&
                        ((SelfLearningOnOffViewModel) this.DataContext).DoesAutoAccConflictExist())
                    {
                        SimpleCustomWpfMessageBox.Show(
                            UITranslator.GetString(InspireStringEnums.InspireStringKeys.SELFLEARNING_ERROR_TURN_ON_FAIL_DUE_TO_OTHER_FEATURE_ENABLED),
                            UITranslator.GetString(InspireStringEnums.InspireStringKeys.MESSAGE_ERROR),
                            System.Windows.Forms.MessageBoxButtons.OK,
                            CustomMessageBoxIcon.Error);
                        return;
                    }

                    // Selection is only ever set here, never cleared; clicking the already
                    // selected choice leaves it as it is.
                    if (!selectedOption.IsSelected)
                    {
                        selectedOption.IsSelected = true;
                    }
                }
                // Runs for disabled and already selected choices too, passing true only when the
                // choice is On.
                TrackData.TrackSelfLearningEnabled((OnOff) selectedOption.ID == OnOff.On);
            }
        }
    }
}
