/*
 * Drives a fine-tuning view for the volume controls of a left and a right audiology instrument. It
 * owns one VolumeControlSideViewModel per side, listens to their PropertyChanged and
 * IsRotaryVCEnabledChanged events, and merges their per-side state into combined values such as
 * the VC-range-adjustable side, the range types and their labels. RefreshAdjustmentViewModels
 * rebuilds the binaural composites for VC range, abbreviated VC range, reserve gain, attenuation
 * limit and step size from named instrument adjustments, then refreshes range types, labels and
 * both side models. SetActive subscribes to fitting-data, E2E and VC-range events and builds
 * per-side abbreviated range proxies. SetInactive must undo all of this, disposing and clearing
 * the proxies so that a later SetActive can add them again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Text.RegularExpressions;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    /// <summary>
    /// Exported through MEF as non-shared, so each import gets its own instance with its own side
    /// view models and event subscriptions.
    /// </summary>
    [Export, PartCreationPolicy(CreationPolicy.NonShared)]
    public class VolumeControlViewModel : AdjustmentFittingViewModel
    {
        public const int FixedVolumeDecibelRange = 20;

        /// <summary>
        /// Set at the end of RefreshAdjustmentViewModels, true when building the reserve gain or
        /// step size composite threw BinauralDifferencesNotSupportedException.
        /// </summary>
        private bool _binauralDifferencesNotSupported = false;
        /// <summary>
        /// Backing value for VCStepSizeAvailable, assigned by the two range-type refresh methods
        /// from the side's adjustment type and instrument features.
        /// </summary>
        private bool _vcStepSizeAvailable = false;
        /// <summary>
        /// Sides whose instrument supports CapSwitchRange, collected once in the constructor;
        /// SetActive and SetInactive intersect it with SupportedSide to decide where abbreviated VC
        /// range proxies are built and torn down.
        /// </summary>
        private readonly SideHelper _CapSwitchRangeSupportedSide = new SideHelper();
        /// <summary>
        /// Per-side abbreviated VC range proxies, filled in SetActive and disposed and cleared in
        /// SetInactive. Dictionary.Add throws on a duplicate key, so the Clear in SetInactive is
        /// what lets a later SetActive add them again.
        /// </summary>
        private Dictionary<Side, FittingAdjustmentProxy> _AbbreviatedVCRangeFittingAdjustments;

        /// <summary>
        /// Both side models are created in the constructor and kept for the life of the instance;
        /// GetVolumeControl maps every side other than Right to the left one.
        /// </summary>
        private readonly VolumeControlSideViewModel _RightVolumeControl;
        private readonly VolumeControlSideViewModel _LeftVolumeControl;

        /// <summary>
        /// Backing field for RotaryVolumeControlEnabledSide; the setter compares against it before
        /// doing any work.
        /// </summary>
        private Side _RotaryVolumeControlEnabledSide;
        /// <summary>
        /// Side that we should consider as having a range adjustment (Volume Control or Cap Switch) available at any given time.
        /// </summary>
        private Side _CurrentVCRangeAdjustableSide;
        /// <summary>
        /// Side that we should consider as having either reserve gain or step size adjustment available at any given time.
        /// </summary>
        private Side _CurrentReserveGainAndStepSizeAvailableSide;

        /// <summary>
        /// True only when both sides are current and either the per-side range types differ or a
        /// binaural composite could not be built. Example: Both, with LeftRangeType
        /// ReserveGainAndStepSize and RightRangeType None, gives true; Left alone always gives
        /// false.
        /// </summary>
        public bool ReserveGainAndStepSizeCannotBeAdjustedBinaurally
        {
            get { return CurrentSide == Side.Both && (LeftRangeType != RightRangeType || BinauralDifferencesNotSupported); }
        }

        public bool BinauralDifferencesNotSupported
        {
            get { return _binauralDifferencesNotSupported; }
            // RefreshAdjustmentViewModels assigns this once per refresh, after both guarded builds
            // have run, so it reflects the latest refresh only.
            private set { SetProperty(ref _binauralDifferencesNotSupported, value, () => BinauralDifferencesNotSupported); }
        }

        public bool StepSizeAndReserveGainCanBeAdjustedIndividually
        {
            get
            {
                // Because && binds tighter than ||, this reads as (Bluetooth device with none of
                // the four named adjustments at a nonzero position) or AutoStreaming support on
                // either instrument. An instrument supporting AutoStreaming therefore yields true
                // even when, for example, RemoteControlEnabled is on.
                return IsBluetoothWirelessDevice()
                       && !IsAdjustmentEnabledInEitherInstrument("RemoteControlEnabled")
                       && !IsAdjustmentEnabledInEitherInstrument("CellPhoneEntertainmentDeviceEnabled")
                       && !IsAdjustmentEnabledInEitherInstrument("LightningAdapterEnabled")
                       && !IsAdjustmentEnabledInEitherInstrument("E2EVolumeControlEnabled") ||
                       IsAutoStreamingEnabled();
            }
        }

        private bool IsAutoStreamingEnabled()
        {
            // True when either present instrument's definition supports AutoStreaming; a null
            // fitting instrument or instrument counts as not supporting it.
            return (_LeftFI != null && _LeftFI.Instrument != null
                    && _LeftFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoStreaming))
                   || (_RightFI != null && _RightFI.Instrument != null
                       && _RightFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoStreaming));
        }

        private bool IsBluetoothWirelessDevice()
        {
            // Same shape as IsAutoStreamingEnabled for the Bluetooth feature, additionally
            // treating a null Definition as unsupported.
            return (_LeftFI != null && _LeftFI.Instrument != null && _LeftFI.Instrument.Definition != null && _LeftFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Bluetooth))
                   || (_RightFI != null && _RightFI.Instrument != null && _RightFI.Instrument.Definition != null && _RightFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Bluetooth));
        }

        /// <summary>
        /// An adjustment counts as enabled when it exists on that side and its Position is nonzero;
        /// a missing adjustment counts as disabled. The right fitting instrument may be absent, in
        /// which case only the left is checked.
        /// </summary>
        private bool IsAdjustmentEnabledInEitherInstrument(string adjustmentName)
        {
            IAdjustment leftAdjust = _LeftFI.GetAdjustment(adjustmentName);
            IAdjustment rightAdjust = _RightFI != null ? _RightFI.GetAdjustment(adjustmentName) : null;

            return (leftAdjust != null && (leftAdjust.Position != 0)) ||
                   (rightAdjust != null && (rightAdjust.Position != 0));
        }

        /// <summary>
        /// Injected by MEF and read each time GetReserveGainOptionAdjustmentViewModelFactory runs,
        /// so the reserve gain factory gets the value current at refresh time.
        /// </summary>
        [Import]
        public IPromptToFlattenResponse PromptToFlattenResponse { get; set; }

        [ImportingConstructor]
        public VolumeControlViewModel(IFittingViewModelContext context)
            : base(context)
        {
            // Records which single sides have an instrument supporting CapSwitchRange; sides
            // without an instrument are left out.
            foreach (Side side in SupportedSide.GetSingleSideIterator())
            {
                IAudiologyInstrument ai = GetInstrument(side).Instrument;

                if (ai != null &&
                    ai.Definition.SupportsAudiologyFeature(AudiologyFeature.CapSwitchRange))
                {
                    _CapSwitchRangeSupportedSide.Add(side);
                }
            }

            // Both side models report through the same two handlers, which recompute the combined
            // state for both sides rather than just the sender's.
            _RightVolumeControl = new VolumeControlSideViewModel(_RightFI, this);
            _RightVolumeControl.IsRotaryVCEnabledChanged += VolumeControl_IsRotaryVCEnabledChanged;
            _RightVolumeControl.PropertyChanged += VolumeControl_PropertyChanged;

            _LeftVolumeControl = new VolumeControlSideViewModel(_LeftFI, this);
            _LeftVolumeControl.IsRotaryVCEnabledChanged += VolumeControl_IsRotaryVCEnabledChanged;
            _LeftVolumeControl.PropertyChanged += VolumeControl_PropertyChanged;
                        
            // The volume control availability flags are computed here once, from a single current
            // instrument, and are not recomputed elsewhere in this class.
            SetVolumeControlSupport(GetACurrentFittingInstrument().Instrument);

            // create abbreviated VCRange fitting adjustment
            _AbbreviatedVCRangeFittingAdjustments = new Dictionary<Side, FittingAdjustmentProxy>();
        }

        protected override void SetActive()
        {
            // Runs first so the side models have their Active flags and the combined sides are
            // current before proxies and subscriptions are set up.
            RefreshVolumeControlSides();

            // abbreviated-VC-range fitting only works with the Cap Switch currently
            foreach (Side side in _CapSwitchRangeSupportedSide.GetIntersection(SupportedSide).GetSingleSideIterator())
            {
                // A proxy is built only when the first performance string of DigitalVCRange
                // contains exactly three runs of digits.
                IAdjustment range = GetInstrument(side).Instrument.Adjustments["DigitalVCRange"];
                Regex regex = new Regex("\\d+");

                // create AbbreviatedVCRange fitting adjustment
                if (range != null && regex.Matches(range.PerformanceStringList[0]).Count == 3)
                {
                    // The handler copies each attempted new position of the real range adjustment
                    // onto this side's proxy; it looks the proxy up by side, so it relies on the
                    // entry added just below.
                    range.PositionChangeAttempted += GetVCRangeAdjPositionChangeHandler(side);

                    List<string> specialRangeLabels = new List<string>();
                    foreach (string performanceString in range.PerformanceStringList)
                    {
                        MatchCollection numbers = regex.Matches(performanceString);
                        // Each performance string with at least two digit runs yields one label
                        // from its first two runs; strings with fewer are skipped, so the label
                        // array can be shorter than the performance list. Example: a string whose
                        // runs are 12, 4 and 3 is formatted with "12" and "4".
                        if (numbers.Count >= 2)
                        {
                            specialRangeLabels.Add(String.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.LEFT_RIGHTVolumeControl_LabelDecibels_RM), numbers[0].Groups[0].ToString(), numbers[1].Groups[0].ToString()));
                        }
                    }

                    // The key is the side name followed by a fixed suffix, for example
                    // "LeftAbbreviatedVCRangeFittingFitting", so each side's proxy gets a distinct
                    // key.
                    string eakey = side.ToString() + "AbbreviatedVCRangeFittingFitting";
                    AbbreviatedVCRangeAdjustmentProxy abbreviatedVolumeControlRange = new AbbreviatedVCRangeAdjustmentProxy(range, eakey, specialRangeLabels.ToArray());
                    _AbbreviatedVCRangeFittingAdjustments.Add(side, (FittingAdjustmentProxy)abbreviatedVolumeControlRange);
                    // Starts the proxy at the real adjustment's current position; later changes
                    // arrive through the handler subscribed above.
                    _AbbreviatedVCRangeFittingAdjustments[side].Position = range.Position;
                }
            }

            // IsT2Enabled is computed from the side models just refreshed, so the view is told to
            // read it again.
            OnPropertyChanged("IsT2Enabled");

            if (SupportedSide.IsSideIncluded(Side.Left))
            {
                // Each subscription here has a matching removal in SetInactive; a second SetActive
                // without it in between would run these handlers twice per event.
                _LeftFI.FittingDataChanged += _LeftFI_FittingDataChanged;
                LeftVolumeControl.FireDualSliderPropertyChangeNotifications();

                if (_LeftFI.GetAdjustment("E2EVolumeControlEnabled") != null)
                {
                    _LeftFI.GetAdjustment("E2EVolumeControlEnabled").
                        PositionChangeAttempted += VolumeControl_E2EEnabledChanged;
                }
            }

            if (SupportedSide.IsSideIncluded(Side.Right))
            {
                _RightFI.FittingDataChanged += _RightFI_FittingDataChanged;
                RightVolumeControl.FireDualSliderPropertyChangeNotifications();

                if (_RightFI.GetAdjustment("E2EVolumeControlEnabled") != null)
                {
                    _RightFI.GetAdjustment("E2EVolumeControlEnabled").
                        PositionChangeAttempted += VolumeControl_E2EEnabledChanged;
                }
            }

            base.SetActive();
        }

        protected override void SetInactive()
        {
            // RefreshVolumeControlSides reads IsActive to set the side models' Active flags, so it
            // runs after base.SetInactive.
            base.SetInactive();
            RefreshVolumeControlSides();

            // abbreviated-VC-range fitting only works with the Cap Switch currently
            foreach (Side side in _CapSwitchRangeSupportedSide.GetIntersection(SupportedSide).GetSingleSideIterator())
            {
                IAdjustment range = GetInstrument(side).Instrument.Adjustments["DigitalVCRange"];
                if (range != null)
                {
                    // A new delegate for the same method and target compares equal to the one
                    // added in SetActive, so this removal detaches it.
                    range.PositionChangeAttempted -= GetVCRangeAdjPositionChangeHandler(side);
                }
                if (_AbbreviatedVCRangeFittingAdjustments.ContainsKey(side))
                {
                    // Proxies are disposed per side here; the dictionary itself is emptied once,
                    // at the end of the method.
                    _AbbreviatedVCRangeFittingAdjustments[side].Dispose();
                }
            }

            if (SupportedSide.IsSideIncluded(Side.Left))
            {
                _LeftFI.FittingDataChanged -= _LeftFI_FittingDataChanged;

                if (_LeftFI.GetAdjustment("E2EVolumeControlEnabled") != null)
                {
                    _LeftFI.GetAdjustment("E2EVolumeControlEnabled").
                        PositionChangeAttempted -= VolumeControl_E2EEnabledChanged;
                }
            }

            if (SupportedSide.IsSideIncluded(Side.Right))
            {
                _RightFI.FittingDataChanged -= _RightFI_FittingDataChanged;

                if (_RightFI.GetAdjustment("E2EVolumeControlEnabled") != null)
                {
                    _RightFI.GetAdjustment("E2EVolumeControlEnabled").
                        PositionChangeAttempted -= VolumeControl_E2EEnabledChanged;
                }
            }

            // After this, GetAbbreviatedVCRangeFittingAdjustment returns null for every side until
            // the next SetActive adds the proxies again.
            _AbbreviatedVCRangeFittingAdjustments.Clear();
        }

        private void _LeftFI_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            // Only model changes trigger a rebuild; other fitting data changes are ignored by this
            // view.
            if (e.modelChanged)
            {
                RefreshAdjustmentViewModels();
                LeftVolumeControl.RefreshSideAdjustments();
            }
        }

        private void _RightFI_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            if (e.modelChanged)
            {
                RefreshAdjustmentViewModels();
                RightVolumeControl.RefreshSideAdjustments();
            }
        }

        protected virtual OptionAdjustmentViewModelFactory GetReserveGainOptionAdjustmentViewModelFactory()
        {
            // A fresh factory is made for each refresh, carrying the current
            // PromptToFlattenResponse; being protected virtual, a subclass can supply another
            // factory.
            return new ReserveGainOptionAdjustmentViewModelFactory { PromptToFlattenResponse = PromptToFlattenResponse };
        }

        protected virtual OptionAdjustmentViewModelFactory GetAttenuationLimitOptionAdjustmentViewModelFactory()
        {
            return new AttenuationLimitOptionAdjustmentViewModelFactory();
        }

        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();
            
            // Collected across the two guarded builds below and published once at the end, so a
            // failure in either sets BinauralDifferencesNotSupported to true and a refresh with no
            // failure resets it to false.
            var binauralDifferencesNotSupported = false;

            // Side models and combined sides are brought up to date before the composites are
            // rebuilt from them.
            RefreshVolumeControlSides();

            // VC Range
            var vcRangeOptionAdjustmentViewModelFactory = new OptionAdjustmentViewModelFactory { AreBinauralDifferencesSupported = true };
            // One factory instance, allowing binaural differences, serves both the full and the
            // abbreviated VC range composites; the abbreviated one gets a null adjustment for any
            // side without a proxy.
            VolumeControlRangeAdjustment = RefreshAdjustmentViewModel(VolumeControlRangeAdjustment, vcRangeOptionAdjustmentViewModelFactory, GetVCRangeAdjustment);
            OnPropertyChanged("VolumeControlRangeAdjustment");

            AbbreviatedVCRangeAdjustment = RefreshAdjustmentViewModel(AbbreviatedVCRangeAdjustment, vcRangeOptionAdjustmentViewModelFactory, GetAbbreviatedVCRangeFittingAdjustment);
            OnPropertyChanged("AbbreviatedVCRangeAdjustment");

            // Reserve Gain
            try
            {
                // If the build throws, the assignment and its notification are skipped, so
                // ReserveGainAdjustment keeps its previous composite.
                ReserveGainAdjustment = RefreshAdjustmentViewModel(ReserveGainAdjustment, GetReserveGainOptionAdjustmentViewModelFactory(), GetReserveGainAdjustment);
                OnPropertyChanged("ReserveGainAdjustment");
            }
            catch (BinauralDifferencesNotSupportedException)
            {
                binauralDifferencesNotSupported = true;
            }

            // Attenuation Limit
            AttenuationLimitAdjustment = RefreshAdjustmentViewModel(AttenuationLimitAdjustment, GetAttenuationLimitOptionAdjustmentViewModelFactory(), GetAttenuationLimitAdjustment);
            OnPropertyChanged("AttenuationLimitAdjustment");

            // VC Step Size
            try
            {
                VCStepSizeAdjustment = RefreshAdjustmentViewModel(VCStepSizeAdjustment, new OptionAdjustmentViewModelFactory(), GetVCStepSizeAdjustment);
                OnPropertyChanged("VCStepSizeAdjustment");
            }
            catch (BinauralDifferencesNotSupportedException)
            {
                binauralDifferencesNotSupported = true;
            }

            BinauralDifferencesNotSupported = binauralDifferencesNotSupported;

            // Must follow the assignment above, because it ends by raising
            // ReserveGainAndStepSizeCannotBeAdjustedBinaurally, which reads
            // BinauralDifferencesNotSupported.
            RefreshRangeTypeAndLabel();

            RefreshIsStarNormalMemoryActiveAndVCRangeEnabledForAnyActiveSide();

            if (LeftVolumeControl != null)
                LeftVolumeControl.RefreshSideAdjustments();

            if (RightVolumeControl != null)
                RightVolumeControl.RefreshSideAdjustments();

            // These computed properties have no setters, so their change notifications are raised
            // by hand after every rebuild.
            OnPropertyChanged("IsT2Enabled");
            OnPropertyChanged("IsKeepingE2EInSync");
            OnPropertyChanged("VCRangeChangesWillResetVolumeIndicators");
        }

        public bool VCStepSizeAvailable
        {
            get
            {
                return _vcStepSizeAvailable;
            }
            // There is no equality check, so every assignment, even of the same value, raises a
            // change for VCStepSizeAdjustment.
            set
            {
                _vcStepSizeAvailable = value;

                // needed to tell VC Step Size UI to refresh possibly Visibility
                RaisePropertyChanged(() => VCStepSizeAdjustment);
            }
        }

        /// <summary>
        /// Its private setter is only ever given true, in the two range-type refresh methods.
        /// </summary>
        public bool VCRangeAvailable { get; private set; }

        private void RefreshRangeTypeAndLabel()
        {
            string rangeLabel = null;
            var rangeType = RangeAdjustmentType.None;

            // Walks the single sides of CurrentSide and lets the first side that matches one of
            // the four adjustment types decide RangeType, since each matching branch ends in
            // break. With no match RangeType becomes None and RangeLabel keeps its old text.
            // Example: Left alone with DigitalGainAndRange and no CapSwitchRange gives
            // RangeInDBOnly and the VC range label.
            foreach (Side side in CurrentSide.GetSingleSideIterator())
            {
                if (GetVolumeControl(side).AvailableVolumeControlAdjustmentTypes == AvailableVolumeControlAdjustmentTypes.DigitalGainAndRange)
                {
                    if (GetInstrument(side).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CapSwitchRange))
                    {
                        VCStepSizeAvailable = true;
                        rangeLabel = UITranslator.GetString(InspireStringKeys.VOLUME_CONTROL_Label_Step_Size);
                        rangeType = RangeAdjustmentType.RangeInDBWithStepSize;
                    }
                    else
                    {
                        rangeLabel = UITranslator.GetString(InspireStringKeys.VOLUME_CONTROL__Label_VCRange);
                        rangeType = RangeAdjustmentType.RangeInDBOnly;
                    }
                    RangeLabel = rangeLabel;
                    OnPropertyChanged("RangeLabel");
                    break;
                }

                if (GetVolumeControl(side).AvailableVolumeControlAdjustmentTypes == AvailableVolumeControlAdjustmentTypes.ReserveGainAndStepSize)
                {
                    // Without ThermometerRange the loop stops here, so later sides are not
                    // examined and RangeType stays None.
                    if (!GetInstrument(side).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ThermometerRange))
                        break;

                    ReserveGainLabel = UITranslator.GetString(InspireStringKeys.VOLUME_CONTROL_LABEL_STEPS_ReserveGain);

                    OnPropertyChanged("ReserveGainLabel");

                    // With AutoStreaming, step size is reported unavailable and VCStepSizeLabel
                    // keeps its previous text.
                    if (GetInstrument(side).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoStreaming))
                    {
                        VCStepSizeAvailable = false;
                    }
                    else
                    {
                        VCStepSizeAvailable = true;
                        VCStepSizeLabel = UITranslator.GetString(InspireStringKeys.VOLUME_CONTROL_Label_step_size);
                        OnPropertyChanged("VCStepSizeLabel");
                    }

                    rangeType = RangeAdjustmentType.ReserveGainAndStepSize;
                    break;
                }

                if (GetVolumeControl(side).AvailableVolumeControlAdjustmentTypes == AvailableVolumeControlAdjustmentTypes.AdjustableAttenuationAndReserveGain)
                {
                    VCStepSizeAvailable = true;
                    VCRangeAvailable = true;
                    rangeType = RangeAdjustmentType.AdjustableAttenuationAndReserveGain;
                    break;
                }

                if (GetVolumeControl(side).AvailableVolumeControlAdjustmentTypes == AvailableVolumeControlAdjustmentTypes.AdjustableAttenuationAndReserveGain_LockStep)
                {
                    VCStepSizeAvailable = true;
                    VCRangeAvailable = true;
                    rangeType = RangeAdjustmentType.AdjustableAttenuationAndReserveGain_LockStep;
                    break;
                }
            }

            RangeType = rangeType;
            OnPropertyChanged("RangeType");

            // Per-side values are refreshed on every call, so the left and right properties stay
            // current even when CurrentSide covers only one side.
            RefreshSideRangeTypeAndLabel();

            // These two computed properties depend on range types and instrument adjustments, so
            // the view is asked to read them again.
            RaisePropertyChanged(() => ReserveGainAndStepSizeCannotBeAdjustedBinaurally);
            RaisePropertyChanged(() => StepSizeAndReserveGainCanBeAdjustedIndividually);
        }

        private void RefreshSideRangeTypeAndLabel()
        {
            var rangeLabels = new GenericPair<string>(null, null);
            var reserveGainLabels = new GenericPair<string>(null, null);
            var vcStepSizeLabels = new GenericPair<string>(null, null);
            var rangeTypes = new GenericPair<RangeAdjustmentType>(RangeAdjustmentType.None, RangeAdjustmentType.None);

            // Unlike RefreshRangeTypeAndLabel, this visits every side of FeatureSupportedSide
            // without stopping and reads AlwaysAvailableVolumeControlAdjustmentTypes; because the
            // pairs start at null and None, a side matching no branch ends with null labels and
            // RangeAdjustmentType.None.
            foreach (Side workingSide in FeatureSupportedSide.GetSingleSideIterator())
            {
                // VC RANGE
                if (GetVolumeControl(workingSide).AlwaysAvailableVolumeControlAdjustmentTypes == AvailableVolumeControlAdjustmentTypes.DigitalGainAndRange)
                {
                    if (GetInstrument(workingSide).Instrument.Definition.SupportsAudiologyFeature(
                        AudiologyFeature.CapSwitchRange))
                    {
                        VCStepSizeAvailable = true;
                        rangeLabels.SetValue(workingSide, UITranslator.GetString(InspireStringKeys.VOLUME_CONTROL_Label_Step_Size));
                        rangeTypes.SetValue(workingSide, RangeAdjustmentType.RangeInDBWithStepSize);
                    }
                    else
                    {
                        rangeLabels.SetValue(workingSide, UITranslator.GetString(InspireStringKeys.VOLUME_CONTROL__Label_VCRange));
                        rangeTypes.SetValue(workingSide, RangeAdjustmentType.RangeInDBOnly);
                    }
                }

                // RESERVE GAIN
                else if (GetVolumeControl(workingSide).AlwaysAvailableVolumeControlAdjustmentTypes == AvailableVolumeControlAdjustmentTypes.ReserveGainAndStepSize)
                {
                    // A ReserveGainAndStepSize side without ThermometerRange keeps None as its
                    // range type and null labels.
                    if (GetInstrument(workingSide).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ThermometerRange))
                    {
                        reserveGainLabels.SetValue(workingSide, UITranslator.GetString(InspireStringKeys.VOLUME_CONTROL_LABEL_STEPS_ReserveGain));

                        if (GetInstrument(workingSide).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoStreaming))
                        {
                            VCStepSizeAvailable = false;
                        }
                        else
                        {
                            VCStepSizeAvailable = true;
                            vcStepSizeLabels.SetValue(workingSide, UITranslator.GetString(InspireStringKeys.VOLUME_CONTROL_Label_step_size));
                        }

                        rangeTypes.SetValue(workingSide, RangeAdjustmentType.ReserveGainAndStepSize);
                    }
                }
                else if (GetVolumeControl(workingSide).AlwaysAvailableVolumeControlAdjustmentTypes == AvailableVolumeControlAdjustmentTypes.AdjustableAttenuationAndReserveGain)
                {
                    VCStepSizeAvailable = true;
                    VCRangeAvailable = true;
                    rangeTypes.SetValue(workingSide, RangeAdjustmentType.AdjustableAttenuationAndReserveGain);
                }
                else if (GetVolumeControl(workingSide).AlwaysAvailableVolumeControlAdjustmentTypes == AvailableVolumeControlAdjustmentTypes.AdjustableAttenuationAndReserveGain_LockStep)
                {
                    VCStepSizeAvailable = true;
                    VCRangeAvailable = true;
                    rangeTypes.SetValue(workingSide, RangeAdjustmentType.AdjustableAttenuationAndReserveGain_LockStep);
                }
            }

            // Values are written for both sides even when only one was visited; an unvisited side
            // gets the initial null or None.
            LeftRangeLabel = rangeLabels.GetValue(Side.Left);
            RightRangeLabel = rangeLabels.GetValue(Side.Right);
            RaisePropertyChanged(() => LeftRangeLabel);
            RaisePropertyChanged(() => RightRangeLabel);

            LeftReserveGainLabel = reserveGainLabels.GetValue(Side.Left);
            RightReserveGainLabel = reserveGainLabels.GetValue(Side.Right);
            RaisePropertyChanged(() => RightReserveGainLabel);
            RaisePropertyChanged(() => LeftReserveGainLabel);

            LeftVCStepSizeLabel = vcStepSizeLabels.GetValue(Side.Left);
            RightVCStepSizeLabel = vcStepSizeLabels.GetValue(Side.Right);
            RaisePropertyChanged(() => LeftVCStepSizeLabel);
            RaisePropertyChanged(() => RightVCStepSizeLabel);

            LeftRangeType = rangeTypes.GetValue(Side.Left);
            RightRangeType = rangeTypes.GetValue(Side.Right);
            RaisePropertyChanged(() => LeftRangeType);
            RaisePropertyChanged(() => RightRangeType);
        }

        /// <summary>
        /// Changes go to both instruments only when the VC range is adjustable on both current
        /// sides.
        /// </summary>
        protected override bool ShouldApplyChangesBinaurally()
        {
            return CurrentVCRangeAdjustableSide == Side.Both;
        }

        /// <summary>
        /// Returns the sides where the inclusion requested in newSideValue differs from what
        /// isSideAlreadyThatValue reports for that side model. Example: newSideValue Right, with
        /// both models reporting false, gives Right, since only the right side has to change.
        /// </summary>
        private Side DetermineSideDifferences(SideHelper newSideValue, Func<VolumeControlSideViewModel, bool> isSideAlreadyThatValue)
        {
            SideHelper sideValueDiff = new SideHelper();

            if (newSideValue.IsSideIncluded(Side.Right) !=
                isSideAlreadyThatValue((VolumeControlSideViewModel)RightVolumeControl))
            {
                sideValueDiff.Add(Side.Right);
            }

            if (newSideValue.IsSideIncluded(Side.Left) !=
                isSideAlreadyThatValue((VolumeControlSideViewModel)LeftVolumeControl))
            {
                sideValueDiff.Add(Side.Left);
            }

            return sideValueDiff.Side;
        }

        /// <summary>
        /// Right maps to the right handler and every other side to the left one; because the
        /// delegate is always built from the same method and target, SetInactive can remove what
        /// SetActive added.
        /// </summary>
        private AdjustmentPositionChangeAttemptedEventHandler GetVCRangeAdjPositionChangeHandler(Side side)
        {
            return side == Side.Right ? 
                new AdjustmentPositionChangeAttemptedEventHandler(VCRangeAdj_RightPositionChangeAttempted) :
                new AdjustmentPositionChangeAttemptedEventHandler(VCRangeAdj_LeftPositionChangeAttempted);
        }

        /// <summary>
        /// Both handlers expect a proxy for their side, which SetActive adds only for cap-switch
        /// sides whose range passed the three-number check.
        /// </summary>
        private void VCRangeAdj_RightPositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            _AbbreviatedVCRangeFittingAdjustments[Side.Right].Position = e.NewPosition;
        }

        private void VCRangeAdj_LeftPositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            _AbbreviatedVCRangeFittingAdjustments[Side.Left].Position = e.NewPosition;
        }

        private IAdjustment GetVCRangeAdjustment(Side side)
        {
            return GetInstrument(side).Instrument.Adjustments["DigitalVCRange"];
        }

        private IAdjustment GetAbbreviatedVCRangeFittingAdjustment(Side side)
        {
            // Gives null for a side without a proxy: before SetActive, after SetInactive, or when
            // its range did not pass the check.
            return _AbbreviatedVCRangeFittingAdjustments.ContainsKey(side) ? _AbbreviatedVCRangeFittingAdjustments[side] : null;
        }
        
        private IAdjustment GetReserveGainAdjustment(Side side)
        {
            return GetInstrument(side).Instrument.Adjustments["ReserveGain"];
        }

        private IAdjustment GetAttenuationLimitAdjustment(Side side)
        {
            return GetInstrument(side).Instrument.Adjustments["VolumeControlAttenuationLimit"];
        }

        private IAdjustment GetVCStepSizeAdjustment(Side side)
        {
            return GetInstrument(side).Instrument.Adjustments["VolumeControlStepSize"];
        }

        public RangeAdjustmentType RangeType { get; private set; }
        public RangeAdjustmentType LeftRangeType { get; private set; }
        public RangeAdjustmentType RightRangeType { get; private set; }

        public string RangeLabel { get; private set; }

        public string LeftRangeLabel { get; private set; }
        public string RightRangeLabel { get; private set; }
        public string ReserveGainLabel { get; private set; }
        public string LeftReserveGainLabel { get; private set; }
        public string RightReserveGainLabel { get; private set; }
        public string VCStepSizeLabel { get; private set; }
        public string LeftVCStepSizeLabel { get; private set; }
        public string RightVCStepSizeLabel { get; private set; }

        public BinauralOptionAdjustmentCompositeViewModel VolumeControlRangeAdjustment { get; private set; }
        public BinauralOptionAdjustmentCompositeViewModel AbbreviatedVCRangeAdjustment { get; private set; }
        public BinauralOptionAdjustmentCompositeViewModel ReserveGainAdjustment { get; private set; }
        public BinauralOptionAdjustmentCompositeViewModel AttenuationLimitAdjustment { get; private set; }
        public BinauralOptionAdjustmentCompositeViewModel VCStepSizeAdjustment { get; private set; }

        public bool IsAnyVolumeControlAvailable { get; private set; }
        public bool IsRotaryVolumeControlAvailable { get; private set; }
        public bool IsTouchToneVolumeControlAvailable { get; private set; }

        /// <summary>
        /// Rotary covers the RotaryVolumeControl or EndToEnd circuit features, touch tone covers
        /// TouchTone or RemoteProgramming, and any volume control also counts Wireless. Example: an
        /// instrument supporting only Wireless has IsAnyVolumeControlAvailable true while the other
        /// two flags are false.
        /// </summary>
        private void SetVolumeControlSupport(IAudiologyInstrument ai)
        {
            IsRotaryVolumeControlAvailable =
                ai.Definition.SupportsCircuitFeature(CircuitFeatures.RotaryVolumeControl) ||
                ai.Definition.SupportsCircuitFeature(CircuitFeatures.EndToEnd);

            IsTouchToneVolumeControlAvailable =
                ai.Definition.SupportsAudiologyFeature(AudiologyFeature.TouchTone) ||
                ai.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteProgramming);

            IsAnyVolumeControlAvailable = IsRotaryVolumeControlAvailable ||
                                          IsTouchToneVolumeControlAvailable ||
                                          ai.Definition.SupportsAudiologyFeature(AudiologyFeature.Wireless);
        }

        public VolumeControlSideViewModel RightVolumeControl { get { return _RightVolumeControl; } }
        public VolumeControlSideViewModel LeftVolumeControl { get { return _LeftVolumeControl; } }

        /// <summary>
        /// Returns the opposite side model, or null when given an object that is neither of the
        /// two.
        /// </summary>
        internal VolumeControlSideViewModel GetOtherSideViewModel(VolumeControlSideViewModel thisSideVM)
        {
            return thisSideVM == LeftVolumeControl ? RightVolumeControl : (thisSideVM == RightVolumeControl ? LeftVolumeControl : null);
        }

        /// <summary>
        /// Any side other than Right, including Both, maps to the left model, so callers pass
        /// single sides.
        /// </summary>
        private VolumeControlSideViewModel GetVolumeControl(Side side)
        {
            return side == Side.Right ? _RightVolumeControl : _LeftVolumeControl;
        }
        
        public Side RotaryVolumeControlEnabledSide
        {
            get { return _RotaryVolumeControlEnabledSide; }
            set
            {
                // This check ends the re-entry: RefreshVolumeControlSides assigns this property
                // again, and a recomputed value equal to the one just stored does nothing.
                if (_RotaryVolumeControlEnabledSide != value)
                {
                    _RotaryVolumeControlEnabledSide = value;
                    OnPropertyChanged("RotaryVolumeControlEnabledSide");

                    // Only sides whose rotary flag actually has to change are collected; when none
                    // do, no undo transaction is opened.
                    SideHelper valueHelper = new SideHelper(value);
                    Side sideDiff = DetermineSideDifferences(valueHelper,
                        vcSideContext => vcSideContext.IsRotaryVCEnabled);

                    if (sideDiff != Side.Undefined)
                    {
                        try
                        {
                            // The title depends on value alone: the left label when no side is
                            // enabled, otherwise the right label.
                            string transactionTitle = value == Side.Undefined
                                                          ? UITranslator.GetString(InspireStringKeys.Label_Left_Volume_Control)
                                                          : UITranslator.GetString(InspireStringKeys.Label_Right_Volume_Control);

                            // Both side flags are set within one undo transaction so they are
                            // undone together; the finally block closes the transaction and
                            // refreshes even if setting a flag throws.
                            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(transactionTitle, sideDiff);
                            RightVolumeControl.IsRotaryVCEnabled = valueHelper.IsSideIncluded(Side.Right);
                            LeftVolumeControl.IsRotaryVCEnabled = valueHelper.IsSideIncluded(Side.Left);
                            RefreshVolumeControlSides();
                        }
                        finally
                        {
                            GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                            RefreshVolumeControlSides();
                        }
                    }
                }
            }
        }
       
        /// <summary>
        /// Its value comes from RefreshVolumeControlSides and decides ShouldApplyChangesBinaurally;
        /// the notification is raised only on an actual change.
        /// </summary>
        public Side CurrentVCRangeAdjustableSide
        {
            get { return _CurrentVCRangeAdjustableSide; }
            private set
            {
                if (_CurrentVCRangeAdjustableSide != value)
                {
                    _CurrentVCRangeAdjustableSide = value;
                    OnPropertyChanged("CurrentVCRangeAdjustableSide");
                }
            }
        }

        public Side CurrentReserveGainAndStepSizeAvailableSide
        {
            get { return _CurrentReserveGainAndStepSizeAvailableSide; }
            private set
            {
                if (_CurrentReserveGainAndStepSizeAvailableSide != value)
                {
                    _CurrentReserveGainAndStepSizeAvailableSide = value;
                    OnPropertyChanged("CurrentReserveGainAndStepSizeAvailableSide");
                }
            }
        }

        public bool IsT2Enabled
        {
            get
            {
                bool isT2Enabled = false;

                // True as soon as any current side has touch tone or remote programming enabled;
                // false when CurrentSide yields no single sides.
                foreach (Side workingSide in CurrentSide.GetSingleSideIterator())
                {
                    isT2Enabled = (workingSide == Side.Right) ? _RightVolumeControl.IsTouchToneEnabled ||
                        _RightVolumeControl.IsRemoteProgrammingEnabled :
                        _LeftVolumeControl.IsTouchToneEnabled || _LeftVolumeControl.IsRemoteProgrammingEnabled;

                    if (isT2Enabled)
                        break;
                }

                return isT2Enabled;
            }
        }

        private void RefreshVolumeControlSides()
        {
            // Each side model is active only while this view is active and its side is part of
            // CurrentSide.
            SideHelper sideHelper = new SideHelper(CurrentSide);

            _RightVolumeControl.Active = IsActive && sideHelper.IsSideIncluded(Side.Right);
            _LeftVolumeControl.Active = IsActive && sideHelper.IsSideIncluded(Side.Left);

            _RightVolumeControl.UpdateUpDownAdjustmentContext();
            _LeftVolumeControl.UpdateUpDownAdjustmentContext();

            // The VC-range side is narrowed to CurrentSide through ViewFrom, while the rotary and
            // reserve-gain sides below are taken from both models regardless of CurrentSide.
            CurrentVCRangeAdjustableSide = new GenericPair<bool>(
                    _LeftVolumeControl.IsVCRangeAdjustable,
                    _RightVolumeControl.IsVCRangeAdjustable).ViewFrom(sideHelper.Side).NonDefaultSide;

            // Assigning this can re-enter this method through the property setter, where the
            // equality check stops it.
            RotaryVolumeControlEnabledSide = new GenericPair<bool>(_LeftVolumeControl.IsRotaryVCEnabled,
                                                                   _RightVolumeControl.IsRotaryVCEnabled).NonDefaultSide;

            CurrentReserveGainAndStepSizeAvailableSide = new GenericPair<bool>(
                    _LeftVolumeControl.IsReserveGainAndStepSizeAvailable,
                    _RightVolumeControl.IsReserveGainAndStepSizeAvailable).NonDefaultSide;

            RefreshRangeTypeAndLabel();
        }

        void VolumeControl_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A null PropertyName means any property may have changed, so all three refreshes run;
            // otherwise only the one matching the name runs.
            if (e.PropertyName == null || e.PropertyName == "AvailableVolumeControlAdjustmentTypes")
            {
                RefreshVolumeControlSides();
            }

            if (e.PropertyName == null || e.PropertyName == "IsStarNormalMemoryActive")
            {
                RefreshIsStarNormalMemoryActiveAndVCRangeEnabledForAnyActiveSide();
            }

            if (e.PropertyName == null || e.PropertyName == "ReserveGainThermometerStepsList")
            {
                RefreshAdjustmentViewModels();
            }
        }

        /// <summary>
        /// Any attempted change of E2EVolumeControlEnabled rebuilds the view models, since
        /// StepSizeAndReserveGainCanBeAdjustedIndividually reads that adjustment's position.
        /// </summary>
        void VolumeControl_E2EEnabledChanged(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RefreshAdjustmentViewModels();
        }

        /// <summary>
        /// This and the next two properties scan the single sides of CurrentSide and return true at
        /// the first match; RefreshIsStarNormalMemoryActiveAndVCRangeEnabledForAnyActiveSide raises
        /// all three together.
        /// </summary>
        public bool IsStarNormalMemoryActiveAndVCRangeEnabledForAnyActiveSide
        {
            get
            {
                foreach (Side sideBeingLooked in new SideHelper(CurrentSide).SingleSideIterator)
                {
                    if (GetVolumeControl(sideBeingLooked).IsStarNormalMemoryActive && GetVolumeControl(sideBeingLooked).IsStepSizeEnabled)
                        return true;
                }
                return false;
            }
        }

        public bool IsStarNormalMemoryActiveAndReserveGainEnabledForAnyActiveSide
        {
            get
            {
                foreach (Side sideBeingLooked in new SideHelper(CurrentSide).SingleSideIterator)
                {
                    if (GetVolumeControl(sideBeingLooked).IsStarNormalMemoryActive && GetVolumeControl(sideBeingLooked).IsReserveGainAndStepSizeAvailable)
                        return true;
                }
                return false;
            }
        }

        public bool IsKeepingE2EInSync
        {
            get
            {
                // All three conditions are required; a null E2EBehavior gives false.
                return E2EBehavior != null && E2EBehavior.IsKeepingE2EInSync && E2EBehavior.IsKeepingReserveGainInSync; 
            }
        }

        public bool IsStarNormalMemoryActiveForAnyActiveSide
        {
            get
            {
                foreach (Side sideBeingLooked in new SideHelper(CurrentSide).SingleSideIterator)
                {
                    if (GetVolumeControl(sideBeingLooked).IsStarNormalMemoryActive)
                        return true;
                }
                return false;
            }
        }

        private void RefreshIsStarNormalMemoryActiveAndVCRangeEnabledForAnyActiveSide()
        {
            OnPropertyChanged("IsStarNormalMemoryActiveForAnyActiveSide");
            OnPropertyChanged("IsStarNormalMemoryActiveAndVCRangeEnabledForAnyActiveSide");
            OnPropertyChanged("IsStarNormalMemoryActiveAndReserveGainEnabledForAnyActiveSide");
        }

        void VolumeControl_IsRotaryVCEnabledChanged(object sender, EventArgs e)
        {
            RefreshVolumeControlSides();
        }

        public bool VCRangeChangesWillResetVolumeIndicators
        {
            get
            {
                // The callback gives true only when the instrument exists, has
                // PersonalAudioController, has any volume control intent enabled and its
                // VolumeControlIndicatorStyle value is 2; every other case, including a missing
                // adjustment, gives false.
                return Instruments.Either((fi, side) => {
                    var ai = fi?.Instrument;
                    if (ai != null)
                    {
                        if (ai.Has(AudiologyFeature.PersonalAudioController) &&
                            ai.UserControlManager.IsAnyVolumeControlIntentEnabled)
                        {
                            var adj = (IInstrumentAdjustment)ai.Adjustments["VolumeControlIndicatorStyle"];
                            return adj == null ? false : adj.Value == 2;
                        }

                        return false;
                    }

                    return false;
                });
            }
        }
    }
}
