/*
 * A vertical level meter built on RangeBase. It publishes a read-only FillHeight in pixels, scaled
 * from Value over the Minimum–Maximum range against the actual height of the template's PART_Bar
 * element. It also publishes a Labels collection of intermediate tick values, spaced by either
 * Steps or StepSize. Changes to Value, Minimum or Maximum, and resizes of the bar, recompute the
 * fill. Range and step changes rebuild the labels. The bar is looked up only on Loaded, so
 * FillHeight stays 0 until then.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// The template must supply this element; its ActualHeight is the pixel scale for FillHeight.
    /// </summary>
    [TemplatePart(Name = "PART_Bar", Type = typeof(FrameworkElement))]
    public class LevelMeter : RangeBase
    {
        /// <summary>
        /// Number of equal intervals the range is split into; only values above 1 produce labels.
        /// </summary>
        public static readonly DependencyProperty StepsProperty =
            DependencyProperty.Register(
            "Steps",
            typeof(int),
            typeof(LevelMeter),
            new PropertyMetadata(0, new PropertyChangedCallback(OnStepsChanged)));

        /// <summary>
        /// Fixed interval in value units; it is used only when it is positive and smaller than the
        /// range.
        /// </summary>
        public static readonly DependencyProperty StepSizeProperty =
            DependencyProperty.Register(
            "StepSize",
            typeof(double),
            typeof(LevelMeter),
            new PropertyMetadata(0.0, new PropertyChangedCallback(OnStepSizeChanged)));

        /// <summary>
        /// FillBrush and the two label visibility properties are not read by this class's code,
        /// only exposed for binding.
        /// </summary>
        public static readonly DependencyProperty FillBrushProperty =
            DependencyProperty.Register(
            "FillBrush",
            typeof(Brush),
            typeof(LevelMeter),
            new PropertyMetadata(Brushes.Blue));

        public static readonly DependencyProperty LeftLabelsVisibleProperty =
            DependencyProperty.Register(
            "LeftLabelsVisible",
            typeof(Visibility),
            typeof(LevelMeter),
            new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty RightLabelsVisibleProperty =
            DependencyProperty.Register(
            "RightLabelsVisible",
            typeof(Visibility),
            typeof(LevelMeter),
            new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// The key is internal, so only this assembly can write FillHeight; the public property is
        /// read-only.
        /// </summary>
        internal static readonly DependencyPropertyKey FillHeightKey =
            DependencyProperty.RegisterReadOnly(
            "FillHeight",
            typeof(double),
            typeof(LevelMeter),
            new PropertyMetadata(0.0));

        public static readonly DependencyProperty FillHeightProperty = FillHeightKey.DependencyProperty;

        /// <summary>
        /// The metadata default is one collection instance shared by every meter, which is why the
        /// constructor replaces it.
        /// </summary>
        internal static readonly DependencyPropertyKey LabelsPropertyKey =
            DependencyProperty.RegisterReadOnly(
            "Labels",
            typeof(ObservableCollection<double>),
            typeof(LevelMeter),
            new PropertyMetadata(new ObservableCollection<double>()));

        public static readonly DependencyProperty LabelsProperty = LabelsPropertyKey.DependencyProperty;

        private FrameworkElement _Bar;

        public LevelMeter()
        {
            // Gives each meter its own collection; without this, Clear and Add on one meter would
            // change the labels of all meters using the default.
            SetValue(LabelsPropertyKey, new ObservableCollection<double>());
            // The bar is resolved on Loaded rather than when the template is applied, so it is not
            // available before the control is loaded.
            this.Loaded += LevelMeter_Loaded;
        }

        public int Steps
        {
            get { return (int)GetValue(StepsProperty); }
            set { SetValue(StepsProperty, value); }
        }

        public double StepSize
        {
            get { return (double)GetValue(StepSizeProperty); }
            set { SetValue(StepSizeProperty, value); }
        }

        public Brush FillBrush
        {
            get { return (Brush)GetValue(FillBrushProperty); }
            set { SetValue(FillBrushProperty, value); }
        }

        public Visibility LeftLabelsVisible
        {
            get { return (Visibility)GetValue(LeftLabelsVisibleProperty); }
            set { SetValue(LeftLabelsVisibleProperty, value); }
        }

        public Visibility RightLabelsVisible
        {
            get { return (Visibility)GetValue(RightLabelsVisibleProperty); }
            set { SetValue(RightLabelsVisibleProperty, value); }
        }

        /// <summary>
        /// A value change only moves the fill; the labels depend only on the range and step
        /// settings.
        /// </summary>
        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);

            CalculateFillHeight(newValue);
        }

        /// <summary>
        /// A new range changes both the label values and the pixels per unit, so both are
        /// recomputed. OnMinimumChanged below does the same for the lower bound.
        /// </summary>
        protected override void OnMaximumChanged(double oldMaximum, double newMaximum)
        {
            base.OnMaximumChanged(oldMaximum, newMaximum);

            CalculatePositions(this);
            CalculateFillHeight(Value);
        }

        protected override void OnMinimumChanged(double oldMinimum, double newMinimum)
        {
            base.OnMinimumChanged(oldMinimum, newMinimum);

            CalculatePositions(this);
            CalculateFillHeight(Value);
        }

        /// <summary>
        /// Steps and StepSize are exclusive: setting one to a nonzero value zeroes the other, so
        /// CalculatePositions sees only one spacing rule. Zeroing the other fires its callback,
        /// which leaves the value just set and recalculates with the same result.
        /// </summary>
        private static void OnStepsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((int)e.NewValue != 0)
            {
                ((d as LevelMeter)).StepSize = 0;
            }
            CalculatePositions(d as LevelMeter);
        }

        private static void OnStepSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((double)e.NewValue != 0)
            {
                ((d as LevelMeter)).Steps = 0;
            }
            CalculatePositions(d as LevelMeter);
        }

        public double FillHeight
        {
            get { return (double)GetValue(FillHeightProperty); }
            private set { SetValue(FillHeightKey, value); }
        }

        public ObservableCollection<double> Labels
        {
            get { return (ObservableCollection<double>)GetValue(LabelsProperty); }
            private set { SetValue(LabelsProperty, value); }
        }

        /// <summary>
        /// The setter moves the SizeChanged subscription, so a replaced bar no longer drives this
        /// meter's fill.
        /// </summary>
        private FrameworkElement Bar
        {
            get { return _Bar; }
            set
            {
                if (_Bar != null)
                {
                    _Bar.SizeChanged -= _Bar_SizeChanged;
                }
                _Bar = value;
                if (_Bar != null)
                {
                    _Bar.SizeChanged += _Bar_SizeChanged;
                }
            }
        }

        /// <summary>
        /// A resize changes the pixels per unit, so the same Value needs a new FillHeight.
        /// </summary>
        private void _Bar_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            CalculateFillHeight(Value);
        }

        #region Private Methods

        private void LevelMeter_Loaded(object sender, RoutedEventArgs e)
        {
            // If the template has no PART_Bar, or it is not a FrameworkElement, Bar stays null and
            // FillHeight is never computed. Loaded can fire again when the control re-enters the
            // tree, and the Bar setter detaches the old handler first.
            Bar = GetTemplateChild("PART_Bar") as FrameworkElement;
            CalculateFillHeight(Value);
        }

        private static void CalculatePositions(LevelMeter bar)
        {
            // The range is in value units, not pixels.
            double height = bar.Maximum - bar.Minimum;

            // Labels are cleared before the validity checks, so invalid step settings leave an
            // empty list rather than stale labels.
            bar.Labels.Clear();

            double stepHeight;
            int stepCount;

            // Example with range 0..100. Steps = 4 gives stepHeight 25 and labels 75, 50, 25.
            // StepSize = 30 gives count (int)(100/30) = 3 and labels 60, 30. Steps ≤ 1 with
            // StepSize ≤ 0 or ≥ 100 gives no labels.
            if (bar.Steps > 1)
            {
                stepHeight = height / bar.Steps;
                stepCount = bar.Steps;
            }
            else if (bar.StepSize > 0 && bar.StepSize < height)
            {
                stepHeight = bar.StepSize;
                // The cast truncates, so a partial step at the top gets no label.
                stepCount = (int)(height / bar.StepSize);
            }
            else
            {
                return;
            }

            // top and bottom get drawn separately
            for (int i = stepCount - 1; i > 0; i--)
            {
                // The loop skips i = 0 (Minimum) and i = stepCount, which are drawn separately.
                // Labels are added from the highest value down.
                bar.Labels.Add(bar.Minimum + (i * stepHeight));
            }
        }

        private void CalculateFillHeight(double newValue)
        {
            if (Bar != null)
            {
                var height = Maximum - Minimum;
                // Pixels per value unit. For example, an ActualHeight of 200 over range 0..100
                // gives 2, so a Value of 30 yields FillHeight 60. A Value below Minimum clamps to
                // 0.
                var labelHeight = Bar.ActualHeight / height;

                FillHeight = Math.Max(0, labelHeight * (newValue - Minimum));
            }
        }

        #endregion Private Methods
    }
}
