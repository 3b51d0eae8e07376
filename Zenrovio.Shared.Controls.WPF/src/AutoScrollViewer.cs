/*
 * Fits a scroll viewer's content to the viewport and turns scroll bars on only once the content
 * would fall below a minimum size. Minimum sizes and "always scroll" flags come from the viewer's
 * own properties or from attached properties on descendants, found by depth-first searches that
 * skip nested AutoScrollViewer subtrees. After each layout pass, LayoutUpdated recomputes the
 * read-only effective values. A change to one of them, to a minimum property or to the viewer's
 * size calls ReEvaluate, which sets the content's Min/Max sizes and then repeats scroll bar
 * updates until their computed visibility settles.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zenrovio.Shared.Controls.WPF;

public class AutoScrollViewer : ScrollViewer
{
    /// <summary>
    /// Viewer-wide fallback for the content height minimum, used only when no element at or below
    /// the viewer sets OverrideMinContentHeight; ReEvaluate reads EffectiveMinContentHeight, which
    /// picks up a new value here only in the next LayoutUpdated.
    /// </summary>
    public static readonly DependencyProperty MinContentHeightProperty =
        DependencyProperty.Register(
            "MinContentHeight",
            typeof(double),
            typeof(AutoScrollViewer),
            new UIPropertyMetadata {PropertyChangedCallback = MinSizeChanged});

    public static readonly DependencyProperty MinContentWidthProperty =
        DependencyProperty.Register(
            "MinContentWidth",
            typeof(double),
            typeof(AutoScrollViewer),
            new UIPropertyMetadata {PropertyChangedCallback = MinSizeChanged});

    /// <summary>
    ///     Indicates the minimum content height of the scroll viewer's child.
    ///     The effective minimum height is equal to this property, unless
    ///     <see cref="OverrideMinContentHeightProperty" /> is set on a child element.
    /// </summary>
    public double MinContentHeight
    {
        get { return (double) GetValue(MinContentHeightProperty); }
        set { SetValue(MinContentHeightProperty, value); }
    }

    /// <summary>
    ///     Indicates the minimum content width of the scroll viewer's child.
    ///     The effective minimum width is equal to this property, unless
    ///     <see cref="OverrideMinContentWidthProperty" /> is set on a child element.
    /// </summary>
    public double MinContentWidth
    {
        get { return (double) GetValue(MinContentWidthProperty); }
        set { SetValue(MinContentWidthProperty, value); }
    }

    /// <summary>
    /// Shared change callback for both minimum properties; it re-applies sizing with the effective
    /// minimums current at that moment.
    /// </summary>
    protected static void MinSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((AutoScrollViewer) d).ReEvaluate();
    }

    /// <summary>
    /// NaN, the default, marks the override as unset, which lets the search tell it apart from an
    /// explicit 0 and keep looking deeper.
    /// </summary>
    public static readonly DependencyProperty OverrideMinContentHeightProperty =
        DependencyProperty.RegisterAttached(
            "OverrideMinContentHeight",
            typeof(double),
            typeof(AutoScrollViewer),
            new UIPropertyMetadata(double.NaN));

    public static void SetOverrideMinContentHeight(UIElement element, double value)
    {
        element.SetValue(OverrideMinContentHeightProperty, value);
    }

    public static double GetOverrideMinContentHeight(UIElement element)
    {
        return (double) element.GetValue(OverrideMinContentHeightProperty);
    }

    /// <summary>
    ///     Recursively finds usage of <see cref="OverrideMinContentHeightProperty" /> until one is found.
    ///     This searches from the current attached property on down through the whole
    ///     <see cref="VisualTreeHelper" />
    /// </summary>
    /// <param name="element">
    ///     The starting object to look under. This can be any <see cref="DependencyObject" />
    ///     including not-derived from <see cref="UIElement" />
    /// </param>
    /// <returns>The found attached property</returns>
    public double GetEffectiveMinContentHeight(DependencyObject element)
    {
        // The element's own value comes first; when it is set, descendants are not consulted.
        var result = (double) element.GetValue(OverrideMinContentHeightProperty);

        if (double.IsNaN(result))
        {
            var childrenCount = VisualTreeHelper.GetChildrenCount(element);
            for (var i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                // A nested AutoScrollViewer handles overrides in its own subtree, so those
                // elements never affect this viewer.
                if (child is AutoScrollViewer)
                    continue;
                result = GetEffectiveMinContentHeight(child);
                // Depth-first, first match wins: if child 0's subtree holds 400 and child 1 holds
                // 200, the result is 400; if nothing is found the result stays NaN.
                if (!double.IsNaN(result))
                    break;
            }
        }

        return result;
    }

    public static readonly DependencyProperty OverrideMinContentWidthProperty =
        DependencyProperty.RegisterAttached(
            "OverrideMinContentWidth",
            typeof(double),
            typeof(AutoScrollViewer),
            new UIPropertyMetadata(double.NaN));

    public static void SetOverrideMinContentWidth(UIElement element, double value)
    {
        element.SetValue(OverrideMinContentWidthProperty, value);
    }

    public static double GetOverrideMinContentWidth(UIElement element)
    {
        return (double) element.GetValue(OverrideMinContentWidthProperty);
    }

    /// <summary>
    ///     Recursively finds usage of <see cref="OverrideMinContentWidthProperty" /> until one is found.
    ///     This searches from the current attached property on down through the whole
    ///     <see cref="VisualTreeHelper" />
    /// </summary>
    /// <param name="element">
    ///     The starting object to look under. This can be any <see cref="DependencyObject" />
    ///     including not-derived from <see cref="UIElement" />
    /// </param>
    /// <returns>The found attached property</returns>
    public double GetEffectiveMinContentWidth(DependencyObject element)
    {
        var result = (double) element.GetValue(OverrideMinContentWidthProperty);

        if (double.IsNaN(result))
        {
            var childrenCount = VisualTreeHelper.GetChildrenCount(element);
            for (var i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child is AutoScrollViewer)
                    continue;
                result = GetEffectiveMinContentWidth(child);
                if (!double.IsNaN(result))
                    break;
            }
        }

        return result;
    }

    /// <summary>
    /// Holds the found height override, or MinContentHeight when the search finds none; only
    /// LayoutUpdated sets it, AffectsMeasure requests a new measure pass on change, and the
    /// callback re-applies sizing.
    /// </summary>
    private static readonly DependencyPropertyKey
        EffectiveMinContentHeightKey = DependencyProperty.RegisterReadOnly(
            "EffectiveMinContentHeight",
            typeof(double),
            typeof(AutoScrollViewer),
            new FrameworkPropertyMetadata
            (
                default(double),
                FrameworkPropertyMetadataOptions.AffectsMeasure,
                EffectiveMinContentSize_Changed
            ));

    public double EffectiveMinContentHeight
    {
        get { return (double) GetValue(EffectiveMinContentHeightKey.DependencyProperty); }
        private set { SetValue(EffectiveMinContentHeightKey, value); }
    }

    private static readonly DependencyPropertyKey
        EffectiveMinContentWidthKey = DependencyProperty.RegisterReadOnly(
            "EffectiveMinContentWidth",
            typeof(double),
            typeof(AutoScrollViewer),
            new FrameworkPropertyMetadata
            (
                default(double),
                FrameworkPropertyMetadataOptions.AffectsMeasure,
                EffectiveMinContentSize_Changed
            ));

    public double EffectiveMinContentWidth
    {
        get { return (double) GetValue(EffectiveMinContentWidthKey.DependencyProperty); }
        private set { SetValue(EffectiveMinContentWidthKey, value); }
    }

    /// <summary>
    /// Runs only when the effective value actually changes, so repeated layout passes with the same
    /// result do not re-run ReEvaluate.
    /// </summary>
    private static void EffectiveMinContentSize_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((AutoScrollViewer) d).ReEvaluate();
    }

    /// <summary>
    /// When true on any element inside the content, the vertical bar stays visible and the
    /// content's height cap is removed, whatever the sizes.
    /// </summary>
    public static readonly DependencyProperty AlwaysAllowVerticalScrollingProperty =
        DependencyProperty.RegisterAttached(
            "AlwaysAllowVerticalScrolling",
            typeof(bool),
            typeof(AutoScrollViewer),
            new UIPropertyMetadata());

    public static void SetAlwaysAllowVerticalScrolling(UIElement element, bool value)
    {
        element.SetValue(AlwaysAllowVerticalScrollingProperty, value);
    }

    public static bool GetAlwaysAllowVerticalScrolling(UIElement element)
    {
        return (bool) element.GetValue(AlwaysAllowVerticalScrollingProperty);
    }

    public static bool ShouldAllowVerticalScrolling(DependencyObject element)
    {
        var result = (bool) element.GetValue(AlwaysAllowVerticalScrollingProperty);

        // Any true in the subtree wins, so the order of children does not matter; false everywhere
        // yields false.
        if (!result)
        {
            var childrenCount = VisualTreeHelper.GetChildrenCount(element);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child is AutoScrollViewer)
                    continue;
                if (ShouldAllowVerticalScrolling(child))
                    return true;
            }
        }

        return result;
    }

    public static readonly DependencyProperty AlwaysAllowHorizontalScrollingProperty =
        DependencyProperty.RegisterAttached(
            "AlwaysAllowHorizontalScrolling",
            typeof(bool),
            typeof(AutoScrollViewer),
            new UIPropertyMetadata());

    public static void SetAlwaysAllowHorizontalScrolling(UIElement element, bool value)
    {
        element.SetValue(AlwaysAllowHorizontalScrollingProperty, value);
    }

    public static bool GetAlwaysAllowHorizontalScrolling(UIElement element)
    {
        return (bool) element.GetValue(AlwaysAllowHorizontalScrollingProperty);
    }

    public static bool ShouldAllowHorizontalScrolling(DependencyObject element)
    {
        var result = (bool) element.GetValue(AlwaysAllowHorizontalScrollingProperty);

        if (!result)
        {
            var childrenCount = VisualTreeHelper.GetChildrenCount(element);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child is AutoScrollViewer)
                    continue;
                if (ShouldAllowHorizontalScrolling(child))
                    return true;
            }
        }

        return result;
    }

    /// <summary>
    /// Recomputed on each LayoutUpdated; when true, ReEvaluate leaves content MaxWidth unbounded
    /// and keeps the horizontal bar visible.
    /// </summary>
    private static readonly DependencyPropertyKey
        IsHorizontalScrollingAllowedKey = DependencyProperty.RegisterReadOnly(
            "IsHorizontalScrollingAllowed",
            typeof(bool),
            typeof(AutoScrollViewer),
            new FrameworkPropertyMetadata
            (
                false,
                FrameworkPropertyMetadataOptions.AffectsMeasure,
                IsScrollingAllowed_Changed
            ));

    public bool IsHorizontalScrollingAllowed
    {
        get { return (bool) GetValue(IsHorizontalScrollingAllowedKey.DependencyProperty); }
        private set { SetValue(IsHorizontalScrollingAllowedKey, value); }
    }

    private static readonly DependencyPropertyKey
        IsVerticalScrollingAllowedKey = DependencyProperty.RegisterReadOnly(
            "IsVerticalScrollingAllowed",
            typeof(bool),
            typeof(AutoScrollViewer),
            new FrameworkPropertyMetadata
            (
                false,
                FrameworkPropertyMetadataOptions.AffectsMeasure,
                IsScrollingAllowed_Changed
            ));

    public bool IsVerticalScrollingAllowed
    {
        get { return (bool) GetValue(IsVerticalScrollingAllowedKey.DependencyProperty); }
        private set { SetValue(IsVerticalScrollingAllowedKey, value); }
    }

    private static void IsScrollingAllowed_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var sv = d as AutoScrollViewer;
        sv.ReEvaluate();
    }

    public AutoScrollViewer()
    {
        // ReEvaluate detaches the SizeChanged handler while it resizes content and attaches it
        // again before returning.
        SizeChanged += AutoScrollViewer_SizeChanged;
        LayoutUpdated += AutoScrollViewer_LayoutUpdated;
    }

    /// <summary>
    /// LayoutUpdated follows any layout pass on the dispatcher, so this recomputes every derived
    /// value each time and relies on the change callbacks to call ReEvaluate only when a value
    /// differs.
    /// </summary>
    private void AutoScrollViewer_LayoutUpdated(object sender, EventArgs e)
    {
        var content = Content as FrameworkElement;
        // The scrolling flags are searched from Content, so a flag set on the viewer itself is not
        // read; with no FrameworkElement content both flags are false.
        IsVerticalScrollingAllowed = content != null && ShouldAllowVerticalScrolling(content);
        IsHorizontalScrollingAllowed = content != null && ShouldAllowHorizontalScrolling(content);

        // The minimum search starts at the viewer itself, so an override attached to the viewer
        // also counts; NaN means none was found and the viewer-wide minimum applies.
        var effMinHeight = GetEffectiveMinContentHeight(this);
        EffectiveMinContentHeight = double.IsNaN(effMinHeight) ? MinContentHeight : effMinHeight;

        var effMinWidth = GetEffectiveMinContentWidth(this);
        EffectiveMinContentWidth = double.IsNaN(effMinWidth) ? MinContentWidth : effMinWidth;
    }

    private void AutoScrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        ReEvaluate();
    }

    /// <summary>
    /// Scrolls to the top-left, disables both bars and forces a synchronous layout, so ReEvaluate
    /// starts from a no-scroll state and turns on only the bars the current sizes need.
    /// </summary>
    public void Reset()
    {
        ScrollToTop();
        ScrollToLeftEnd();
        VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
        HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
        UpdateLayout();
        ReEvaluate();
    }

    private void ReEvaluate()
    {
        // Detached so that size changes caused here do not re-enter ReEvaluate; both return paths
        // attach it again.
        SizeChanged -= AutoScrollViewer_SizeChanged;
        var content = Content as FrameworkElement;
        // The viewer is not laid out yet or has no area, so it shows no bars and leaves the
        // content limits as they were.
        if (ActualHeight <= 0 || ActualWidth <= 0)
        {
            VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            SizeChanged += AutoScrollViewer_SizeChanged;
            return;
        }

        if (content != null)
        {
            // Min/Max sizes apply to the content box without its margin, so the margins are
            // subtracted from the minimum and from the viewer's width and height.
            var conHorzMargins = content.Margin.Left + content.Margin.Right;
            var conVertMargins = content.Margin.Bottom + content.Margin.Top;
            content.MinWidth = Math.Max(0, EffectiveMinContentWidth - conHorzMargins);
            // With EffectiveMinContentWidth 300 and margins 10+10, MinWidth is 280; at ActualWidth
            // 250 MaxWidth is pinned to 280, so the content keeps its minimum and overflows; at
            // ActualWidth 500 MaxWidth is 480 and the content fits; allowed horizontal scrolling
            // makes MaxWidth unbounded.
            content.MaxWidth = IsHorizontalScrollingAllowed
                ? double.PositiveInfinity
                : ActualWidth < EffectiveMinContentWidth
                    ? content.MinWidth
                    : Math.Max(0, ActualWidth - conHorzMargins);
            content.MinHeight = Math.Max(0, EffectiveMinContentHeight - conVertMargins);
            content.MaxHeight = IsVerticalScrollingAllowed
                ? double.PositiveInfinity
                : ActualHeight < EffectiveMinContentHeight
                    ? content.MinHeight
                    : Math.Max(0, ActualHeight - conVertMargins);
        }

        SizeChanged += AutoScrollViewer_SizeChanged;
        Visibility scrollVisibility;
        Visibility oldScroll;
        // A visible bar shrinks the other viewport dimension: a vertical bar can push
        // ViewportWidth below EffectiveMinContentWidth and bring in the horizontal bar, which then
        // reduces ViewportHeight, so the loop repeats until an iteration ends with both computed
        // visibilities as they were at its start.
        do
        {
            oldScroll = ComputedVerticalScrollBarVisibility;
            scrollVisibility = ComputedHorizontalScrollBarVisibility;
            VerticalScrollBarVisibility =
                IsVerticalScrollingAllowed || ViewportHeight < EffectiveMinContentHeight
                    ? ScrollBarVisibility.Visible
                    : ScrollBarVisibility.Disabled;
            // Forces layout now so that the ViewportWidth test below reflects the vertical bar
            // just set.
            UpdateLayout();
            HorizontalScrollBarVisibility =
                IsHorizontalScrollingAllowed || ViewportWidth < EffectiveMinContentWidth
                    ? ScrollBarVisibility.Visible
                    : ScrollBarVisibility.Disabled;
            UpdateLayout();
        } while (ComputedVerticalScrollBarVisibility != oldScroll ||
                 ComputedHorizontalScrollBarVisibility != scrollVisibility);

        // Refreshes the viewer's scroll extent, viewport and offset after the bar and content
        // changes above.
        InvalidateScrollInfo();
    }
}
