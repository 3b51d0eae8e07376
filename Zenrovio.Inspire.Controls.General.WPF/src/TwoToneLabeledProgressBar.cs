namespace Zenrovio.Inspire.Controls.General.WPF
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Media;
    /// <summary>
    /// This class implements the TwoToneLabeledProgressBar.
    /// </summary>
    public class TwoToneLabeledProgressBar : System.Windows.Controls.ProgressBar
    {
        /// <summary>
        /// Label dependency property.
        /// </summary>
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(TwoToneLabeledProgressBar), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnLabelChanged));
        /// <summary>
        /// See dependency properties OnLabelChanged Part 1
        /// </summary>
        public static readonly RoutedEvent LabelChangedEvent =
           EventManager.RegisterRoutedEvent("LabelChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(TwoToneLabeledProgressBar));
        /// <summary>
        /// Value1 dependency property.
        /// </summary>
        public static readonly DependencyProperty Value1Property =
            DependencyProperty.Register("Value1", typeof(double), typeof(TwoToneLabeledProgressBar), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValue1Changed));
        /// <summary>
        /// See dependency properties OnValue1Changed Part 1
        /// </summary>
        public static readonly RoutedEvent Value1ChangedEvent =
           EventManager.RegisterRoutedEvent("Value1Changed", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(TwoToneLabeledProgressBar));
        /// <summary>
        ///  Value2 dependency property.
        /// </summary>
        public static readonly DependencyProperty Value2Property =
            DependencyProperty.Register("Value2", typeof(double), typeof(TwoToneLabeledProgressBar), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValue2Changed));
        /// <summary>
        /// See dependency properties OnValue2Changed Part 1.
        /// </summary>
        public static readonly RoutedEvent Value2ChangedEvent =
           EventManager.RegisterRoutedEvent("Value2Changed", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double>), typeof(TwoToneLabeledProgressBar));
        /// <summary>
        /// Background2 dependency property.
        /// </summary>
        public static readonly DependencyProperty Background2Property =
            DependencyProperty.Register("Background2", typeof(Brush), typeof(TwoToneLabeledProgressBar), new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnBackground2Changed));
        /// <summary>
        /// See dependency properties OnBackground2Changed Part 1
        /// </summary>
        public static readonly RoutedEvent Background2ChangedEvent =
           EventManager.RegisterRoutedEvent("Background2Changed", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Brush>), typeof(TwoToneLabeledProgressBar));
        #region Label
        /// <summary>
        /// Gets or sets the label (text) of the progress bar.
        /// </summary>
        public string Label
        {
            // The property type is string, so the cast returns the stored text itself. The default
            // is an empty string.
            get { return (string)GetValue(LabelProperty); }
            // Two-way by default, so a binding without an explicit mode writes a new label back to
            // its source.
            set { SetValue(LabelProperty, value); }
        }
        /// <summary>
        /// See dependency properties.
        /// </summary>
        /// <param name="d">dependency object</param>
        /// <param name="e">property changed event args</param>
        private static void OnLabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TwoToneLabeledProgressBar).OnLabelChanged((string)e.OldValue, (string)e.NewValue);
        }
        /// <summary>
        /// See dependency properties OnLabelChanged Part 3
        /// </summary>
        /// <param name="oldValue">old value of the property</param>
        /// <param name="newValue">new value of the property</param>
        protected virtual void OnLabelChanged(string oldValue, string newValue)
        {
            // Runs only when the effective value changes. The bubbling LabelChanged event lets
            // ancestors react without holding a reference to this bar.
            RoutedPropertyChangedEventArgs<string> args = new RoutedPropertyChangedEventArgs<string>(oldValue, newValue);
            args.RoutedEvent = TwoToneLabeledProgressBar.LabelChangedEvent;
            RaiseEvent(args);
        }
        /// <summary>
        /// See dependency properties OnLabelChanged Part 2
        /// </summary>
        public event RoutedEventHandler LabelChanged
        {
            add { AddHandler(LabelChangedEvent, value); }
            remove { RemoveHandler(LabelChangedEvent, value); }
        }
        #endregion Label
        #region Value1
        /// <summary>
        /// Gets or sets the first value, which corresponds to the first progress bar.
        /// </summary>
        public double Value1
        {
            // The property type is double, so the conversion returns the stored number unchanged.
            // Value1 is separate from the inherited Value and, unlike it, is not coerced into
            // Minimum to Maximum: 150 with a Maximum of 100 stays 150.
            get { return Convert.ToDouble(GetValue(Value1Property), CultureInfo.CurrentCulture); }
            // Two-way by default, so a binding without an explicit mode writes the new number back
            // to its source.
            set { SetValue(Value1Property, value); }
        }
        /// <summary>
        /// See dependency properties.
        /// </summary>
        /// <param name="d">dependency object</param>
        /// <param name="e">property changed event args</param>
        private static void OnValue1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TwoToneLabeledProgressBar).OnValue1Changed(
                Convert.ToDouble(e.OldValue, CultureInfo.CurrentCulture),
                Convert.ToDouble(e.NewValue, CultureInfo.CurrentCulture));
        }
        /// <summary>
        /// See dependency properties OnValue1Changed Part 3
        /// </summary>
        /// <param name="oldValue">old value of the property</param>
        /// <param name="newValue">new value of the property</param>
        protected virtual void OnValue1Changed(double oldValue, double newValue)
        {
            // Raised once per real change: going from 20 to 35 gives an old value of 20 and a new
            // value of 35, and setting 35 again raises nothing.
            RoutedPropertyChangedEventArgs<double> args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue);
            args.RoutedEvent = TwoToneLabeledProgressBar.Value1ChangedEvent;
            RaiseEvent(args);
        }
        /// <summary>
        /// See dependency properties OnValue1Changed Part 2
        /// </summary>
        public event RoutedEventHandler Value1Changed
        {
            add { AddHandler(Value1ChangedEvent, value); }
            remove { RemoveHandler(Value1ChangedEvent, value); }
        }
        #endregion Value1
        #region Value2
        /// <summary>
        /// Gets or sets the second value, which corresponds to the second progress bar.
        /// </summary>
        public double Value2
        {
            // Same rules as Value1: the default is 0, there is no clamping to the bar's range, and
            // bindings are two-way unless told otherwise.
            get { return Convert.ToDouble(GetValue(Value2Property), CultureInfo.CurrentCulture); }
            set { SetValue(Value2Property, value); }
        }
        /// <summary>
        /// See dependency properties.
        /// </summary>
        /// <param name="d">dependency object</param>
        /// <param name="e">property changed event args</param>
        private static void OnValue2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TwoToneLabeledProgressBar).OnValue2Changed(
                Convert.ToDouble(e.OldValue, CultureInfo.CurrentCulture),
                Convert.ToDouble(e.NewValue, CultureInfo.CurrentCulture));
        }
        /// <summary>
        /// See dependency properties OnValue2Changed Part 3
        /// </summary>
        /// <param name="oldValue">old value of the property</param>
        /// <param name="newValue">new value of the property</param>
        protected virtual void OnValue2Changed(double oldValue, double newValue)
        {
            // Value2Changed is its own bubbling event, so a handler for Value1Changed never sees
            // changes to Value2.
            RoutedPropertyChangedEventArgs<double> args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue);
            args.RoutedEvent = TwoToneLabeledProgressBar.Value2ChangedEvent;
            RaiseEvent(args);
        }
        /// <summary>
        /// See dependency properties OnValue2Changed Part 2
        /// </summary>
        public event RoutedEventHandler Value2Changed
        {
            add { AddHandler(Value2ChangedEvent, value); }
            remove { RemoveHandler(Value2ChangedEvent, value); }
        }
        #endregion Value2
        #region Background2
        /// <summary>
        /// Gets or sets the second background color of the progress bar (the first one is set through
        /// the background property).
        /// </summary>
        public Brush Background2
        {
            // The default is the shared Brushes.Transparent, which is frozen, so it cannot be
            // changed in place; assign a new brush instead.
            get { return (Brush)GetValue(Background2Property); }
            // Two-way by default like the other properties of this bar, so a binding without an
            // explicit mode writes the brush back to its source.
            set { SetValue(Background2Property, value); }
        }
        /// <summary>
        /// See dependency properties
        /// </summary>
        /// <param name="d">dependency object</param>
        /// <param name="e">property changed event args</param>
        private static void OnBackground2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TwoToneLabeledProgressBar).OnBackground2Changed((Brush)e.OldValue, (Brush)e.NewValue);
        }
        /// <summary>
        /// See dependency properties OnBackground2Changed Part 3
        /// </summary>
        /// <param name="oldValue">old value of the property</param>
        /// <param name="newValue">new value of the property</param>
        protected virtual void OnBackground2Changed(Brush oldValue, Brush newValue)
        {
            // The old or the new brush may be null when a caller or binding sets null, so handlers
            // must allow for it.
            RoutedPropertyChangedEventArgs<Brush> args = new RoutedPropertyChangedEventArgs<Brush>(oldValue, newValue);
            args.RoutedEvent = TwoToneLabeledProgressBar.Background2ChangedEvent;
            RaiseEvent(args);
        }
        /// <summary>
        /// See dependency properties OnBackground2Changed Part 2
        /// </summary>
        public event RoutedEventHandler Background2Changed
        {
            add { AddHandler(Background2ChangedEvent, value); }
            remove { RemoveHandler(Background2ChangedEvent, value); }
        }
        #endregion Background2
    }
}
