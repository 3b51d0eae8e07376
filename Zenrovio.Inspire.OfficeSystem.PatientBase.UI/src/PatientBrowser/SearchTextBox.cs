/*
 * Enter is turned into a bubbling Search routed event that the box or any parent element can
 * handle; every other key keeps the normal text-box behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBrowser
{
    /// <summary>
    /// Text box of the patient browser that raises <see cref="Search"/> when Enter is pressed.
    /// </summary>
    public class SearchTextBox : TextBox
    {
        public static readonly RoutedEvent SearchEvent = EventManager.RegisterRoutedEvent(
            "Search", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchTextBox));

        public event RoutedEventHandler Search
        {
            add { AddHandler(SearchEvent, value); }
            remove { RemoveHandler(SearchEvent, value); }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                RaiseEvent(new RoutedEventArgs(SearchEvent));
                // Enter never reaches the base text box, and marking it handled keeps parents'
                // ordinary KeyDown handlers from also acting on it.
                e.Handled = true;
            }
            else
            {
                base.OnKeyDown(e);
            }
        }
    }
}
