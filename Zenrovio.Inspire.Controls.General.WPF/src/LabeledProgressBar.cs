/*
 * Extends the progress bar with two bindable properties, a numeric VerticalOrientationValue and a
 * string Label, and gives each one its own bubbling routed event that fires when the value
 * changes. The static constructor registers both properties and both events. Each property-changed
 * callback forwards the old and new values to a protected virtual method, which wraps them in a
 * RoutedPropertyChangedEventArgs and raises it from this control, so ancestors can react without
 * holding a reference to it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public class LabeledProgressBar : ProgressBar
    {
        #region VerticalOrientationValue Dependency Property + Event

        public static readonly DependencyProperty VerticalOrientationValueProperty;
        public static readonly RoutedEvent VerticalOrientationValueChangedEvent;
        static LabeledProgressBar()
        {
            // The default is 0.0. BindsTwoWayByDefault makes a binding with no explicit Mode push
            // changes back to its source.
            VerticalOrientationValueProperty = DependencyProperty.Register("VerticalOrientationValue",
                typeof(double), typeof(LabeledProgressBar), new FrameworkPropertyMetadata(0.0,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    new PropertyChangedCallback(OnVerticalOrientationValueChanged)));

            // The event bubbles from this control up through its ancestors, so any container can
            // handle the change.
            VerticalOrientationValueChangedEvent = EventManager.RegisterRoutedEvent("VerticalOrientationValueChanged",
                RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<double>), typeof(LabeledProgressBar));

            // Defaults to string.Empty. A null label is stored and read back as null.
            LabelProperty = DependencyProperty.Register("Label",
                typeof(string), typeof(LabeledProgressBar), new FrameworkPropertyMetadata(string.Empty,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    new PropertyChangedCallback(OnLabelChanged)));
            LabelChangedEvent = EventManager.RegisterRoutedEvent("LabelChanged",
                RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<string>), typeof(LabeledProgressBar));
        }

        public double VerticalOrientationValue
        {
            get { return (double)GetValue(VerticalOrientationValueProperty); }
            set { SetValue(VerticalOrientationValueProperty, value); }
        }

        /// <summary>
        /// WPF calls this only when the effective value actually changes, for example from 0.0 to
        /// 0.5, so setting the same value twice raises no event.
        /// </summary>
        private static void OnVerticalOrientationValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LabeledProgressBar labeledProgressBar = (LabeledProgressBar)d;
            labeledProgressBar.OnVerticalOrientationValueChanged((double)e.OldValue, (double)e.NewValue);
        }

        /// <summary>
        /// An override must call this base method, or the routed event is never raised.
        /// </summary>
        protected virtual void OnVerticalOrientationValueChanged(double oldValue, double newValue)
        {
            RoutedPropertyChangedEventArgs<double> args =
            new RoutedPropertyChangedEventArgs<double>(oldValue, newValue);
            args.RoutedEvent = LabeledProgressBar.VerticalOrientationValueChangedEvent;
            RaiseEvent(args);
        }

        /// <summary>
        /// Handlers receive the RoutedPropertyChangedEventArgs&lt;double&gt; built above, typed as
        /// RoutedEventArgs, and must cast it to read OldValue and NewValue.
        /// </summary>
        public event RoutedEventHandler VerticalOrientationValueChanged
        {
            add { AddHandler(VerticalOrientationValueChangedEvent, value); }
            remove { RemoveHandler(VerticalOrientationValueChangedEvent, value); }
        }
        #endregion


        #region Label Dependency Property + Event

        /// <summary>
        /// Both fields are assigned in the static constructor above, not here.
        /// </summary>
        public static readonly DependencyProperty LabelProperty;
        public static readonly RoutedEvent LabelChangedEvent;
        #endregion

        #region Public Properties/Events
        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        private static void OnLabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LabeledProgressBar labeledProgressBar = (LabeledProgressBar)d;
            labeledProgressBar.OnLabelChanged((string)e.OldValue, (string)e.NewValue);
        }

        /// <summary>
        /// This mirrors the numeric case. The old and new strings, either of which may be null,
        /// pass unchanged to listeners of LabelChangedEvent.
        /// </summary>
        protected virtual void OnLabelChanged(string oldValue, string newValue)
        {
            RoutedPropertyChangedEventArgs<string> args =
                new RoutedPropertyChangedEventArgs<string>(oldValue, newValue);
            args.RoutedEvent = LabelChangedEvent;
            RaiseEvent(args);
        }

        /// <summary>
        /// As with VerticalOrientationValueChanged, cast the args to
        /// RoutedPropertyChangedEventArgs&lt;string&gt; to get the old and new label.
        /// </summary>
        public event RoutedEventHandler LabelChanged
        {
            add { AddHandler(LabelChangedEvent, value); }
            remove { RemoveHandler(LabelChangedEvent, value); }
        }
        #endregion
    }
}
