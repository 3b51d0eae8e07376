using System.Windows;
using System.Windows.Input;

namespace Zenrovio.Inspire.Controls.General.WPF.Behaviors
{
    /// <summary>
    /// Behavior for any Framework Element to allow MouseEnter
    /// events to execute an attached command delegate
    /// </summary>
    public static class MouseEnterBehavior
    {
        /// <summary>
        /// Command property to be attached to any Element in WPF
        /// </summary>
        public static DependencyProperty MouseEnterCommandProperty =
            DependencyProperty.RegisterAttached("MouseEnterCommand", typeof(string), typeof(MouseEnterBehavior),
                new PropertyMetadata(MouseEnterCommandChanged));

        /// <summary>
        /// Set Command Name
        /// </summary>
        /// <param name="sender">Object to attach the Behavior</param>
        /// <param name="command">Attached Command Name</param>
        public static void SetMouseEnterCommand(DependencyObject sender, string command)
        {
            // A non-null name attaches the MouseEnter handler and null detaches it. Switching from
            // one non-null name to another keeps the existing subscription, and the handler reads
            // the current name.
            sender.SetValue(MouseEnterCommandProperty, command);
        }

        /// <summary>
        /// Get the Command name
        /// </summary>
        /// <param name="sender">Object with the attached Behavior</param>
        /// <returns>The attached command name</returns>
        public static string GetMouseEnterCommand(DependencyObject sender)
        {
            return sender.GetValue(MouseEnterCommandProperty) as string;
        }

        /// <summary>
        /// Handles attaching and removing from the MouseEnter event.
        /// </summary>
        /// <param name="sender">Object attached to</param>
        /// <param name="e">Event Args</param>
        public static void MouseEnterCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Only UIElements can take the handler. Other objects store the name with no effect.
            if (sender is UIElement element)
            {
                // if new value is valid and old value is null
                //we are attaching the behavior                
                if (e.NewValue != null && e.OldValue == null)
                {
                    // Subscribing only on the null to non-null transition keeps the handler from
                    // being added twice when the name changes.
                    element.MouseEnter += UIElement_MouseEnter;
                }

                // if oldValue isn't null and the new value is...
                // we are removing the behavior
                else if (e.NewValue == null && e.OldValue != null)
                {
                    element.MouseEnter -= UIElement_MouseEnter;
                }
            }
        }


        /// <summary>
        /// Executes the command when Mouse Enter event is fired over an attached element.
        /// </summary>
        /// <param name="sender">Object that fires the event.</param>
        /// <param name="e">Event Args</param>
        private static void UIElement_MouseEnter(object sender, MouseEventArgs e)
        {
            // get the current element
            UIElement senderElement = sender as UIElement;
            // The name is read when the event fires, so renaming takes effect without
            // resubscribing. The command runs with the element as its parameter.
            string commandName = (string)senderElement.GetValue(MouseEnterCommandProperty);

            // execute the command associated with the element
            ((ICommandProvider)CommandDictionary.Instance).GetCommand(commandName).Execute(sender);
        }

    }
}
