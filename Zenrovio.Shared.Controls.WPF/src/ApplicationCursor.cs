/*
 * Once AddHanldeToIsVisibleChanged is true, the element listens to its own IsVisibleChanged and
 * becomes the application's override cursor while it is visible. The property callback adds the
 * handler when the flag turns true and removes it when it turns false. The handler and two fields
 * share the saved cursor state, so the override that was in place before is captured only once.
 * The cursor stays overridden until a hide event comes while the handler is attached.
 */
using System.Windows;
using System.Windows.Input;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Element placed in a view to show its Cursor over the whole application while it is
    /// visible. With AddHanldeToIsVisibleChanged set, becoming visible sets Mouse.OverrideCursor
    /// to Cursor, and becoming hidden puts back the override that was there before.
    /// </summary>
    public class ApplicationCursor : FrameworkElement
    {
        /// <summary>
        /// Defaults to false, so no handler is attached until the flag is set. WPF calls the change
        /// callback only when the value really changes, so setting true twice subscribes once.
        /// </summary>
        public static readonly DependencyProperty AddHanldeToIsVisibleChangedProperty =
            DependencyProperty.Register("AddHanldeToIsVisibleChanged", typeof(bool), typeof(ApplicationCursor),
                new PropertyMetadata(false, OnAddHanldeToIsVisibleChangedChanged));

        /// <summary>
        /// Holds the override from before this element's first visible event. _isOverriding guards
        /// it, so a later visible event cannot overwrite it with this element's own Cursor.
        /// </summary>
        private Cursor _previousOverrideCursor;
        private bool _isOverriding;

        public bool AddHanldeToIsVisibleChanged
        {
            get { return (bool)GetValue(AddHanldeToIsVisibleChangedProperty); }
            set { SetValue(AddHanldeToIsVisibleChangedProperty, value); }
        }

        private static void OnAddHanldeToIsVisibleChangedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var applicationCursor = (ApplicationCursor)d;
            if ((bool)e.NewValue)
            {
                applicationCursor.IsVisibleChanged += applicationCursor.ApplicationCursor_IsVisibleChanged;
            }
            else
            {
                applicationCursor.IsVisibleChanged -= applicationCursor.ApplicationCursor_IsVisibleChanged;
            }
        }

        private void ApplicationCursor_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                if (!_isOverriding)
                {
                    _previousOverrideCursor = Mouse.OverrideCursor;
                    _isOverriding = true;
                }
                // Runs on every visible event, even when already overriding.
                Mouse.OverrideCursor = Cursor;
            }
            else if (_isOverriding)
            {
                // Puts back the saved value whatever the override is at this moment, then clears
                // the saved state for the next cycle.
                Mouse.OverrideCursor = _previousOverrideCursor;
                _previousOverrideCursor = null;
                _isOverriding = false;
            }
        }
    }
}
