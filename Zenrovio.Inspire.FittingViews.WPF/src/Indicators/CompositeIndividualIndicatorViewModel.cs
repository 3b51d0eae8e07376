/*
 * Presents one or more indicators that share a single row in the fitting screen. It exposes
 * per-side enabled and stimulus adjustments, memory environment names, tooltips and command
 * availability. The first entry of the indicator attributes supplies the label, memory index and
 * indicator ID, and every entry is looked up per side in each instrument's indicator manager.
 * SetActive builds per-side proxy adjustments and subscribes to indicator, best-fit,
 * voice-language, communications and tone-generator events, and SetInactive reverses those
 * subscriptions and disposes the proxies. The event handlers rebuild the composite adjustment view
 * models and raise property changes so bindings re-read the derived state.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Indicators;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using static Zenrovio.Inspire.Framework.FittingLogicCore.BestFitter;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.FittingLogicCore.Indicators;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
	/// <summary>
	/// Many members read _indicatorAttributes.First(), so the attributes passed to the constructor
	/// must contain at least one entry; an empty sequence makes those getters throw
	/// InvalidOperationException.
	/// </summary>
	public class CompositeIndividualIndicatorViewModel : AdjustmentFittingViewModel
    {
        /// <summary>
        /// The sequence is stored as given and is enumerated again by every First() call and every
        /// per-side loop, so it should be a collection that yields the same entries each time.
        /// </summary>
        readonly IEnumerable<IndicatorAttributes> _indicatorAttributes;
        readonly ICommand _playCommand;
        readonly ICommand _demoCommand;

        /// <summary>
        /// Holds one proxy per side, built in SetActive from that side's Enable adjustments and
        /// disposed in SetInactive. GetEnabledAdjustment hands it to the Enabled composite view
        /// model. Both sides start as null, so a side with no resolved indicators yields no
        /// adjustment.
        /// </summary>
        readonly GenericPair<MultiEnabledAdjustmentProxy> _enabledAdjustments = new GenericPair<MultiEnabledAdjustmentProxy>(null, null);

        /// <summary>
        /// Holds one stimulus proxy per side over the indicators' Frequency adjustments. For a lone
        /// TruLink or StreamBoost memory indicator it holds the MultiIndicatorMemoryAdjustmentProxy
        /// subtype instead, which also wraps the Enable adjustment.
        /// </summary>
        readonly GenericPair<MultiIndicatorStimulusAdjustmentProxy> _stimulusAdjustments = new GenericPair<MultiIndicatorStimulusAdjustmentProxy>(null, null);

        public bool SupportsTelephoneMemories => _indicatorAttributes.First().SupportsTelephone;

        public string Label => _indicatorAttributes.First().Label;

        public string TextToSpeechPhrase => _indicatorAttributes.First().TextToSpeechPhrase;

        public string LeftMemoryEnvironmentName
        {
            get
            {
                // For the Napa memory index the name comes from the mobile-memory helper.
                // Otherwise it is the CurrentEnvironmentName of the left memory whose index
                // matches. The result is null when the left fitting instrument, its audiology
                // instrument or the matching memory is missing.
                int currentMemoryIndex = _indicatorAttributes.First().MemoryIndex;

                if (currentMemoryIndex == Memory.UserIndicatorNapaMemoryIndex)
                {
                    return CommonFittingDataFunctions.GetCorrectMobileMemoryName(GetInstrument(Side.Left)?.Instrument);
                }
                else
                {
                    return GetInstrument(Side.Left)?.Instrument?.GetAllMemories().FirstOrDefault(m => m.MemoryIndex == currentMemoryIndex)?.CurrentEnvironmentName;
                }
            }
        }

        public string RightMemoryEnvironmentName
        {
            get
            {
                // Mirrors LeftMemoryEnvironmentName for the right instrument, including the null
                // result when the instrument or memory is absent.
                int currentMemoryIndex = _indicatorAttributes.First().MemoryIndex;
                if (currentMemoryIndex == Memory.UserIndicatorNapaMemoryIndex)
                {
                    return CommonFittingDataFunctions.GetCorrectMobileMemoryName(GetInstrument(Side.Right)?.Instrument);
                }
                else
                {
                    return GetInstrument(Side.Right)?.Instrument?.GetAllMemories().FirstOrDefault(m => m.MemoryIndex == currentMemoryIndex)?.CurrentEnvironmentName;
                }
            }
        }

        public string MemoryEnvironmentName
        {
            get
            {
                // Unlike the per-side names, this picks the first fitting instrument that
                // qualifies, so the result has no side.
                int currentMemoryIndex = _indicatorAttributes.First().MemoryIndex;

                if (currentMemoryIndex == Memory.UserIndicatorNapaMemoryIndex)
                {
                    // First with a predicate throws InvalidOperationException if no fitting
                    // instrument has an audiology instrument attached.
                    return CommonFittingDataFunctions.GetCorrectMobileMemoryName(Instruments.Enumerate().First(fi => fi?.Instrument != null).Instrument);
                }
                else
                {
                    // Throws InvalidOperationException when no instrument has a memory at this
                    // index, because First is used rather than FirstOrDefault.
                    return Instruments.Enumerate().First(fi => fi.Instrument?.GetMemory(currentMemoryIndex) != null).Instrument.GetMemory(currentMemoryIndex).CurrentEnvironmentName;
                }
            }
        }

        /// <summary>
        /// Side.Both is split into Left and Right and is true if either side has it. A single side
        /// is true only when its instrument has a memory at the first attribute's memory index.
        /// </summary>
        public bool ExistsOnSide(Side side)
        {
            if (side == Side.Both)
            {
                return ExistsOnSide(Side.Left) || ExistsOnSide(Side.Right);
            }

            int currentMemoryIndex = _indicatorAttributes.First().MemoryIndex;
            return GetInstrument(side)?.Instrument?.GetMemory(currentMemoryIndex) != null;
        }

        public string MemoryIndexLabel
        {
            get
            {
                // Maps the known user-indicator memory indexes to translated feature names. Any
                // other index yields an empty string, so the label renders blank.
                switch(_indicatorAttributes.First().MemoryIndex)
                {
                    case Memory.UserIndicatorLoudSoundMemoryIndex:
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.LoudnessNoiseRelief);
                    case Memory.UserIndicatorWindMemoryIndex:
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.WindNoiseRelief);
                    case Memory.UserIndicatorNoisyMemoryIndex:
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.NoiseRelief);
                    case Memory.UserIndicatorTelephoneMemoryIndex:
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.CiComfortTelephone);
                    case Memory.UserIndicatorNapaMemoryIndex:
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.CiComfortTv);
                    case Memory.UserIndicatorTrulinkMemoryIndex:
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MemoryEnvironmentNameTruLink);
                    default:
                        return string.Empty;
                }
            }
        }

        public bool ShowMemoryIndexLabel
        {
            get
            {
                // Depends on the numeric order of the Memory index constants: only indexes below
                // the Napa index show the label, so the Napa index and anything above it hide it.
                return _indicatorAttributes.First().MemoryIndex < Memory.UserIndicatorNapaMemoryIndex;
            }
        }

        public bool IsStreamBoost
        {
            get
            {
                return _indicatorAttributes.First().MemoryIndex == Memory.UserIndicatorTrulinkMemoryIndex;
            }
        }
        /// <summary>
        /// Only meaningful when both sides are supported. String inequality compares values, so two
        /// null names count as equal and are not mixed, while one null and one name are mixed.
        /// </summary>
        public bool MemoryEnvironmentNamesAreMixed => SupportedSide == Side.Both && LeftMemoryEnvironmentName != RightMemoryEnvironmentName;

        public bool IsNapaVoiceIndicator { get { return _indicatorAttributes.First().IsNapaVoiceIndicator; } }

        /// <summary>
        /// Individual enabled checkboxes are shown only for tinnitus, volume, balance and accessory
        /// indicators.
        /// </summary>
        public bool ShowEnabledCheckboxesOnIndividualItems { get => ID.IsTinnitusIndicator() || ID.IsVolumeIndicator() || ID.IsBalanceIndicator() || ID.IsAccessoryIndicator(); }

        public bool IsLeftMemoryTelephone
        {
            get { return IsMemoryTelephone(Side.Left); }
        }

        public bool IsRightMemoryTelephone
        {
            get { return IsMemoryTelephone(Side.Right); }
        }

        /// <summary>
        /// Looks up the side's memory at the first attribute's index. The `== true` comparison
        /// turns a missing audiology instrument or missing memory into false rather than null.
        /// </summary>
        bool IsMemoryTelephone(Side side)
        {
            var memory = GetInstrument(side).Instrument?.GetAllMemories().FirstOrDefault(m => m.MemoryIndex == _indicatorAttributes.First().MemoryIndex);
            return memory?.MemoryEnvironment.IsEnvironmentWithTelephoneIndicator() == true;
        }

        public bool IsLeftEnabled
        {
            get
            {
                return IsLeftMemoryTypeSupported && IsLeftStimulusEnabled;
            }
        }
        /// <summary>
        /// All three conditions must hold. The memory's telephone status must equal the indicator's
        /// telephone support, the left side must be in CurrentSide, and the left enable adjustment
        /// must be selected. For example, an indicator without telephone support on a left
        /// telephone memory gives false even when it is selected.
        /// </summary>
        public bool IsLeftMemoryTypeSupported => IsLeftMemoryTelephone == SupportsTelephoneMemories
                    && CurrentSide.IsSideIncluded(Side.Left)
                    && EnabledAdjustment?.LeftAdjustment?.IsSelected == true;
        public bool IsLeftStimulusEnabled
        {
            get
            {
                // EnabledAdjustment is dereferenced without a null check here, so this getter
                // relies on RefreshAdjustmentViewModels having assigned it first.
                return EnabledAdjustment.LeftAdjustment?.IsSelected == true;
            }
        }
        public bool IsLeftStimulusAvailable
        {
            get
            {
                // True when a left enable adjustment exists, whether or not it is selected.
                return EnabledAdjustment?.LeftAdjustment != null;
            }
        }

        public bool IsRightEnabled
        {
            get
            {
                return IsRightMemoryTypeSupported && IsRightStimulusEnabled;
            }
        }

        public string RightToolTipOverride
        {
            get
            {
                // Only memory indicators whose right memory type is not supported get an override.
                if (IsRightMemoryTypeSupported == false && ID.IsMemoryIndicator())
                {
                    var instrument = _RightFI.Instrument;
                    // On an instrument with exactly two base memories, a non-telephone memory gets
                    // no override text, which matches HideMixedRightStimulusToolTip returning true
                    // in that case.
                    if (instrument?.BaseMemories.Count() == 2 && IsRightMemoryTelephone == false)
                    {
                        return string.Empty;
                    }

                    // Otherwise the text depends on whether the right memory is a telephone
                    // memory: the telephone-features text for a telephone memory and the
                    // non-telephone comfort text for any other.
                    return IsRightMemoryTelephone ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.TelephoneEnvironmentFeatures) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.ToolTip_CiComfort_NonTelephone); ;
                }

                return string.Empty;
            }
        }

        public bool HideMixedRightStimulusToolTip
        {
            get
            {
                // Hidden only for memory indicators on a two-base-memory right instrument whose
                // memory is not a telephone memory. Every other case returns false.
                if (ID.IsMemoryIndicator())
                {
                    var instrument = _RightFI.Instrument;
                    if (instrument?.BaseMemories.Count() == 2)
                    {
                        return IsRightMemoryTelephone == false;
                    }
                }
                return false;
            }
        }

        public bool HideMixedLeftStimulusToolTip
        {
            get
            {
                // Left-side counterpart of HideMixedRightStimulusToolTip, using the left
                // instrument's base memory count.
                if (ID.IsMemoryIndicator())
                {
                    var instrument = _LeftFI.Instrument;
                    if (instrument?.BaseMemories.Count() == 2)
                    {
                        return IsLeftMemoryTelephone == false;
                    }
                }
                return false;
            }
        }

        public string LeftToolTipOverride
        {
            get
            {
                // Left-side counterpart of RightToolTipOverride, with the same two-base-memory
                // exception.
                if (IsLeftMemoryTypeSupported == false && ID.IsMemoryIndicator())
                {
                    var instrument = _LeftFI.Instrument;
                    if (instrument?.BaseMemories.Count() == 2 && IsLeftMemoryTelephone == false)
                    {
                        return string.Empty;

                    }
                    return IsLeftMemoryTelephone ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.TelephoneEnvironmentFeatures) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.ToolTip_CiComfort_NonTelephone); ;
                }
                return string.Empty;
            }
        }

        public string StandardToolTipOverride
        {
            get
            {
                // Non-memory indicators never get a standard override.
                if (ID.IsMemoryIndicator() == false) return string.Empty;

                var tele = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TelephoneEnvironmentFeatures);
                var nonTele = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ToolTip_CiComfort_NonTelephone);

                // Sides are scanned in CurrentSide order, and the first one whose memory type is
                // unsupported decides the text. For example, with CurrentSide Both, a supported
                // left side and an unsupported telephone memory on the right, the telephone text
                // is returned.
                foreach (var side in CurrentSide.GetSingleSideIterator())
                {
                    if (side == Side.Left && IsLeftMemoryTypeSupported == false)
                    {
                        if (IsLeftMemoryTelephone)
                            return tele;
                        else
                            return nonTele;
                    }
                    else if (side == Side.Right && IsRightMemoryTypeSupported == false)
                    {
                        if (IsRightMemoryTelephone)
                            return tele;
                        else
                            return nonTele;
                    }
                }

                // Every current side supports the memory type, so no override is shown.
                return string.Empty;
            }
        }

        /// <summary>
        /// Right-side form of IsLeftMemoryTypeSupported: telephone match, right side included in
        /// CurrentSide, and right enable adjustment selected.
        /// </summary>
        public bool IsRightMemoryTypeSupported => IsRightMemoryTelephone == SupportsTelephoneMemories
                    && CurrentSide.IsSideIncluded(Side.Right)
                    && EnabledAdjustment?.RightAdjustment?.IsSelected == true;

        public bool IsRightStimulusEnabled
        {
            get
            {
                // Like the left getter, this reads EnabledAdjustment without a null check.
                return EnabledAdjustment.RightAdjustment?.IsSelected == true;
            }
        }
        public bool IsRightStimulusAvailable
        {
            get
            {
                return EnabledAdjustment?.RightAdjustment != null;
            }
        }
        public IndicatorID ID
        {
            get
            {
                // Every attribute-based lookup that needs a single ID uses the first attribute.
                return _indicatorAttributes.First().IndicatorID;
            }
        }

        public bool MemoryLabelEnabled
        {
            get
            {
                // A memory indicator's label is enabled when its indicator is enabled on at least
                // one current side, and disabled when no current side has an enabled one.
                // Non-memory indicators always return true.
                if (ID.IsMemoryIndicator() == true)
                {
                    foreach (Side currentSide in CurrentSide.GetSingleSideIterator())
                    {
                        var ind = GetIndicator(ID, currentSide);
                        if (ind?.IsEnabled() == true)
                        {
                            return true;
                        }
                    }
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Rebuilt by RefreshAdjustmentViewModels(true) from the per-side enabled proxies; the
        /// setter is private so only that refresh replaces it.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel EnabledAdjustment
        {
            get { return _enabledAdjustment; }
            private set { SetProperty(ref _enabledAdjustment, value); }
        }

        BinauralBooleanAdjustmentCompositeViewModel _enabledAdjustment;

        /// <summary>
        /// Replaced on every refresh, from a factory chosen by
        /// GetStimulusOptionAdjustmentViewModelFactory.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel StimulusAdjustment
        {
            get { return _stimulusAdjustment; }
            private set { SetProperty(ref _stimulusAdjustment, value); }
        }

        BinauralOptionAdjustmentCompositeViewModel _stimulusAdjustment;

        /// <summary>
        /// Recomputed on each refresh as the union of current sides whose indicator sets
        /// PreventManualChanges; Side.None when none do.
        /// </summary>
        public Side PreventManualChangesForSide
        {
            get { return _PreventManualChangesForSide; }
            set { SetProperty(ref _PreventManualChangesForSide, value); }
        }

        Side _PreventManualChangesForSide;

        public IndicatorPresentationType? IndicatorType
        {
            get
            {
                // Uses the first current side that has the indicator. The result is null when no
                // current side has it, which IndicatorExistsOnCurrentSide treats as absent.
                foreach (Side currentSide in CurrentSide.GetSingleSideIterator())
                {
                    IIndicator ind = GetIndicator(ID, currentSide);
                    if (ind != null)
                    {
                        return (ind.Frequency as IPresentationAdjustment).CurrentPresentationType;
                    }
                }
                return null;
            }
        }

        public bool IndicatorExistsOnCurrentSide
        {
            get
            {
                // Requires a presentation type. It also requires either that the indicator is not
                // a Napa voice indicator sitting on a memory of a two-memory device, or that
                // either instrument supports third-generation stimulus assignment.
                return IndicatorType.HasValue && (IndicatorIsSetToMemoryOn2MemoryDevice() == false || SupportsGen3Indicators());
            }
        }

        public ICommand PlayCommand { get { return _playCommand; } }
        public ICommand DemoCommand { get { return _demoCommand; } }

        public BinauralToolTip BinauralToolTip
        {
            get;
            private set;
        }

        public bool IndicatorCommunicationsTaskInProgress 
        { 
            get 
            { 
                // True when any supported side's communications instrument has an indicator write
                // transaction running. The write-transaction handler re-raises this property.
                return SupportedSide.GetSingleSideIterator().Any(singleSide => CommunicationsMgr.CurrentManagerInstance.GetInstrument(singleSide).IndicatorWriteTransactionInProgress);
            } 
        }
        readonly IGenerateToneSequenceProvider _generateTones;

        /// <summary>
        /// Only stores its inputs; no events are subscribed and no proxies are built until
        /// SetActive runs.
        /// </summary>
        public CompositeIndividualIndicatorViewModel(IFittingViewModelContext context, IEnumerable<IndicatorAttributes> indicatorAttributes, ICommand playCommand, ICommand demoCommand, IGenerateToneSequenceProvider generateTones)
            : base(context)
        {
            _generateTones = generateTones;
            _indicatorAttributes = indicatorAttributes;
            _playCommand = playCommand;
            _demoCommand = demoCommand;
        }

        protected override void SetActive()
        {
            // Each supported side is wired separately, and SetInactive walks the same sides to
            // undo it.
            foreach (Side side in SupportedSide.GetSingleSideIterator())
            {
                // Resolves this side's indicators in attribute order, skipping IDs the instrument
                // does not have.
                IIndicator[] indicators = GetIndicatorAttributes(side);
                foreach (IIndicator indicator in indicators)
                {
                    SubscribeToIndicatorEvents(indicator);
                }

                FittingInstrument instrument = GetInstrument(side);
                // The best-fit handlers detach the indicator events while a best fit runs and
                // reattach them afterwards.
                instrument.BestFitter.BestFitStarting += bestFitter_BestFitStarting;
                instrument.BestFitter.BestFitComplete += bestFitter_BestFitComplete;

                // Proxies are created only for sides with at least one resolved indicator.
                if (indicators.Any())
                {
                    _enabledAdjustments.SetValue(side, new MultiEnabledAdjustmentProxy(indicators));
                    // A single TruLink or StreamBoost memory indicator gets a memory proxy over
                    // its own Frequency and Enable adjustments. Any other set, including several
                    // indicators, gets a stimulus proxy over all their Frequency adjustments.
                    if (indicators.Count() == 1
                        && indicators.First() is InformativeMemoryIndicatorBase memoryIndicator
                        && memoryIndicator.IsTrulinkOrStreamBoostMemory)
                    {
                        _stimulusAdjustments.SetValue(side,
                            new MultiIndicatorMemoryAdjustmentProxy(
                                indicators.Select(indicator => indicator.Frequency).First(),
                                indicators.Select(indicator => indicator.Enable).First()));
                    }
                    else
                    {
                        _stimulusAdjustments.SetValue(
                            side,
                            new MultiIndicatorStimulusAdjustmentProxy(
                                indicators.Select(indicator => indicator.Frequency)));
                    }
                }

                // The voice-language adjustment is optional per instrument. When it exists, a
                // change attempt on it refreshes every indicator.
                var adjustment = GetInstrument(side).GetAdjustment("VoiceLanguage");
                if (adjustment != null)
                {

                    (adjustment as IPositionAdjustment).PositionChangeAttempted += CompositeIndividualIndicatorViewModel_PositionChangeAttempted;
                }

                // Keeps IndicatorCommunicationsTaskInProgress current as indicator writes start
                // and finish on this side.
                CommunicationsMgr.CurrentManagerInstance.GetInstrument(side).IndicatorWriteTransactionInProgressChanged += CompositeIndicatorViewModel_IndicatorWriteTransactionInProgressChanged;
            }

            // Tone-sequence start and completion change whether PlayCommand can execute.
            _generateTones.ToneSequenceGenerator.FeatureCommandInitiated += ToneSequenceGenerator_FeatureCommandInitiated;
            _generateTones.ToneSequenceGenerator.FeatureCommandCompleted += ToneSequenceGenerator_FeatureCommandCompleted;

            // Builds the tooltip from the memory environment names of the now-active instruments.
            UpdateMemoryToolTip();

            base.SetActive();

            // Memory names and telephone flags depend on instrument state that may have changed
            // while the view was inactive, so they are re-raised.
            RaisePropertyChanged(() => LeftMemoryEnvironmentName);
            RaisePropertyChanged(() => RightMemoryEnvironmentName);
            RaisePropertyChanged(() => MemoryEnvironmentName);    
            RaisePropertyChanged(() => MemoryEnvironmentNamesAreMixed);
            RaisePropertyChanged(() => IsRightMemoryTelephone);
            RaisePropertyChanged(() => IsLeftMemoryTelephone);
        }

        /// <summary>
        /// Each call adds the four handlers once more. A second call without an unsubscribe in
        /// between makes every handler run twice per event, so calls must stay paired with
        /// UnsubscribeFromIndicatorEvents.
        /// </summary>
        void SubscribeToIndicatorEvents(IIndicator indicator)
        {
            (indicator.Enable as IPositionAdjustment).PositionChangeAttempted += Enable_PositionChangeAttempted;
            indicator.Enable.EnabledChanged += Enable_EnabledChanged;
            indicator.Frequency.TaperChanged += Frequency_TaperChanged;   
            indicator.IndicatorAvailableChanged += Indicator_IndicatorAvailableChanged;
        }

        /// <summary>
        /// Removes exactly the four handlers added by SubscribeToIndicatorEvents.
        /// </summary>
        void UnsubscribeFromIndicatorEvents(IIndicator indicator)
        {
            (indicator.Enable as IPositionAdjustment).PositionChangeAttempted -= Enable_PositionChangeAttempted;
            indicator.Enable.EnabledChanged -= Enable_EnabledChanged;
            indicator.Frequency.TaperChanged -= Frequency_TaperChanged;
            indicator.IndicatorAvailableChanged -= Indicator_IndicatorAvailableChanged;
        }

        /// <summary>
        /// Gets the indicator attributes.
        /// </summary>
        /// <param name="side">The side.</param>
        IIndicator[] GetIndicatorAttributes(Side side)
        {
            // Returns the indicator objects, not the attributes, for the given side. The array is
            // empty when the instrument is absent or has none of the IDs.
            return _indicatorAttributes
                .Select(attribute => GetIndicator(attribute.IndicatorID, side))
                .Where(indicator => indicator != null)
                .ToArray();
        }

        /// <summary>
        /// Detaches or reattaches only the two Enable handlers on all supported sides.
        /// Enable_PositionChangeAttempted uses it around its refresh so Enable events raised during
        /// that refresh do not call back into these handlers.
        /// </summary>
        void SubscribeToIndicatorEnabledChanged(bool unsubscribe)
        {
            foreach (Side side in SupportedSide.GetSingleSideIterator())
            {
                foreach (IIndicator indicator in _indicatorAttributes.Select(attribute => GetIndicator(attribute.IndicatorID, side)).Where(indicator => indicator != null).ToArray())
                {
                    if (unsubscribe)
                    {
                        (indicator.Enable as IPositionAdjustment).PositionChangeAttempted -= Enable_PositionChangeAttempted;
                        indicator.Enable.EnabledChanged -= Enable_EnabledChanged;
                    }
                    else
                    {
                        (indicator.Enable as IPositionAdjustment).PositionChangeAttempted += Enable_PositionChangeAttempted;
                        indicator.Enable.EnabledChanged += Enable_EnabledChanged;
                    }
                }
            }
        }
        protected override void SetInactive()
        {
            // The base class is deactivated first; the side loop then removes what SetActive
            // added.
            base.SetInactive();

            foreach (Side side in SupportedSide.GetSingleSideIterator())
            {
                // Indicators are resolved again here rather than cached, so only indicators the
                // instruments still expose are unsubscribed.
                foreach (IIndicator indicator in _indicatorAttributes.Select(attribute => GetIndicator(attribute.IndicatorID, side)).Where(indicator => indicator != null).ToArray())
                {
                    UnsubscribeFromIndicatorEvents(indicator);
                }

                FittingInstrument instrument = GetInstrument(side);
                instrument.BestFitter.BestFitStarting -= bestFitter_BestFitStarting;
                instrument.BestFitter.BestFitComplete -= bestFitter_BestFitComplete;

                var adjustment = GetInstrument(side).GetAdjustment("VoiceLanguage");

                if (adjustment != null)
                {
                    (adjustment as IPositionAdjustment).PositionChangeAttempted -= CompositeIndividualIndicatorViewModel_PositionChangeAttempted;
                }

                CommunicationsMgr.CurrentManagerInstance.GetInstrument(side).IndicatorWriteTransactionInProgressChanged -= CompositeIndicatorViewModel_IndicatorWriteTransactionInProgressChanged;

                // The proxies are disposed but remain in the pairs until the next SetActive
                // replaces them for sides that have indicators.
                _enabledAdjustments.GetValue(side)?.Dispose();
                _stimulusAdjustments.GetValue(side)?.Dispose();
            }

            // Matches the tone-generator subscriptions made at the end of SetActive.
            _generateTones.ToneSequenceGenerator.FeatureCommandInitiated -= ToneSequenceGenerator_FeatureCommandInitiated;
            _generateTones.ToneSequenceGenerator.FeatureCommandCompleted -= ToneSequenceGenerator_FeatureCommandCompleted;
        }

        protected override void RefreshAdjustmentViewModels()
        {
            // The public refresh always rebuilds the Enabled adjustment as well as the Stimulus
            // one.
            base.RefreshAdjustmentViewModels();
            RefreshAdjustmentViewModels(true);
        }

        protected override void OnSideChanged(System.EventArgs e)
        {
            // The tooltip's shown side and every side-dependent flag change with CurrentSide, so
            // they are recomputed before the base handles the change.
            UpdateMemoryToolTip();
            RaisePropertyChanged(() => StandardToolTipOverride);
            RaisePropertyChanged(() => IsRightEnabled);
            RaisePropertyChanged(() => IsRightStimulusEnabled);
            RaisePropertyChanged(() => IsRightStimulusAvailable);
            RaisePropertyChanged(() => IsLeftEnabled);
            RaisePropertyChanged(() => IsLeftStimulusEnabled);
            RaisePropertyChanged(() => IsLeftStimulusAvailable);
            RaisePropertyChanged(() => MemoryLabelEnabled);
            RaisePropertyChanged(() => IndicatorExistsOnCurrentSide);
            (DemoCommand as DelegateCommand).FireCanExecuteChanged();

            base.OnSideChanged(e);
        }

        protected override bool ShouldApplyChangesBinaurally()
        {
            // With both sides supported, changes are mirrored only when both sides are enabled.
            // For example, left enabled and right disabled gives false, and each side is then
            // adjusted on its own.
            if (SupportedSide == Side.Both)
                return IsRightEnabled && IsLeftEnabled;
            else return base.ShouldApplyChangesBinaurally();
        }

        void RefreshAdjustmentViewModels(bool refreshEnabledAdjustment)
        {
            // Enable_EnabledChanged passes false so that a change of the enabled state rebuilds
            // only the Stimulus side, not the adjustment that raised it.
            if (refreshEnabledAdjustment)
            {
                // The Enabled checkbox takes its caption from Label and its tooltip from the
                // adjustment's side-aware tooltip text.
                BooleanAdjustmentViewModelFactory enabledAdjustmentFactory = new BooleanAdjustmentViewModelFactory()
                {
                    Name = Label,
                    GetToolTip = GetAdjustmentToolTip
                };

                EnabledAdjustment = RefreshAdjustmentViewModel(EnabledAdjustment, enabledAdjustmentFactory, GetEnabledAdjustment, refreshEnabledAdjustment);
            }

            // Builds one left/right pair per attribute, holding null for a side that is not
            // current or lacks the indicator.
            List<GenericPair<IIndicator>> indicators = new List<GenericPair<IIndicator>>();
            Side preventManualChangesForSide = Side.None;

            foreach (var attribute in _indicatorAttributes)
            {
                GenericPair<IIndicator> sides = new GenericPair<IIndicator>(null, null);
                foreach (Side currentSide in CurrentSide.GetSingleSideIterator())
                {
                    var indicator = GetIndicator(attribute.IndicatorID, currentSide);
                    if (indicator != null)
                    {
                        // Sides are accumulated with AddSide. For example, a left indicator
                        // blocking manual changes and a right one that does not gives Left.
                        if (indicator.PreventManualChanges == true)
                        {
                            preventManualChangesForSide = preventManualChangesForSide.AddSide(currentSide);
                        }
                        sides.SetValue(currentSide, indicator);
                    }
                }

                indicators.Add(sides);
            }

            // Assigned once after the loop, so bindings see a single change instead of one per
            // indicator.
            PreventManualChangesForSide = preventManualChangesForSide;

            // Only the first attribute's pair drives the stimulus factory, and First throws if
            // there are no attributes.
            OptionAdjustmentViewModelFactory stimulusAdjustmentFactory = GetStimulusOptionAdjustmentViewModelFactory(indicators.First());
            StimulusAdjustment = RefreshAdjustmentViewModel(StimulusAdjustment, stimulusAdjustmentFactory, GetStimulusAdjustment);
            
            // These are raised by string name; a renamed property must also be renamed here or its
            // binding stops updating.
            RaisePropertyChanged("MemoryLabelEnabled");
            RaisePropertyChanged("MemoryEnvironmentName");
            RaisePropertyChanged("LeftMemoryEnvironmentName");
            RaisePropertyChanged("RightMemoryEnvironmentName");
            RaisePropertyChanged("IsLeftEnabled");
            RaisePropertyChanged("IsRightEnabled");

            (DemoCommand as DelegateCommand).FireCanExecuteChanged();
            (PlayCommand as DelegateCommand).FireCanExecuteChanged();
        }

        /// <summary>
        /// Returns null when the side has no audiology instrument or the indicator manager lacks
        /// the ID, which is why callers filter nulls.
        /// </summary>
        IIndicator GetIndicator(IndicatorID indicatorID, Side side)
        {
            var instrument = GetInstrument(side).Instrument;
            if (instrument != null && instrument.IndicatorMgr.Indicators.ContainsKey(indicatorID))
                return instrument.IndicatorMgr.Indicators[indicatorID];

            return null;
        }

        IAdjustment GetEnabledAdjustment(FittingInstrument instrument)
        {
            // The pair is keyed by the instrument's own Side, so a fitting instrument reports its
            // side's enabled proxy.
            return _enabledAdjustments.GetValue(instrument.Side);
        }

        IAdjustment GetStimulusAdjustment(Side side)
        {
            return _stimulusAdjustments.GetValue(side);
        }

        string GetAdjustmentToolTip(IAdjustment adjustment, Side side)
        {
            // Uses the adjustment's own side-aware text and ignores the side argument.
            return (adjustment as IToolTipAdjustment).ToolTipTextWithSide;
        }

        protected OptionAdjustmentViewModelFactory GetStimulusOptionAdjustmentViewModelFactory(GenericPair<IIndicator> indicators)
        {
            // True when either fitting instrument's source is StreamBoost; it is passed only to
            // the third-generation factory.
            bool isStreamBoost = (_LeftFI?.Source == FittingInstrumentSource.StreamBoost ||
                _RightFI?.Source == FittingInstrumentSource.StreamBoost);

            // The first audiology instrument on CurrentSide decides. With no instrument the check
            // falls back to false and the older stimulus factory is used.
            if (!(GetAudiologyInstruments(CurrentSide).FirstOrDefault()?.Definition.SupportsAudiologyFeature(AudiologyFeature.FeatureTrulinkStimulusAssignment3) ?? false))
            {
                return new StimulusOptionAdjustmentViewModelFactory(indicators);
            }
            else
            {
                return new Gen3StimulusOptionAdjustmentViewModelFactory(indicators, isStreamBoost);
            }
        }
        private IEnumerable<IAudiologyInstrument> GetAudiologyInstruments(Side side)
        {
            // Skips sides with no fitting instrument or no attached audiology instrument, so the
            // result can be empty.
            return side
                .GetSingleSideIterator()
                .Select(GetInstrument)
                .Where(x => x != null && x.Instrument != null)
                .Select(x => x.Instrument);
        }

        void Enable_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Enable handlers are detached for the duration of the refresh and reattached at the
            // end.
            SubscribeToIndicatorEnabledChanged(true);
            RefreshAdjustmentViewModels(true);
            RaisePropertyChanged(() => IsRightEnabled);
            RaisePropertyChanged(() => IsRightStimulusEnabled);
            RaisePropertyChanged(() => IsLeftEnabled);
            RaisePropertyChanged(() => IsLeftStimulusEnabled);
            RaisePropertyChanged(() => MemoryLabelEnabled);
            (DemoCommand as DelegateCommand).FireCanExecuteChanged();
            SubscribeToIndicatorEnabledChanged(false);
        }

        void Enable_EnabledChanged(object sender, EventArgs e)
        {
            // A change in the enabled state leaves the Enabled adjustment as it is and only
            // rebuilds the Stimulus adjustment and the derived flags.
            RefreshAdjustmentViewModels(false);
        }

        void Frequency_TaperChanged(object sender, EventArgs e)
        {
            // A taper change can alter the stimulus options, so both composite adjustments are
            // rebuilt.
            RefreshAdjustmentViewModels();
        }

        void Indicator_IndicatorAvailableChanged(object sender, EventArgs e)
        {
            // Availability changes can add or remove adjustments, so a full refresh is needed.
            RefreshAdjustmentViewModels();
        }

        void CompositeIndividualIndicatorViewModel_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RefreshAdjustmentViewModels(); // The language changes on either side, so update all the indicators, too
        }

        void CompositeIndicatorViewModel_IndicatorWriteTransactionInProgressChanged(object sender, EventArgs e)
        {
            // Only the progress flag depends on write transactions.
            RaisePropertyChanged(() => IndicatorCommunicationsTaskInProgress);
        }

        private void ToneSequenceGenerator_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            (PlayCommand as DelegateCommand).FireCanExecuteChanged();
        }

        private void ToneSequenceGenerator_FeatureCommandInitiated(object sender, SideEventArgs e)
        {
            (PlayCommand as DelegateCommand).FireCanExecuteChanged();
        }

        private void bestFitter_BestFitStarting(object sender, BestFitStartingEventArgs e)
        {
            // Indicator events are detached on every supported side while a best fit runs, so the
            // many adjustments it changes do not each trigger a refresh.
            foreach (Side side in SupportedSide.GetSingleSideIterator())
            {
                foreach (IIndicator indicator in GetIndicatorAttributes(side))
                {
                    UnsubscribeFromIndicatorEvents(indicator); 
                }
            }
        }

        private void bestFitter_BestFitComplete(object sender, BestFitCompleteEventArgs e)
        {
            // After the best fit the handlers are reattached and a single full refresh picks up
            // all of its changes at once.
            foreach (Side side in SupportedSide.GetSingleSideIterator())
            {
                foreach (IIndicator indicator in GetIndicatorAttributes(side))
                {
                    SubscribeToIndicatorEvents(indicator);
                }
            }

            RefreshAdjustmentViewModels();
        }
        void UpdateMemoryToolTip()
        {
            // The displayed memory number is one-based. For example, memory index 0 formats as 1
            // in the template.
            int envID = _indicatorAttributes.First().MemoryIndex + 1;
            string toolTip = string.Format(
    System.Globalization.CultureInfo.CurrentCulture,
    UITranslator.GetString(InspireStringEnums.InspireStringKeys.MemoryEnvironmentToolTipTemplate), (envID).ToString(System.Globalization.CultureInfo.CurrentCulture));
            // A new tooltip is created on each call and replaces the previous one.
            BinauralToolTip = new BinauralToolTip(SupportedSide, toolTip, Side.None);
            BinauralToolTip.LeftText = LeftMemoryEnvironmentName;
            BinauralToolTip.RightText = RightMemoryEnvironmentName;
            // With both sides current, a side whose memory has no name is not shown. A null left
            // name shows Right, a null right name shows Left, and otherwise the tooltip follows
            // CurrentSide.
            if (CurrentSide == Side.Both && LeftMemoryEnvironmentName == null)
            {
                BinauralToolTip.CurrentSide = Side.Right;
            }
            else if (CurrentSide == Side.Both && RightMemoryEnvironmentName == null)

            {
                BinauralToolTip.CurrentSide = Side.Left;
            }
            else
            {
                BinauralToolTip.CurrentSide = CurrentSide;
            }
        }

        /// <summary>
        /// True for a Napa voice indicator when neither device supports voice immittance memories
        /// and the memory label is disabled; IndicatorExistsOnCurrentSide then hides it unless
        /// third-generation indicators are supported.
        /// </summary>
        private bool IndicatorIsSetToMemoryOn2MemoryDevice() => IsNapaVoiceIndicator && IsAnyDevice4Memory() == false && MemoryLabelEnabled == false;

        private bool IsAnyDevice4Memory()
        {
            var inst = new GenericPair<IAudiologyInstrument>(_LeftFI?.Instrument, _RightFI?.Instrument);
            // Checks the left and right audiology instruments through the pair's Either, with
            // missing instruments counting as not supporting the feature.
            return inst.Either((ia, side) => ia != null && ia.Definition.SupportsCircuitFeature(CircuitFeatures.VoiceImmitanceMemories));
        }

        private bool SupportsGen3Indicators()
        {
            var inst = new GenericPair<IAudiologyInstrument>(_LeftFI?.Instrument, _RightFI?.Instrument);
            // Same side check as IsAnyDevice4Memory, but tests for third-generation stimulus
            // assignment support.
            return inst.Either((ia, s) => ia != null && ia.Definition.SupportsAudiologyFeature(AudiologyFeature.FeatureTrulinkStimulusAssignment3));
        }
    }
}
