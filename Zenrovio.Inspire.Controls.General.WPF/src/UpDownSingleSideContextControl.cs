/*
 * Turns Up and Down keys and mouse wheel notches into calls of a single increment or decrement
 * command, bracketing them in one adjustment sequence taken from AdjustmentSequence.
 * BeginAdjustmentSequence raises a bubbling activate routed event and opens a token.
 * EndAdjustmentSequence closes the token with per-side changes chosen by AdjustmentSide and raises
 * the matching deactivate event; both methods read and reset the two fields at the end of the
 * class. The keyboard path opens on the first key-down and closes on any key-up, while the wheel
 * path opens and closes around each notch, and commands run without a CanExecute check.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public partial class UpDownSingleSideContextControl : Control
    {
        /// <summary>
        /// All four events bubble from this control up through its ancestors, so a container can
        /// handle activate and deactivate from any such control with one handler.
        /// </summary>
        public static readonly RoutedEvent IncrementActivateEvent = EventManager.RegisterRoutedEvent(
            "IncrementActivate",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(UpDownSingleSideContextControl)
        );
        public static readonly RoutedEvent IncrementDeactivateEvent = EventManager.RegisterRoutedEvent(
            "IncrementDeactivate",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(UpDownSingleSideContextControl)
        );
        public static readonly RoutedEvent DecrementActivateEvent = EventManager.RegisterRoutedEvent(
            "DecrementActivate",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(UpDownSingleSideContextControl)
        );
        public static readonly RoutedEvent DecrementDeactivateEvent = EventManager.RegisterRoutedEvent(
            "DecrementDeactivate",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(UpDownSingleSideContextControl)
        );
        /// <summary>
        /// Both command properties default to null. The key and wheel handlers then skip execution
        /// but still open and close the sequence and raise the events.
        /// </summary>
        public static readonly DependencyProperty IncrementCommandProperty = DependencyProperty
            .Register(
                "IncrementCommand",
                typeof(PreviewableCommand),
                typeof(UpDownSingleSideContextControl),
                new FrameworkPropertyMetadata(null, OnIncrementCommandChanged)
            );
        public static readonly DependencyProperty DecrementCommandProperty = DependencyProperty.Register(
            "DecrementCommand",
            typeof(PreviewableCommand),
            typeof(UpDownSingleSideContextControl),
            new FrameworkPropertyMetadata(null, OnDecrementCommandChanged)
        );
        /// <summary>
        ///     The adjustment sequence to use in adjusting data.
        /// </summary>
        public static readonly DependencyProperty AdjustmentSequenceProperty = DependencyProperty.Register(
            "AdjustmentSequence",
            typeof(IAdjustmentSequence),
            typeof(UpDownSingleSideContextControl),
            new FrameworkPropertyMetadata(null)
        );
        /// <summary>
        /// Defaults to None, for which DetermineAdjustmentChange reports NoChange for both sides
        /// even though a command ran.
        /// </summary>
        public static readonly DependencyProperty AdjustmentSideProperty = DependencyProperty.Register(
            "AdjustmentSide",
            typeof(Side),
            typeof(UpDownSingleSideContextControl),
            new FrameworkPropertyMetadata(Side.None)
        );
        public UpDownSingleSideContextControl()
        {
            // TabNavigation None stops Tab from moving focus among the template's children.
            this.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.None);
        }
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            // Delta above zero increments, and zero or below decrements. The wheel uses the same
            // Begin/End pair and fields as the keyboard, so each notch raises an activate and a
            // deactivate event. If a key-held token is already open, no new token is opened, and
            // that token is closed at the end of this handler with the wheel's direction.
            if(e.Delta > 0)
            {
                BeginAdjustmentSequence(AdjustmentChange.Increase);
                if (IncrementCommand != null)
                {
                    IncrementCommand.BasicCommand.Execute(null);
                }
            }
            else
            {
                BeginAdjustmentSequence(AdjustmentChange.Decrease);
                if (DecrementCommand != null)
                {
                    DecrementCommand.BasicCommand.Execute(null);
                }
            }

            // Ending right after the command makes each notch its own sequence when no key is
            // held. The event is marked handled even when the command was null.
            EndAdjustmentSequence();
            e.Handled = true;
            base.OnMouseWheel(e);
        }
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Focusing on any mouse press lets OnKeyDown receive Up and Down after a click.
            Focus();
            base.OnPreviewMouseDown(e);
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                    {
                        // Auto-repeats run the command again inside the token opened by the first
                        // press. The key is marked handled even when the command is null, and
                        // CanExecute is never consulted.
                        if (!e.IsRepeat)
                        {
                            BeginAdjustmentSequence(AdjustmentChange.Increase);
                        }
                        if (IncrementCommand != null)
                        {
                            IncrementCommand.BasicCommand.Execute(null);
                        }
                        e.Handled = true;
                        break;
                    }
                case Key.Down:
                    {
                        if (!e.IsRepeat)
                        {
                            BeginAdjustmentSequence(AdjustmentChange.Decrease);
                        }
                        if (DecrementCommand != null)
                        {
                            DecrementCommand.BasicCommand.Execute(null);
                        }
                        e.Handled = true;
                        break;
                    }
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            // The deactivate events are raised even when no sequence is open, so with a null
            // AdjustmentSequence an activate event raised on key down still gets its deactivate.
            if (EndAdjustmentSequence())
            {
                e.Handled = true;
            }
            base.OnKeyUp(e);
        }

        /// <summary>
        /// Sets the direction, raises the activate event on this control, then opens a token only
        /// if a sequence is set and none is pending. Repeated calls during a hold therefore reuse
        /// one token.
        /// </summary>
        private void BeginAdjustmentSequence(AdjustmentChange adjustmentChange)
        {
            _adjustmentInProgress = adjustmentChange;
            switch (_adjustmentInProgress)
            {
                case AdjustmentChange.Increase:
                    {
                        RaiseIncrementActivateEvent();
                        break;
                    }
                case AdjustmentChange.Decrease:
                    {
                        RaiseDecrementActivateEvent();
                        break;
                    }
            }
            if (AdjustmentSequence != null && _CurrentAdjustmentSequence == null)
            {
                _CurrentAdjustmentSequence = AdjustmentSequence.BeginAdjustmentSequence();
            }
        }

        /// <summary>
        /// The token is closed before the direction is reset because DetermineAdjustmentChange
        /// reads _adjustmentInProgress; Right is passed before Left. The return value is true only
        /// when a direction was pending, whether or not a token existed.
        /// </summary>
        private bool EndAdjustmentSequence()
        {
            if (AdjustmentSequence != null && _CurrentAdjustmentSequence != null)
            {
                AdjustmentSequence.EndAdjustmentSequence(
                    _CurrentAdjustmentSequence,
                    DetermineAdjustmentChange(Side.Right),
                    DetermineAdjustmentChange(Side.Left)
                );
                _CurrentAdjustmentSequence = null;
            }
            if (_adjustmentInProgress != AdjustmentChange.NoChange)
            {
                switch (_adjustmentInProgress)
                {
                    case AdjustmentChange.Increase:
                        {
                            RaiseIncrementDeactivateEvent();
                            break;
                        }
                    case AdjustmentChange.Decrease:
                        {
                            RaiseDecrementDeactivateEvent();
                            break;
                        }
                }
                _adjustmentInProgress = AdjustmentChange.NoChange;
                return true;
            }
            return false;
        }
        /// <summary>
        /// A side receives the pending direction only when AdjustmentSide is that side or Binaural.
        /// For example, AdjustmentSide Left with Increase pending yields NoChange for Right and
        /// Increase for Left, while Binaural yields Increase for both.
        /// </summary>
        private AdjustmentChange DetermineAdjustmentChange(Side side)
        {
            switch(side)
            {
                case Side.Right:
                {
                    if(AdjustmentSide == Side.Right || AdjustmentSide == Side.Binaural)
                    {
                        return _adjustmentInProgress;
                    }

                    break;
                }
                case Side.Left:
                {
                    if(AdjustmentSide == Side.Left || AdjustmentSide == Side.Binaural)
                    {
                        return _adjustmentInProgress;
                    }

                    break;
                }
            }

            return AdjustmentChange.NoChange;
        }

        /// <summary>
        ///     When overridden in a derived class, is invoked whenever the
        ///     application code or internal processes (such as a rebuilding
        ///     layout pass) call <see
        ///         cref="M:System.Windows.Controls.Control.ApplyTemplate" />
        ///     . In simplest terms, this means the method
        ///     is called just before a UI element displays in an application.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The parts are captured before base.OnApplyTemplate. Each is null if the template
            // lacks that name or the element is not a FrameworkElement.
            IncrementControl = GetTemplateChild("PART_Increment") as FrameworkElement;
            DecrementControl = GetTemplateChild("PART_Decrement") as FrameworkElement;
            base.OnApplyTemplate();
        }

        #region Events

        public event RoutedEventHandler IncrementActivate
        {
            add
            {
                AddHandler(IncrementActivateEvent, value);
            }
            remove
            {
                RemoveHandler(IncrementActivateEvent, value);
            }
        }
        /// <summary>
        /// This instance overload raises on this control; the static overload accepts any UIElement
        /// as the starting point of the route.
        /// </summary>
        public RoutedEventArgs RaiseIncrementActivateEvent()
        {
            return RaiseIncrementActivateEvent(this);
        }
        /// <summary>
        /// A null target raises nothing and returns null. Otherwise a new RoutedEventArgs tagged
        /// with IncrementActivateEvent is raised through RoutedEventHelper and returned, so the
        /// caller can read its Handled flag afterwards; the other three Raise pairs follow the same
        /// pattern.
        /// </summary>
        internal static RoutedEventArgs RaiseIncrementActivateEvent(UIElement target)
        {
            if(target == null)
            {
                return null;
            }
            RoutedEventArgs routedEventArgs = new RoutedEventArgs();
            routedEventArgs.RoutedEvent = IncrementActivateEvent;
            RoutedEventHelper.RaiseEvent(target, routedEventArgs);
            return routedEventArgs;
        }
        public event RoutedEventHandler IncrementDeactivate
        {
            add
            {
                AddHandler(IncrementDeactivateEvent, value);
            }
            remove
            {
                RemoveHandler(IncrementDeactivateEvent, value);
            }
        }
        public RoutedEventArgs RaiseIncrementDeactivateEvent()
        {
            return RaiseIncrementDeactivateEvent(this);
        }
        internal static RoutedEventArgs RaiseIncrementDeactivateEvent(UIElement target)
        {
            if(target == null)
            {
                return null;
            }
            RoutedEventArgs routedEventArgs = new RoutedEventArgs();
            routedEventArgs.RoutedEvent = IncrementDeactivateEvent;
            RoutedEventHelper.RaiseEvent(target, routedEventArgs);
            return routedEventArgs;
        }
        public event RoutedEventHandler DecrementActivate
        {
            add
            {
                AddHandler(DecrementActivateEvent, value);
            }
            remove
            {
                RemoveHandler(DecrementActivateEvent, value);
            }
        }
        public RoutedEventArgs RaiseDecrementActivateEvent()
        {
            return RaiseDecrementActivateEvent(this);
        }
        internal static RoutedEventArgs RaiseDecrementActivateEvent(UIElement target)
        {
            if(target == null)
            {
                return null;
            }
            RoutedEventArgs routedEventArgs = new RoutedEventArgs();
            routedEventArgs.RoutedEvent = DecrementActivateEvent;
            RoutedEventHelper.RaiseEvent(target, routedEventArgs);
            return routedEventArgs;
        }
        public event RoutedEventHandler DecrementDeactivate
        {
            add
            {
                AddHandler(DecrementDeactivateEvent, value);
            }
            remove
            {
                RemoveHandler(DecrementDeactivateEvent, value);
            }
        }
        public RoutedEventArgs RaiseDecrementDeactivateEvent()
        {
            return RaiseDecrementDeactivateEvent(this);
        }
        internal static RoutedEventArgs RaiseDecrementDeactivateEvent(UIElement target)
        {
            if(target == null)
            {
                return null;
            }
            RoutedEventArgs routedEventArgs = new RoutedEventArgs();
            routedEventArgs.RoutedEvent = DecrementDeactivateEvent;
            RoutedEventHelper.RaiseEvent(target, routedEventArgs);
            return routedEventArgs;
        }

        #endregion
        
        /// <summary>
        /// Set only in OnApplyTemplate, so it is null until a template has been applied.
        /// </summary>
        protected FrameworkElement IncrementControl
        {
            get;
            private set;
        }
        protected FrameworkElement DecrementControl
        {
            get;
            private set;
        }
        public PreviewableCommand IncrementCommand
        {
            get
            {
                return (PreviewableCommand)GetValue(IncrementCommandProperty);
            }
            set
            {
                SetValue(IncrementCommandProperty, value);
            }
        }
        private static void OnIncrementCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UpDownSingleSideContextControl)d).OnIncrementCommandChanged(e);
        }
        /// <summary>
        /// The static callback forwards here; the body is empty, so only an override reacts to
        /// IncrementCommand changes.
        /// </summary>
        protected virtual void OnIncrementCommandChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        public PreviewableCommand DecrementCommand
        {
            get
            {
                return (PreviewableCommand)GetValue(DecrementCommandProperty);
            }
            set
            {
                SetValue(DecrementCommandProperty, value);
            }
        }
        private static void OnDecrementCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UpDownSingleSideContextControl)d).OnDecrementCommandChanged(e);
        }
        /// <summary>
        /// The body is empty; an override is the only way this class reacts to DecrementCommand
        /// changes.
        /// </summary>
        protected virtual void OnDecrementCommandChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// The adjustment sequence to use in adjusting data.
        /// </summary>
        public IAdjustmentSequence AdjustmentSequence
        {
            get
            {
                return (IAdjustmentSequence)GetValue(AdjustmentSequenceProperty);
            }
            set
            {
                SetValue(AdjustmentSequenceProperty, value);
            }
        }

        public Side AdjustmentSide
        {
            get
            {
                return (Side)GetValue(AdjustmentSideProperty);
            }
            set
            {
                SetValue(AdjustmentSideProperty, value);
            }
        }
        /// <summary>
        /// Direction of the pending key or wheel adjustment, shared by both input paths; NoChange
        /// when idle.
        /// </summary>
        private AdjustmentChange _adjustmentInProgress = AdjustmentChange.NoChange;
        /// <summary>
        /// Token from AdjustmentSequence.BeginAdjustmentSequence that is passed back on end. Null
        /// means no sequence is open, and a non-null value stops a second one from being opened.
        /// </summary>
        private object _CurrentAdjustmentSequence;
    }
}
