/*
 * Overlays four gradient strips on the edges of a ScrollViewer's content area and fades each one
 * in when more content lies beyond that edge. Enabling the attached property defers the work to
 * the first Loaded event. That event looks up the template's container grid and adds the strips
 * over the content. Each ScrollChanged then rechecks all four edges and animates their opacity.
 * The fade colour is read once, at attach time, so changing it later does not recolour strips
 * already added.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows;
using System.Windows.Shapes;

namespace Zenrovio.Shared.Controls.WPF.Behaviors
{
    public static class ScrollViewerFadeBehavior
    {
        #region Attached Properties

        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached(
                "IsEnabled",
                typeof(bool),
                typeof(ScrollViewerFadeBehavior),
                new PropertyMetadata(false, OnIsEnabled));

        /// <summary>
        /// Only the RGB channels are used; the strips always run from fully opaque to fully
        /// transparent, whatever this colour's alpha is.
        /// </summary>
        public static readonly DependencyProperty FadeBaseColorProperty =
            DependencyProperty.RegisterAttached(
                "FadeBaseColor",
                typeof(Color),
                typeof(ScrollViewerFadeBehavior),
                new PropertyMetadata(Colors.White));

        public static bool GetIsEnabled(DependencyObject obj) => (bool)obj.GetValue(IsEnabledProperty);
        public static void SetIsEnabled(DependencyObject obj, bool value) => obj.SetValue(IsEnabledProperty, value);

        public static Color GetFadeBaseColor(DependencyObject obj) => (Color)obj.GetValue(FadeBaseColorProperty);
        public static void SetFadeBaseColor(DependencyObject obj, Color value) => obj.SetValue(FadeBaseColorProperty, value);

        #endregion

        /// <summary>
        /// Only a true value subscribes; setting it back to false neither unsubscribes nor removes
        /// strips already added.
        /// </summary>
        private static void OnIsEnabled(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not ScrollViewer scrollViewer) return;

            if ((bool)e.NewValue)
            {
                scrollViewer.Loaded += ScrollViewer_Loaded;
            }
        }

        private static void ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is not ScrollViewer scrollViewer)
                return;

            Attach(scrollViewer);
            // The handler removes itself, so a later Loaded event does not add a second set of
            // strips.
            scrollViewer.Loaded -= ScrollViewer_Loaded;
        }

        private static void Attach(ScrollViewer scrollViewer)
        {
            // Templates without a Grid of this name get no fades and no ScrollChanged handler.
            var scrollContentPresenterContainer = scrollViewer.Template.FindName("PART_ScrollContentPresenterContainer", scrollViewer) as Grid;

            if (scrollContentPresenterContainer == null)
                return;

            var baseColor = GetFadeBaseColor(scrollViewer);

            var topFade = CreateVerticalFade(VerticalAlignment.Top, baseColor);
            var bottomFade = CreateVerticalFade(VerticalAlignment.Bottom, baseColor);
            var leftFade = CreateHorizontalFade(HorizontalAlignment.Left, baseColor);
            var rightFade = CreateHorizontalFade(HorizontalAlignment.Right, baseColor);

            // The strips are added after the existing children, so they draw over the content. No
            // row or column is set, so they sit in the grid's first cell.
            scrollContentPresenterContainer.Children.Add(topFade);
            scrollContentPresenterContainer.Children.Add(bottomFade);
            scrollContentPresenterContainer.Children.Add(leftFade);
            scrollContentPresenterContainer.Children.Add(rightFade);

            // The strips start at opacity 0 and stay hidden until the first ScrollChanged, which
            // also fires when the extent or viewport size changes.
            scrollViewer.ScrollChanged += (s, e) =>
            {
                AnimateFade(topFade, scrollViewer.VerticalOffset > 0);
                // Example: with ScrollableHeight 400, an offset of 0 hides the top strip and shows
                // the bottom one, and an offset of 400 does the reverse.
                AnimateFade(bottomFade, scrollViewer.VerticalOffset < scrollViewer.ScrollableHeight);
                AnimateFade(leftFade, scrollViewer.HorizontalOffset > 0);
                AnimateFade(rightFade, scrollViewer.HorizontalOffset < scrollViewer.ScrollableWidth);
            };
        }

        private static Rectangle CreateVerticalFade(VerticalAlignment alignment, Color baseColor)
        {
            // Hit testing is off, so clicks and wheel input reach the content under the 30-pixel
            // strip.
            var rect = new Rectangle
            {
                Height = 30,
                VerticalAlignment = alignment,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                IsHitTestVisible = false,
                Opacity = 0
            };

            // The opaque stop sits at the outer edge. For Top the gradient runs from y=0 down to
            // y=1; for Bottom the points are swapped, so it is opaque at the bottom edge.
            rect.Fill = new LinearGradientBrush
            {
                StartPoint = alignment == VerticalAlignment.Top ? new Point(0, 0) : new Point(0, 1),
                EndPoint = alignment == VerticalAlignment.Top ? new Point(0, 1) : new Point(0, 0),
                GradientStops = new GradientStopCollection
            {
                new GradientStop(System.Windows.Media.Color.FromArgb(255, baseColor.R, baseColor.G, baseColor.B), 0),
                new GradientStop(System.Windows.Media.Color.FromArgb(0, baseColor.R, baseColor.G, baseColor.B), 1)
            }
            };

            return rect;
        }

        private static Rectangle CreateHorizontalFade(HorizontalAlignment alignment, Color baseColor)
        {
            var rect = new Rectangle
            {
                Width = 30,
                HorizontalAlignment = alignment,
                VerticalAlignment = VerticalAlignment.Stretch,
                IsHitTestVisible = false,
                Opacity = 0
            };

            // Same on the x axis: Left is opaque at x=0 and Right at x=1.
            rect.Fill = new LinearGradientBrush
            {
                StartPoint = alignment == HorizontalAlignment.Left ? new Point(0, 0) : new Point(1, 0),
                EndPoint = alignment == HorizontalAlignment.Left ? new Point(1, 0) : new Point(0, 0),
                GradientStops = new GradientStopCollection
            {
                new GradientStop(System.Windows.Media.Color.FromArgb(255, baseColor.R, baseColor.G, baseColor.B), 0),
                new GradientStop(System.Windows.Media.Color.FromArgb(0, baseColor.R, baseColor.G, baseColor.B), 1)
            }
            };

            return rect;
        }

        private static void AnimateFade(UIElement element, bool visible)
        {
            double targetOpacity = visible ? 1 : 0;
            // With no From value, each animation starts from the current, possibly mid-fade,
            // opacity. BeginAnimation replaces any running animation, so rapid scroll events don't
            // make the strips jump.
            var animation = new DoubleAnimation
            {
                To = targetOpacity,
                Duration = TimeSpan.FromMilliseconds(150),
                EasingFunction = new QuadraticEase()
            };

            element.BeginAnimation(UIElement.OpacityProperty, animation);
        }
    }
}
