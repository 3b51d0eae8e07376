/*
 * Two linked sliders, one per side, plus up/down commands, arrow keys and the mouse wheel,
 * together adjust a left and a right value. Drags, track clicks, arrow buttons, arrow keys and
 * wheel notches are wrapped in a begin/end adjustment sequence on the bound AdjustmentSequence.
 * Each sequence records which way each side moved, and the gesture is reported through SliderEvent
 * as a prefix plus a direction name. When the CROS transmitter side is Left or Right and
 * CurrentSide is Binaural, a change on one slider is copied to the other. For drags the copy
 * happens when mouse capture is lost. For track clicks, PreviewMouseDown detects the click and
 * ValueChanged or a queued dispatcher callback finishes it. The open-sequence token, the values
 * captured when it opened, and the track-click flags are the state shared across these handlers.
 */
namespace Zenrovio.Inspire.Controls.General.WPF
{
    using System;
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Input;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Shared.Controls.WPF;

    /// <summary>
    /// Caution: no controls from this control package can be used within this BinauralAdjustmentSlider
    /// </summary>
    public partial class BinauralAdjustmentSlider : global::System.Windows.Controls.UserControl, global::System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// The default strings here and on the next line are the same strings that
        /// UpDownButton_LostMouseCapture compares with the button's Name to choose the direction it
        /// logs.
        /// </summary>
        public static readonly global::System.Windows.DependencyProperty UpArrowAutomationIdProperty = global::System.Windows.DependencyProperty.Register("UpArrowAutomationId", typeof(string), typeof(BinauralAdjustmentSlider), new global::System.Windows.FrameworkPropertyMetadata("BinauralUp"));
        public static readonly global::System.Windows.DependencyProperty DownArrowAutomationIdProperty = global::System.Windows.DependencyProperty.Register("DownArrowAutomationId", typeof(string), typeof(BinauralAdjustmentSlider), new global::System.Windows.FrameworkPropertyMetadata("BinauralDown"));
        public static readonly global::System.Windows.DependencyProperty RightThumbTextProperty = global::System.Windows.DependencyProperty.Register("RightThumbText", typeof(string), typeof(BinauralAdjustmentSlider), new global::System.Windows.FrameworkPropertyMetadata(string.Empty));
        public static readonly global::System.Windows.DependencyProperty LeftThumbTextProperty = global::System.Windows.DependencyProperty.Register("LeftThumbText", typeof(string), typeof(BinauralAdjustmentSlider), new global::System.Windows.FrameworkPropertyMetadata(string.Empty));
        /// <summary>
        /// With these defaults, the right slider starts at 15 and the left at 10, inside a 0 to 50
        /// range on both sides.
        /// </summary>
        public static readonly global::System.Windows.DependencyProperty RightValueProperty = global::System.Windows.DependencyProperty.Register("RightValue", typeof(double), typeof(BinauralAdjustmentSlider), new global::System.Windows.FrameworkPropertyMetadata(15.0d));
        public static readonly global::System.Windows.DependencyProperty LeftValueProperty = global::System.Windows.DependencyProperty.Register("LeftValue", typeof(double), typeof(BinauralAdjustmentSlider), new global::System.Windows.FrameworkPropertyMetadata(10.0d));
        public static readonly global::System.Windows.DependencyProperty LeftMinimumProperty = global::System.Windows.DependencyProperty.Register("LeftMinimum", typeof(double), typeof(BinauralAdjustmentSlider), new global::System.Windows.FrameworkPropertyMetadata(0.0d));
        public static readonly global::System.Windows.DependencyProperty LeftMaximumProperty = global::System.Windows.DependencyProperty.Register("LeftMaximum", typeof(double), typeof(BinauralAdjustmentSlider), new global::System.Windows.FrameworkPropertyMetadata(50.0d));
        public static readonly global::System.Windows.DependencyProperty LeftSelectionStartProperty = global::System.Windows.DependencyProperty.Register("LeftSelectionStart", typeof(double), typeof(BinauralAdjustmentSlider), new global::System.Windows.UIPropertyMetadata(10.0d));
        public static readonly global::System.Windows.DependencyProperty LeftSelectionEndProperty = global::System.Windows.DependencyProperty.Register("LeftSelectionEnd", typeof(double), typeof(BinauralAdjustmentSlider), new global::System.Windows.UIPropertyMetadata(30.0d));
        public static readonly global::System.Windows.DependencyProperty RightMinimumProperty = global::System.Windows.DependencyProperty.Register("RightMinimum", typeof(double), typeof(BinauralAdjustmentSlider), new global::System.Windows.FrameworkPropertyMetadata(0.0d));
        public static readonly global::System.Windows.DependencyProperty RightMaximumProperty = global::System.Windows.DependencyProperty.Register("RightMaximum", typeof(double), typeof(BinauralAdjustmentSlider), new global::System.Windows.FrameworkPropertyMetadata(50.0d));
        public static readonly global::System.Windows.DependencyProperty RightSelectionStartProperty = global::System.Windows.DependencyProperty.Register("RightSelectionStart", typeof(double), typeof(BinauralAdjustmentSlider), new global::System.Windows.UIPropertyMetadata(0.0d));
        public static readonly global::System.Windows.DependencyProperty RightSelectionEndProperty = global::System.Windows.DependencyProperty.Register("RightSelectionEnd", typeof(double), typeof(BinauralAdjustmentSlider), new global::System.Windows.UIPropertyMetadata(30.0d));
        public static readonly global::System.Windows.DependencyProperty IsLeftEnabledProperty = global::System.Windows.DependencyProperty.Register("IsLeftEnabled", typeof(bool), typeof(BinauralAdjustmentSlider), new global::System.Windows.FrameworkPropertyMetadata(true));
        public static readonly global::System.Windows.DependencyProperty IsRightEnabledProperty = global::System.Windows.DependencyProperty.Register("IsRightEnabled", typeof(bool), typeof(BinauralAdjustmentSlider), new global::System.Windows.FrameworkPropertyMetadata(true));
        public static readonly global::System.Windows.DependencyProperty LeftToolTipTextProperty = global::System.Windows.DependencyProperty.Register("LeftToolTipText", typeof(string), typeof(BinauralAdjustmentSlider), new global::System.Windows.FrameworkPropertyMetadata(string.Empty));
        public static readonly global::System.Windows.DependencyProperty RightToolTipTextProperty = global::System.Windows.DependencyProperty.Register("RightToolTipText", typeof(string), typeof(BinauralAdjustmentSlider), new global::System.Windows.FrameworkPropertyMetadata(string.Empty));
        /// <summary>
        /// Every CROS path below compares CurrentSide with Binaural and treats the transmitter side
        /// as None otherwise, so copying between sliders only happens in Binaural mode. The change
        /// callback forwards to a virtual hook that does nothing here.
        /// </summary>
        public static readonly global::System.Windows.DependencyProperty CurrentSideProperty = global::System.Windows.DependencyProperty.Register("CurrentSide", typeof(Zenrovio.Hia.Audiology.Side), typeof(BinauralAdjustmentSlider), new global::System.Windows.FrameworkPropertyMetadata(global::Zenrovio.Hia.Audiology.Side.Binaural, BinauralAdjustmentSlider.OnCurrentSideChanged));
        /// <summary>
        /// The change callback only forwards to an empty virtual hook so derived types can react;
        /// DecrementCommand registers no callback.
        /// </summary>
        public static readonly global::System.Windows.DependencyProperty IncrementCommandProperty = global::System.Windows.DependencyProperty.Register("IncrementCommand", typeof(global::System.Windows.Input.ICommand), typeof(BinauralAdjustmentSlider), new global::System.Windows.FrameworkPropertyMetadata(null, BinauralAdjustmentSlider.OnIncrementCommandChanged));
        public static readonly global::System.Windows.DependencyProperty DecrementCommandProperty = global::System.Windows.DependencyProperty.Register("DecrementCommand", typeof(global::System.Windows.Input.ICommand), typeof(BinauralAdjustmentSlider), new global::System.Windows.FrameworkPropertyMetadata(null));
        public static readonly global::System.Windows.DependencyProperty IncrementToolTipTextProperty = global::System.Windows.DependencyProperty.Register("IncrementToolTipText", typeof(string), typeof(BinauralAdjustmentSlider), new global::System.Windows.FrameworkPropertyMetadata(string.Empty));
        public static readonly global::System.Windows.DependencyProperty DecrementToolTipTextProperty = global::System.Windows.DependencyProperty.Register("DecrementToolTipText", typeof(string), typeof(BinauralAdjustmentSlider), new global::System.Windows.FrameworkPropertyMetadata(string.Empty));
        /// <summary>
        /// Default metadata gives null, and while it is null BeginAdjustmentSequence and
        /// EndAdjustmentSequence do nothing and the before-values are not refreshed.
        /// </summary>
        public static readonly global::System.Windows.DependencyProperty AdjustmentSequenceProperty = 
            global::System.Windows.DependencyProperty.Register("AdjustmentSequence", typeof(global::Zenrovio.Inspire.Controls.General.WPF.IAdjustmentSequence), typeof(BinauralAdjustmentSlider), new global::System.Windows.UIPropertyMetadata());
        public static readonly global::System.Windows.DependencyProperty IsDirectionReversedProperty =
            global::System.Windows.DependencyProperty.Register("IsDirectionReversed", typeof(bool), typeof(BinauralAdjustmentSlider), new global::System.Windows.FrameworkPropertyMetadata(false));
        /// <summary>
        /// With the Inherits option, a value set on an ancestor flows down the element tree to this
        /// control. The CROS logic in this class reads the transmitter side through CrosProperties
        /// rather than through this property.
        /// </summary>
        public static readonly global::System.Windows.DependencyProperty CrosTransmitterSideProperty = global::System.Windows.DependencyProperty.Register("CrosTransmitterSide", typeof(Zenrovio.Hia.Audiology.Side), typeof(BinauralAdjustmentSlider), new global::System.Windows.FrameworkPropertyMetadata(global::Zenrovio.Hia.Audiology.Side.None, global::System.Windows.FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// These prefixes are joined with an AdjustmentChange name, so a wheel notch that lowers
        /// the right value is sent as "MouseWheel:Increase".
        /// </summary>
        private static readonly string _dataTracking_Click = "Click:";
        private static readonly string _dataTracking_Drag = "Drag:";
        private static readonly string _dataTracking_MouseWheel = "MouseWheel:";
        private static readonly string _dataTracking_Keyboard = "Keyboard:";

        /// <summary>
        /// These flags mark a press on a slider's track, not its thumb, whose value change has not
        /// yet been handled. PreviewMouseDown returns early while either flag is set, so at most
        /// one is set at a time.
        /// </summary>
        private bool _justClickedOnTrack_Right = false;
        private bool _justClickedOnTrack_Left = false;
        /// <summary>
        /// Holds the token returned by AdjustmentSequence.BeginAdjustmentSequence; non-null means a
        /// sequence is open. Begin is ignored while a sequence is open, so overlapping triggers
        /// such as a track click followed by mouse capture share one sequence.
        /// </summary>
        private object _CurrentAdjustmentSequence = null;
        /// <summary>
        /// Captured when a sequence opens and compared with the current values when it closes and
        /// when the direction string is built. They are not reset on close.
        /// </summary>
        private double _LeftValueBeforeAdjustmentSequence = 0;
        private double _RightValueBeforeAdjustmentSequence = 0;
        /// <summary>
        /// Set by the Up and Down keys so OnKeyUp knows a keyboard sequence must be closed.
        /// </summary>
        private AdjustmentChange _adjustmentInProgress = AdjustmentChange.NoChange;

        /// <summary>
        /// Receives the prefixed direction string, for example "Click:Decrease".
        /// </summary>
        public delegate void DataTrackingSliderEventHandler(String dataTrackingKey);
        public event DataTrackingSliderEventHandler SliderEvent;

        public BinauralAdjustmentSlider()
        {
            this.InitializeComponent();


            // CROS track handling is decided on Loaded rather than here, because the transmitter
            // side is read from the element tree.
            this.Loaded += OnLoaded_SetupTrackLogicForCROS;
        }

        /// <summary>
        /// Reads the transmitter side once per Loaded. The -= before each += keeps the handlers
        /// single when Loaded fires again, for example after the control is re-added to the tree.
        /// If the side is neither Left nor Right at load, no track-click copying is wired.
        /// </summary>
        private void OnLoaded_SetupTrackLogicForCROS(object sender, RoutedEventArgs e)
        {
            Side CROS_TransmitterSide = CrosProperties.GetCrosVisibilityRulesTransmitterSide(this);

            if(CROS_TransmitterSide == Side.Left || CROS_TransmitterSide == Side.Right)
            {
                this.PreviewMouseDown -= BinauralAdjustmentSlider_PreviewMouseDown;
                this.PreviewMouseDown += BinauralAdjustmentSlider_PreviewMouseDown;

                this.LeftSideSlider.ValueChanged -= LeftSideSlider_ValueChanged;
                this.LeftSideSlider.ValueChanged += LeftSideSlider_ValueChanged;
                this.RightSideSlider.ValueChanged -= RightSideSlider_ValueChanged;
                this.RightSideSlider.ValueChanged += RightSideSlider_ValueChanged;                
            } 
        }

        /// <summary>
        /// Acts only for a pending click on the right track when the transmitter is Left. If that
        /// click moves the right slider to 20, LeftValue becomes 20 and the sequence opened in
        /// PreviewMouseDown is closed with both sides compared. The left handler requires a Right
        /// transmitter, so the LeftValue set here does not trigger a copy back.
        /// </summary>
        private void RightSideSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Side transmitterSide = CrosProperties.GetCrosVisibilityRulesTransmitterSide(this);

            if(this.CurrentSide != Side.Binaural)
            {
                transmitterSide = Side.None;
            }

            if(transmitterSide == Side.Left && _justClickedOnTrack_Right)
            {
                // Clearing the flag first makes the copy happen once per click, and it leaves the
                // queued cleanup with nothing to do.
                _justClickedOnTrack_Right = false;

                this.LeftValue = e.NewValue;
                this.EndAdjustmentSequence();
            }
        }

        /// <summary>
        /// This mirrors the right-side handler: a pending left-track click with a Right transmitter
        /// copies the new left value into RightValue and closes the sequence.
        /// </summary>
        private void LeftSideSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Side transmitterSide = CrosProperties.GetCrosVisibilityRulesTransmitterSide(this);

            if (this.CurrentSide != Side.Binaural)
            {
                transmitterSide = Side.None;
            }

            if (transmitterSide == Side.Right && _justClickedOnTrack_Left)
            {
                _justClickedOnTrack_Left = false;

                this.RightValue = e.NewValue;
                this.EndAdjustmentSequence();
            }
        }

