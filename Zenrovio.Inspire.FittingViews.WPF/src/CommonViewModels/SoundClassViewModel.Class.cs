/*
 * Exposes one sound-class adjustment (such as Quiet, Machine, Wind or noise reduction) for the
 * left and right instruments, along with its time-constant option and an optional ear-to-ear
 * switch, as bindable properties for a WPF view. The parent fitting view model supplies the
 * instruments, sides and activity state, and RefreshAdjustmentContexts rebuilds all child
 * adjustment view models from it and works out which sides may be shown. Between refreshes,
 * UpdateRealTimeData turns live classifier readings into per-side activity percentages, moving
 * them in small steps. The label and tooltip converter functions read the current
 * SoundClassAdjustment, so they depend on a refresh having run first.
 */
using System;
using System.Globalization;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.CommonViewModels
{
    /// <summary>
    /// ViewModel for a sound class adjustment with its "Time constants" and ear-to-ear options
    /// </summary>
    public class SoundClassViewModel : PropertyChangedViewModel, IDisposable
    {
        /// <summary>
        /// Source of instruments, sides, activity state and the shared refresh helpers; every
        /// side-related property reads it on each access.
        /// </summary>
        private readonly SupportedSideAdjustmentFittingViewModel _parentViewModel;
        private bool showInformationIcon;
        /// <summary>
        /// Defaults to true, so the transmitter counts as enabled in the cloud until someone sets
        /// it otherwise.
        /// </summary>
        bool enabledInCloud = true;
        bool _goLiveSelected;
        double _binauralValue;
        string _soundClassText;
        AdjustmentClassType _classType;
        AdjustmentClassType _timeType;
        AdjustmentClassType _earToEarType;
        double _rightActivityPercent;
        double _leftActivityPercent;
        /// <summary>
        /// The four fill and enable flags all start as true, so both sides are drawn and usable
        /// until a setter changes them.
        /// </summary>
        bool _showLeftSideFill = true;
        bool _enableLeftSide = true;
        bool _showRightSideFill = true;
        bool _enableRightSide = true;
        bool _IsEarToEarSupported;
        bool _isEarToEarAllowed;
        bool _IsEarToEarEnabled;

        /// <summary>
        /// Sets only display defaults; all adjustment view models stay null until
        /// RefreshAdjustmentContexts runs.
        /// </summary>
        public SoundClassViewModel(SupportedSideAdjustmentFittingViewModel parentViewModel)
        {
            _parentViewModel = parentViewModel;
            TickSize = 15;
            FillMargin = 3;
            AllowTextWrapping = true;
        }

        /// <summary>
        /// True only while RefreshAdjustmentContexts is running, so bound handlers can tell
        /// rebuild-driven changes from user changes.
        /// </summary>
        public bool IsRefreshing { get; private set; }


        /// <summary>
        /// The parent's IsActive decides whether a sound-class adjustment is built at all, while
        /// isActive only decides whether change notifications are raised at the end. Without those
        /// notifications, the plain auto-properties set here would stay unseen by the view.
        /// </summary>
        internal void RefreshAdjustmentContexts(bool isActive)
        {
            IsRefreshing = true;
            // Looks up the sound-class adjustment by name in a given memory; the name comes from
            // ClassType and the memory's parent instrument, so ClassType must be set before
            // refreshing.
            var getSoundClass = new GetMemoryAdjustment(mem => mem.Adjustments[ClassType.ToAdjustmentName(mem.ParentInstrument)]);

            // The previous composite is disposed before it is replaced, so the per-side view
            // models built by an earlier refresh are released.
            SoundClassAdjustment?.Dispose();
            SoundClassAdjustment = _parentViewModel.IsActive ? new SoundClassAdjustmentViewModel(CreatePositionAdjustmentViewModel(getSoundClass, Side.Left), CreatePositionAdjustmentViewModel(getSoundClass, Side.Right), CurrentSide, this) : null;



            try
            {
                // The parent reads this flag while it builds the binaural time-constant view
                // model; the finally block puts it back to false even if that build throws, so
                // later refreshes such as the ear-to-ear one do not inherit it.
                _parentViewModel.UseCurrentSideWhenCreatingBinauralAdjustmentViewModel = true;
                // Unlike the sound-class lookup, this one reads from the instrument-level
                // adjustment collection rather than from a memory's collection.
                TimeConstantsAdjustment = _parentViewModel.RefreshAdjustmentViewModel(TimeConstantsAdjustment, new OptionAdjustmentViewModelFactory(), mem => mem.ParentInstrument.Adjustments[TimeType.ToAdjustmentName(mem.ParentInstrument)]);

            }
            finally
            {
                _parentViewModel.UseCurrentSideWhenCreatingBinauralAdjustmentViewModel = false;
            }

            // Ear-to-ear is cleared on every refresh and turned on again only when a check below
            // calls EnableEarToEar.
            IsEarToEarEnabled = false;
            if (EarToEarType != AdjustmentClassType.None)
            {
                FittingInstrument earInstrument = _parentViewModel.GetInstrument(CurrentSide);
                // Checks only the current-side instrument first; the ear-to-ear view model is
                // rebuilt only when that instrument has an adjustment with the ear-to-ear name.
                if (earInstrument.GetAdjustment(EarToEarType.ToAdjustmentName(earInstrument.Instrument)) != null)
                {
                    EarToEarAdjustment = _parentViewModel.RefreshAdjustmentViewModel(EarToEarAdjustment, new BooleanAdjustmentViewModelFactory(), f => f.GetAdjustment(EarToEarType.ToAdjustmentName(f.Instrument)));
                    if (EarToEarAdjustment != null)
                    {
                        // For a two-sided fitting, both per-side adjustments must exist. For one
                        // side, the instrument definition must support the EarToEar feature and
                        // PairAddress must differ from the string "0".
                        if (SupportedSide == Side.Both)
                        {
                            if (EarToEarAdjustment.RightAdjustment != null
                                && EarToEarAdjustment.LeftAdjustment != null)
                            {
                                EnableEarToEar();
                            }
                        }
                        else
                        {
                            if (earInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.EarToEar)
                                && (earInstrument.Instrument.PairAddress != "0"))
                            {
                                EnableEarToEar();
                            }
                        }
                    }
                }
            }

            // A side counts as available when it is part of SupportedSide, has a per-side
            // adjustment view model, and its definition supports either real-time data version or
            // sound-class adjustments.
            bool rightSideIncluded = SupportedSide.IsSideIncluded(Side.Right);
            var leftSideIncluded = SupportedSide.IsSideIncluded(Side.Left);

            AudiologyInstrumentDefinition rightDefinition = rightSideIncluded ? _parentViewModel.GetInstrument(Side.Right)?.Instrument?.Definition : null;
            AudiologyInstrumentDefinition leftDefinition = leftSideIncluded ? _parentViewModel.GetInstrument(Side.Left)?.Instrument?.Definition : null;

            bool rightSupportsRealTimeData = rightSideIncluded && rightDefinition != null
                && (rightDefinition.SupportsAudiologyFeature(AudiologyFeature.RealTimeData) || rightDefinition.SupportsAudiologyFeature(AudiologyFeature.RealTimeDataVersion3));
            bool leftSupportsRealTimeData = leftSideIncluded && leftDefinition != null
                && (leftDefinition.SupportsAudiologyFeature(AudiologyFeature.RealTimeData) || leftDefinition.SupportsAudiologyFeature(AudiologyFeature.RealTimeDataVersion3));
            bool rightSupportsSoundClass = rightSideIncluded && rightDefinition != null && rightDefinition.SupportsAudiologyFeature(AudiologyFeature.SoundClassAdjustments);
            bool leftSupportsSoundClass = leftSideIncluded && leftDefinition != null && leftDefinition.SupportsAudiologyFeature(AudiologyFeature.SoundClassAdjustments);

            IsRightAvailable = SoundClassAdjustment != null && SoundClassAdjustment.RightAdjustment != null && (rightSupportsRealTimeData | rightSupportsSoundClass);
            // Music exception: a side that qualifies only through real-time data support, and
            // whose adjustment is disabled, is hidden. A side whose definition supports
            // sound-class adjustments stays visible even when disabled.
            if (IsRightAvailable && ClassType == AdjustmentClassType.Music && !SoundClassAdjustment.RightAdjustment.IsEnabled && !rightSupportsSoundClass)
            {
                IsRightAvailable = false;
            }
            IsLeftAvailable = SoundClassAdjustment != null && SoundClassAdjustment.LeftAdjustment != null && (leftSupportsRealTimeData | leftSupportsSoundClass);
            if (IsLeftAvailable && ClassType == AdjustmentClassType.Music && !SoundClassAdjustment.LeftAdjustment.IsEnabled && !leftSupportsSoundClass)
            {
                IsLeftAvailable = false;
            }
            // A new SideHelper is built from CurrentSide for each check; with Side.Both, both
            // flags come out true.
            IsRightSideIncludedInCurrentSide = new SideHelper(CurrentSide).IsSideIncluded(Side.Right);
            IsLeftSideIncludedInCurrentSide = new SideHelper(CurrentSide).IsSideIncluded(Side.Left);

            MinHeader = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FitDevice_MontyHall_MinHeader);
            MaxHeader = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FitDevice_MontyHall_MaxHeader);

            if (isActive)
            {
                RaisePropertyChanged(() => SoundClassAdjustment);
                RaisePropertyChanged(() => TimeConstantsAdjustment);
                RaisePropertyChanged(() => MaxHeader);
                RaisePropertyChanged(() => ColSpan);
                RaisePropertyChanged(() => IsRightAvailable);
                RaisePropertyChanged(() => IsLeftAvailable);
                RaisePropertyChanged(() => HasTimeConstantChoices);
                RaisePropertyChanged(() => SupportedSide);
                RaisePropertyChanged(() => CurrentSide);
                RaisePropertyChanged(() => EarToEarAdjustment);
                RaisePropertyChanged(() => IsRightSideIncludedInCurrentSide);
                RaisePropertyChanged(() => IsLeftSideIncludedInCurrentSide);
                RaisePropertyChanged(() => CrosTransmitterSide);
            }

            IsRefreshing = false;
        }


        /// <summary>
        /// Marks ear-to-ear as supported, then ties the on state and the allowed state to the
        /// current-side instrument's current memory.
        /// </summary>
        void EnableEarToEar()
        {
            IsEarToEarSupported = true;
            // tie in with current memory of the earInstrument to determine if feature is on
            IsEarToEarEnabled =
                _parentViewModel.GetInstrument(CurrentSide).CurrentMemoryIndex == 0;

            int maxUserSettableMemory = _parentViewModel.GetInstrument(CurrentSide).CurrentMemoryIndex;

            // Allowed unless the memory at the current memory index has the VCSDefaults
            // environment.
            IsEarToEarAllowed = !(_parentViewModel.GetInstrument(CurrentSide).Instrument.GetMemory(maxUserSettableMemory).MemoryEnvironment == MemoryEnvironment.VCSDefaults);
        }


        /// <summary>
        /// Builds one side's position view model from that side's current memory. It returns null
        /// when the instrument, its inner Instrument or the lookup delegate is missing, or when the
        /// lookup finds no adjustment, and the availability checks then treat that side as absent.
        /// </summary>
        PositionAdjustmentViewModel CreatePositionAdjustmentViewModel(GetMemoryAdjustment getAdjustment, Side side)
        {
            var fittingInstrument = _parentViewModel.GetInstrument(side);
            if (fittingInstrument == null || fittingInstrument.Instrument == null || getAdjustment == null)
            {
                return null;
            }
            var adjustment = getAdjustment(fittingInstrument.CurrentMemory);
            if (adjustment == null)
            {
                return null;
            }
            // The starting tooltip is the ToolTipList entry at the adjustment's current Position,
            // so Position must be a valid index into that list.
            return new PositionAdjustmentViewModel(fittingInstrument, adjustment, adjustment.ToolTipList[adjustment.Position]);

        }

        /// <summary>
        /// Indicates this transmitter is enabled in the cloud
        /// </summary>
        public bool EnabledInCloud
        {
            // SetProperty handles the change notification.
            get { return enabledInCloud; }
            set { SetProperty(ref enabledInCloud, value, () => EnabledInCloud); }
        }

        public virtual bool ShowInformationIcon
        {
            get
            {
                return showInformationIcon;
            }

            set
            {
                SetProperty(ref showInformationIcon, value, () => ShowInformationIcon);
            }
        }

        public int TickSize { get; set; }

        public int FillMargin { get; set; }

        public bool AllowTextWrapping { get; set; }

        /// <summary>
        /// This setter and the other fill and enable setters below raise PropertyChanged on every
        /// assignment, even when the value does not change.
        /// </summary>
        public bool GoLiveSelected
        {
            get
            {
                return _goLiveSelected;
            }

            set
            {
                _goLiveSelected = value;
                RaisePropertyChanged(() => GoLiveSelected);
            }
        }

        public bool ShowLeftSideFill
        {
            get
            {
                return _showLeftSideFill;
            }

            set
            {
                _showLeftSideFill = value;
                RaisePropertyChanged(() => ShowLeftSideFill);
            }
        }

        public bool EnableLeftSide
        {
            get
            {
                return _enableLeftSide;
            }

            set
            {
                _enableLeftSide = value;
                RaisePropertyChanged(() => EnableLeftSide);
            }
        }

        public bool ShowRightSideFill
        {
            get
            {
                return _showRightSideFill;
            }

            set
            {
                _showRightSideFill = value;
                RaisePropertyChanged(() => ShowRightSideFill);
            }
        }

        public bool EnableRightSide
        {
            get
            {
                return _enableRightSide;
            }

            set
            {
                _enableRightSide = value;
                RaisePropertyChanged(() => EnableRightSide);
            }
        }

        /// <summary>
        /// Unlike the flags above, BinauralValue and the type and text setters below notify only
        /// when the value actually changes.
        /// </summary>
        public double BinauralValue
        {
            get
            {
                return _binauralValue;
            }
            set
            {
                if (_binauralValue != value)
                {
                    _binauralValue = value;
                    RaisePropertyChanged(() => BinauralValue);
                }
            }
        }

        public string MaxHeader { get; set; }

        public string MinHeader { get; set; }

        public string SoundClassText
        {
            get { return _soundClassText; }
            set
            {
                if (_soundClassText != value)
                {
                    _soundClassText = value;
                    RaisePropertyChanged(() => SoundClassText);
                }
            }
        }

        /// <summary>
        /// Along with TimeType and EarToEarType, it picks the adjustment names that
        /// RefreshAdjustmentContexts looks up and the activity formula in
        /// GetActivityFromRealTimeData. Changing it takes effect on the next refresh.
        /// </summary>
        public AdjustmentClassType ClassType
        {
            get { return _classType; }
            set
            {
                if (_classType != value)
                {
                    _classType = value;
                    RaisePropertyChanged(() => ClassType);
                }
            }
        }

        public AdjustmentClassType TimeType
        {
            get { return _timeType; }
            set
            {
                if (_timeType != value)
                {
                    _timeType = value;
                    RaisePropertyChanged(() => TimeType);
                }
            }
        }

        /// <summary>
        /// With AdjustmentClassType.None, the ear-to-ear lookup is skipped entirely.
        /// </summary>
        public AdjustmentClassType EarToEarType
        {
            get { return _earToEarType; }
            set
            {
                if (_earToEarType != value)
                {
                    _earToEarType = value;
                    RaisePropertyChanged(() => EarToEarType);
                }
            }
        }

        /// <summary>
        /// Plain auto-properties; RefreshAdjustmentContexts assigns them and raises their
        /// notifications itself when isActive is true.
        /// </summary>
        public SoundClassAdjustmentViewModel SoundClassAdjustment { get; set; }

        public BinauralOptionAdjustmentCompositeViewModel TimeConstantsAdjustment { get; set; }

        public BinauralBooleanAdjustmentCompositeViewModel EarToEarAdjustment { get; set; }


        /// <summary>
        /// Rebuilt on every read: the translated format string gets SoundClassText inserted, using
        /// the current culture.
        /// </summary>
        public string TimeConstantsToolTip
        {
            get
            {
                var translatedString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FitDevice_TransmitterProperties_TimeConstant_FormatToolTip);
                return string.Format(CultureInfo.CurrentCulture, translatedString, SoundClassText);
            }
        }

        /// <summary>
        /// False when no time-constant view model exists; otherwise true only when its active
        /// adjustment has a non-null AvailableChoices list.
        /// </summary>
        public bool HasTimeConstantChoices
        {
            get
            {
                if (TimeConstantsAdjustment == null)
                    return false;
                return TimeConstantsAdjustment.ActiveAdjustment.AvailableChoices != null;
            }
        }


        /// <summary>
        /// The right adjustment is chosen whenever CurrentSide includes the right side, so
        /// Side.Both gives the right one; otherwise the left one.
        /// </summary>
        private PositionAdjustmentViewModel GetAdjustmentForCurrentSide()
        {
            if (!CurrentSide.IsSideIncluded(Side.Right))
            {
                return SoundClassAdjustment.LeftAdjustment;
            }
            return SoundClassAdjustment.RightAdjustment;
        }

        /// <summary>
        /// Exposes the private converter as a delegate so the view can turn slider positions into
        /// labels for either side.
        /// </summary>
        public Func<Side, double, string> PositionToLabelConverterFunc { get { return PositionToLabelConverter; } }
        /// <summary>
        /// Only an exact match with Left or Right updates a percentage; any other Side value, such
        /// as Both, changes nothing. Each reading moves the shown value toward the new target by at
        /// most one interpolation step.
        /// </summary>
        public void UpdateRealTimeData(Side side, ITatraRealTimeData data)
        {
            if (Side.Left == side)
            {
                LeftActivityPercent = Interpolate(GetActivityFromRealTimeData(data), LeftActivityPercent);
            }
            if (Side.Right == side)
            {
                RightActivityPercent = Interpolate(GetActivityFromRealTimeData(data), RightActivityPercent);
            }
        }

        /// <summary>
        /// Moves at most 3 percentage points toward the target per call. Example: with previous 10
        /// and target 20 it returns 13; with previous 10 and target 8 it returns 8, because the
        /// target is within one step.
        /// </summary>
        private static double Interpolate(double targetValue, double previousValue)
        {
            const double gmrInterpolationStepInPercent = 3d;
            if (targetValue > previousValue)
            {
                return Math.Min(targetValue, previousValue + gmrInterpolationStepInPercent);
            }
            return Math.Max(targetValue, previousValue - gmrInterpolationStepInPercent);
        }

        /// <summary>
        /// A straight line through (startDb, startPercent) with slope stepPercent/stepDb, then
        /// clamped. Example: Machine at 75 dB gives a slope of 3.3 and a difference of 15, so 49.5.
        /// Values at or below minPercent return minPercent, and values at or above maxPercent
        /// return maxPercent.
        /// </summary>
        private static double CalculateActivity(double inputLevel, double startDb, double stepDb, double startPercent, double stepPercent, double minPercent, double maxPercent)
        {
            var slope = stepPercent / stepDb;
            double diff = inputLevel - startDb;
            var rtnValue = startPercent + (diff * slope);
            if (rtnValue > minPercent)
            {
                if (rtnValue < maxPercent)
                {
                    return rtnValue;
                }
                return maxPercent;
            }
            return minPercent;
        }

        /// <summary>
        /// Turns one reading into a target percentage based on ClassType. Any class without a case,
        /// and any reading that matches no condition, gives 0.
        /// </summary>
        private double GetActivityFromRealTimeData(ITatraRealTimeData data)
        {
            switch (ClassType)
            {
                case AdjustmentClassType.Quiet:
                    if (data.IsQuietDetected)
                    {
                        // Quiet runs in two bands. From above 40 up to 50 dB the slope is 50/-10 =
                        // -5, so 45 dB gives 25, within 0 to 50. At or below 40 dB the slope is
                        // -2.5 starting from 50, so 30 dB gives 75, within 50 to 100.
                        if (data.InputLevelInDbSpl <= 50 && data.InputLevelInDbSpl > 40)
                        {
                            return CalculateActivity(data.InputLevelInDbSpl, 50, -10, 0, 50, 0, 50);
                        }
                        if (data.InputLevelInDbSpl <= 40)
                        {
                            return CalculateActivity(data.InputLevelInDbSpl, 40, -10, 50, 25, 50, 100);
                        }
                    }
                    return 0;
                case AdjustmentClassType.Machine:
                    if (data.IsMachineNoiseDetected && data.InputLevelInDbSpl >= 60)
                    {
                        return CalculateActivity(data.InputLevelInDbSpl, 60, 10, 0, 33, 5, 100);
                    }
                    return 0;
                case AdjustmentClassType.SMNR:
                case AdjustmentClassType.MonauralNoiseReduction:
                    // The checks are ordered: a noise detection at 50 dB or more wins first. A
                    // noise detection below 50 dB falls through to the speech, wind and machine
                    // checks.
                    if (data.IsSpeechInNoiseDetected || data.IsNoiseOnlyDetected)
                    {
                        if (data.InputLevelInDbSpl >= 50)
                        {
                            return CalculateActivity(data.InputLevelInDbSpl, 50, 10, 0, 25, 5, 100);
                        }
                    }
                    if (data.IsSpeechDetected && data.InputLevelInDbSpl >= 50)
                    {
                        // Speech lowers activity as the level rises: the slope is -1 starting from
                        // 40, so 70 dB gives 20, clamped to the range 0 to 40.
                        return CalculateActivity(data.InputLevelInDbSpl, 50, 10, 40, -10, 0, 40);
                    }
                    if (data.IsWindNoiseDetected && data.InputLevelInDbSpl >= 60)
                    {
                        // Wind and machine noise share one formula with slope 1.25: 80 dB gives
                        // 37.5, while 60 dB gives 12.5, which is clamped up to the minimum of 13.
                        return CalculateActivity(data.InputLevelInDbSpl, 60, 10, 12.5, 12.5, 13, 50);
                    }
                    if (data.IsMachineNoiseDetected && data.InputLevelInDbSpl >= 60)
                    {
                        return CalculateActivity(data.InputLevelInDbSpl, 60, 10, 12.5, 12.5, 13, 50);
                    }
                    return 0;
                case AdjustmentClassType.Wind:
                    // Pure wind class: 0% at 60 dB rising by 33 points per 10 dB, with a floor of
                    // 5 and a cap of 100.
                    if (data.IsWindNoiseDetected && data.InputLevelInDbSpl >= 60)
                    {
                        return CalculateActivity(data.InputLevelInDbSpl, 60, 10, 0, 33, 5, 100);
                    }
                    return 0;
            }
            return 0;
        }

        /// <summary>
        /// Assumes SoundClassAdjustment exists, meaning a refresh ran while the parent was active.
        /// The double position is cast to int, which truncates, so 2.7 is read as position 2.
        /// </summary>
        private string PositionToLabelConverter(Side originatingSide, double position)
        {
            var adjustment = originatingSide == Side.Right ? SoundClassAdjustment.RightAdjustment : SoundClassAdjustment.LeftAdjustment;
            if (adjustment == null)
            {
                return "";
            }

            // A disabled Music adjustment always shows the performance string, never the current
            // selection text.
            if (ClassType == AdjustmentClassType.Music && !adjustment.IsEnabled)
            {
                return adjustment.GetPerformanceStringForPosition((int)position);
            }

            // Only the slider position equal to the adjustment's current value shows
            // CurrentSelectionText; every other position shows its performance string.
            return position == adjustment.Value ? adjustment.CurrentSelectionText : adjustment.GetPerformanceStringForPosition((int)position);
        }

        public Func<double, string> PositionToTooltipTextConverterFunc { get { return PositionToTooltipTextConverter; } }
        /// <summary>
        /// Unlike the label converter, this one always uses the current side's adjustment and
        /// ignores which side triggered it.
        /// </summary>
        private string PositionToTooltipTextConverter(double position)
        {
            var adjustment = GetAdjustmentForCurrentSide();
            if (adjustment == null)
            {
                return "";
            }
            return adjustment.GetToolTipForPosition((int)position);
        }

        /// <summary>
        /// These auto-properties raise no notification of their own; the view learns of new values
        /// through the notifications at the end of RefreshAdjustmentContexts.
        /// </summary>
        public int ColSpan { get; set; }
        public bool IsRightAvailable { get; set; }
        public bool IsLeftAvailable { get; set; }
        public bool IsRightSideIncludedInCurrentSide { get; set; }
        public bool IsLeftSideIncludedInCurrentSide { get; set; }

        /// <summary>
        /// Written by UpdateRealTimeData through Interpolate, and notifies only when the value
        /// changes.
        /// </summary>
        public double RightActivityPercent
        {
            get
            {
                return _rightActivityPercent;
            }

            set
            {
                if (_rightActivityPercent != value)
                {
                    _rightActivityPercent = value;
                    RaisePropertyChanged(() => RightActivityPercent);
                }
            }
        }

        public double LeftActivityPercent
        {
            get
            {
                return _leftActivityPercent;
            }

            set
            {
                if (_leftActivityPercent != value)
                {
                    _leftActivityPercent = value;
                    RaisePropertyChanged(() => LeftActivityPercent);
                }
            }
        }

        /// <summary>
        /// These side properties forward to the parent on every read, so they always show the
        /// parent's current state without their own notifications.
        /// </summary>
        public Side SupportedSide => _parentViewModel.SupportedSide;

        public Side CurrentSide => _parentViewModel.CurrentSide;

        /// <summary>
        /// The three ear-to-ear setters return early on an unchanged value, so each notification
        /// means a real change.
        /// </summary>
        public bool IsEarToEarSupported
        {
            get
            {
                return _IsEarToEarSupported;
            }

            set
            {
                if (_IsEarToEarSupported == value)
                {
                    return;
                }

                _IsEarToEarSupported = value;
                RaisePropertyChanged(() => IsEarToEarSupported);
            }
        }

        public bool IsEarToEarAllowed
        {
            get
            {
                return _isEarToEarAllowed;
            }

            set
            {
                if (_isEarToEarAllowed == value)
                {
                    return;
                }

                _isEarToEarAllowed = value;
                RaisePropertyChanged(() => IsEarToEarAllowed);
            }
        }

        public bool IsEarToEarEnabled
        {
            get
            {
                return _IsEarToEarEnabled;
            }

            set
            {
                if (_IsEarToEarEnabled == value)
                {
                    return;
                }

                _IsEarToEarEnabled = value;
                RaisePropertyChanged(() => IsEarToEarEnabled);
            }
        }

        public Side CrosTransmitterSide => _parentViewModel.CrosTransmitterSide;


        /// <summary>
        /// Releases only the sound-class composite; the time-constant and ear-to-ear view models
        /// are not disposed here.
        /// </summary>
        public void Dispose()
        {
            SoundClassAdjustment?.Dispose();
        }
    }
}
