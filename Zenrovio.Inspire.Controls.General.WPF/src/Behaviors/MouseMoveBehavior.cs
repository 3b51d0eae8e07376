using System.Windows;
using System.Windows.Input;

namespace Zenrovio.Inspire.Controls.General.WPF.Behaviors
{
    /// <summary>
    /// Behavior for any Framework Element to allow MouseMove
    /// events to execute an attached command delegate
    /// </summary>
    public static class MouseMoveBehavior
    {
        /// <summary>
        /// Command property to be attached to any Element in WPF
        /// </summary>
        public static DependencyProperty MouseMoveCommandProperty =
            DependencyProperty.RegisterAttached("MouseMoveCommand", typeof(string), typeof(MouseMoveBehavior),
                new PropertyMetadata(MouseMoveCommandChanged));

        /// <summary>
        /// Set Command Name
        /// </summary>
        /// <param name="sender">Object to attach the Behavior</param>
        /// <param name="command">Attached Command Name</param>
        public static void SetMouseMoveCommand(DependencyObject sender, string command)
        {
            // A non-null name attaches the MouseMove handler and null detaches it. Switching from
            // one non-null name to another keeps the existing subscription, and the handler reads
            // the current name.
            sender.SetValue(MouseMoveCommandProperty, command);
        }

        /// <summary>
        /// Get the Command name
        /// </summary>
        /// <param name="sender">Object with the attached Behavior</param>
        /// <returns>The attached command name</returns>
        public static string GetMouseMoveCommand(DependencyObject sender)
        {
            return sender.GetValue(MouseMoveCommandProperty) as string;
        }

        /// <summary>
        /// Handles attaching and removing from the MouseMove event.
        /// </summary>
        /// <param name="sender">Object attached to</param>
        /// <param name="e">Event Args</param>
        public static void MouseMoveCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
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
                    element.MouseMove += UIElement_MouseMove;
                }

                // if oldValue isn't null and the new value is...
                // we are removing the behavior
                else if (e.NewValue == null && e.OldValue != null)
                {
                    element.MouseMove -= UIElement_MouseMove;
                }
            }
        }


        /// <summary>
        /// Executes the command when Mouse Move event is fired over an attached element.
        /// </summary>
        /// <param name="sender">Object that fires the event.</param>
        /// <param name="e">Event Args</param>
        private static void UIElement_MouseMove(object sender, MouseEventArgs e)
        {
            // get the current element
            UIElement senderElement = sender as UIElement;
            // The name is read on every move event. The command runs with the element as its
            // parameter.
            string commandName = (string)senderElement.GetValue(MouseMoveCommandProperty);

            // execute the command associated with the element
            ((ICommandProvider)CommandDictionary.Instance).GetCommand(commandName).Execute(sender);
        }
    }
}
