/*
 * Reports the feedback-cancellation state of each ear to a view, as a state, a translated text and
 * three visibility flags. SetActive subscribes to changes of the current memory index and to the
 * state-changed event of each ear's current memory. Those events, a CurrentSide change, and
 * fitting-data changes flagged as current-memory changes all lead to RefreshAFIStatus, which
 * recomputes every bound property from both instruments. The memories that were subscribed to are
 * kept in two fields, so later unbinding detaches from those same objects even after the current
 * memory has moved on.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Text;
using System.Windows.Input;

using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.CommonViewModels
{
    /// <summary>
    /// NonShared means each import gets its own instance, so the event subscriptions made in
    /// SetActive belong to one view only.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AFIViewModel : AdjustmentFittingViewModel
    {
        #region Private Members
        /// <summary>
        /// Holds only the last tooltip returned; the PushButtonToolTip getter builds a new one on
        /// every read.
        /// </summary>
        private BinauralToolTip _PushButtonToolTip;
        private bool _showBinaural;
        private bool _showRight;
        private bool _showLeft;
        /// <summary>
        /// Last state read for this ear; Off when the instrument is inactive or has no current
        /// memory.
        /// </summary>
        private FeedbackCancellationState _rightState;
        private FeedbackCancellationState _leftState;
        private string _rightText = string.Empty;
        private string _leftText = string.Empty;
        /// <summary>
        /// The memory object the handler was attached to in BindToAFIEvents, or null when none;
        /// unbinding uses this rather than the current memory, which may already have changed.
        /// </summary>
        private IMemory _leftPreviousMemory;
        private IMemory _rightPreviousMemory;
        #endregion

        [ImportingConstructor]
        public AFIViewModel(IFittingViewModelContext context)
            : base(context)
        {
            // FeatureName and IsSupported are set only when this instrument has an Instrument;
            // otherwise they stay null and false.
            FittingInstrument instrument = this.GetACurrentFittingInstrument();
            if (instrument.Instrument != null)
            {
                this.FeatureName = instrument.Instrument.GetTranslatedSynonym(Synonyms.FeedbackCancellationName);
                // Both a global initialization flag and the instrument definition's support for
                // feedback cancellation are required.
                this.IsSupported = BirthDateManager.IsFBCInitializationSupported &&
                    instrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FeedbackCancellation);
            }
        }

        #region Imports

        /// <summary>
        /// MEF sets this after construction, so it is still null in the constructor, and the bind
        /// and unbind methods check it for null.
        /// </summary>
        [Import]
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; set; }

        #endregion Imports

        #region Properties

        public bool IsSupported { get; private set; }

        /// <summary>
        /// Null until SetActive creates it; the setter is private and raises nothing, so SetActive
        /// raises the change by hand.
        /// </summary>
        public ICommand LaunchAFICommand { get; private set; }

        public string FeatureName { get; private set; }

        public BinauralToolTip PushButtonToolTip
        {
            get
            {
                // Ears outside CurrentSide keep an empty status string.
                var status = new GenericPair<string>(String.Empty, String.Empty);
                Side side = Side.None;
                foreach (Side s in this.CurrentSide.GetSingleSideIterator())
                {
                    // Each selected ear whose text is not empty is added to side; for example,
                    // with CurrentSide Binaural and both texts filled in, side becomes Left plus
                    // Right.
                    status.SetValue(s, this.ConvertFBCStateToStatus(this.GetFBCState(this.GetInstrument(s))));
                    if (status.GetValue(s) != String.Empty)
                    {
                        side = side.AddSide(s);
                    }
                }
                this._PushButtonToolTip = new BinauralToolTip(side, this.FeatureName, status.GetValue(Side.Left), status.GetValue(Side.Right), this.CrosTransmitterSide);
                return this._PushButtonToolTip;
            }
        }

        public bool ShowBinaural
        {
            get
            {
                return _showBinaural;
            }
            set
            {
                // Like the five properties that follow, the setter notifies only when the value
                // really changes, so RefreshAFIStatus can reassign all of them on every event
                // without redundant view updates.
                bool changed = this._showBinaural != value;
                this._showBinaural = value;
                if (changed)
                {
                    this.OnPropertyChanged("ShowBinaural");
                }
            }
        }

        public bool ShowRight
        {
            get
            {
                return _showRight;
            }
            set
            {
                bool changed = this._showRight != value;
                this._showRight = value;
                if (changed)
                {
                    this.OnPropertyChanged("ShowRight");
                }
            }
        }

        public bool ShowLeft
        {
            get
            {
                return _showLeft;
            }
            set
            {
                bool changed = this._showLeft != value;
                this._showLeft = value;
                if (changed)
                {
                    this.OnPropertyChanged("ShowLeft");
                }
            }
        }

        public FeedbackCancellationState RightState
        {
            get
            {
                return this._rightState;
            }
            set
            {
                bool changed = this._rightState != value;
                this._rightState = value;
                if (changed)
                {
                    this.OnPropertyChanged("RightState");
                }
            }
        }

        public string RightText
        {
            get
            {
                return _rightText;
            }
            set
            {
                bool changed = this._rightText != value;
                this._rightText = value;
                if (changed)
                {
                    this.OnPropertyChanged("RightText");
                }
            }
        }

        public FeedbackCancellationState LeftState
        {
            get
            {
                return this._leftState;
            }
            set
            {
                bool changed = this._leftState != value;
                this._leftState = value;
                if (changed)
                {
                    this.OnPropertyChanged("LeftState");
                }
            }
        }

        public string LeftText
        {
            get
            {
                return _leftText;
            }
            set
            {
                bool changed = this._leftText != value;
                this._leftText = value;
                if (changed)
                {
                    this.OnPropertyChanged("LeftText");
                }
            }
        }

        #endregion Properties

        #region MVC method overrides

        /// <summary>
        /// Subscribes first and then refreshes, so the first values shown already reflect the
        /// instruments; a new command is created on every activation.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();
            this.BindToMemoryChangeEvents();
            this.BindToAFIEvents();
            this.RefreshAFIStatus();
            this.LaunchAFICommand = this.GetNavigationCommand(commands => commands.CreateNavigateToAFICommand());
            this.OnPropertyChanged("LaunchAFICommand");
        }

        /// <summary>
        /// Disposes the command and unsubscribes before the base deactivation, the reverse of
        /// SetActive.
        /// </summary>
        protected override void SetInactive()
        {
            AdjustmentBindingUtilities.AttemptDispose(this.LaunchAFICommand);
            this.UnbindFromMemoryChangeEvents();
            this.UnbindFromAFIEvents();
            base.SetInactive();
        }
        #endregion MVC method overrides

        #region Memory changes
        public void BindToMemoryChangeEvents()
        {
            if (this.CurrentMemoryIndexProvider != null)
            {
                this.CurrentMemoryIndexProvider.CurrentMemoryIndexChanged += currentMemoryIndexProvider_CurrentMemoryIndexChanged;
            }
        }

        public void UnbindFromMemoryChangeEvents()
        {
            if (this.CurrentMemoryIndexProvider != null)
            {
                this.CurrentMemoryIndexProvider.CurrentMemoryIndexChanged -= currentMemoryIndexProvider_CurrentMemoryIndexChanged;
            }
        }

        /// <summary>
        /// After a memory-index change the current memories may be different objects, so the
        /// handler is removed from the old ones, attached to the new ones, and the display is
        /// refreshed.
        /// </summary>
        private void currentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            this.UnbindFromAFIEvents();
            this.BindToAFIEvents();
            this.RefreshAFIStatus();
        }
        #endregion Memory changes

        #region Side changes

        /// <summary>
        /// Every property notification passes through here, including those RefreshAFIStatus
        /// raises; only "CurrentSide" triggers a refresh, so there is no recursion.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "CurrentSide")
            {
                this.RefreshAFIStatus();
            }
        }

        protected override void leftFI_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            base.leftFI_FittingDataChanged(sender, e);
            // Other fitting-data changes are ignored; only a change of current memory can change
            // the state shown.
            if (e.currentMemoryChanged)
            {
                this.RefreshAFIStatus();
            }
        }

        protected override void rightFI_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            base.rightFI_FittingDataChanged(sender, e);
            if (e.currentMemoryChanged)
            {
                this.RefreshAFIStatus();
            }
        }

        #endregion Side changes

        #region AFI Logic

        /// <summary>
        /// Reads both ears regardless of CurrentSide, then works out which of the binaural, right
        /// and left displays to show.
        /// </summary>
        private void RefreshAFIStatus()
        {
            this.RightState = this.GetFBCState(this.GetInstrument(Side.Right));
            this.LeftState = this.GetFBCState(this.GetInstrument(Side.Left));
            this.RightText = this.ConvertFBCStateToStatus(this.RightState);
            this.LeftText = this.ConvertFBCStateToStatus(this.LeftState);

            // Example: CurrentSide Binaural, both ears Active and no CROS transmitter gives one
            // binaural display, with ShowRight and ShowLeft false; if the texts differ, both
            // single-ear displays show instead.
            this.ShowBinaural = this.CurrentSide == Side.Binaural && this.RightText == this.LeftText && this.CrosTransmitterSide == Side.None;
            // An ear that is itself the CROS transmitter is never shown; if the left ear is the
            // transmitter, ShowBinaural is false, ShowRight is true and ShowLeft is false,
            // whatever CurrentSide is.
            this.ShowRight = this.CrosTransmitterSide != Side.Right && (this.CurrentSide == Side.Right || (this.CurrentSide == Side.Binaural && this.RightText != this.LeftText) || this.CrosTransmitterSide == Side.Left);
            this.ShowLeft = this.CrosTransmitterSide != Side.Left && (this.CurrentSide == Side.Left || (this.CurrentSide == Side.Binaural && this.RightText != this.LeftText) || this.CrosTransmitterSide == Side.Right);
        }

        /// <summary>
        /// Returns Off unless the instrument has a current memory and is active; an active
        /// instrument reports its current memory's state.
        /// </summary>
        private FeedbackCancellationState GetFBCState(FittingInstrument fi)
        {
            FeedbackCancellationState fbcState = FeedbackCancellationState.Off;
            if (fi.CurrentMemory == null)
            {
                // Throws only when this ear is in SupportedSide and the app setting parses as
                // true; a missing or non-boolean setting leaves the state Off.
                if (this.SupportedSide.IsSideIncluded(fi.Side) &&
                bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["ReportFBCIssue_107485"], out var config) &&
                config)
                {
                    throw new Exception("STOP WHAT YOU ARE DOING and contact Alex, Morgan or Taylor. You've just encountered the issue in WI 107485");
                }
            }
            else if (this.IsInstrumentActive(fi))
            {
                fbcState = fi.CurrentMemory.FeedbackCancellationState;
            }
            return fbcState;
        }

        /// <summary>
        /// Active maps to the power-on text and Inactive to power-off; Off and any other value map
        /// to the not-available text.
        /// </summary>
        private string ConvertFBCStateToStatus(FeedbackCancellationState fbcState)
        {
            if (fbcState == FeedbackCancellationState.Active)
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.poweron);
            }
            else if (fbcState == FeedbackCancellationState.Inactive)
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.poweroff);
            }
            else
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.notavail);
            }
        }
        #endregion AFI Logic

        #region Event Handlers

        #region Model Events

        #region AFI

        /// <summary>
        /// Attaches the shared handler to each ear's current memory that is not null and records
        /// that memory; callers run UnbindFromAFIEvents first or pair it with SetInactive, so the
        /// handler is not attached twice.
        /// </summary>
        private void BindToAFIEvents()
        {
            if (this._LeftFI.CurrentMemory != null)
            {
                this._LeftFI.CurrentMemory.FeedbackCancellationStateChanged += this.CurrentMemory_FeedbackCancellationStateChanged;
                this._leftPreviousMemory = this._LeftFI.CurrentMemory;
            }
            if (this._RightFI.CurrentMemory != null)
            {
                this._RightFI.CurrentMemory.FeedbackCancellationStateChanged += this.CurrentMemory_FeedbackCancellationStateChanged;
                this._rightPreviousMemory = this._RightFI.CurrentMemory;
            }
        }

        /// <summary>
        /// An ear whose recorded memory is null is skipped; clearing the fields makes a second call
        /// do nothing.
        /// </summary>
        private void UnbindFromAFIEvents()
        {
            if (this._leftPreviousMemory != null)
            {
                this._leftPreviousMemory.FeedbackCancellationStateChanged -= this.CurrentMemory_FeedbackCancellationStateChanged;
                this._leftPreviousMemory = null;
            }
            if (this._rightPreviousMemory != null)
            {
                this._rightPreviousMemory.FeedbackCancellationStateChanged -= this.CurrentMemory_FeedbackCancellationStateChanged;
                this._rightPreviousMemory = null;
            }
        }

        /// <summary>
        /// Shared by both ears; a change on either ear refreshes both.
        /// </summary>
        private void CurrentMemory_FeedbackCancellationStateChanged(object sender, EventArgs e)
        {
            this.RefreshAFIStatus();
        }

        #endregion AFI

        #endregion Model Events
        #endregion Event Handlers
    }
}
