namespace Zenrovio.Inspire.Controls.General.WPF
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    /// <summary>
    /// This class implemented the DualProgressBar for Thermometers.
    /// </summary>
    public class ThermometersDualProgressBar : DualProgressBar
    {
        /// <summary>
        /// Label dependency property.
        /// </summary>
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(ThermometersDualProgressBar), new FrameworkPropertyMetadata(String.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnLabelChanged));
        /// <summary>
        /// Value visibility dependency property.
        /// </summary>
        public static readonly DependencyProperty ValueVisibilityProperty =
            DependencyProperty.Register("ValueVisibility", typeof(Visibility), typeof(ThermometersDualProgressBar), new FrameworkPropertyMetadata(Visibility.Visible, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueVisibilityChanged));
        /// <summary>
        /// Value2 visibility dependency property.
        /// </summary>
        public static readonly DependencyProperty Value2VisibilityProperty =
            DependencyProperty.Register("Value2Visibility", typeof(Visibility), typeof(ThermometersDualProgressBar), new FrameworkPropertyMetadata(Visibility.Visible, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValue2VisibilityChanged));
        #region Label
        /// <summary>
        /// Gets or sets the label text.
        /// </summary>
        public string Label
        {
            // The property type is string, so the cast returns the stored text itself. The default
            // is an empty string.
            get { return (string)GetValue(LabelProperty); }
            // Bindings on Label are two-way unless the binding names another mode, so a value set
            // here flows back to the bound source.
            set { SetValue(LabelProperty, value); }
        }
        /// <summary>
        /// See dependency properties
        /// </summary>
        /// <param name="d">dependency object</param>
        /// <param name="e">property changed event args</param>
        private static void OnLabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ThermometersDualProgressBar).OnLabelChanged(e.OldValue as string, e.NewValue as string);
        }
        /// <summary>
        /// See dependency properties OnLabelChanged Part 3
        /// </summary>
        /// <param name="oldValue">old value of the property</param>
        /// <param name="newValue">new value of the property</param>
        protected virtual void OnLabelChanged(string oldValue, string newValue)
        {
            // WPF calls this only when the effective value really changes, so setting the same
            // text again raises no event.
            RoutedPropertyChangedEventArgs<string> args = new RoutedPropertyChangedEventArgs<string>(oldValue, newValue);
            args.RoutedEvent = ThermometersDualProgressBar.LabelChangedEvent;
            // LabelChanged bubbles from this bar up through its ancestors, so one handler on a
            // parent can serve every thermometer inside it.
            RaiseEvent(args);
        }
        /// <summary>
        /// See dependency properties OnLabelChanged Part 1
        /// </summary>
        public static readonly RoutedEvent LabelChangedEvent =
           EventManager.RegisterRoutedEvent("LabelChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<string>), typeof(ThermometersDualProgressBar));
        /// <summary>
        /// See dependency properties OnLabelChanged Part 2
        /// </summary>
        public event RoutedEventHandler LabelChanged
        {
            // The handlers receive the old and the new text in the event arguments.
            add { AddHandler(LabelChangedEvent, value); }
            remove { RemoveHandler(LabelChangedEvent, value); }
        }
        #endregion Label
        #region ValueVisibility
        /// <summary>
        /// Gets or sets the visibility of the Threshold for this thermometer
        /// </summary>
        public Visibility ValueVisibility
        {
            // Visible by default, and like Label it binds two-way unless the binding names another
            // mode.
            get { return (Visibility)GetValue(ValueVisibilityProperty); }
            set { SetValue(ValueVisibilityProperty, value); }
        }
        /// <summary>
        /// See dependency properties
        /// </summary>
        /// <param name="d">dependency object</param>
        /// <param name="e">property changed event args</param>
        private static void OnValueVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ThermometersDualProgressBar).OnValueVisibilityChanged((Visibility)e.OldValue, (Visibility)e.NewValue);
        }
        /// <summary>
        /// See dependency properties OnValueVisibilityChanged Part 3
        /// </summary>
        /// <param name="oldValue">old value of the property</param>
        /// <param name="newValue">new value of the property</param>
        protected virtual void OnValueVisibilityChanged(Visibility oldValue, Visibility newValue)
        {
            // Raised once per real change, for example from Visible to Collapsed. It is never
            // raised when the same value is set again.
            RoutedPropertyChangedEventArgs<Visibility> args = new RoutedPropertyChangedEventArgs<Visibility>(oldValue, newValue);
            args.RoutedEvent = ThermometersDualProgressBar.ValueVisibilityChangedEvent;
            RaiseEvent(args);
        }
        /// <summary>
        /// See dependency properties OnValueVisibilityChanged Part 1
        /// </summary>
        public static readonly RoutedEvent ValueVisibilityChangedEvent =
           EventManager.RegisterRoutedEvent("ValueVisibilityChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Visibility>), typeof(ThermometersDualProgressBar));
        /// <summary>
        /// See dependency properties OnValueVisibilityChanged Part 2
        /// </summary>
        public event RoutedEventHandler ValueVisibilityChanged
        {
            add { AddHandler(ValueVisibilityChangedEvent, value); }
            remove { RemoveHandler(ValueVisibilityChangedEvent, value); }
        }
        #endregion ValueVisibility
        #region Value2Visibility
        /// <summary>
        /// Gets or sets the visibility of the limits line for this thermometer
        /// </summary>
        public Visibility Value2Visibility
        {
            // Independent of ValueVisibility, so each of the two values can be shown or hidden on
            // its own.
            get { return (Visibility)GetValue(Value2VisibilityProperty); }
            set { SetValue(Value2VisibilityProperty, value); }
        }
        /// <summary>
        /// See dependency properties
        /// </summary>
        /// <param name="d">dependency object</param>
        /// <param name="e">property changed event args</param>
        private static void OnValue2VisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ThermometersDualProgressBar).OnValue2VisibilityChanged((Visibility)e.OldValue, (Visibility)e.NewValue);
        }
        /// <summary>
        /// See dependency properties OnValue2VisibilityChanged Part 3
        /// </summary>
        /// <param name="oldValue">old value of the property</param>
        /// <param name="newValue">new value of the property</param>
        protected virtual void OnValue2VisibilityChanged(Visibility oldValue, Visibility newValue)
        {
            // This is a separate bubbling event from ValueVisibilityChanged, so a handler can tell
            // which of the two values changed.
            RoutedPropertyChangedEventArgs<Visibility> args = new RoutedPropertyChangedEventArgs<Visibility>(oldValue, newValue);
            args.RoutedEvent = ThermometersDualProgressBar.Value2VisibilityChangedEvent;
            RaiseEvent(args);
        }
        /// <summary>
        /// See dependency properties OnValue2VisibilityChanged Part 1
        /// </summary>
        public static readonly RoutedEvent Value2VisibilityChangedEvent =
           EventManager.RegisterRoutedEvent("Value2VisibilityChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Visibility>), typeof(ThermometersDualProgressBar));
        /// <summary>
        /// See dependency properties OnValue2VisibilityChanged Part 2
        /// </summary>
        public event RoutedEventHandler Value2VisibilityChanged
        {
            add { AddHandler(Value2VisibilityChangedEvent, value); }
            remove { RemoveHandler(Value2VisibilityChangedEvent, value); }
        }
        #endregion Value2Visibility
    }
}
