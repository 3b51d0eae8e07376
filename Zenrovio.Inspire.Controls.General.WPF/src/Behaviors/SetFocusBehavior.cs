using System.Windows;
using System.Windows.Input;

namespace Zenrovio.Inspire.Controls.General.WPF.Behaviors
{
    /// <summary>
    /// Behavior for any frameworkelement to set Keyboard.Focus
    /// </summary>
    public static class SetFocusBehavior
    {
        /// <summary>
        /// Controls when the focus is set.
        /// </summary>
        public static readonly DependencyProperty HasFocusProperty =
            DependencyProperty.RegisterAttached("HasFocus", typeof(bool), typeof(SetFocusBehavior),
                new UIPropertyMetadata(OnHasFocusChanged));

        /// <summary>
        /// Gets the value of boolean focus property
        /// </summary>
        /// <param name="depObj">DependencyObject attached to</param>
        /// <returns>true/false for focused</returns>
        public static bool GetHasFocus(DependencyObject depObj)
        {
            // Only a change to true moves keyboard focus. To focus again, the value must go back
            // to false first, because setting true twice raises no change.
            return (bool)depObj.GetValue(HasFocusProperty);
        }

        /// <summary>
        /// Sets the boolean focus property
        /// </summary>
        /// <param name="depObj">Object attached to</param>
        /// <param name="close">true or false for focused</param>
        public static void SetHasFocus(DependencyObject depObj, bool close)
        {
            depObj.SetValue(HasFocusProperty, close);
        }

        /// <summary>
        /// Handles calling the Focus method if has focus is true
        /// </summary>
        /// <param name="depObj">Object attached to</param>
        /// <param name="e">DependencyProp event args</param>
        private static void OnHasFocusChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            // Objects that are not FrameworkElements are ignored. Setting false does not clear
            // focus.
            if (depObj is FrameworkElement FE && (bool)e.NewValue)
            {
                Keyboard.Focus(FE);
            }
        }
    }
}