        /// <summary>
        /// As a tunneling handler this runs before the sliders see the press, so the sequence can
        /// open before the track moves the value.
        /// </summary>
        private void BinauralAdjustmentSlider_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Side transmitterSide = CrosProperties.GetCrosVisibilityRulesTransmitterSide(this);

            if (this.CurrentSide != Side.Binaural)
            {
                transmitterSide = Side.None;
            }

            switch (transmitterSide)
            {
                case Side.Left:
                case Side.Right:
                    {
                        // Only left-button presses can start a track click; other buttons pass
                        // through untouched.
                        if (e.LeftButton != global::System.Windows.Input.MouseButtonState.Pressed)
                            return;
                        // A flag still set means an earlier track click has not been finished by
                        // ValueChanged or the queued cleanup. The new press is swallowed and that
                        // sequence is closed instead.
                        if (_justClickedOnTrack_Left || _justClickedOnTrack_Right)
                        {
                            e.Handled = true;
                            this.CleanupUnfinishedCrosTransactionsUsingTrack();
                            return;
                        }

                        // DirectlyOver can be a non-UIElement, such as a content element, and then
                        // no track click is detected.
                        if (e.MouseDevice.DirectlyOver is UIElement == true)
                        {
                            UIElement directlyOver = (UIElement)e.MouseDevice.DirectlyOver;
                            global::System.Windows.Controls.Primitives.Track track = WPFUtilities.FindVisualAncestorByType<global::System.Windows.Controls.Primitives.Track>(directlyOver);
                            global::System.Windows.Controls.Primitives.Thumb thumb = WPFUtilities.FindVisualAncestorByType<global::System.Windows.Controls.Primitives.Thumb>(directlyOver);
                            // A hit inside a Track but not inside a Thumb is a click on the bare
                            // track. Thumb drags go through the mouse-capture handlers instead.
                            if (track != null && thumb == null)
                            {
                                if (WPFUtilities.FindVisualAncestorByType<global::System.Windows.Controls.Slider>(track) == this.LeftSideSlider)
                                {
                                    _justClickedOnTrack_Left = true;
                                    // Opening here captures the values from before the click moves
                                    // the slider, so the direction reflects the click.
                                    this.BeginAdjustmentSequence();

                                    // needed if user does not move mouse
                                    Dispatcher.BeginInvoke(new Action(this.CleanupUnfinishedCrosTransactionsUsingTrack),
                                        System.Windows.Threading.DispatcherPriority.Input);                                    
                                }
                                else if (WPFUtilities.FindVisualAncestorByType<global::System.Windows.Controls.Slider>(track) == this.RightSideSlider)
                                {
                                    // This is the same as the left branch, for a click on the
                                    // right slider's track.
                                    _justClickedOnTrack_Right = true;
                                    this.BeginAdjustmentSequence();

                                    // needed if user does not move mouse
                                    Dispatcher.BeginInvoke(new Action(this.CleanupUnfinishedCrosTransactionsUsingTrack),
                                        System.Windows.Threading.DispatcherPriority.Input);
                                }
                            }
                        }
                        
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Closes the open sequence and clears both flags, but only when a flag is still set. It is
        /// therefore a no-op when ValueChanged has already finished the click.
        /// </summary>
        private void CleanupUnfinishedCrosTransactionsUsingTrack()
        {
            if(_justClickedOnTrack_Left || _justClickedOnTrack_Right)
            {
                this.EndAdjustmentSequence();

                _justClickedOnTrack_Left = false;
                _justClickedOnTrack_Right = false;
            }
        }
        

        public string UpArrowAutomationId
        {
            get { return (string)GetValue(UpArrowAutomationIdProperty); }
            set { SetValue(UpArrowAutomationIdProperty, value); }
        }

        public string DownArrowAutomationId
        {
            get { return (string)GetValue(DownArrowAutomationIdProperty); }
            set { SetValue(DownArrowAutomationIdProperty, value); }
        }

        public string RightThumbText
        {
            get { return (string)GetValue(RightThumbTextProperty); }
            set { SetValue(RightThumbTextProperty, value); }
        }

        public string LeftThumbText
        {
            get { return (string)GetValue(LeftThumbTextProperty); }
            set { SetValue(LeftThumbTextProperty, value); }
        }

        public double RightValue
        {
            get { return (double)GetValue(RightValueProperty); }
            set { SetValue(RightValueProperty, value); }
        }

        public double LeftValue
        {
            get { return (double)GetValue(LeftValueProperty); }
            set { SetValue(LeftValueProperty, value); }
        }

        public double LeftMinimum
        {
            get { return (double)GetValue(LeftMinimumProperty); }
            set { SetValue(LeftMinimumProperty, value); }
        }

        public double LeftMaximum
        {
            get { return (double)GetValue(LeftMaximumProperty); }
            set { SetValue(LeftMaximumProperty, value); }
        }

        public double LeftSelectionStart
        {
            get { return (double)GetValue(LeftSelectionStartProperty); }
            set { SetValue(LeftSelectionStartProperty, value); }
        }

        public double LeftSelectionEnd
        {
            get { return (double)GetValue(LeftSelectionEndProperty); }
            set { SetValue(LeftSelectionEndProperty, value); }
        }

        public double RightMinimum
        {
            get { return (double)GetValue(RightMinimumProperty); }
            set { SetValue(RightMinimumProperty, value); }
        }

        public double RightMaximum
        {
            get { return (double)GetValue(RightMaximumProperty); }
            set { SetValue(RightMaximumProperty, value); }
        }

        public double RightSelectionStart
        {
            get { return (double)GetValue(RightSelectionStartProperty); }
            set { SetValue(RightSelectionStartProperty, value); }
        }

        public double RightSelectionEnd
        {
            get { return (double)GetValue(RightSelectionEndProperty); }
            set { SetValue(RightSelectionEndProperty, value); }
        }

        public bool IsLeftEnabled
        {
            get { return (bool)GetValue(IsLeftEnabledProperty); }
            set { SetValue(IsLeftEnabledProperty, value); }
        }

        public bool IsRightEnabled
        {
            get { return (bool)GetValue(IsRightEnabledProperty); }
            set { SetValue(IsRightEnabledProperty, value); }
        }

        public string LeftToolTipText
        {
            get { return (string)GetValue(LeftToolTipTextProperty); }
            set { SetValue(LeftToolTipTextProperty, value); }
        }

        public string RightToolTipText
        {
            get { return (string)GetValue(RightToolTipTextProperty); }
            set { SetValue(RightToolTipTextProperty, value); }
        }

        public Zenrovio.Hia.Audiology.Side CurrentSide
        {
            get { return (Zenrovio.Hia.Audiology.Side)GetValue(CurrentSideProperty); }
            set { SetValue(CurrentSideProperty, value); }
        }
        private static void OnCurrentSideChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BinauralAdjustmentSlider)d).OnCurrentSideChanged(e);
        }
        /// <summary>
        /// Empty hook for derived types, called whenever CurrentSide changes.
        /// </summary>
        protected virtual void OnCurrentSideChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        public ICommand IncrementCommand
        {
            get { return (ICommand)GetValue(IncrementCommandProperty); }
            set { SetValue(IncrementCommandProperty, value); }
        }
        private static void OnIncrementCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BinauralAdjustmentSlider)d).OnIncrementCommandChanged(e);
        }
        /// <summary>
        /// Empty hook for derived types, called whenever IncrementCommand changes.
        /// </summary>
        protected virtual void OnIncrementCommandChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        public ICommand DecrementCommand
        {
            get { return (ICommand)GetValue(DecrementCommandProperty); }
            set { SetValue(DecrementCommandProperty, value); }
        }

        public string IncrementToolTipText
        {
            get { return (string)GetValue(IncrementToolTipTextProperty); }
            set { SetValue(IncrementToolTipTextProperty, value); }
        }

        public string DecrementToolTipText
        {
            get { return (string)GetValue(DecrementToolTipTextProperty); }
            set { SetValue(DecrementToolTipTextProperty, value); }
        }

        public global::Zenrovio.Inspire.Controls.General.WPF.IAdjustmentSequence AdjustmentSequence
        {
            get { return (IAdjustmentSequence)GetValue(AdjustmentSequenceProperty); }
            set { SetValue(AdjustmentSequenceProperty, value); }
        }

        public bool IsDirectionReversed
        {
            get { return (bool)GetValue(IsDirectionReversedProperty); }
            set { SetValue(IsDirectionReversedProperty, value); }
        }

        public Side CrosTransmitterSide
        {
            get { return (Side)GetValue(CrosTransmitterSideProperty); }
            set { SetValue(CrosTransmitterSideProperty, value); }
        }
        

        /// <summary>
        /// Records both values and opens a sequence only when a sequence source is bound and none
        /// is open. Repeated calls during one gesture therefore keep the first before-values.
        /// </summary>
        private void BeginAdjustmentSequence()
        {
            if (this.AdjustmentSequence != null && this._CurrentAdjustmentSequence == null)
            {
                this._LeftValueBeforeAdjustmentSequence = this.LeftValue;
                this._RightValueBeforeAdjustmentSequence = this.RightValue;
                this._CurrentAdjustmentSequence = this.AdjustmentSequence.BeginAdjustmentSequence();
            }
        }

        /// <summary>
        /// Passes the right side's change before the left side's, each computed from the values
        /// captured at Begin. Clearing the token lets the next Begin open a new sequence.
        /// </summary>
        private void EndAdjustmentSequence()
        {
            if (this.AdjustmentSequence != null && this._CurrentAdjustmentSequence != null)
            {
                this.AdjustmentSequence.EndAdjustmentSequence(this._CurrentAdjustmentSequence, this.DetermineAdjustmentChange(this._RightValueBeforeAdjustmentSequence, this.RightValue), this.DetermineAdjustmentChange(this._LeftValueBeforeAdjustmentSequence, this.LeftValue));
                this._CurrentAdjustmentSequence = null;
            }
        }

        /// <summary>
        /// A rise in value maps to Decrease and a fall to Increase. For example, 10 to 12 gives
        /// Decrease, 12 to 10 gives Increase, and equal values give NoChange. Home, which moves to
        /// the minima, is logged as Increase in line with this mapping.
        /// </summary>
        private AdjustmentChange DetermineAdjustmentChange(double valueBeforeChange, double valueAfterChange)
        {
            if (valueAfterChange > valueBeforeChange)
            {
                return AdjustmentChange.Decrease;
            }
            else if (valueAfterChange < valueBeforeChange)
            {
                return AdjustmentChange.Increase;
            }
            else
            {
                return AdjustmentChange.NoChange;
            }
        }

        /// <summary>
        /// Capture is gained when a drag on the left slider starts; if a track click already opened
        /// a sequence, this call is ignored.
        /// </summary>
        private void LeftSideSlider_GotMouseCapture(object sender, MouseEventArgs e)
        {
            this.BeginAdjustmentSequence();
        }

        /// <summary>
        /// Copies the left value into the right slider when the transmitter is Right and the mode
        /// is Binaural, then closes the sequence. The copy comes first so End sees the moved values
        /// on both sides.
        /// </summary>
        private void LeftSideSlider_LostMouseCapture(object sender, MouseEventArgs e)
        {
            Side crosSide = CrosProperties.GetCrosVisibilityRulesTransmitterSide(this);
            if (this.CurrentSide != Side.Binaural)
            {
                crosSide = Side.None;
            }

            if (crosSide == Side.Right)
            {
                // Entering value to right slider should only be for the NON-CROS transmitting side of the hearing instrument
                this.RightValue = this.LeftValue;
            }
            else if(crosSide == Side.Left)
            {
                MessageBox.Show("Testing adjustments on transmitter side not allowed");
            }

            this.EndAdjustmentSequence();

            // The before-values survive EndAdjustmentSequence, so the direction computed here
            // still compares against the start of this drag.
            if(SliderEvent != null)
            {
                String value = GetAdjustmentChangeDirectionAsInvariantString();
                SliderEvent(_dataTracking_Drag + value);
            }
        }

        /// <summary>
        /// Opens a sequence when a drag on the right slider starts, unless one is already open.
        /// </summary>
        private void RightSideSlider_GotMouseCapture(object sender, MouseEventArgs e)
        {
            this.BeginAdjustmentSequence();
        }

        /// <summary>
        /// This mirrors the left handler: with a Left transmitter in Binaural mode, the right value
        /// is copied into LeftValue before the sequence is closed and the drag is logged.
        /// </summary>
        private void RightSideSlider_LostMouseCapture(object sender, MouseEventArgs e)
        {
            Side crosSide = CrosProperties.GetCrosVisibilityRulesTransmitterSide(this);
            if (this.CurrentSide != Side.Binaural)
            {
                crosSide = Side.None;
            }

            // Entering value to right slider should only be for the NON-CROS transmitting side of the hearing instrument
            if (crosSide == Side.Left)
            { 
                this.LeftValue = this.RightValue;
            }
            else if(crosSide == Side.Right)
            {
                MessageBox.Show("Testing adjustments on transmitter side not allowed");
            }

            this.EndAdjustmentSequence();

            if (SliderEvent != null)
            {
                String value = GetAdjustmentChangeDirectionAsInvariantString(); ;
                SliderEvent(_dataTracking_Drag + value);
            }
        }

        /// <summary>
        /// The arrow buttons hold mouse capture while pressed, so one press and release forms one
        /// sequence.
        /// </summary>
        private void UpDownButton_GotMouseCapture(object sender, MouseEventArgs e)
        {
            this.BeginAdjustmentSequence();
        }

        /// <summary>
        /// The logged direction comes from the button's Name, not from the values. A sender that is
        /// not a GraphicButton, or whose Name is neither string, is logged as "Click:NoChange".
        /// </summary>
        private void UpDownButton_LostMouseCapture(object sender, MouseEventArgs e)
        {
            this.EndAdjustmentSequence();

            if (SliderEvent != null)
            {
                AdjustmentChange changeDirection = AdjustmentChange.NoChange;
                GraphicButton button = sender as GraphicButton;
                if (button != null)
                {
                    if (button.Name == "BinauralDown")
                    {
                        changeDirection = AdjustmentChange.Decrease;
                    }
                    else if (button.Name == "BinauralUp")
                    {
                        changeDirection = AdjustmentChange.Increase;
                    }
                }
                SliderEvent(_dataTracking_Click + changeDirection);
            }
        }

        /// <summary>
        /// The right side takes priority. For example, with right 15 to 15 and left 10 to 8, the
        /// result is "Increase". When both sides are unchanged, the result is "NoChange".
        /// </summary>
        private String GetAdjustmentChangeDirectionAsInvariantString()
        {
            if (DetermineAdjustmentChange(this._RightValueBeforeAdjustmentSequence, this.RightValue) != AdjustmentChange.NoChange)
            {
                return DetermineAdjustmentChange(this._RightValueBeforeAdjustmentSequence, this.RightValue).ToString();
            }
            else
            {
                return DetermineAdjustmentChange(this._LeftValueBeforeAdjustmentSequence, this.LeftValue).ToString();
            }
        }

        /// <summary>
        /// Up and Down run the bound command only when CanExecute allows it. They open a sequence
        /// that OnKeyUp closes. Key auto-repeat sends more KeyDowns, but Begin is ignored while the
        /// sequence is open, so a held key forms one sequence while each repeat is still logged.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                    if (this.IncrementCommand != null && this.IncrementCommand.CanExecute(null))
                    {
                        this._adjustmentInProgress = AdjustmentChange.Increase;
                        this.BeginAdjustmentSequence();
                        this.IncrementCommand.Execute(null);
                        e.Handled = true;

                        if (SliderEvent != null)
                        {
                            SliderEvent(_dataTracking_Keyboard + AdjustmentChange.Increase);
                        }
                    }
                    break;
                case Key.Down:
                    if (this.DecrementCommand != null && this.DecrementCommand.CanExecute(null))
                    {
                        this._adjustmentInProgress = AdjustmentChange.Decrease;
                        this.BeginAdjustmentSequence();
                        this.DecrementCommand.Execute(null);
                        e.Handled = true;

                        if (SliderEvent != null)
                        {
                            SliderEvent(_dataTracking_Keyboard + AdjustmentChange.Decrease);
                        }
                    }
                    break;
                // Home and End set the values directly, without opening or closing a sequence, and
                // log the direction that matches the value mapping: the minimum as Increase and
                // the maximum as Decrease.
                case Key.Home:
                    this.MoveSlidersToValue(this.RightSideSlider.Minimum, this.LeftSideSlider.Minimum);
                    e.Handled = true;

                    if (SliderEvent != null)
                    {
                        SliderEvent(_dataTracking_Keyboard + AdjustmentChange.Increase);
                    }
                    break;
                case Key.End:
                    this.MoveSlidersToValue(this.RightSideSlider.Maximum, this.LeftSideSlider.Maximum);
                    e.Handled = true;

                    if (SliderEvent != null)
                    {
                        SliderEvent(_dataTracking_Keyboard + AdjustmentChange.Decrease);
                    }
                    break;
            }

            // The base handler runs even when the key was handled above.
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Each value is written only for a side that CurrentSide includes, as reported by
        /// IsSideIncluded; the other side keeps its value.
        /// </summary>
        private void MoveSlidersToValue(double rightValue, double leftValue)
        {
            if (this.CurrentSide.IsSideIncluded(Side.Right))
            {
                this.RightValue = rightValue;
            }
            if (this.CurrentSide.IsSideIncluded(Side.Left))
            {
                this.LeftValue = leftValue;
            }
        }

        /// <summary>
        /// Any key release closes a keyboard sequence, not only Up or Down. The flag is reset every
        /// time.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (this._adjustmentInProgress != AdjustmentChange.NoChange)
            {
                this.EndAdjustmentSequence();
            }
            this._adjustmentInProgress = AdjustmentChange.NoChange;
            base.OnKeyUp(e);
        }

        /// <summary>
        /// IsFocused is true only when this control itself has focus, not when a child has it. Each
        /// notch begins, executes and ends its own sequence synchronously, so a notch never joins a
        /// drag or key sequence.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            if (this.IsFocused)
            {
                // A positive Delta, which is wheel away from the user, picks IncrementCommand;
                // zero or negative picks DecrementCommand.
                ICommand command = e.Delta > 0 ? this.IncrementCommand : this.DecrementCommand;
                // CanExecute is checked here, as on the key path. The event is still marked
                // handled when no command is bound, so the wheel does not reach parents.
                if (command != null && command.CanExecute(null))
                {
                    this.BeginAdjustmentSequence();
                    command.Execute(null);
                    this.EndAdjustmentSequence();

                    if (SliderEvent != null)
                    {
                        String value = GetAdjustmentChangeDirectionAsInvariantString();
                        SliderEvent(_dataTracking_MouseWheel + value);
                    }
                }
                e.Handled = true;
            }

            base.OnMouseWheel(e);
        }

        // Need this for mouse clicks on the Track control to set focus
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Focusing on every press makes this control itself the focused element, which
            // OnMouseWheel's IsFocused test needs.
            this.Focus();
            base.OnPreviewMouseDown(e);
        }
    }
}
