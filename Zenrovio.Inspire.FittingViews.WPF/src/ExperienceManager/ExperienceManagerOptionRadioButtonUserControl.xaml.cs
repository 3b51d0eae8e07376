/*
 * Code-behind for a radio-button style list of experience-level options, whose mouse handlers
 * write straight into the choice object bound as each element's DataContext. A click on a label
 * selects the choice if it is enabled. Entering and leaving an element toggle
 * IsSelectionPreviewed, and the hover behavior's IsMouseHover value drives
 * ShowExternalDescription. Every handler ignores elements whose DataContext is not an
 * IOptionAdjustmentChoice.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Controls.General.WPF.Behaviors;

namespace Zenrovio.Inspire.FittingViews.WPF.ExperienceManager
{
    /// <summary>
    /// Interaction logic for ExperienceManagerOptionRadioButtonUserControl.xaml
    /// </summary>
    public partial class ExperienceManagerOptionRadioButtonUserControl
    {
        public ExperienceManagerOptionRadioButtonUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata, so it defaults to false and has no change callback.
        /// </summary>
        public bool IsExtendedView
        {
            get { return (bool)GetValue(IsExtendedViewProperty); }
            set { SetValue(IsExtendedViewProperty, value); }
        }

        public static readonly System.Windows.DependencyProperty IsExtendedViewProperty =
            System.Windows.DependencyProperty.Register("IsExtendedView", typeof(bool), typeof(ExperienceManagerOptionRadioButtonUserControl));

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            HandleClick(sender);
        }

        private void OptionFrameworkElement_MouseEnter(object sender, MouseEventArgs e)
        {
            // Preview is only set on enter and cleared on leave; selection itself happens in
            // HandleClick.
            if (((FrameworkElement)sender).DataContext is IOptionAdjustmentChoice)
            {
                ((IOptionAdjustmentChoice)((FrameworkElement)sender).DataContext).IsSelectionPreviewed = true;
            }
        }

        private void OptionFrameworkElement_MouseLeave(object sender, MouseEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is IOptionAdjustmentChoice)
            {
                ((IOptionAdjustmentChoice)((FrameworkElement)sender).DataContext).IsSelectionPreviewed = false;
            }
        }

        private void OptionFrameworkElement_MouseHoverChanged(object sender, RoutedEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is IOptionAdjustmentChoice)
            {
                // Reads the attached MouseHoverBehavior value rather than the event args, so the
                // description follows whatever the behavior last recorded on the element.
                var isMouseHover = MouseHoverBehavior.GetIsMouseHover(sender as DependencyObject);
                ((IOptionAdjustmentChoice)((FrameworkElement)sender).DataContext).ShowExternalDescription = isMouseHover;
            }
        }

        /// <summary>
        /// when an option is clicked, we select that option
        /// </summary>
        /// <param name="sender"></param>
        private static void HandleClick(object sender)
        {
            IOptionAdjustmentChoice optionChoice = ((FrameworkElement)sender).DataContext as IOptionAdjustmentChoice;

            // Disabled choices ignore clicks, so choices switched off by the view model's
            // side-filter rule cannot be selected from this control.
            if (optionChoice != null && optionChoice.IsEnabled)
            {
                optionChoice.IsSelected = true;
            }
        }
    }
}
