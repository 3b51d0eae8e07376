/*
 * Hides a ScrollViewer's template scroll bars until the pointer is over the viewer. Enabling
 * subscribes to Loaded, MouseEnter and MouseLeave. Loaded sets both bars' opacity to 0 at once;
 * entering fades them in over 150 ms, and leaving fades them out over 250 ms. The bars are looked
 * up by template part name on every event rather than cached.
 */
namespace Zenrovio.Shared.Controls.WPF.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media.Animation;

    public class ScrollViewerHoverBehavior
    {
        #region IsEnabled

        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached(
            "IsEnabled",
            typeof(bool),
            typeof(ScrollViewerHoverBehavior),
            new PropertyMetadata(false, OnIsEnabledChanged));

        public static bool GetIsEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsEnabledProperty, value);
        }

        private static void OnIsEnabledChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            if (dependencyObject is not ScrollViewer scrollViewerObj)
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                scrollViewerObj.Loaded += ScrollViewer_Loaded;
                scrollViewerObj.MouseEnter += ScrollViewer_MouseEnter;
                scrollViewerObj.MouseLeave += ScrollViewer_MouseLeave;
            }
            else
            {
                scrollViewerObj.Loaded -= ScrollViewer_Loaded;
                scrollViewerObj.MouseEnter -= ScrollViewer_MouseEnter;
                scrollViewerObj.MouseLeave -= ScrollViewer_MouseLeave;
            }
        }

        private static void ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // Only opacity changes, so the hidden bars still take up layout space and stay
            // hit-testable.
            SetOpacity(sender as ScrollViewer, 0);
        }

        private static void ScrollViewer_MouseEnter(object sender, RoutedEventArgs e)
        {
            AnimateOpacity(sender as ScrollViewer, 1, TimeSpan.FromMilliseconds(150));
        }

        private static void ScrollViewer_MouseLeave(object sender, RoutedEventArgs e)
        {
            AnimateOpacity(sender as ScrollViewer, 0, TimeSpan.FromMilliseconds(250));
        }

        #endregion

        #region Private Methods

        private static string VerticalScrollBarName => "PART_VerticalScrollBar";
        private static string HorizontalScrollBarName => "PART_HorizontalScrollBar";

        private static ScrollBar GetScrollBar(ScrollViewer scrollViewer, string name)
        {
            // Returns null when the template has no part of that name or the part is not a
            // ScrollBar; callers check for this.
            return scrollViewer.Template.FindName(name, scrollViewer) as ScrollBar;
        }

        private static void SetOpacity(ScrollViewer scrollViewer, double opacity)
        {
            var verticalScrollBar = GetScrollBar(scrollViewer, VerticalScrollBarName);
            var horizontalScrollBar = GetScrollBar(scrollViewer, HorizontalScrollBarName);

            // Each bar is set on its own, so a template with only one of them still works here.
            if (verticalScrollBar is not null)
            {
                verticalScrollBar.Opacity = opacity;
            }

            if (horizontalScrollBar is not null)
            {
                horizontalScrollBar.Opacity = opacity;
            }
        }

        private static void AnimateOpacity(ScrollViewer scrollViewer, double toOpacity, TimeSpan duration)
        {
            var verticalScrollBar = GetScrollBar(scrollViewer, VerticalScrollBarName);
            // Unlike SetOpacity, animating needs the vertical bar; without it neither bar is
            // animated, even if a horizontal bar exists.
            if (verticalScrollBar is null)
            {
                return;
            }

            var horizontalScrollBar = GetScrollBar(scrollViewer, HorizontalScrollBarName);

            // An animated opacity takes precedence over the local value set in SetOpacity, so
            // after the first hover the bars keep each animation's end value.
            verticalScrollBar.BeginAnimation(ScrollBar.OpacityProperty, GetOpacityAnimation(toOpacity, duration));
            horizontalScrollBar?.BeginAnimation(ScrollBar.OpacityProperty, GetOpacityAnimation(toOpacity, duration));
        }

        /// <summary>
        /// A new animation is built for each bar. EaseOut slows near the target, and leaving out
        /// From lets a fade start from the current opacity if the pointer re-enters mid-fade.
        /// </summary>
        private static DoubleAnimation GetOpacityAnimation(double toOpacity, TimeSpan duration)
        {
            return new DoubleAnimation
            {
                To = toOpacity,
                Duration = duration,
                EasingFunction = new QuadraticEase { EasingMode = EasingMode.EaseOut }
            };
        }

        #endregion
    }
}
