/*
 * Builds the list of adaptive sound-environment features for the hearing-aid test screen. Each
 * feature has a getter that maps a Side to a named IAdjustment in that instrument's memory; the
 * inherited RefreshAdjustmentViewModel receives that getter along with the previous view model and
 * an option factory, and returns a binaural composite view model. RefreshAdjustmentViewModels is
 * the single rebuild path. It runs on activation, side change, memory index change and test mode
 * change, and when either side's roll-off adjustment raises EnabledChanged or
 * PositionChangeAttempted. Which features are listed, and whether they go into AdaptiveFeatures or
 * into LinkedAdaptiveFeatures, depends on the audiology, circuit and fitting features of the left
 * and right instruments.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Text;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.FittingViews.WPF.HearingAidTest
{
    /// <summary>
    /// MEF export with a NonShared creation policy, so each import receives its own view model
    /// instance rather than a shared one.
    /// </summary>
    [Export, PartCreationPolicy(CreationPolicy.NonShared)]
    public class EnvironmentManagerViewModel : AdjustmentFittingViewModel
    {
        #region Initialization
        /// <summary>
        /// MEF calls this constructor and supplies the fitting context, which is passed on to the
        /// base view model unchanged.
        /// </summary>
        [ImportingConstructor]
        public EnvironmentManagerViewModel(IFittingViewModelContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Set by MEF after construction, so it is available by the time SetActive runs but not
        /// inside the constructor.
        /// </summary>
        [Import]
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; set; }

        protected override void SetActive()
        {
            base.SetActive();
            // Subscribing here and unsubscribing in SetInactive means memory switches only trigger
            // rebuilds while this view is active. The refresh that follows loads the memory that
            // is current at activation.
            CurrentMemoryIndexProvider.CurrentMemoryIndexChanged += CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
            RefreshAdjustmentViewModels();
        }

        protected override void SetInactive()
        {
            base.SetInactive();
            // Mirrors the subscription in SetActive. Removing a handler that was never added does
            // nothing, so an extra SetInactive call does no harm.
            CurrentMemoryIndexProvider.CurrentMemoryIndexChanged -= CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
        }

        protected override void OnSideChanged(EventArgs e)
        {
            base.OnSideChanged(e);
            // The feature lists depend on the current side through GetSynonym and
            // IsMemoryAdjustmentSupported, so a side change rebuilds everything.
            RefreshAdjustmentViewModels();
        }

        /// <summary>
        /// Features shown one by one. The whole collection is replaced on each refresh instead of
        /// being cleared, and its setter raises no notification, so bindings learn of the new
        /// instance only through the RaisePropertyChanged call at the end of
        /// RefreshAdjustmentViewModels.
        /// </summary>
        public ObservableCollection<AdaptiveFeature> AdaptiveFeatures { get; set; }

        /// <summary>
        /// Features shown in pairs. Each pair is followed by a null entry, so consumers must
        /// tolerate null items.
        /// </summary>
        public ObservableCollection<AdaptiveFeature> LinkedAdaptiveFeatures { get; set; }

        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();
            // Fresh collections on every rebuild. The order of the Add calls below is the order of
            // the items in each list.
            this.AdaptiveFeatures = new ObservableCollection<AdaptiveFeature>();
            this.LinkedAdaptiveFeatures = new ObservableCollection<AdaptiveFeature>();

            // Each feature follows the same pattern: refresh its composite view model from the
            // previous one, always with a factory that uses the base tooltip for every choice,
            // then list it if it exists and the hardware condition allows.
            this.QuietFeatureAdjustment = RefreshAdjustmentViewModel(this.QuietFeatureAdjustment, new OptionAdjustmentViewModelFactory { ChoiceToolTipSource = ToolTipSource.UseBaseTooltipForAllChoices }, GetQuietFeatureAdjustment);
            if (this.QuietFeatureAdjustment != null)
            {
                this.AdaptiveFeatures.Add(new AdaptiveFeature(this.QuietFeatureAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.EnvironmentManager_QuietFeatureName), "Quiet"));
            }

            this.VoiceIQFeatureAdjustment = RefreshAdjustmentViewModel(this.VoiceIQFeatureAdjustment, new OptionAdjustmentViewModelFactory { ChoiceToolTipSource = ToolTipSource.UseBaseTooltipForAllChoices }, GetVoiceIQFeatureAdjustment);
            if (this.VoiceIQFeatureAdjustment != null)
            {
                // VoiceIQ is listed only when either instrument has AmplipressDuringSpeechInNoise
                // or DevelopByChip. Otherwise the view model is still stored in its property but
                // does not appear in any list.
                if ((SupportsAudiologyFeature(AudiologyFeature.AmplipressDuringSpeechInNoise) || SupportsAudiologyFeature(AudiologyFeature.DevelopByChip)))
                {
                    this.AdaptiveFeatures.Add(new AdaptiveFeature(this.VoiceIQFeatureAdjustment, GetSynonymFromFittingDataManager(Synonyms.VoiceIQ), "VoiceIQ"));
                }
            }

            this.MonauralNoiseReductionFeatureAdjustment = RefreshAdjustmentViewModel(this.MonauralNoiseReductionFeatureAdjustment, new OptionAdjustmentViewModelFactory { ChoiceToolTipSource = ToolTipSource.UseBaseTooltipForAllChoices }, GetMonauralNoiseReductionFeatureAdjustment);
            if (this.MonauralNoiseReductionFeatureAdjustment != null)
            {
                // Speech in noise is listed only when either instrument has
                // MonauralSinrAndOpenIFittingMethod. Otherwise the view model is refreshed but not
                // listed.
                if (SupportsAudiologyFeature(AudiologyFeature.MonauralSinrAndOpenIFittingMethod))
                {
                    this.AdaptiveFeatures.Add(new AdaptiveFeature(this.MonauralNoiseReductionFeatureAdjustment, GetSynonymFromFittingDataManager(Synonyms.SpeechInNoiseV2), "Speech in Noise"));
                }
            }

            // Other sounds and noise-only are always refreshed, even when they will not be listed
            // below, so their properties stay current.
            this.OtherSoundsFeatureAdjustment = RefreshAdjustmentViewModel(this.OtherSoundsFeatureAdjustment, new OptionAdjustmentViewModelFactory { ChoiceToolTipSource = ToolTipSource.UseBaseTooltipForAllChoices }, GetOtherSoundsFeatureAdjustment);
            this.NoiseOnlyFeatureAdjustment = RefreshAdjustmentViewModel(this.NoiseOnlyFeatureAdjustment, new OptionAdjustmentViewModelFactory { ChoiceToolTipSource = ToolTipSource.UseBaseTooltipForAllChoices }, GetNoiseOnlyFeatureAdjustment);
            // This branch is the exact complement of the VoiceIQ and speech-in-noise conditions
            // above. Other sounds and noise-only appear only when neither instrument has any of
            // those three audiology features.
            if (!SupportsAudiologyFeature(AudiologyFeature.AmplipressDuringSpeechInNoise) && !SupportsAudiologyFeature(AudiologyFeature.DevelopByChip) && !SupportsAudiologyFeature(AudiologyFeature.MonauralSinrAndOpenIFittingMethod))
            {
                // The label for other sounds depends on whether the NoiseOnlyGainReduction
                // adjustment exists in the memory at CurrentMemoryIndex on any side that
                // IsMemoryAdjustmentSupported iterates.
                string otherText = IsMemoryAdjustmentSupported("NoiseOnlyGainReduction") ?
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.HearingAidTest_EnvironmentManagerViewModel_OtherSoundsAndSpeechInNoiseName) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.HearingAidTest_EnvironmentManagerViewModel_NoiseOnlyName);

                // The two features form a linked pair only when the fitting model lacks
                // AdvancedHAT and both adjustments exist. If either is missing, or AdvancedHAT is
                // supported, each one present is listed on its own.
                if (!SupportsFittingFeature(FittingFeatures.AdvancedHAT) && this.OtherSoundsFeatureAdjustment != null && this.NoiseOnlyFeatureAdjustment != null)
                {
                    this.LinkedAdaptiveFeatures.Add(new AdaptiveFeature(this.OtherSoundsFeatureAdjustment, otherText, "otherSounds"));
                    this.LinkedAdaptiveFeatures.Add(new AdaptiveFeature(this.NoiseOnlyFeatureAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.EnvironmentManager_NoiseOnlyDisplayName), "NoiseOnly"));
                    this.LinkedAdaptiveFeatures.Add(null);
                }
                else
                {
                    if (this.OtherSoundsFeatureAdjustment != null)
                    {
                        this.AdaptiveFeatures.Add(new AdaptiveFeature(this.OtherSoundsFeatureAdjustment, otherText, "OtherSounds"));
                    }
                    if (this.NoiseOnlyFeatureAdjustment != null)
                    {
                        this.AdaptiveFeatures.Add(new AdaptiveFeature(this.NoiseOnlyFeatureAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.EnvironmentManager_NoiseOnlyDisplayName), "NoiseOnly"));
                    }
                }
            }

            // Transient noise reduction is null on any side whose hardware has
            // TransientNoiseResponse; see its getter.
            this.TransientNoiseReductionFeatureAdjustment = RefreshAdjustmentViewModel(this.TransientNoiseReductionFeatureAdjustment, new OptionAdjustmentViewModelFactory { ChoiceToolTipSource = ToolTipSource.UseBaseTooltipForAllChoices }, GetTransientNoiseReductionAdjustment);
            if (this.TransientNoiseReductionFeatureAdjustment != null)
            {
                this.AdaptiveFeatures.Add(new AdaptiveFeature(this.TransientNoiseReductionFeatureAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.EnvironmentManager_TransientNoiseReductionFeature), "TNR"));
            }

            this.WindFeatureAdjustment = RefreshAdjustmentViewModel(this.WindFeatureAdjustment, new OptionAdjustmentViewModelFactory { ChoiceToolTipSource = ToolTipSource.UseBaseTooltipForAllChoices }, GetWindFeatureAdjustment);
            if (this.WindFeatureAdjustment != null)
            {
                this.AdaptiveFeatures.Add(new AdaptiveFeature(this.WindFeatureAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.EnvironmentManager_WindName), "Wind"));
            }

            this.MechanicalSoundsFeatureAdjustment = RefreshAdjustmentViewModel(this.MechanicalSoundsFeatureAdjustment, new OptionAdjustmentViewModelFactory { ChoiceToolTipSource = ToolTipSource.UseBaseTooltipForAllChoices }, GetMechanicalSoundsFeatureAdjustment);
            if (this.MechanicalSoundsFeatureAdjustment != null)
            {
                // Unlike most labels, this one comes from the current-side instrument's own
                // synonym table rather than from the fitting data manager or the UI translator.
                this.AdaptiveFeatures.Add(new AdaptiveFeature(this.MechanicalSoundsFeatureAdjustment, GetSynonym(Synonyms.GeneralNoise), "MechanicalSounds"));
            }

            this.MusicFeatureAdjustment = RefreshAdjustmentViewModel(this.MusicFeatureAdjustment, new OptionAdjustmentViewModelFactory { ChoiceToolTipSource = ToolTipSource.UseBaseTooltipForAllChoices }, GetMusicFeatureAdjustment);
            if (this.MusicFeatureAdjustment != null)
            {
                // Music is listed when either instrument has AmplipressDuringSpeechInNoise or
                // DevelopByChip, or when both MonauralSinrAndOpenIFittingMethod and
                // MusicAdaptiveFittingMethod are present. The second pair may be satisfied by
                // different sides, because each check looks at both sides independently.
                if ((SupportsAudiologyFeature(AudiologyFeature.AmplipressDuringSpeechInNoise) || SupportsAudiologyFeature(AudiologyFeature.DevelopByChip)) ||
                    ((SupportsAudiologyFeature(AudiologyFeature.MonauralSinrAndOpenIFittingMethod)) && (SupportsAudiologyFeature(AudiologyFeature.MusicAdaptiveFittingMethod))))
                {
                    this.AdaptiveFeatures.Add(new AdaptiveFeature(this.MusicFeatureAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.EnvironmentManager_MusicFeature), "Music"));
                }
            }

            // Directionality is only refreshed here. Where it is listed depends on the roll-off
            // result and the FeatureFilters check below.
            this.DirectionalityFeatureAdjustment = RefreshAdjustmentViewModel(this.DirectionalityFeatureAdjustment, new OptionAdjustmentViewModelFactory { ChoiceToolTipSource = ToolTipSource.UseBaseTooltipForAllChoices }, GetDirectionalityFeatureAdjustment);

            // Detach the roll-off handlers before rebuilding. The handler itself calls
            // RefreshAdjustmentViewModels, so without this step every refresh would add another
            // handler to the same adjustment, and one event would trigger several rebuilds. The
            // loop only acts if a roll-off view model exists from the previous refresh.
            foreach (Side i in SupportedSide.GetSingleSideIterator())
            {
                if (this.RollOffFeatureAdjustment != null && GetRollOffFeatureAdjustment(i) != null)
                {
                    GetRollOffFeatureAdjustment(i).EnabledChanged -= new EventHandler(EnvironmentManagerViewModel_EnabledChanged);
                    GetRollOffFeatureAdjustment(i).PositionChangeAttempted -= new AdjustmentPositionChangeAttemptedEventHandler(EnvironmentManagerViewModel_EnabledChanged);
                }
            }
            // The roll-off adjustment must be re-read inside each loop, because
            // GetRollOffFeatureAdjustment looks it up in the current memory at the moment of the
            // call.
            this.RollOffFeatureAdjustment = RefreshAdjustmentViewModel(this.RollOffFeatureAdjustment, new OptionAdjustmentViewModelFactory { ChoiceToolTipSource = ToolTipSource.UseBaseTooltipForAllChoices }, GetRollOffFeatureAdjustment);
            // Reattach to each side's roll-off adjustment, so that a change in its enabled state,
            // or an attempted position change, rebuilds the lists.
            foreach (Side i in SupportedSide.GetSingleSideIterator())
            {
                if (this.RollOffFeatureAdjustment != null && GetRollOffFeatureAdjustment(i) != null)
                {
                    GetRollOffFeatureAdjustment(i).EnabledChanged += new EventHandler(EnvironmentManagerViewModel_EnabledChanged);
                    GetRollOffFeatureAdjustment(i).PositionChangeAttempted += new AdjustmentPositionChangeAttemptedEventHandler(EnvironmentManagerViewModel_EnabledChanged);
                }
            }
            // With FeatureFilters on either instrument, directionality and roll-off form a linked
            // pair when both exist, or are listed individually when only one exists. Without
            // FeatureFilters on both instruments, neither is listed at all.
            if (this.DirectionalityFeatureAdjustment != null && this.RollOffFeatureAdjustment != null && this.SupportsCircuitFeature(CircuitFeatures.FeatureFilters))
            {
                this.LinkedAdaptiveFeatures.Add(new AdaptiveFeature(this.DirectionalityFeatureAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.EnvironmentManager_Directionality), "Directionality"));
                this.LinkedAdaptiveFeatures.Add(new AdaptiveFeature(this.RollOffFeatureAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.EnvironmentManager_DefaultRollOffName), "RollOff"));
                this.LinkedAdaptiveFeatures.Add(null);
            }
            else if (this.SupportsCircuitFeature(CircuitFeatures.FeatureFilters))
            {
                if (this.DirectionalityFeatureAdjustment != null)
                {
                    this.AdaptiveFeatures.Add(new AdaptiveFeature(this.DirectionalityFeatureAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.EnvironmentManager_Directionality), "Directionality"));
                }
                if (this.RollOffFeatureAdjustment != null)
                {
                    this.AdaptiveFeatures.Add(new AdaptiveFeature(this.RollOffFeatureAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.EnvironmentManager_DefaultRollOffName), "RollOff"));
                }
            }

            this.AFIFeatureAdjustment = RefreshAdjustmentViewModel(this.AFIFeatureAdjustment, new OptionAdjustmentViewModelFactory { ChoiceToolTipSource = ToolTipSource.UseBaseTooltipForAllChoices }, GetAFIFeatureAdjustment);
            if (this.AFIFeatureAdjustment != null)
            {
                this.AdaptiveFeatures.Add(new AdaptiveFeature(this.AFIFeatureAdjustment, GetSynonym(Synonyms.FeedbackControl), "AFI"));
            }

            this.FrequencyTranslationFeatureAdjustment = RefreshAdjustmentViewModel(this.FrequencyTranslationFeatureAdjustment, new OptionAdjustmentViewModelFactory { ChoiceToolTipSource = ToolTipSource.UseBaseTooltipForAllChoices }, GetFrequencyTranslationFeatureAdjustment);
            if (this.FrequencyTranslationFeatureAdjustment != null)
            {
                this.AdaptiveFeatures.Add(new AdaptiveFeature(this.FrequencyTranslationFeatureAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.FrequencyTranslation_Name), "FrequencyTranslation"));
            }

            this.SpatialHearingFeatureAdjustment = RefreshAdjustmentViewModel(this.SpatialHearingFeatureAdjustment, new OptionAdjustmentViewModelFactory { ChoiceToolTipSource = ToolTipSource.UseBaseTooltipForAllChoices }, GetSpatialHearingFeatureAdjustment);
            if (this.SpatialHearingFeatureAdjustment != null)
            {
                this.AdaptiveFeatures.Add(new AdaptiveFeature(this.SpatialHearingFeatureAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.SpatialHearing_Name), "SpatialHearing"));
            }

            // Needed because the collection properties were replaced without notification.
            // Bindings to the individual feature properties are notified by their own setters.
            RaisePropertyChanged(() => this.AdaptiveFeatures);
            RaisePropertyChanged(() => this.LinkedAdaptiveFeatures);
        }

        #endregion

        #region "General Support Methods"
        /// <summary>
        /// Header text for the manager. For example, title "A" with instruction "B" gives "A - B",
        /// while a blank or whitespace instruction gives just "A".
        /// </summary>
        public string ManagerDisplayName
        {
            get
            {
                string title = GetSynonymFromFittingDataManager(Synonyms.HearingAidTest_MemoryAcclimatization_EnvironmentManagerHeaderText);
                string instructionalText = GetSynonymFromFittingDataManager(Synonyms.HearingAidTest_Acclimatization_ClosingInstructionDisplayName);
                if (!String.IsNullOrWhiteSpace(instructionalText))
                {
                    return title + @" - " + instructionalText;
                }
                else
                {
                    return title;
                }
            }
        }

        /// <summary>
        /// Reads the synonym through the application-wide controller chain from the session's
        /// fitting model, not from a single instrument, so the result does not depend on
        /// CurrentSide.
        /// </summary>
        private string GetSynonymFromFittingDataManager(Synonyms key)
        {
            return AppController.Instance.SessionController.FittingController.Model.FittingDataManager.GetWinningTranslatedSynonym(key);
        }

        /// <summary>
        /// Reads the synonym from the instrument on CurrentSide, so the text can change when the
        /// side changes.
        /// </summary>
        private string GetSynonym(Synonyms key)
        {
            return this.GetAudiologyInstrument(this.CurrentSide).GetTranslatedSynonym(key);
        }

        /// <summary>
        /// True if either side's instrument has the feature. Each side is null-checked, so a
        /// one-sided fitting, or a side without an instrument, simply counts as not supporting it.
        /// </summary>
        private bool SupportsAudiologyFeature(AudiologyFeature feature)
        {
            return (_LeftFI != null && _LeftFI.Instrument != null && _LeftFI.Instrument.Has(feature))
                           || (_RightFI != null && _RightFI.Instrument != null && _RightFI.Instrument.Has(feature));
        }

        /// <summary>
        /// Same either-side rule as SupportsAudiologyFeature, but the check goes through the
        /// instrument definition's circuit features.
        /// </summary>
        private bool SupportsCircuitFeature(CircuitFeatures feature)
        {
            return (_LeftFI != null && _LeftFI.Instrument != null && _LeftFI.Instrument.Definition.SupportsCircuitFeature(feature))
                   || (_RightFI != null && _RightFI.Instrument != null && _RightFI.Instrument.Definition.SupportsCircuitFeature(feature));
        }

        /// <summary>
        /// Asks the session's fitting model rather than an instrument, so the answer does not
        /// depend on the sides.
        /// </summary>
        private bool SupportsFittingFeature(FittingFeatures feature)
        {
            return AppController.Instance.SessionController.FittingController.Model.SupportsFeature(feature);
        }

        /// <summary>
        /// Looks up the memory by CurrentMemoryIndexProvider's index, not by the instrument's
        /// CurrentMemory as the feature getters do. It returns true as soon as one iterated side
        /// has the named adjustment, and false when the instrument or the memory is missing on
        /// every side.
        /// </summary>
        private bool IsMemoryAdjustmentSupported(string adjustmentName)
        {
            foreach (Side side in new SideHelper(CurrentSide).SingleSideIterator)
            {
                if (GetInstrument(side)?.Instrument?.GetMemory(CurrentMemoryIndexProvider.CurrentMemoryIndex)?.Adjustments[adjustmentName] != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Shared by the roll-off EnabledChanged and PositionChangeAttempted subscriptions. Either
        /// event rebuilds all lists, which in turn detaches and reattaches this handler.
        /// </summary>
        private void EnvironmentManagerViewModel_EnabledChanged(object sender, EventArgs e)
        {
            RefreshAdjustmentViewModels();
        }

        #endregion

        #region Individual Adjustment Properties

        #region "Quiet"

        private BinauralOptionAdjustmentCompositeViewModel _quietFeatureAdjustment;
        /// <summary>
        /// Always listed in AdaptiveFeatures when present.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel QuietFeatureAdjustment
        {
            get { return _quietFeatureAdjustment; }
            set { SetProperty(ref _quietFeatureAdjustment, value, "QuietFeatureAdjustment"); }
        }

        /// <summary>
        /// Prefers QuietGainReduction and falls back to Expansion when the memory has no
        /// QuietGainReduction. Returns null when the instrument or its current memory is missing.
        /// </summary>
        private IAdjustment GetQuietFeatureAdjustment(Side side)
        {
            FittingInstrument instrument = base.GetInstrument(side);
            if ((instrument != null) && (instrument.CurrentMemory != null))
            {
                if (instrument.CurrentMemory.Adjustments["QuietGainReduction"] == null)
                {
                    return instrument.CurrentMemory.Adjustments["Expansion"];
                }
                return instrument.CurrentMemory.Adjustments["QuietGainReduction"];
            }
            return null;
        }

        #endregion

        #region "VoiceIQ_1mic"

        private BinauralOptionAdjustmentCompositeViewModel _voiceIQFeatureAdjustment;
        /// <summary>
        /// Listed in AdaptiveFeatures only under the AmplipressDuringSpeechInNoise or DevelopByChip
        /// condition in RefreshAdjustmentViewModels.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel VoiceIQFeatureAdjustment
        {
            get { return _voiceIQFeatureAdjustment; }
            set { SetProperty(ref _voiceIQFeatureAdjustment, value, "VoiceIQFeatureAdjustment"); }
        }

        private IAdjustment GetVoiceIQFeatureAdjustment(Side side)
        {
            return GetFeatureAdjustmentForCurrentMemory(side, "SingleMicNoiseReduction");
        }

        private IAdjustment GetMonauralNoiseReductionFeatureAdjustment(Side side)
        {
            return GetFeatureAdjustmentForCurrentMemory(side, "MonauralNoiseReduction");
        }

        private BinauralOptionAdjustmentCompositeViewModel _monauralNoisereductionFeatureAdjustment;
        /// <summary>
        /// Listed in AdaptiveFeatures only when an instrument has
        /// MonauralSinrAndOpenIFittingMethod.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel MonauralNoiseReductionFeatureAdjustment
        {
            get { return _monauralNoisereductionFeatureAdjustment; }
            set { SetProperty(ref _monauralNoisereductionFeatureAdjustment, value, "MonauralNoiseReductionFeatureAdjustment"); }
        }

        #endregion "VoiceIQ_1mic"

        #region "Music"

        private BinauralOptionAdjustmentCompositeViewModel _musicFeatureAdjustment;
        /// <summary>
        /// Listed only under the combined audiology conditions checked in
        /// RefreshAdjustmentViewModels. Otherwise it is held here without appearing in a list.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel MusicFeatureAdjustment
        {
            get { return _musicFeatureAdjustment; }
            set { SetProperty(ref _musicFeatureAdjustment, value, "MusicFeatureAdjustment"); }
        }


        private IAdjustment GetMusicFeatureAdjustment(Side side)
        {
            return GetFeatureAdjustmentForCurrentMemory(side, "MusicAdaptation");
        }

        #endregion

        #region "OtherSounds/NoiseOnlyGainReduction"

        private BinauralOptionAdjustmentCompositeViewModel _otherSoundsFeatureAdjustment;
        /// <summary>
        /// Listed only when none of the three speech-in-noise related audiology features exist. It
        /// goes into LinkedAdaptiveFeatures paired with noise-only, or into AdaptiveFeatures on its
        /// own.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel OtherSoundsFeatureAdjustment
        {
            get { return _otherSoundsFeatureAdjustment; }
            set { SetProperty(ref _otherSoundsFeatureAdjustment, value, "OtherSoundsFeatureAdjustment"); }
        }


        /// <summary>
        /// Prefers OtherSpeechGainReduction and falls back to NoiseManagement when that name is
        /// absent. Returns null when the instrument or its current memory is missing.
        /// </summary>
        private IAdjustment GetOtherSoundsFeatureAdjustment(Side side)
        {
            FittingInstrument instrument = base.GetInstrument(side);
            if ((instrument != null) && (instrument.CurrentMemory != null))
            {
                if (instrument.CurrentMemory.Adjustments["OtherSpeechGainReduction"] == null)
                {
                    return instrument.CurrentMemory.Adjustments["NoiseManagement"];
                }
                return instrument.CurrentMemory.Adjustments["OtherSpeechGainReduction"];
            }
            return null;
        }

        private BinauralOptionAdjustmentCompositeViewModel _noiseOnlyFeatureAdjustment;
        /// <summary>
        /// Paired with OtherSoundsFeatureAdjustment under the same listing rules.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel NoiseOnlyFeatureAdjustment
        {
            get { return _noiseOnlyFeatureAdjustment; }
            set { SetProperty(ref _noiseOnlyFeatureAdjustment, value, "NoiseOnlyFeatureAdjustment"); }
        }

        private IAdjustment GetNoiseOnlyFeatureAdjustment(Side side)
        {
            return GetFeatureAdjustmentForCurrentMemory(side, "NoiseOnlyGainReduction");
        }

        #endregion

        #region "Directionality"

        private BinauralOptionAdjustmentCompositeViewModel _directionalityFeatureAdjustment;
        /// <summary>
        /// Placed in LinkedAdaptiveFeatures with roll-off, or in AdaptiveFeatures alone, only when
        /// an instrument supports the FeatureFilters circuit feature.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel DirectionalityFeatureAdjustment
        {
            get { return _directionalityFeatureAdjustment; }
            set { SetProperty(ref _directionalityFeatureAdjustment, value, "DirectionalityFeatureAdjustment"); }
        }


        private IAdjustment GetDirectionalityFeatureAdjustment(Side side)
        {
            return GetFeatureAdjustmentForCurrentMemory(side, "Directionality");
        }

        #endregion

        #region "Roll Off"

        private BinauralOptionAdjustmentCompositeViewModel _rollOffFeatureAdjustment;
        /// <summary>
        /// Besides being listed, this view model's per-side adjustments carry the handlers that
        /// trigger a full rebuild.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel RollOffFeatureAdjustment
        {
            get { return _rollOffFeatureAdjustment; }
            set { SetProperty(ref _rollOffFeatureAdjustment, value, "RollOffFeatureAdjustment"); }
        }


        private IAdjustment GetRollOffFeatureAdjustment(Side side)
        {
            return GetFeatureAdjustmentForCurrentMemory(side, "DirectionalLowFrequencyRollOff");
        }

        #endregion

        #region "AFI"

        private BinauralOptionAdjustmentCompositeViewModel _afiFeatureAdjustment;
        public BinauralOptionAdjustmentCompositeViewModel AFIFeatureAdjustment
        {
            get { return _afiFeatureAdjustment; }
            set { SetProperty(ref _afiFeatureAdjustment, value, "AFIFeatureAdjustment"); }
        }


        private IAdjustment GetAFIFeatureAdjustment(Side side)
        {
            return GetFeatureAdjustmentForCurrentMemory(side, "FeedbackCancellation");
        }

        #endregion

        #region "Transient Noise Reduction"

        private BinauralOptionAdjustmentCompositeViewModel _transientNoiseReductionFeatureAdjustment;
        public BinauralOptionAdjustmentCompositeViewModel TransientNoiseReductionFeatureAdjustment
        {
            get { return _transientNoiseReductionFeatureAdjustment; }
            set { SetProperty(ref _transientNoiseReductionFeatureAdjustment, value, "TransientNoiseReductionFeatureAdjustment"); }
        }


        private IAdjustment GetTransientNoiseReductionAdjustment(Side side)
        {
            // If hardware supports Feature TransientNoiseResponse, don't show the adjustment, otherwise return the adjustment
            return this.GetInstrument(side)?.Instrument?.Has(AudiologyFeature.TransientNoiseResponse) == true ? null : this.GetFeatureAdjustmentForCurrentMemory(side, "TransientNoiseReduction");
        }

        #endregion

        #region "Wind Feature"

        private BinauralOptionAdjustmentCompositeViewModel _windFeatureAdjustment;
        public BinauralOptionAdjustmentCompositeViewModel WindFeatureAdjustment
        {
            get { return _windFeatureAdjustment; }
            set { SetProperty(ref _windFeatureAdjustment, value, "WindFeatureAdjustment"); }
        }

        private IAdjustment GetWindFeatureAdjustment(Side side)
        {
            return GetFeatureAdjustmentForCurrentMemory(side, "WindNoiseGainReduction");
        }

        #endregion

        #region "Mechanical Sounds"

        private BinauralOptionAdjustmentCompositeViewModel _mechanicalSoundsFeatureAdjustment;
        public BinauralOptionAdjustmentCompositeViewModel MechanicalSoundsFeatureAdjustment
        {
            get { return _mechanicalSoundsFeatureAdjustment; }
            set { SetProperty(ref _mechanicalSoundsFeatureAdjustment, value, "MechanicalSoundsFeatureAdjustment"); }
        }

        private IAdjustment GetMechanicalSoundsFeatureAdjustment(Side side)
        {
            return GetFeatureAdjustmentForCurrentMemory(side, "MachineNoiseGainReduction");
        }

        #endregion

        #region "Frequency Translation"


        private BinauralOptionAdjustmentCompositeViewModel _frequencyTranslationFeatureAdjustment;
        public BinauralOptionAdjustmentCompositeViewModel FrequencyTranslationFeatureAdjustment
        {
            get { return _frequencyTranslationFeatureAdjustment; }
            set { SetProperty(ref _frequencyTranslationFeatureAdjustment, value, "FrequencyTranslationFeatureAdjustment"); }
        }

        private IAdjustment GetFrequencyTranslationFeatureAdjustment(Side side)
        {
            return GetFeatureAdjustmentForCurrentMemory(side, "FrequencyTranslationEnabled");
        }

        #endregion "Frequency Translation"

        #region "Spatial Hearing"

        private BinauralOptionAdjustmentCompositeViewModel _spatialHearingFeatureAdjustment;
        public BinauralOptionAdjustmentCompositeViewModel SpatialHearingFeatureAdjustment
        {
            get { return _spatialHearingFeatureAdjustment; }
            set { SetProperty(ref _spatialHearingFeatureAdjustment, value, "SpatialHearingFeatureAdjustment"); }
        }

        private IAdjustment GetSpatialHearingFeatureAdjustment(Side side)
        {
            return GetFeatureAdjustmentForCurrentMemory(side, "SpatialHearingEnabled");
        }

        #endregion "Spatial Hearing"

        #endregion

        #region "Custom Methods"

        /// <summary>
        /// Called from elsewhere in the assembly when the test mode changes; it only rebuilds the
        /// feature lists.
        /// </summary>
        internal void OnTestModeChanged()
        {
            this.RefreshAdjustmentViewModels();
        }

        /// <summary>
        /// Fires only between SetActive and SetInactive, because that is when it is subscribed.
        /// </summary>
        private void CurrentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            RefreshAdjustmentViewModels();
        }

        /// <summary>
        /// Shared by most feature getters. Returns null when the side has no instrument or no
        /// current memory; otherwise returns the adjustments indexer result for the name, which the
        /// callers treat as possibly null.
        /// </summary>
        private IAdjustment GetFeatureAdjustmentForCurrentMemory(Side side, string adjustmentName)
        {
            return this.GetInstrument(side)?.CurrentMemory?.Adjustments[adjustmentName];
        }

        #endregion
    }
}
