using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Controls.General.WPF.Behaviors;

namespace Zenrovio.Inspire.FittingViews.WPF.FrequencyTranslation
{
    /// <summary>
    /// Interaction logic for OptionRadioButtonUserControl.xaml.
    /// </summary>
    public partial class FrequencyTranslationOptionRadioButtonUserControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FrequencyTranslationOptionRadioButtonUserControl"/> class.
        /// </summary>
        public FrequencyTranslationOptionRadioButtonUserControl()
        {
            // InitializeComponent wires the event handlers named in the XAML template.
            InitializeComponent();
        }

        /// <summary>
        /// Occurs when label is clicked.
        /// </summary>
        /// <param name="sender">Associated control.</param>
        /// <param name="e">Mouse button.</param>
        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the label selects the choice just as the button does.
            HandleClick(sender);
        }

        /// <summary>
        /// Occurs when the mouse enters the element.
        /// </summary>
        /// <param name="sender">Associated element.</param>
        /// <param name="e">Mouse args.</param>
        private void OptionFrameworkElement_MouseEnter(object sender, MouseEventArgs e)
        {
            // Items whose DataContext is not a choice are ignored in every handler here.
            if (((FrameworkElement)sender).DataContext is IOptionAdjustmentChoice)
            {
                ((IOptionAdjustmentChoice)((FrameworkElement)sender).DataContext).IsSelectionPreviewed = true;
            }
        }

        /// <summary>
        /// Occurs when the mouse leaves the element.
        /// </summary>
        /// <param name="sender">Associated element.</param>
        /// <param name="e">Mouse args.</param>
        private void OptionFrameworkElement_MouseLeave(object sender, MouseEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is IOptionAdjustmentChoice)
            {
                ((IOptionAdjustmentChoice)((FrameworkElement)sender).DataContext).IsSelectionPreviewed = false;
            }
        }

        /// <summary>
        /// Responds to clicking on the radio button.
        /// </summary>
        /// <param name="sender">Ignored.</param>
        /// <param name="e">Ignored.</param>
        private void OptionFrameworkElement_Click(object sender, RoutedEventArgs e)
        {
            HandleClick(sender);
        }

        /// <summary>
        /// OptionFrameworkElement hover logic.
        /// </summary>
        /// <param name="sender">source of the event.</param>
        /// <param name="e">mouse event args.</param>
        private void OptionFrameworkElement_MouseHoverChanged(object sender, RoutedEventArgs e)
        {
            if (((FrameworkElement)sender).DataContext is IOptionAdjustmentChoice)
            {
                // The hover state is read from the behavior so the external description follows
                // the attached MouseHoverBehavior.
                bool isMouseHover = MouseHoverBehavior.GetIsMouseHover(sender as DependencyObject);
                ((IOptionAdjustmentChoice)((FrameworkElement)sender).DataContext).ShowExternalDescription = isMouseHover;
            }
        }

        /// <summary>
        /// Chooses the item if enabled.
        /// </summary>
        /// <param name="sender">Control that fired the action.</param>
        private static void HandleClick(object sender)
        {
            var optionChoice = ((FrameworkElement)sender).DataContext as IOptionAdjustmentChoice;
            if (optionChoice != null)
            {
                // Disabled choices ignore clicks, so the selection does not change.
                if (optionChoice.IsEnabled)
                {
                    optionChoice.IsSelected = true;
                }
            }
        }
    }
}
