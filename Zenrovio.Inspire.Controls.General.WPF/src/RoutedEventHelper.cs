using System.Windows;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// Raises a routed event on an element or a content element alike.
    /// </summary>
    internal static class RoutedEventHelper
    {
        internal static void RaiseEvent(DependencyObject target, RoutedEventArgs args)
        {
            if (target is UIElement)
            {
                ((UIElement)target).RaiseEvent(args);
            }
            else if (target is ContentElement)
            {
                ((ContentElement)target).RaiseEvent(args);
            }
        }
    }
}
