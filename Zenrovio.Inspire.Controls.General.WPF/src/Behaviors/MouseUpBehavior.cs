using System.Windows;
using System.Windows.Input;

namespace Zenrovio.Inspire.Controls.General.WPF.Behaviors
{
    /// <summary>
    /// Behavior for any Framework Element to allow MouseUp
    /// events to execute an attached command delegate
    /// </summary>
    public static class MouseUpBehavior
    {
        /// <summary>
        /// Command property to be attached to any Element in WPF
        /// </summary>
        public static DependencyProperty MouseUpCommandProperty =
            DependencyProperty.RegisterAttached("MouseUpCommand", typeof(string), typeof(MouseUpBehavior),
                new PropertyMetadata(MouseUpCommandChanged));

        /// <summary>
        /// Set Command Name
        /// </summary>
        /// <param name="sender">Object to attach the Behavior</param>
        /// <param name="command">Attached Command Name</param>
        public static void SetMouseUpCommand(DependencyObject sender, string command)
        {
            // A non-null name attaches the MouseUp handler and null detaches it. Switching from
            // one non-null name to another keeps the existing subscription, and the handler reads
            // the current name.
            sender.SetValue(MouseUpCommandProperty, command);
        }

        /// <summary>
        /// Get the Command name
        /// </summary>
        /// <param name="sender">Object with the attached Behavior</param>
        /// <returns>The attached command name</returns>
        public static string GetMouseUpCommand(DependencyObject sender)
        {
            return sender.GetValue(MouseUpCommandProperty) as string;
        }

        /// <summary>
        /// Handles attaching and removing from the MouseUp event.
        /// </summary>
        /// <param name="sender">Object attached to</param>
        /// <param name="e">Event Args</param>
        public static void MouseUpCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Only UIElements can take the handler. Other objects store the name with no effect.
            if (sender is UIElement element)
            {
                // if new value is valid and old value is null
                // we are attaching the behavior                
                if (e.NewValue != null && e.OldValue == null)
                {
                    // Subscribing only on the null to non-null transition keeps the handler from
                    // being added twice when the name changes.
                    element.MouseUp += UIElement_MouseUp;
                }

                // if oldValue isn't null and the new value is...
                // we are removing the behavior
                else if (e.NewValue == null && e.OldValue != null)
                {
                    element.MouseUp -= UIElement_MouseUp;
                }
            }
        }

        /// <summary>
        /// Executes the command when Mouse Up event is fired
        /// </summary>
        /// <param name="sender">Object that fires the event.</param>
        /// <param name="e">Event Args</param>
        private static void UIElement_MouseUp(object sender, MouseEventArgs e)
        {
            // get the current element
            UIElement senderElement = sender as UIElement;
            // The name is read when the event fires. The command runs with the element as its
            // parameter.
            string commandName = (string)senderElement.GetValue(MouseUpCommandProperty);

            // execute the command associated with the element
            ((ICommandProvider)CommandDictionary.Instance).GetCommand(commandName).Execute(sender);
        }
    }
}
