/*
 * Adds an integer selection range, SelectionRangeMinimum to SelectionRangeMaximum, to the dual
 * progress bar and draws it by setting the margins of a template element laid over the track. One
 * shared coercion callback clamps both ends to the control's Minimum and Maximum. Each change
 * raises a bubbling routed event and then re-lays the element. RefreshSelectionRange runs on range
 * changes, on selection changes and from the base class's track-size hook, so the element follows
 * the track as it resizes.
 */
#region Directives

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

#endregion

namespace Zenrovio.Inspire.Controls.General.WPF {

    /// <summary>
    /// A template may supply a FrameworkElement named PART_SelectionRange. Without it the selection
    /// properties still coerce and raise events, but nothing is positioned.
    /// </summary>
    [System.Windows.TemplatePart(Name = PART_SELECTION_RANGE, Type = typeof(FrameworkElement))]
    public class DigitalVolumeControlDualProgressBar : DualProgressBar {

        #region Constructor

        public DigitalVolumeControlDualProgressBar() : base() {
        }

        #endregion

        #region Members

        /// <summary>
        /// Defaults to 0 and binds two-way by default. Coercion runs before the change callback, so
        /// handlers see only values clamped to the Minimum and Maximum in force at that moment.
        /// </summary>
        public static readonly DependencyProperty SelectionRangeMinimumProperty =
            DependencyProperty.Register("SelectionRangeMinimum", typeof(int), typeof(DigitalVolumeControlDualProgressBar),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    new PropertyChangedCallback(OnSelectionRangeMinimumChanged), new CoerceValueCallback(CoerceSelectionRangeValue)));

        #endregion

        #region Methods

        static DigitalVolumeControlDualProgressBar() {
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();

            // This is null when the template has no PART_SelectionRange, and RefreshSelectionRange
            // checks for that.
            _selectionRange = this.GetTemplateChild(PART_SELECTION_RANGE) as FrameworkElement;
        }

        /// <summary>
        /// A new Minimum can leave either selection end outside the range, so the refresh
        /// re-coerces both ends before laying out.
        /// </summary>
        protected override void OnMinimumChanged(double oldMinimum, double newMinimum) {
            base.OnMinimumChanged(oldMinimum, newMinimum);

            RefreshSelectionRange();
        }

        /// <summary>
        /// A lowered Maximum re-clamps both ends. For example, Maximum going from 100 to 80 moves a
        /// SelectionRangeMaximum of 90 to 80.
        /// </summary>
        protected override void OnMaximumChanged(double oldMaximum, double newMaximum) {
            base.OnMaximumChanged(oldMaximum, newMaximum);

            RefreshSelectionRange();
        }

        /// <summary>
        /// The base calls this hook after resizing its indicators, so the margins are recomputed
        /// from the new track width or height.
        /// </summary>
        protected override void OnTrackSizeChanged() {
            RefreshSelectionRange();
        }

        #endregion

        #region Events

        #endregion

        #region Properties

        public int SelectionRangeMinimum {
            get {
                // The stored value is an int, because the property is registered as int and the
                // coercion returns either the incoming int or an int cast of a bound.
                return Convert.ToInt32(GetValue(SelectionRangeMinimumProperty), CultureInfo.InvariantCulture);
            }
            set {
                SetValue(SelectionRangeMinimumProperty, value);
            }
        }

