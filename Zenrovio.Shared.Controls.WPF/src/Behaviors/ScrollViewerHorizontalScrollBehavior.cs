/*
 * Adds horizontal scrolling to a ScrollViewer from two sources. PreviewMouseWheel covers Shift
 * plus the wheel, or the wheel on a viewer with only horizontal range. A hook on the window's
 * HwndSource covers native horizontal-wheel messages. Enabling subscribes to Loaded, Unloaded and
 * PreviewMouseWheel; Loaded installs the hook and records it in a private attached property, and
 * Unloaded or disabling removes it through that record. Each wheel step scrolls one line, whatever
 * the size of its delta.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace Zenrovio.Shared.Controls.WPF.Behaviors
{
    public static class ScrollViewerHorizontalScrollBehavior
    {
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached(
                "IsEnabled",
                typeof(bool),
                typeof(ScrollViewerHorizontalScrollBehavior),
                new PropertyMetadata(false, OnIsEnabledChanged));

        public static bool GetIsEnabled(DependencyObject obj) => (bool)obj.GetValue(IsEnabledProperty);
        public static void SetIsEnabled(DependencyObject obj, bool value) => obj.SetValue(IsEnabledProperty, value);

        /// <summary>
        /// Holds the exact source and delegate that were added, so RemoveHook detaches the same
        /// pair; null means no hook is installed.
        /// </summary>
        private static readonly DependencyProperty HookProperty =
            DependencyProperty.RegisterAttached(
                "Hook",
                typeof(Tuple<HwndSource, HwndSourceHook>),
                typeof(ScrollViewerHorizontalScrollBehavior),
                new PropertyMetadata(null));

        private static void RemoveHook(ScrollViewer scrollViewer)
        {
            // Clearing the value after removal makes repeated calls from Unloaded and from
            // disabling harmless.
            if (scrollViewer.GetValue(HookProperty) is Tuple<HwndSource, HwndSourceHook> hook)
            {
                hook.Item1.RemoveHook(hook.Item2);
                scrollViewer.ClearValue(HookProperty);
            }
        }

        private static void ScrollViewer_Unloaded(object sender, RoutedEventArgs e)
        {
            if (sender is ScrollViewer scrollViewer) RemoveHook(scrollViewer);
        }

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not ScrollViewer scrollViewer) return;

            if ((bool)e.NewValue)
            {
                scrollViewer.Loaded += ScrollViewer_Loaded;
                scrollViewer.Unloaded += ScrollViewer_Unloaded;
                scrollViewer.PreviewMouseWheel += ScrollViewer_PreviewMouseWheel;
            }
            else
            {
                scrollViewer.Loaded -= ScrollViewer_Loaded;
                scrollViewer.Unloaded -= ScrollViewer_Unloaded;
                scrollViewer.PreviewMouseWheel -= ScrollViewer_PreviewMouseWheel;
                RemoveHook(scrollViewer);
            }
        }

        private static void ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is not ScrollViewer scrollViewer) return;

            // Use HwndSource to process the raw WM_MOUSEHWHEEL message (if supported)
            var source = (HwndSource)PresentationSource.FromVisual(scrollViewer);
            // The hook sees messages for the whole window, so the mouse-over check picks the
            // ScrollViewer under the cursor. The hook is added on Loaded and removed on Unloaded or when disabled.
            RemoveHook(scrollViewer);
            HwndSourceHook hook = new HwndSourceHook((IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) =>
            {
                const int WM_MOUSEHWHEEL = 0x20E; // Horizontal scroll message (TabletPC/TouchPad)

                // Exceptions are swallowed, so nothing propagates into the window's message loop;
                // if scrolling throws, handled stays false.
                try
                {
                    if (msg == WM_MOUSEHWHEEL && IsMouseOverScrollViewer(scrollViewer))
                    {
                        // The signed delta is the high word of wParam, cast to short to keep its
                        // sign. A high word of 0x0078 gives 120 and scrolls right; 0xFF88 gives
                        // -120 and scrolls left.
                        int delta = (short)((wParam.ToInt64() >> 16) & 0xffff);

                        if (delta != 0)
                        {
                            if (delta > 0)
                                scrollViewer.LineRight();
                            else
                                scrollViewer.LineLeft();

                            handled = true;
                        }
                    }
                }
                catch
                {
                }

                return IntPtr.Zero;
            });
            // When the viewer has no presentation source, the hook is built but never added or
            // recorded.
            if (source == null) return;
            source.AddHook(hook);
            scrollViewer.SetValue(HookProperty, Tuple.Create(source, hook));
        }

        private static void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (sender is not ScrollViewer scrollViewer) return;

            // If the user holds SHIFT while scrolling, or if there's no vertical scrolling at all,
            // we'll treat the wheel movement as horizontal.
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift) ||
                (scrollViewer.ScrollableHeight == 0 && scrollViewer.ScrollableWidth > 0))
            {
                // A negative Delta, meaning the wheel rolled toward the user, moves right.
                // Example: with ScrollableHeight 0 and ScrollableWidth 300, a plain wheel turn
                // scrolls sideways; with any vertical range, only Shift does.
                if (e.Delta < 0)
                    scrollViewer.LineRight();
                else
                    scrollViewer.LineLeft();

                // Marking the event handled stops the ScrollViewer's own vertical wheel handling
                // for it.
                e.Handled = true;
            }
        }

        private static bool IsMouseOverScrollViewer(ScrollViewer scrollViewer)
        {
            var dependencyObject = Mouse.DirectlyOver as DependencyObject;
            // Only an element under the cursor inside this viewer's visual tree counts, so other
            // viewers in the same window ignore the message.
            return dependencyObject != null && scrollViewer.IsAncestorOf(dependencyObject);
        }
    }
}
