/*
 * Backs one drawn segment of a graph curve, exposing its points and dash pattern along with a
 * brush, stroke thickness and drop-shadow visibility that are computed from its own highlight flag
 * and the parent curve's state on every read. Because those appearance values are not stored, the
 * parent calls FirePropertyChanged_AppearanceProperties when its own state changes. The class also
 * runs a shimmer storyboard on this segment's Polyline, found by walking the parent's segment
 * elements to the one whose DataContext is this object. A three-value state records whether that
 * animation is off, has been requested while the polyline may not exist yet, or is running.
 */
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
    public class HighlightSegmentData : PropertyChangedViewModel
    {
        private enum ShimmerState
        {
            Off,
            TurningOn,
            On
        }

        private GraphCurveControl _parentCurve;
        private PointCollection _points;
        private DoubleCollection _strokeDashArray;
        private bool _isHighlighted;
        private ShimmerState _shimmerState;
        private Storyboard _sb;

        /// <summary>
        /// Fire PropertyChanged for the subset of bound data that affects the appearance of the highlighted segment.
        /// Does not fire for segment location.
        /// </summary>
        public void FirePropertyChanged_AppearanceProperties()
        {
            // The IsHighlighted setter raises only IsHighlighted, so the brush, thickness and
            // shadow values that depend on it are refreshed through this method.
            RaisePropertyChanged(() => Brush);
            RaisePropertyChanged(() => IsHighlighted);
            RaisePropertyChanged(() => DropShadowVisibility);
            RaisePropertyChanged(() => StrokeDashArray);
            RaisePropertyChanged(() => StrokeThickness);
        }

        /// <summary>
        /// Provides the visual representation for a single segment
        /// </summary>
        public HighlightSegmentData(GraphCurveControl parentCurve)
        {
            _parentCurve = parentCurve;
        }

        public PointCollection Points
        {
            get { return _points; }
            set
            {
                _points = value;
                RaisePropertyChanged(() => Points);
            }
        }

        public double StrokeThickness
        {
            get
            {
                // The highlighted thickness is used only when the curve is enabled, the segment is
                // highlighted, and the highlighted thickness is positive. For example, with a
                // highlighted thickness of 3 and a base thickness of 1, a highlighted segment on a
                // disabled curve still gets 1, as does any segment when the highlighted thickness
                // is 0.
                return
                    _parentCurve.IsEnabled && _parentCurve.HighlightedStrokeThickness > 0 && IsHighlighted
                    ? _parentCurve.HighlightedStrokeThickness
                    : _parentCurve.StrokeThickness;
            }
        }
        public Visibility DropShadowVisibility
        {
            get
            {
                // Hidden, unlike Collapsed, keeps the shadow's layout space while it is not shown.
                return
                    _parentCurve.ShowDropShadow && _parentCurve.IsEnabled && (IsHighlighted || _parentCurve.IsWholeCurveHighlighted)
                    ? Visibility.Visible
                    : Visibility.Hidden;
            }
        }
        public DoubleCollection StrokeDashArray
        {
            get { return _strokeDashArray; }
            set
            {
                _strokeDashArray = value;
                RaisePropertyChanged(() => StrokeDashArray);
            }
        }

        public Brush Brush
        {
            get
            {
                if (_parentCurve.IsEnabled)
                {
                    // On an enabled curve, any of the three highlight flags selects the highlight
                    // colour, or the base colour brush when the highlight colour is Transparent;
                    // otherwise the faded brush is used. A disabled curve uses the _disabledBrush
                    // resource whatever the highlight state.
                    return IsHighlighted || _parentCurve.IsWholeCurveHighlighted || _parentCurve.IsWholeCurveHighlightedTemp
                        ? (_parentCurve.HighlightColor != Colors.Transparent
                            ? (Brush) new SolidColorBrush(_parentCurve.HighlightColor)
                            : _parentCurve.GetBaseColorBrush())
                        : _parentCurve.GetFadedBrush();
                }
                else
                    return (Brush)_parentCurve.Resources["_disabledBrush"];
            }
        }

        public bool IsHighlighted
        {
            get
            {
                return _isHighlighted;
            }
            set
            {
                if (_isHighlighted != value)
                {
                    _isHighlighted = value;
                    RaisePropertyChanged(() => IsHighlighted);
                }
            }
        }

        public void UpdateShimmeringState()
        {
            // A storyboard built from an animation that the parent has since replaced is stopped,
            // which resets the state to Off so a new storyboard can be built from the current
            // animation.
            if (_sb != null && _sb.Children[0] != _parentCurve.ShimmerAnimation)
                EndShimmerAnimation();

            var show = false && !_isHighlighted && _parentCurve.IsEnabled;

            if (show && _shimmerState == ShimmerState.Off)
            {
                _shimmerState = ShimmerState.TurningOn;

                // If the polyline has not been generated yet, the start is queued at Background
                // priority so that layout can create it first.
                if (GetBoundHighlightSegmentPolyline() != null)
                    BeginShimmerAnimation();
                else
                    _parentCurve.Dispatcher.BeginInvoke((Action)delegate() { BeginShimmerAnimation(); }, DispatcherPriority.Background);
            }
            else if (!show && _shimmerState != ShimmerState.Off)
            {
                _shimmerState = ShimmerState.Off;
                EndShimmerAnimation();
            }
        }

        internal void BeginShimmerAnimation()
        {
            // The state may have gone back to Off between queuing and running, and in that case
            // the animation is not started.
            if (_shimmerState == ShimmerState.Off)
                return;

            var pl = GetBoundHighlightSegmentPolyline();
            if (pl != null)
            {
                var objAnimation = _parentCurve.ShimmerAnimation;
                // The parent's single ShimmerAnimation object is given the Stroke target path and
                // then started on this segment's polyline.
                Storyboard.SetTargetProperty(objAnimation, new PropertyPath(Shape.StrokeProperty));
                _sb = new Storyboard();
                _sb.Children.Add(objAnimation);
                _sb.Begin(pl);
                _shimmerState = ShimmerState.On;
            }
            else
                _shimmerState = ShimmerState.Off;
        }

        internal void EndShimmerAnimation()
        {
            if (_sb != null)
            {
                _sb.Stop();
                _sb = null;
            }
            _shimmerState = ShimmerState.Off;
        }

        /// <summary>
        /// Takes the first child three levels down from the parent's segment elements as a
        /// StackPanel, finds the child whose DataContext is this object, and returns the second
        /// child of that child's first Canvas as a Polyline. Any exception caused by an unexpected
        /// tree shape is caught, and null is returned, just as when no element matches.
        /// </summary>
        private Polyline GetBoundHighlightSegmentPolyline()
        {
            try
            {
                var segmentElements = _parentCurve._highlightSegmentElements;
                var childCount = VisualTreeHelper.GetChildrenCount(segmentElements);

                var stackPanel = (StackPanel)VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(segmentElements, 0), 0), 0);
                var regionElements = stackPanel.Children;
                foreach (FrameworkElement region in regionElements)
                {
                    object dataContext = region.DataContext;
                    if (dataContext == this)
                    {
                        Canvas canvas = (Canvas)VisualTreeHelper.GetChild(region, 0);
                        return canvas.Children[1] as Polyline;
                    }
                }
            }
            catch { }
            return null;
        }
    }
}
