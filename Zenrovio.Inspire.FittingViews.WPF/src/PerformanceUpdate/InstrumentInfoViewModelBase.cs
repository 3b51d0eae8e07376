/*
 * Shared base for the per-side upgrade info boxes. It holds the instrument and the upgrade
 * provider, keeps an UpgradeState, and turns that state into LinesOfText through the abstract
 * GenerateStrings. Setting CurrentState records timing for data tracking, regenerates the text and
 * raises change notifications for the flags derived from the state; once UpgradeComplete is
 * reached, the state never changes again. Init checks connectivity, rebuilds the text, fills the
 * FFU tracking object and reads tier data. Connection-status events, subscribed with
 * BindStatusChanged and removed with UnbindStatusChanged, either re-run Init or mark the side
 * disconnected, and then refresh the parent view model.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Zenrovio.DataTracking;
using Zenrovio.DataTracking.DataTrackingObjects;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate
{
    public abstract class InstrumentInfoViewModelBase : FittingViewModel
    {
        /// <summary>
        /// Stamped when the state enters UpgradeInProgress and read when the state leaves it.
        /// </summary>
        private DateTime _updateStartedTime;
        /// <summary>
        /// Refilled from scratch by GenerateInfoBoxText each time the state's text is rebuilt.
        /// </summary>
        private ObservableCollection<StyledText> _LinesOfText = new ObservableCollection<StyledText>();
        protected FittingInstrument _Instrument;
        UpgradeState _CurrentState;
        /// <summary>
        /// Filled lazily by the UpgradeInfo property. Once it holds a value, that value is never
        /// fetched again.
        /// </summary>
        private HAFirmwareFieldUpgradeInfo _UpgradeInfo;
        /// <summary>
        /// Translated once, when the instance is created.
        /// </summary>
        protected readonly string UnknownString = UITranslator.GetString(InspireStringKeys.UnknownEllipses);
        private string _selectedTierString;
        private FFU _DataTrackingObject = new FFU();
        /// <summary>
        /// Whole seconds of the most recent in-progress period. It stays 0 until that period ends.
        /// </summary>
        private int _updateDuration;

        /// <summary>
        /// The constructor only stores its arguments. Connection events are not received until
        /// BindStatusChanged is called.
        /// </summary>
        protected InstrumentInfoViewModelBase(FittingInstrument instrument, PerformanceUpdateViewModel puViewModel, IFirmwareUpgradeProvider firmwareUpgradeProvider, IFittingViewModelContext context)
            : base(context)
        {
            _Instrument = instrument;

            PUViewModel = puViewModel;
            FirmwareUpgradeManager = firmwareUpgradeProvider;
        }

        public PerformanceUpdateViewModel PUViewModel { get; private set; }		

		public void BindStatusChanged()
		{
			// The communications manager keeps a reference to this view model until
			// UnbindStatusChanged removes the handler from the same manager instance.
			CommunicationsMgr.CurrentManagerInstance.InstrumentConnectionStatusChanged += CurrentManagerInstance_InstrumentConnectionStatusChanged;
		}

		public void UnbindStatusChanged()
		{
			CommunicationsMgr.CurrentManagerInstance.InstrumentConnectionStatusChanged -= CurrentManagerInstance_InstrumentConnectionStatusChanged;
		}

		/// <summary>
		/// Initializes the settings based on the current info
		/// </summary>
		public virtual void Init(bool updateCurrentState)
        {
            // Only Disconnected is forced here. Derived classes set their own states before
            // calling this base method.
            if (updateCurrentState)
            {
                if (!_Instrument.CanCommunicateWithLiveInstrument)
                {
                    CurrentState = UpgradeState.Disconnected;
                }
            }
            
            // Rebuilds the text even when the state did not change, because the CurrentState
            // setter rebuilds only on a change.
            GenerateInfoBoxText();
            // GenerateDataTracking reads the _UpgradeInfo field, not the property. The UpgradeInfo
            // access inside GenerateInfoBoxText just above is what fills that field first.
            GenerateDataTracking();

            if (_Instrument.Instrument != null)
            {
                SelectedTierString = CommonFittingDataFunctions.GetInstrumentName(_Instrument.Instrument);

                // Asks the provider directly instead of using the cached UpgradeInfo.
                HAFirmwareFieldUpgradeInfo info = FirmwareUpgradeManager.GetUpgradeInfo(Side);
                if (IsTierUpdate && info != null)
                {
                    // Requires the instrument name to appear as a value in TierUpdateList, because
                    // First throws when nothing matches.
                    SourceTier = (int)info.TierUpdateList.Where(t => t.Value == SelectedTierString).First().Key;
                }
            }
        }

        public UpgradeState CurrentState
        {
            get { return _CurrentState; }

            set
            {
                // Once the upgrade is complete, every later assignment is ignored, including
                // Disconnected from connection events, so the completed view stays on screen.
                if (IsUpgradeComplete)
                {
                    return;
                }

                if (_CurrentState != value)
                {
                    // Called before the field is overwritten, so it still sees the old state.
                    UpdateDurationForDataTracking(_CurrentState, value);

                    _CurrentState = value;
                    // This can re-enter the setter: when UpgradeInfo is null, GenerateInfoBoxText
                    // assigns Disconnected. That inner assignment rebuilds the text for
                    // Disconnected, and the outer call then regenerates using the now-Disconnected
                    // state.
                    GenerateInfoBoxText();

                    // The flags below are computed from CurrentState, so they are notified
                    // together with it.
                    RaisePropertyChanged(() => CurrentState);
                    RaisePropertyChanged(() => IsUpgradeComplete);
                    RaisePropertyChanged(() => IsUpgradeInterrupted);
                    RaisePropertyChanged(() => IsUpgradeAvailable);
                    RaisePropertyChanged(() => IsNotSelected);
                }
            }
        }

        // determines the start and end of the actual firmware version change
        // used for reporting valid duration beginning when the firmware version will actually change
        private void UpdateDurationForDataTracking(UpgradeState oldValue, UpgradeState newValue)
        {
            if (oldValue == newValue)
            {
                return;
            }

            // Entering the in-progress state stamps the start time. Leaving it through any
            // transition stores the elapsed time; for example, 150.4 seconds is rounded by
            // Convert.ToInt32 to 150.
            if (newValue == UpgradeState.UpgradeInProgress)
            {
                _updateStartedTime = DateTime.Now;
            }
            else if (oldValue == UpgradeState.UpgradeInProgress)
            {
                _updateDuration = Convert.ToInt32(DateTime.Now.Subtract(_updateStartedTime).TotalSeconds);
            }
        }

        protected IFirmwareUpgradeProvider FirmwareUpgradeManager { get; set; }

        protected void AddLineOfText(string text)
        {
            AddLineOfText(text, FontStyle.Normal);
        }

        protected void AddLineOfText(string text, FontStyle style)
        {
            // Null or empty text is skipped. Each added line also raises a LinesOfText change
            // notification.
            if (!string.IsNullOrEmpty(text))
            {
                LinesOfText.Add(new StyledText(text, style));
                OnPropertyChanged("LinesOfText");
            }
        }

        /// <summary>
        /// Merges this side's warnings into a list the caller supplies, skipping duplicates, so
        /// both sides can add to one list. Does nothing when there is no upgrade info.
        /// </summary>
        public void AddWarnings(List<string> warningList)
        {
            if (UpgradeInfo == null)
            {
                return;
            }
            foreach (string warning in UpgradeInfo.UpgradeWarningList)
            {
                if (!warningList.Contains(warning))
                {
                    warningList.Add(warning);
                }
            }
        }

        public ObservableCollection<StyledText> LinesOfText
        {
            get { return _LinesOfText; }
            // Replacing the collection raises no change notification.
            set { _LinesOfText = value; }
        }

        public Side Side
        {
            get { return _Instrument.Side; }
        }

        public bool IsSideSupported
        {
            get { return _Instrument.Instrument != null; }
        }

        public bool IsUpgradeComplete
        {
            // This same check also blocks every change in the CurrentState setter.
            get { return CurrentState == UpgradeState.UpgradeComplete; }
        }

        private bool _WasUpgradeInterrupted = false;

        public bool IsUpgradeInterrupted
        {
            // Setting this flag does not rebuild the text; the derived GenerateStrings reads it on
            // the next rebuild.
            get { return _WasUpgradeInterrupted; }
            set { SetProperty(ref _WasUpgradeInterrupted, value, () => IsUpgradeInterrupted); }
        }

        public bool IsUpgradeAvailable
        {
            // An upgrade that is already running still counts as available.
            get { return (CurrentState == UpgradeState.UpgradeAvailable || CurrentState == UpgradeState.UpgradeInProgress); }
        }

        public bool IsUpgradeRequired
        {
            get { return UpgradeInfo != null && UpgradeInfo.UpdateRequired; }
        }

        public bool IsChargeableUpgrade
        {
            get { return UpgradeInfo != null && UpgradeInfo.IsChargeableUpgrade; }
        }

        public bool IsUpgradeRequiredButUnavailable
        {
            get { return UpgradeInfo != null && UpgradeInfo.UpdateRequired && !UpgradeInfo.UpdateAvailable; }
        }

        public abstract bool HasCode { get; }

        /// <summary>
        /// Serial number of this instrument
        /// </summary>
        public string SerialNumber
        {
            get
            {
                // Falls back to the last serial number read whenever the instrument is missing or
                // reports an empty one, so the number stays visible after a disconnect. The
                // fallback is null until the first successful read.
                if (_Instrument.Instrument == null)
                {
                    return LastKnownSerialNumber;
                }

                // The cast requires the identity MDA to implement IAudiologyIdentityMdaV1;
                // otherwise it throws InvalidCastException.
                string serialNumber = ((IAudiologyIdentityMdaV1)_Instrument.Instrument.IdentityMDA).SerialNumber;

                if (string.IsNullOrEmpty(serialNumber))
                {
                    return LastKnownSerialNumber;
                }

                // Reading this property updates the cached fallback as a side effect.
                LastKnownSerialNumber = serialNumber;

                return serialNumber;
            }
        }

        public string LastKnownSerialNumber { get; private set; }

        public virtual string UpgradeCode { get; set; }
        public virtual bool IsCodeValid
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// used on the projects aid arrow tabs to present the correct S or SE name.  Only called when live jobs.
        /// </summary>
        public int SourceTier { get; private set; }

        protected HAFirmwareFieldUpgradeInfo UpgradeInfo
        {
            get
            {
                // A null result is not cached, so each access asks the provider again until it
                // returns info.
                if (_UpgradeInfo == null)
                {
                    _UpgradeInfo = FirmwareUpgradeManager.GetUpgradeInfo(_Instrument.Side);
                }

                return _UpgradeInfo;
            }
        }

        protected string GetFormattedSourceFirmwareVersion(bool dataTracking = false)
        {
            // Returns an empty string when no upgrade info exists.
            if (UpgradeInfo != null)
            {
                // When an update is both required and available, the source version is shown as
                // unknown. Data tracking gets a fixed placeholder instead of the localized text.
                if (UpgradeInfo.UpdateRequired && UpgradeInfo.UpdateAvailable)
                {
                    return dataTracking ? "?.?.??" : UnknownString;
                }

                string sourceDisplay = UpgradeInfo.SourceVersionInfo.FormattedForDisplayWOLabel(3);
                string destinationDisplay = UpgradeInfo.TargetVersionInfo.FormattedForDisplayWOLabel(3);

                // The 3-argument form is used only for product families that request the short
                // version and only when the 3-argument source and target forms differ. Otherwise
                // the 4-argument form is used, so a difference in version can still show.
                if (_Instrument.Instrument != null)
                {
                    if (_Instrument.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily.ShouldShowShortFirmwareVersion() && (sourceDisplay != destinationDisplay))
                    {
                        return sourceDisplay;
                    }
                }
                return UpgradeInfo.SourceVersionInfo.FormattedForDisplayWOLabel(4);
            }
            return "";
        }

        protected string GetFormattedSourceFirmwareVersionNoSourceTargetCheck()
        {
            // Unlike the other formatters, this one never compares against the target. The short
            // form depends only on the product family.
            if (UpgradeInfo != null)
            {
                if (_Instrument.Instrument != null)
                {
                    if (_Instrument.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily.ShouldShowShortFirmwareVersion())
                    {
                        return UpgradeInfo.SourceVersionInfo.FormattedForDisplayWOLabel(3);
                    }
                }

                return UpgradeInfo.SourceVersionInfo.FormattedForDisplayWOLabel(4);
            }
            return "";
        }

        protected string GetFormattedTargetFirmwareVersion()
        {
            // Same selection rule as the source formatter, but without the unknown branch, and it
            // returns the target version.
            if (UpgradeInfo != null)
            {
                string sourceDisplay = UpgradeInfo.SourceVersionInfo.FormattedForDisplayWOLabel(3);
                string destinationDisplay = UpgradeInfo.TargetVersionInfo.FormattedForDisplayWOLabel(3);

                if (_Instrument.Instrument != null)
                {
                    if (_Instrument.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily.ShouldShowShortFirmwareVersion() && (sourceDisplay != destinationDisplay))
                    {
                        return destinationDisplay;
                    }
                }
                return UpgradeInfo.TargetVersionInfo.FormattedForDisplayWOLabel(4);
            }
            return "";
        }

        /// <summary>
        /// Generate the text to place in the information area
        /// </summary>
        protected virtual void GenerateInfoBoxText()
        {
            // With no aid, the existing lines are kept unchanged and nothing is regenerated.
            if (CurrentState == UpgradeState.NoAid)
            {
                return;
            }

            // Assigning Disconnected goes through the setter, which rebuilds the text on its own,
            // unless the upgrade is already complete.
            if (UpgradeInfo == null)
            {
                /* Prevents the app from hanging if we have an unknown unit.
                        This may need an additional state. */
                CurrentState = UpgradeState.Disconnected;
            }

            //make sure we remove all previous lines before adding new ones
            LinesOfText.Clear();

            // Passes the state as it stands after any change made above.
            GenerateStrings(CurrentState);
        }

        protected abstract void GenerateStrings(UpgradeState state);

        /// <summary>
        /// Gets the Additional info for the upgrade
        /// </summary>
        public abstract List<string> AdditionalInfo { get; }

        public bool IsTierUpdate { get; protected set; }

        /// <summary>
        /// Gets the Tiers this instrument can be set to
        /// </summary>
        public IEnumerable<string> Tiers { get
            {
                // Reading this property can change the state to Disconnected as a side effect.
                if (!_Instrument.CanCommunicateWithLiveInstrument)
                {
                    CurrentState = UpgradeState.Disconnected;
                }

                HAFirmwareFieldUpgradeInfo info = FirmwareUpgradeManager.GetUpgradeInfo(Side);

                bool isCrosBiCrosNum4Or5;
                IAudiologyInstrument instrument = _Instrument.Instrument;
                if (instrument == null)
                {
                    isCrosBiCrosNum4Or5 = false;
                }
                else
                {
                    isCrosBiCrosNum4Or5 = instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.CrosBiCros;
                }

                bool isEligibleForSeriousTier = IsBinauralSupported && CrosTransmitterSide != Side.Left; // Use the tier agnostic list for Serious CROS.
                // For a CrosBiCros device, or when the binaural and transmitter-side check passes,
                // only tiers whose keys appear as values in CrosBiCrosTierUpdateDictionary are
                // offered.
                if (info != null && (isEligibleForSeriousTier || isCrosBiCrosNum4Or5))
                {
                    return info.TierUpdateList
                        .Where(t => info.CrosBiCrosTierUpdateDictionary.ContainsValue(t.Key))
                        .Select(t => t.Value);
                }
                // Returns an empty sequence when there is no info or when this is not a tier
                // update.
                if (info == null || !IsTierUpdate)
                {
                    IEnumerable<string> tiers = new List<string>();
                    return tiers;
                }

                return info.TierUpdateList.Select(t => t.Value);
            }
        }
        /// <summary>
        ///               Whether the current upgrade state is {UpgradeState.UpgradeNotSelected}
        ///             
        /// </summary>
        public bool IsNotSelected
        {
            get
            {
                return CurrentState == UpgradeState.UpgradeNotSelected;
            }
        }
        /// <summary>
        ///               Used for synchronizing the arrow tab and status tab tier selection
        ///               /// </summary>
        public Action<string> UpdateTierOnOtherSide { get; set; }
        /// <summary>
        ///               Used for updating the enabled state of the update button for Serious CROS
        ///             
        /// </summary>
        public Action UpdateParent { get; set; }
        public string SelectedTierString
        {
            get
            {
                return _selectedTierString;
            }
            set
            {
                // A new value is accepted only if it differs from the current one, the state is
                // UpgradeAvailable, and the name is in this side's tier list; otherwise it is
                // silently ignored. Because of the equality check, a callback to the other side
                // that echoes the same name back stops there.
                if (_selectedTierString != value && CurrentState == UpgradeState.UpgradeAvailable && TierUpdateListForThisSide.Any(x => x.Value == value))
                {
                    _selectedTierString = value;

                    if (UpdateTierOnOtherSide != null)
                    {
                        // The callbacks run before the change notification, with the newly stored
                        // name.
                        UpdateTierOnOtherSide(SelectedTierString);
                    }
                    if (UpdateParent != null)
                    {
                        UpdateParent();
                    }
                    RaisePropertyChanged(() => SelectedTierString);
                }
            }
        }

        public uint SelectedTierID
        {
            get
            {
                // Returns 0 when no tier matches, which includes the case where no tier is
                // selected.
                var tier = TierUpdateListForThisSide.Where(t => t.Value == SelectedTierString);
                if (tier.Count() != 0)
                {
                    return tier.First().Key;
                }

                return 0;
            }
        }

        private Dictionary<uint, string> TierUpdateListForThisSide
        {
            get
            {
                // Asks the provider each time it is read and expects it to return info for this
                // side.
                return FirmwareUpgradeManager.GetUpgradeInfo(Side).TierUpdateList;
            }
        }

        protected virtual void GenerateDataTracking()
        {
            // Uses the field rather than the property, so this method never triggers a provider
            // lookup.
            if (_UpgradeInfo != null && _UpgradeInfo.TargetVersionInfo != null && _Instrument.Instrument != null)
            {
                // A side that includes Right is recorded as Right; every other side is recorded as
                // Left.
                DataTrackingObject.Side = Side.IsSideIncluded(Side.Right) ? "Right" : "Left";
                // Passing true makes the unknown case record a fixed placeholder instead of the
                // localized text.
                DataTrackingObject.SourceVersion = GetFormattedSourceFirmwareVersion(true);
                // The destination version is always recorded in the 4-argument form.
                DataTrackingObject.DestinationVersion = _UpgradeInfo.TargetVersionInfo.FormattedForDisplayWOLabel(4);
                DataTrackingObject.ProductFamilyID = _Instrument.Instrument.Definition.AudiologyInstrumentConfig.ProductFamilyID;
                DataTrackingObject.StyleID = _Instrument.Instrument.Definition.AudiologyInstrumentConfig.StyleID;
                DataTrackingObject.ProgrammerUsed = CommunicationsMgr.CurrentManagerInstance.GetCurrentDisplayableProgrammerName(true);
                DataTrackingObject.SerialNumber = SerialNumber;
            }
        }

        public FFU DataTrackingObject
        {
            get { return _DataTrackingObject; }
            set { _DataTrackingObject = value; }
        }

        private void CurrentManagerInstance_InstrumentConnectionStatusChanged(Side side, InstrumentConnectionStatus status)
        {
            // Events for other sides are ignored.
            if (Side.IsSideIncluded(side))
            {
                // An incompatible instrument is marked Disconnected. Any other status re-runs
                // Init(true) to work out the state again and re-enables tier updates on the parent
                // before refreshing it.
                if (status == InstrumentConnectionStatus.IncompatibleInstrument)
                {
                    CurrentState = UpgradeState.Disconnected;
                   PUViewModel.Refresh();
                }
                else
                {
                    Init(true);
                    PUViewModel.TierUpdateEnabled = true;
                    PUViewModel.Refresh();
                }
            }
        }

        /// <summary>
        /// Returns tier agnostic product name if instrument is a CROS transmitter.
        /// Used to statically show type of CROS tranmistter.
        /// </summary>
        /// <param name="stringIfNotTransmitter">String to return if instrument is not CROS transmitter.</param>
        /// <returns>Tier agnostic product name if devicetype is Transmitter, otherwise passed in string.</returns>
        protected string GetTierAgnosticProductStringIfTransmitter(string stringIfNotTransmitter)
        {
            // Returns the passed string when there is no instrument or the instrument is not a
            // CROS transmitter.
            if (_Instrument.Instrument == null || _Instrument.Instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.Transmitter)
            {
                return stringIfNotTransmitter;
            }

            return Naming.GetTierAgnosticProductLineNameForCrosTransmitter(_Instrument.Instrument.Definition.AudiologyInstrumentConfig.ProductFamilyID);
        }

        public int UpdateDuration
        {
            // Stays 0 until an in-progress period has ended; after that it holds the length of the
            // most recent one.
            get
            {
                return _updateDuration;
            }
        }
    }
}