        private static void OnSelectionRangeMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((DigitalVolumeControlDualProgressBar)d).OnSelectionRangeMinimumChanged((int)e.OldValue, (int)e.NewValue);
        }

        /// <summary>
        /// Raises the routed event, then re-lays the element. The nested RefreshSelectionRange
        /// re-coerces a value that is already clamped, which leaves it unchanged and raises no
        /// further event.
        /// </summary>
        protected virtual void OnSelectionRangeMinimumChanged(int oldValue, int newValue) {
            //Raise a routed event to notify that the SelectionRangeMinimum property has changed value.
            RoutedPropertyChangedEventArgs<int> args = new RoutedPropertyChangedEventArgs<int>(oldValue, newValue);
            args.RoutedEvent = SelectionRangeMinimumChangedEvent;
            RaiseEvent(args);

            RefreshSelectionRange();
        }

        /// <summary>
        /// Event raised when the vlaue of the <see cref="SelectionRangeMinimum"/> property is changed.
        /// </summary>
        public event RoutedEventHandler SelectionRangeMinimumChanged {
            add {
                AddHandler(SelectionRangeMinimumChangedEvent, value);
            }
            remove {
                RemoveHandler(SelectionRangeMinimumChangedEvent, value);
            }
        }

        public static readonly RoutedEvent SelectionRangeMinimumChangedEvent =
            EventManager.RegisterRoutedEvent("SelectionRangeMinimumChanged", RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<int>), typeof(ThermometersDualProgressBar));

        //*****************************************************************************************

        public static readonly DependencyProperty SelectionRangeMaximumProperty =
            DependencyProperty.Register("SelectionRangeMaximum", typeof(int), typeof(DigitalVolumeControlDualProgressBar),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    new PropertyChangedCallback(OnSelectionRangeMaximumChanged), new CoerceValueCallback(CoerceSelectionRangeValue)));

        public int SelectionRangeMaximum {
            get {
                return Convert.ToInt32(GetValue(SelectionRangeMaximumProperty), CultureInfo.InvariantCulture);
            }
            set {
                SetValue(SelectionRangeMaximumProperty, value);
            }
        }

        private static void OnSelectionRangeMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((DigitalVolumeControlDualProgressBar)d).OnSelectionRangeMaximumChanged((int)e.OldValue, (int)e.NewValue);
        }

        protected virtual void OnSelectionRangeMaximumChanged(int oldValue, int newValue) {
            //Raise a routed event to notify that the SelectionRangeMaximum property has changed value.
            RoutedPropertyChangedEventArgs<int> args = new RoutedPropertyChangedEventArgs<int>(oldValue, newValue);
            args.RoutedEvent = SelectionRangeMaximumChangedEvent;
            RaiseEvent(args);

            RefreshSelectionRange();
        }

        /// <summary>
        /// Event raised when the vlaue of the <see cref="SelectionRangeMaximum"/> property is changed.
        /// </summary>
        public event RoutedEventHandler SelectionRangeMaximumChanged {
            add {
                AddHandler(SelectionRangeMaximumChangedEvent, value);
            }
            remove {
                RemoveHandler(SelectionRangeMaximumChangedEvent, value);
            }
        }

        public static readonly RoutedEvent SelectionRangeMaximumChangedEvent =
            EventManager.RegisterRoutedEvent("SelectionRangeMaximumChanged", RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<int>), typeof(ThermometersDualProgressBar));

        #region SelectionRangeBrush

        public static readonly DependencyProperty SelectionRangeBrushProperty =
            DependencyProperty.Register("SelectionRangeBrush", typeof(Brush), typeof(DigitalVolumeControlDualProgressBar),
                new FrameworkPropertyMetadata(null, OnSelectionRangeBrushChanged));

        public Brush SelectionRangeBrush {
            get {
                return (Brush)GetValue(SelectionRangeBrushProperty);
            }
            set {
                SetValue(SelectionRangeBrushProperty, value);
            }
        }

        private static void OnSelectionRangeBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((DigitalVolumeControlDualProgressBar)d).OnSelectionRangeBrushChanged((Brush)e.OldValue, (Brush)e.NewValue);
        }

        protected virtual void OnSelectionRangeBrushChanged(Brush oldValue, Brush newValue) {
        }

        #endregion

        /// <summary>
        /// Both selection properties use this callback to clamp the incoming int to Minimum and
        /// Maximum, truncating the bound to int. With Minimum 0 and Maximum 100, 130 returns 100,
        /// -5 returns 0 and 40 is returned as is.
        /// </summary>
        private static object CoerceSelectionRangeValue(DependencyObject d, object value) {

            // The cast succeeds for this control because DualProgressBar derives from RangeBase.
            System.Windows.Controls.Primitives.RangeBase dragablz = (System.Windows.Controls.Primitives.RangeBase)d;

            double lower = dragablz.Minimum;
            double current = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            if (current < lower) {
                return (int)lower;
            }

            double upper = dragablz.Maximum;
            if (current > upper) {
                return (int)upper;
            }

            return value;
        }

        #region Layout

        /// <summary>
        /// Coerces both ends first so the ratios below use values inside the current range. Nothing
        /// is laid out until the base has found a track.
        /// </summary>
        private void RefreshSelectionRange() {

            this.CoerceValue(SelectionRangeMinimumProperty);
            this.CoerceValue(SelectionRangeMaximumProperty);

            if (Track != null) {
                var lowerBound = this.Minimum;
                var upperBound = this.Maximum;

                if (_selectionRange != null) {
                    // This is the fraction of the range cut off below the selection, and the
                    // equality test skips the division when the selection starts at Minimum. With
                    // Minimum 0, Maximum 100 and SelectionRangeMinimum 20 it is 0.2.
                    var ratioLower = this.SelectionRangeMinimum == lowerBound
                        ? 0
                        : (this.SelectionRangeMinimum - lowerBound) / (upperBound - lowerBound);
                    // This is the fraction cut off above the selection, measured down from
                    // Maximum. With Maximum 100 and SelectionRangeMaximum 70 it is 0.3.
                    var ratioUpper = this.SelectionRangeMaximum == upperBound
                        ? 0
                        : (upperBound - this.SelectionRangeMaximum) / (upperBound - lowerBound);

                    // With the numbers above and a track 200 wide, the left margin is 40 and the
                    // right margin is 60, so the element covers 40 to 140.
                    if (this.Orientation == System.Windows.Controls.Orientation.Horizontal) {
                        _selectionRange.Margin = new Thickness(ratioLower * Track.ActualWidth, 0, ratioUpper * Track.ActualWidth, 0);
                    }
                    else {
                        // Vertically, the lower fraction becomes the bottom margin and the upper
                        // fraction the top margin, so low values sit at the bottom of the track.
                        _selectionRange.Margin = new Thickness(0, ratioUpper * Track.ActualHeight, 0, ratioLower * Track.ActualHeight);
                    }
                }
            }
        }

        #endregion

        #endregion

        #region Variables

        private const string PART_SELECTION_RANGE = "PART_SelectionRange";
        private FrameworkElement _selectionRange;

        #endregion
    }
}
