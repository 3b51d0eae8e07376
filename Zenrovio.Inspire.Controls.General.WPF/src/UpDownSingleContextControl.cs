/*
 * Presents one up/down control whose commands and adjustment sequence follow CurrentSide, choosing
 * among left, right and binaural sets of increment and decrement commands and adjustment
 * sequences. Each command property change, each CurrentSide change and each template application
 * calls RefreshAdjustmentBindings, which pushes the selected commands and sequence into the
 * PART_SingleUpDown template part. Holding Up or Down runs the matching command on every key-down,
 * including auto-repeats, while one sequence token opened on the first press stays open until a
 * key is released. Activate and deactivate events are raised on the template part around that
 * hold. Mouse wheel notches run separate one-shot sequences that leave the keyboard state
 * untouched.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// Side.None, or any side value other than Left, Right or Binaural, selects no commands and no
    /// sequence, so the keys and the wheel then run nothing.
    /// </summary>
    public class UpDownSingleContextControl : Control
    {
        /// <summary>
        /// Changing any of the six command properties re-runs RefreshAdjustmentBindings, so the
        /// template part is reassigned the pair for the current side; the binaural pair is selected
        /// only when CurrentSide is Binaural.
        /// </summary>
        public static readonly DependencyProperty BinauralIncrementCommandProperty  = DependencyProperty
            .Register(
                "BinauralIncrementCommand",
                typeof(PreviewableCommand),
                typeof(UpDownSingleContextControl),
                new UIPropertyMetadata(BinauralIncrementCommandPropertyChanged)
            );
        public static readonly DependencyProperty BinauralDecrementCommandProperty = DependencyProperty
            .Register(
                "BinauralDecrementCommand",
                typeof(PreviewableCommand),
                typeof(UpDownSingleContextControl),
                new UIPropertyMetadata(BinauralDecrementCommandPropertyChanged)
            );
        public static readonly DependencyProperty RightIncrementCommandProperty  = DependencyProperty.Register(
            "RightIncrementCommand",
            typeof(PreviewableCommand),
            typeof(UpDownSingleContextControl),
            new UIPropertyMetadata(RightIncrementCommandPropertyChanged)
        );
        public static readonly DependencyProperty RightDecrementCommandProperty = DependencyProperty.Register(
            "RightDecrementCommand",
            typeof(PreviewableCommand),
            typeof(UpDownSingleContextControl),
            new UIPropertyMetadata(RightDecrementCommandPropertyChanged)
        );
        public static readonly DependencyProperty LeftIncrementCommandProperty  = DependencyProperty
            .Register(
                "LeftIncrementCommand",
                typeof(PreviewableCommand),
                typeof(UpDownSingleContextControl),
                new UIPropertyMetadata(LeftIncrementCommandPropertyChanged)
            );
        public static readonly DependencyProperty LeftDecrementCommandProperty = DependencyProperty
            .Register(
                "LeftDecrementCommand",
                typeof(PreviewableCommand),
                typeof(UpDownSingleContextControl),
                new UIPropertyMetadata(LeftDecrementCommandPropertyChanged)
            );
        /// <summary>
        /// Defaults to Binaural, so a control with no CurrentSide set uses the binaural commands
        /// and BinauralAdjustmentSequence.
        /// </summary>
        public static readonly DependencyProperty CurrentSideProperty = DependencyProperty.Register(
            "CurrentSide",
            typeof(Side),
            typeof(UpDownSingleContextControl),
            new FrameworkPropertyMetadata(Side.Binaural, OnCurrentSideChanged)
        );
        /// <summary>
        /// Defaults to Side.None; its change callback only forwards to the virtual
        /// OnSupportedSideChanged, whose body here is empty.
        /// </summary>
        public static readonly DependencyProperty SupportedSideProperty = DependencyProperty.Register(
            "SupportedSide",
            typeof(Side),
            typeof(UpDownSingleContextControl),
            new FrameworkPropertyMetadata(Side.None, OnSupportedSideChanged)
        );
        /// <summary>
        ///     This sequence is used when the context side is Left or Binaural and an adjustment is made.
        /// </summary>
        public static readonly DependencyProperty LeftAdjustmentSequenceProperty = DependencyProperty.Register(
            "LeftAdjustmentSequence",
            typeof(IAdjustmentSequence),
            typeof(UpDownSingleContextControl),
            new FrameworkPropertyMetadata(null)
        );
        /// <summary>
        ///     This sequence is used when the context side is Right or Binaural and an adjustment is made.
        /// </summary>
        public static readonly DependencyProperty RightAdjustmentSequenceProperty = DependencyProperty.Register(
           "RightAdjustmentSequence",
           typeof(IAdjustmentSequence),
           typeof(UpDownSingleContextControl),
           new FrameworkPropertyMetadata(null)
       );
        /// <summary>
        ///     When the context side is Binaural and an adjustment is made, both the BinauralAdjustmentSequence
        ///     and one of the Right/Left adjustment sequences will be used.
        /// </summary>
        public static readonly DependencyProperty BinauralAdjustmentSequenceProperty = DependencyProperty.Register(
           "BinauralAdjustmentSequence",
           typeof(IAdjustmentSequence),
           typeof(UpDownSingleContextControl),
           new FrameworkPropertyMetadata(null)
       );

        /// <summary>
        /// Holds the token returned by the current side's BeginAdjustmentSequence on the first key
        /// press of a hold; it is handed back to EndAdjustmentSequence on key up. Null means no
        /// keyboard sequence is open, and a non-null value stops a second token from being opened
        /// while one is pending.
        /// </summary>
        private object _CurrentAdjustmentSequence;
        /// <summary>
        /// Direction of the key currently held. It chooses which deactivate event to raise and what
        /// change to report for each side, and is reset to NoChange when the hold ends.
        /// </summary>
        private AdjustmentChange _adjustmentInProgress = AdjustmentChange.NoChange;

        public UpDownSingleContextControl()
        {
            // TabNavigation None stops Tab from moving focus among the template's children.
            this.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.None);
        }

        /// <inheritdoc />
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new UpDownSingleContextAutomationPeer(this);
        }

        public PreviewableCommand BinauralIncrementCommand
        {
            get
            {
                return (PreviewableCommand)GetValue(BinauralIncrementCommandProperty);
            }
            set
            {
                SetValue(BinauralIncrementCommandProperty, value);
            }
        }

        private static void BinauralIncrementCommandPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // WPF passes the owning control as d. The refresh reassigns all three bindings of the
            // template part, whether or not the changed command belongs to the current side.
            if (d != null)
            {
                ((UpDownSingleContextControl)d).RefreshAdjustmentBindings();
            }
        }

        public PreviewableCommand BinauralDecrementCommand
        {
            get
            {
                return (PreviewableCommand)GetValue(BinauralDecrementCommandProperty);
            }
            set
            {
                SetValue(BinauralDecrementCommandProperty, value);
            }
        }

        private static void BinauralDecrementCommandPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {
                ((UpDownSingleContextControl)d).RefreshAdjustmentBindings();
            }
        }

        public PreviewableCommand RightIncrementCommand
        {
            get
            {
                return (PreviewableCommand)GetValue(RightIncrementCommandProperty);
            }
            set
            {
                SetValue(RightIncrementCommandProperty, value);
            }
        }

        private static void RightIncrementCommandPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {
                ((UpDownSingleContextControl)d).RefreshAdjustmentBindings();
            }
        }

        public PreviewableCommand RightDecrementCommand
        {
            get
            {
                return (PreviewableCommand)GetValue(RightDecrementCommandProperty);
            }
            set
            {
                SetValue(RightDecrementCommandProperty, value);
            }
        }

        private static void RightDecrementCommandPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {
                ((UpDownSingleContextControl)d).RefreshAdjustmentBindings();
            }
        }

        public PreviewableCommand LeftIncrementCommand
        {
            get
            {
                return (PreviewableCommand)GetValue(LeftIncrementCommandProperty);
            }
            set
            {
                SetValue(LeftIncrementCommandProperty, value);
            }
        }

        private static void LeftIncrementCommandPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {
                ((UpDownSingleContextControl)d).RefreshAdjustmentBindings();
            }
        }

        public PreviewableCommand LeftDecrementCommand
        {
            get
            {
                return (PreviewableCommand)GetValue(LeftDecrementCommandProperty);
            }
            set
            {
                SetValue(LeftDecrementCommandProperty, value);
            }
        }

        private static void LeftDecrementCommandPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {
                ((UpDownSingleContextControl)d).RefreshAdjustmentBindings();
            }
        }
        
        /// <summary>
        /// The side this can adjust.
        /// </summary>
        [Category("UpDownSingleContextControl")]
        public Side CurrentSide
        {
            get
            {
                return (Side)GetValue(CurrentSideProperty);
            }
            set
            {
                SetValue(CurrentSideProperty, value);
            }
        }
        /// <summary>
        /// The static callback required by the metadata forwards to the instance virtual, so a
        /// derived class overriding it must call base to keep the rebinding.
        /// </summary>
        private static  void OnCurrentSideChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UpDownSingleContextControl)d).OnCurrentSideChanged(e);
        }
        /// <summary>
        /// Returns null until a template containing a PART_SingleUpDown element of type
        /// UpDownControl is applied; RefreshAdjustmentBindings skips its work in that case.
        /// </summary>
        private UpDownControl SingleUpDown
        {
            get
            {
                return GetTemplateChild("PART_SingleUpDown") as UpDownControl;
            }
        }

        /// <summary>
        /// Invoked when the <see cref="CurrentSide" /> property changes.
        /// </summary>
        /// <param name="e">Event data that describes this event.</param>
        protected virtual void OnCurrentSideChanged(DependencyPropertyChangedEventArgs e)
        {
            // Switching side rebinds the template part's commands and sequence. A keyboard
            // sequence already open is not closed here; it is ended at the next key up, using the
            // sequence and side mapping current at that moment.
            RefreshAdjustmentBindings();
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
            base.OnApplyTemplate();
            // Refreshing after base.OnApplyTemplate picks up every command and side change made
            // before the template existed, when SingleUpDown was still null.
            RefreshAdjustmentBindings();
        }
        /// <summary>
        /// Looks up the same PART_SingleUpDown part as SingleUpDown. BeginAdjustmentSequence and
        /// EndAdjustmentSequence call its Raise methods directly, so they need the template to be
        /// applied.
        /// </summary>
        private UpDownControl UpDownControl
        {
            get
            {
                return GetTemplateChild("PART_SingleUpDown") as UpDownControl;
            }
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Only Up and Down are handled; other keys fall straight through to base.OnKeyDown.
            switch(e.Key)
            {
                case Key.Up:
                {
                    // The command is looked up again on each use, so it follows CurrentSide at the
                    // moment of the key press. A null command or a false CanExecute leaves the
                    // event unhandled and opens no sequence.
                    if(GetIncrementCommandForCurrentSide() != null &&
                        GetIncrementCommandForCurrentSide().BasicCommand.CanExecute(null))
                    {
                        // Auto-repeat key-downs run the command again without opening a new
                        // sequence. For example, one press followed by four repeats gives five
                        // executions inside one token.
                        if(!e.IsRepeat)
                        {
                            BeginAdjustmentSequence(AdjustmentChange.Increase);
                        }
                        GetIncrementCommandForCurrentSide().BasicCommand.Execute(null);
                        e.Handled = true;
                    }

                    break;
                }
                case Key.Down:
                {
                    if(GetDecrementCommandForCurrentSide() != null &&
                        GetDecrementCommandForCurrentSide().BasicCommand.CanExecute(null))
                    {
                        if(!e.IsRepeat)
                        {
                            BeginAdjustmentSequence(AdjustmentChange.Decrease);
                        }
                        GetDecrementCommandForCurrentSide().BasicCommand.Execute(null);
                        e.Handled = true;
                    }

                    break;
                }
            }

            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Any key release ends the hold, not only Up or Down. The event is marked handled only
            // when a token was closed or a direction was pending.
            if(EndAdjustmentSequence())
            {
                e.Handled = true;
            }

            base.OnKeyUp(e);
        }

        #region Adjustment Sequence

        /// <summary>
        /// The direction is recorded first so the activate event and the later end step agree on
        /// it. The activate event is raised on the template part on every call, while a new token
        /// is opened only when none is pending.
        /// </summary>
        private void BeginAdjustmentSequence(AdjustmentChange adjustmentChange)
        {
            _adjustmentInProgress = adjustmentChange;
            switch(_adjustmentInProgress)
            {
                case AdjustmentChange.Increase:
                {
                    UpDownControl.RaiseIncrementActivateEvent();
                    break;
                }
                case AdjustmentChange.Decrease:
                {
                    UpDownControl.RaiseDecrementActivateEvent();
                    break;
                }
            }

            // With no sequence for the current side, the key handler still runs the command, but
            // no token is kept.
            if(GetAdjustmentSequenceForCurrentSide() != null && _CurrentAdjustmentSequence == null)
            {
                _CurrentAdjustmentSequence = GetAdjustmentSequenceForCurrentSide().BeginAdjustmentSequence();
            }
        }

        /// <summary>
        /// The token must be closed before _adjustmentInProgress is reset, because
        /// DetermineAdjustmentChange reads the direction; resetting first would report NoChange for
        /// both sides.
        /// </summary>
        private bool EndAdjustmentSequence()
        {
            bool ended = false;
            if(GetAdjustmentSequenceForCurrentSide() != null && _CurrentAdjustmentSequence != null)
            {
                // Right is passed before Left. For example, CurrentSide Right with an Increase
                // hold passes Increase for right and NoChange for left.
                GetAdjustmentSequenceForCurrentSide()
                    .EndAdjustmentSequence(_CurrentAdjustmentSequence, DetermineAdjustmentChange(Side.Right),
                        DetermineAdjustmentChange(Side.Left));
                _CurrentAdjustmentSequence = null;
                ended = true;
            }

            // This branch returns true on its own, so the method reports true when a token was
            // closed or a direction was pending, and false only when neither holds.
            if(_adjustmentInProgress != AdjustmentChange.NoChange)
            {
                switch(_adjustmentInProgress)
                {
                    case AdjustmentChange.Increase:
                    {
                        UpDownControl.RaiseIncrementDeactivateEvent();
                        break;
                    }
                    case AdjustmentChange.Decrease:
                    {
                        UpDownControl.RaiseDecrementDeactivateEvent();
                        break;
                    }
                }

                _adjustmentInProgress = AdjustmentChange.NoChange;
                return true;
            }

            return ended;
        }

        /// <summary>
        /// Maps the held direction onto one side. A side receives the held direction when
        /// CurrentSide is that side or Binaural, and NoChange otherwise. Binaural with Decrease
        /// yields Decrease for both Right and Left, while Side.None yields NoChange for both.
        /// </summary>
        private AdjustmentChange DetermineAdjustmentChange(Side side)
        {
            switch(side)
            {
                case Side.Right:
                {
                    if(CurrentSide == Side.Right || CurrentSide == Side.Binaural)
                    {
                        return _adjustmentInProgress;
                    }

                    break;
                }
                case Side.Left:
                {
                    if(CurrentSide == Side.Left || CurrentSide == Side.Binaural)
                    {
                        return _adjustmentInProgress;
                    }

                    break;
                }
            }

            return AdjustmentChange.NoChange;
        }

        #endregion

        #region Mouse Wheel Support

        /// <summary>Called when the <see cref="E:System.Windows.Controls.Control.MouseWheel" /> event occurs.</summary>
        /// <param name="e">
        ///     Event data for the event. Use
        ///     <see
        ///         cref="P:System.Windows.Input.MouseWheelEventArgs.Delta"
        ///         />
        ///     to determine the amount and direction the mouse wheel
        ///     was rotated.
        /// </param>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            // Any Delta above zero selects the increment command, and zero or below selects
            // decrement. For example, Delta 120 increments and Delta -120 decrements.
            PreviewableCommand command = null;
            if(e.Delta > 0)
            {
                command = GetIncrementCommandForCurrentSide();
            }
            else
            {
                command = GetDecrementCommandForCurrentSide();
            }

            if(command != null && command.BasicCommand.CanExecute(null))
            {
                // Each wheel notch is its own begin/execute/end sequence, kept apart from the
                // keyboard token. When no sequence exists for the side, the command is not
                // executed at all, unlike the keyboard path. CanExecute is checked as on the keyboard path.
                var adjustmentSequence = GetAdjustmentSequenceForCurrentSide();
                if(adjustmentSequence != null)
                {
                    // Wheel input raises no activate or deactivate events and leaves
                    // _adjustmentInProgress as it is.
                    object adjRef = adjustmentSequence.BeginAdjustmentSequence();
                    command.BasicCommand.Execute(null);
                    // The per-side changes are computed from Delta with the same mapping as
                    // DetermineAdjustmentChange: Right gets the change for Right or Binaural, and
                    // Left gets it for Left or Binaural.
                    adjustmentSequence.EndAdjustmentSequence(adjRef,
                        CurrentSide == Side.Right || CurrentSide == Side.Binaural
                            ? (e.Delta > 0 ? AdjustmentChange.Increase : AdjustmentChange.Decrease)
                            : AdjustmentChange.NoChange,
                        CurrentSide == Side.Left || CurrentSide == Side.Binaural
                            ? (e.Delta > 0 ? AdjustmentChange.Increase : AdjustmentChange.Decrease)
                            : AdjustmentChange.NoChange);
                }
            }

            // The wheel event is marked handled even when no command ran, so later handlers on the
            // route that ignore handled events do not act on it.
            e.Handled = true;
            base.OnMouseWheel(e);
        }

        /// <summary>Called before the MouseDown event occurs.</summary>
        /// <param name="e">
        ///     The data for the event. The <see cref="P:System.Windows.Input.MouseButtonEventArgs.ChangedButton" />
        ///     property indicates which button was pressed. The <see cref="P:System.Windows.Input.MouseButtonEventArgs.ButtonState" />
        ///     property indicates whether the button was pressed or released. The value of
        ///     the <see
        ///         cref="P:System.Windows.RoutedEventArgs.Handled" />
        ///     property in the event data indicates whether the event was handled
        ///     somewhere along its route so far.
        /// </param>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Focusing on preview of any mouse press lets the key handlers above receive Up and
            // Down after a click; base still runs, so the press continues to its target.
            Focus();
            base.OnPreviewMouseDown(e);
        }

        #endregion

        public Side SupportedSide
        {
            get
            {
                return (Side)GetValue(SupportedSideProperty);
            }
            set
            {
                SetValue(SupportedSideProperty, value);
            }
        }

        private static void OnSupportedSideChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UpDownSingleContextControl)d).OnSupportedSideChanged(e);
        }
        protected virtual void OnSupportedSideChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// This sequence is used when the context side is Left or Binaural and an adjustment is made.
        /// </summary>
        public IAdjustmentSequence LeftAdjustmentSequence
        {
            get
            {
                return (IAdjustmentSequence)GetValue(LeftAdjustmentSequenceProperty);
            }
            set
            {
                SetValue(LeftAdjustmentSequenceProperty, value);
            }
        }

        /// <summary>
        /// This sequence is used when the context side is Right or Binaural and an adjustment is made.
        /// </summary>
        public IAdjustmentSequence RightAdjustmentSequence
        {
            get
            {
                return (IAdjustmentSequence)GetValue(RightAdjustmentSequenceProperty);
            }
            set
            {
                SetValue(RightAdjustmentSequenceProperty, value);
            }
        }

        /// <summary>
        /// When the context side is Binaural and an adjustment is made, both the BinauralAdjustmentSequence
        /// and one of the Right/Left adjustment sequences will be used.
        /// </summary>
        public IAdjustmentSequence BinauralAdjustmentSequence
        {
            get
            {
                return (IAdjustmentSequence)GetValue(BinauralAdjustmentSequenceProperty);
            }
            set
            {
                SetValue(BinauralAdjustmentSequenceProperty, value);
            }
        }

        /// <summary>
        /// Reassigns all three members of the template part from the current-side selectors on
        /// every call. The three sequence properties have no change callback, so a new sequence
        /// reaches the part only at the next refresh caused by a command, side or template change.
        /// </summary>
        private void RefreshAdjustmentBindings()
        {
            if(SingleUpDown != null)
            {
                SingleUpDown.IncrementCommand = GetIncrementCommandForCurrentSide();
                SingleUpDown.DecrementCommand = GetDecrementCommandForCurrentSide();
                SingleUpDown.AdjustmentSequence = GetAdjustmentSequenceForCurrentSide();
            }
        }

        /// <summary>
        /// Binaural maps to BinauralAdjustmentSequence alone, and the Left and Right sequences are
        /// not combined here. Any other side value, including None, returns null.
        /// </summary>
        private IAdjustmentSequence GetAdjustmentSequenceForCurrentSide()
        {
            switch(CurrentSide)
            {
                case Side.Left:
                {
                    return LeftAdjustmentSequence;
                }
                case Side.Right:
                {
                    return RightAdjustmentSequence;
                }
                case Side.Binaural:
                {
                    return BinauralAdjustmentSequence;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same side mapping as the sequence selector. A null result makes the key
        /// handlers leave the key unhandled and the wheel handler run nothing.
        /// </summary>
        private PreviewableCommand GetIncrementCommandForCurrentSide()
        {
            switch(CurrentSide)
            {
                case Side.Left:
                {
                    return LeftIncrementCommand;
                }
                case Side.Right:
                {
                    return RightIncrementCommand;
                }
                case Side.Binaural:
                {
                    return BinauralIncrementCommand;
                }
            }

            return null;
        }

        private PreviewableCommand GetDecrementCommandForCurrentSide()
        {
            switch(CurrentSide)
            {
                case Side.Left:
                {
                    return LeftDecrementCommand;
                }
                case Side.Right:
                {
                    return RightDecrementCommand;
                }
                case Side.Binaural:
                {
                    return BinauralDecrementCommand;
                }
            }

            return null;
        }
    }
    /// <summary>
    /// Inherits all behavior from FrameworkElementAutomationPeer; OnCreateAutomationPeer returns
    /// this type for the control.
    /// </summary>
    public class UpDownSingleContextAutomationPeer : FrameworkElementAutomationPeer
    {
        public UpDownSingleContextAutomationPeer(UpDownSingleContextControl control)
            : base(control)
        {
        }
    }
}
