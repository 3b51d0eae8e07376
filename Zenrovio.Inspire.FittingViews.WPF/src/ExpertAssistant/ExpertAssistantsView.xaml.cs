/*
 * Holds the code-behind for the advanced view and an attached property for scrolling. When a list
 * item is selected, the code-behind brings it into view. ScrollViewerHelper lets a bound bool
 * scroll a ScrollViewer to its top, and the scroll happens whenever that bool changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.ExpertAssistant
{
    /// <summary>
    /// Interaction logic for ExpertAssistantAdvancedView.xaml
    /// </summary>
    public partial class ExpertAssistantAdvancedView : UserControl
    {
        public ExpertAssistantAdvancedView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Any sender that is a FrameworkElement is scrolled into view; other senders are ignored.
        /// </summary>
        private void ListBoxItem_Selected(object sender, RoutedEventArgs e)
        {
            var fe = sender as FrameworkElement;
            if (fe != null)
            {
                fe.BringIntoView();
            }
        }
    }

    public static class ScrollViewerHelper
    {
        // change this property to cause any ScrollViewer to scroll to the top.
        public static readonly DependencyProperty ScrollToTopProperty = DependencyProperty.RegisterAttached(
            "ScrollToTop", typeof(bool), typeof(ScrollViewerHelper), new PropertyMetadata(false, ScrollToTopPropertyChanged));

        // Call ScrollViewer.ScrollToTop whenever the
        // value of the attached property ScrollToTop is changed.
        private static void ScrollToTopPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback runs on a change in either direction, so toggling the bound value
            // scrolls every time. On elements that are not a ScrollViewer it does nothing.
            var scrollViewer = d as ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToTop();
            }
        }

        #region Helper methods

        public static bool GetScrollToTop(DependencyObject obj)
        {
            return (bool)obj.GetValue(ScrollToTopProperty);
        }

        public static void SetScrollToTop(DependencyObject obj, bool value)
        {
            obj.SetValue(ScrollToTopProperty, value);
        }
        #endregion
    }
}
