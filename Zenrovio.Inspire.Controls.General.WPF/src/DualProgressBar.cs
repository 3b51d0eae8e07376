/*
 * Shows two values against one track: the inherited Value and a second value, Value2, each drawn
 * as an indicator element sized to its fraction of the range. The static constructor registers the
 * dependency properties and the routed event held by the static readonly fields, and sets the
 * default style key to this type. OnApplyTemplate looks up the template parts. After that, changes
 * to either value, to Minimum or Maximum, or to the track's size all lead to
 * SetProgressBarIndicatorLength, and the track-size path then calls a virtual hook for subclasses.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Controls.General.WPF {
    [TemplatePart(Name = PART_TRACK, Type = typeof(FrameworkElement))]
    [TemplatePart(Name = PART_INDICATOR, Type = typeof(FrameworkElement))]
    [TemplatePart(Name = PART_INDICATOR2, Type = typeof(FrameworkElement))]
    public class DualProgressBar : RangeBase {
        static DualProgressBar() {

            // IndicatorBrush has no change callback, whereas Indicator2Brush forwards its changes
            // to a virtual hook.
            IndicatorBrushProperty = DependencyProperty.Register("IndicatorBrush", typeof(Brush), typeof(DualProgressBar),
                new FrameworkPropertyMetadata((System.Windows.PropertyChangedCallback)null));                

            Indicator2BrushProperty = DependencyProperty.Register("Indicator2Brush", typeof(Brush), typeof(DualProgressBar),
                new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnIndicator2BrushChanged)));

            // Value2 defaults to 0, binds two-way by default and is clamped by CoerceValue2Value
            // before its change callback runs.
            Value2Property =
                DependencyProperty.Register("Value2", typeof(double), typeof(DualProgressBar),
                    new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                        new PropertyChangedCallback(OnValue2Changed),
                        new CoerceValueCallback(CoerceValue2Value)));

            Value2ChangedEvent = EventManager.RegisterRoutedEvent("Value2Changed", RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<double>), typeof(DualProgressBar));

            OrientationProperty =
                DependencyProperty.Register("Orientation", typeof(System.Windows.Controls.Orientation), typeof(DualProgressBar),
                    new FrameworkPropertyMetadata(System.Windows.Controls.Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsMeasure,
                        new PropertyChangedCallback(OnOrientationChanged)));

            // The control looks up a style keyed by DualProgressBar. Subclasses that do not
            // override this metadata, such as DigitalVolumeControlDualProgressBar, use the same
            // key.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DualProgressBar),
                new FrameworkPropertyMetadata(typeof(DualProgressBar)));
        }


        public DualProgressBar() {
            IValueConverter isEnabledToOpacityConverter = new BooleanToDoubleConverter() {
                OnTrue = 1.0,
                OnFalse = 0.5
            };
            
            // Opacity follows the control's own IsEnabled one way, through the converter set to
            // 1.0 for true and 0.5 for false. Setting Opacity locally later replaces this binding.
            Binding binding = new Binding() { Mode = BindingMode.OneWay, RelativeSource = new RelativeSource(RelativeSourceMode.Self), Path = new PropertyPath("IsEnabled") { }, Converter = isEnabledToOpacityConverter };

            this.SetBinding(UIElement.OpacityProperty, binding);
        }

        #region IndicatorBrush

        public Brush IndicatorBrush {
            get { return (Brush)GetValue(IndicatorBrushProperty); }
            set { SetValue(IndicatorBrushProperty, value); }
        }


        public Brush Indicator2Brush {
            get { return (Brush)GetValue(Indicator2BrushProperty); }
            set { SetValue(Indicator2BrushProperty, value); }
        }

        private static void OnIndicator2BrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((DualProgressBar)d).OnIndicator2BrushChanged((Brush)e.OldValue, (Brush)e.NewValue);
        }

        protected virtual void OnIndicator2BrushChanged(Brush oldValue, Brush newValue) {
        }

        #endregion

        #region Value2

        public double Value2 {
            get { return (double)GetValue(Value2Property); }
            set { SetValue(Value2Property, value); }
        }

        private static void OnValue2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((DualProgressBar)d).OnValue2Changed((double)e.OldValue, (double)e.NewValue);
        }

        /// <summary>
        /// The bubbling Value2Changed event is raised before the resize, so handlers run while the
        /// indicators still show their previous lengths.
        /// </summary>
        protected virtual void OnValue2Changed(double oldValue, double newValue) {
            //Raise a routed event to notify that the Value property has changed value.
            RoutedPropertyChangedEventArgs<double> args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue);
            args.RoutedEvent = Value2ChangedEvent;
            RaiseEvent(args);

            //Update the progressbar indicator.
            SetProgressBarIndicatorLength();
        }

        /// <summary>
        /// Clamps Value2 into Minimum to Maximum. With Minimum 0 and Maximum 10, 12 becomes 10 and
        /// -1 becomes 0, and values in range are returned unchanged.
        /// </summary>
        private static object CoerceValue2Value(DependencyObject d, object value) {
            RangeBase rangeBase = (RangeBase)d;

            double lowerBound = rangeBase.Minimum;
            double valueToCoerce = (double)value;
            if (valueToCoerce < lowerBound) {
                return lowerBound;
            }

            double upperBound = rangeBase.Maximum;
            if (valueToCoerce > upperBound) {
                return upperBound;
            }

            return value;
        }

        //************************************************************************************

        /// <summary>
        /// Event raised when the vlaue of the <see cref="Value2"/> property is changed.
        /// </summary>
        public event RoutedEventHandler Value2Changed {
            add {
                AddHandler(Value2ChangedEvent, value);
            }
            remove {
                RemoveHandler(Value2ChangedEvent, value);
            }
        }

        #endregion

        #region Orientation

        public System.Windows.Controls.Orientation Orientation {
            get {
                return (System.Windows.Controls.Orientation)GetValue(OrientationProperty);
            }
            set {
                SetValue(OrientationProperty, value);
            }
        }

        private static void OnOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((DualProgressBar)d).OnOrientationChanged(e);
        }

        protected virtual void OnOrientationChanged(DependencyPropertyChangedEventArgs e) {            
        }

        #endregion

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();

            // A template can be applied more than once, so the handler is first removed from the
            // previous track. Otherwise the old track would keep resizing this control's
            // indicators.
            if (_track != null) {
                _track.SizeChanged -= OnTrackSizeChanged;
            }

            _track = this.GetTemplateChild(PART_TRACK) as FrameworkElement;
            if (_track != null) {
                _track.SizeChanged += OnTrackSizeChanged;
            }

            // Either indicator may be missing from the template, and the sizing code then skips
            // it.
            _indicator = this.GetTemplateChild(PART_INDICATOR) as FrameworkElement;

            _indicator2 = this.GetTemplateChild(PART_INDICATOR2) as FrameworkElement;
        }
        protected override void OnValueChanged(double oldValue, double newValue) {
            base.OnValueChanged(oldValue, newValue);

            // RangeBase has already clamped Value at this point. Value2 is re-coerced and both
            // indicators are resized.
            this.CoerceValue(Value2Property);
            SetProgressBarIndicatorLength();
        }

        protected override void OnMinimumChanged(double oldMinimum, double newMinimum) {
            base.OnMinimumChanged(oldMinimum, newMinimum);

            // A new Minimum can put Value2 outside the range. CoerceValue re-runs
            // CoerceValue2Value against the new bounds, and if Value2 moves, its change callback
            // raises Value2Changed and resizes before the call below.
            this.CoerceValue(Value2Property);
            SetProgressBarIndicatorLength();
        }

        protected override void OnMaximumChanged(double oldMaximum, double newMaximum) {
            base.OnMaximumChanged(oldMaximum, newMaximum);

            // Re-clamps Value2 against the new Maximum in the same way as for Minimum.
            this.CoerceValue(Value2Property);
            SetProgressBarIndicatorLength();
        }


        /// <summary>
        /// Empty hook that runs after the indicators have been resized for a new track size.
        /// Subclasses override it to lay out their own parts.
        /// </summary>
        protected virtual void OnTrackSizeChanged() {
        }

        /// <summary>
        /// Subscribed to the track's SizeChanged in OnApplyTemplate. It resizes the indicators
        /// first and then calls the hook.
        /// </summary>
        private void OnTrackSizeChanged(object sender, SizeChangedEventArgs e) {
            SetProgressBarIndicatorLength();
            OnTrackSizeChanged();
        }

        private void SetProgressBarIndicatorLength() {
            // Nothing is sized until the track part is found, and each indicator that was found is
            // sized on its own.
            if (_track != null) {
                double lowerBound = Minimum;
                double upperBound = Maximum;

                if (_indicator != null) {
                    double current = Value;
                    // When Minimum equals Maximum the bar is shown full instead of dividing by
                    // zero. With Minimum 0, Maximum 50 and Value 10 on a track 300 wide, the ratio
                    // is 0.2 and the width 60.
                    double ratio = upperBound == lowerBound ? 1.0 : (current - lowerBound) / (upperBound - lowerBound);

                    if (Orientation == System.Windows.Controls.Orientation.Horizontal) {
                        _indicator.Width = ratio * _track.ActualWidth;
                    } else {  
                        // In vertical orientation the height gets one extra unit, so Value at
                        // Minimum still gives a height of 1.
                        _indicator.Height = ratio * _track.ActualHeight + 1;
                    }
                }

                if (_indicator2 != null) {
                    // Value2 is sized by the same rule as Value, into the second indicator.
                    double current = Value2;
                    double ratio = upperBound == lowerBound ? 1.0 : (current - lowerBound) / (upperBound - lowerBound);

                    if (Orientation == System.Windows.Controls.Orientation.Horizontal) {
                        _indicator2.Width = ratio * _track.ActualWidth;
                    } else {
                        _indicator2.Height = ratio * _track.ActualHeight + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Gives subclasses the track part. It is null before the template is applied or when the
        /// template has no PART_Track.
        /// </summary>
        protected FrameworkElement Track {
            get {
                return _track;
            }
        }

        public static readonly DependencyProperty IndicatorBrushProperty;

        public static readonly DependencyProperty Indicator2BrushProperty;        

        public static readonly DependencyProperty Value2Property;
        public static readonly RoutedEvent Value2ChangedEvent;

        public static readonly DependencyProperty OrientationProperty;

        private const string PART_TRACK = "PART_Track";
        private const string PART_INDICATOR = "PART_Indicator";
        private const string PART_INDICATOR2 = "PART_Indicator2";

        private FrameworkElement _track;
        private FrameworkElement _indicator;
        private FrameworkElement _indicator2;
    }
}
