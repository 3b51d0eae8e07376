using System.Windows;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Logical-tree counterpart of WPFUtilities.FindVisualAncestorByType.
    /// </summary>
    public static class LogicalTreeExtensions
    {
        /// <summary>
        /// Nearest logical ancestor of type T, or null; the element itself is not considered.
        /// </summary>
        public static T FindLogicalAncestorByType<T>(this DependencyObject element) where T : DependencyObject
        {
            DependencyObject current = element == null ? null : LogicalTreeHelper.GetParent(element);
            while (current != null)
            {
                if (current is T match)
                {
                    return match;
                }
                current = LogicalTreeHelper.GetParent(current);
            }

            return null;
        }
    }
}
