/*
 * Hosts the global tone and speech indicator view models together with the binaural "enable level
 * change" and voice-language adjustment view models. The two indicator view models are built once
 * in the constructor. Activation switches them on and hooks the voice-language adjustment and each
 * side's indicator write-transaction event. Deactivation unhooks those same handlers, and Dispose
 * disposes the two indicators. Label, tooltip and tone support are recomputed on every read from
 * whether either present device supports a given audiology feature.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    /// <summary>
    /// NonShared creation gives every importer its own container, so activation state and event
    /// subscriptions are never shared between screens.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GlobalIndicatorContainerViewModel : AdjustmentFittingViewModel, IDisposable
    {
        [ImportingConstructor]
        public GlobalIndicatorContainerViewModel(
            GlobalToneIndicatorViewModelFactory globalToneIndicatorViewModelFactory,
            GlobalSpeechIndicatorViewModelFactory globalSpeechIndicatorViewModelFactory,
            IFittingViewModelContext context)
            : base(context)
        {
            // Both indicators are created once and kept for the container's lifetime; SetActive
            // and SetInactive only toggle their IsActive flag.
            this.ToneGlobalIndicator = globalToneIndicatorViewModelFactory.Create();
            this.SpeechGlobalIndicator = globalSpeechIndicatorViewModelFactory.Create();
        }

        protected override void SetActive()
        {
            base.SetActive();

            this.ToneGlobalIndicator.IsActive = true;
            this.SpeechGlobalIndicator.IsActive = true;

            // The adjustment is found through the current memory's parent instrument of whichever
            // instrument GetACurrentFittingInstrument returns; a null result skips the
            // subscription.
            IAdjustment voiceLanguageAdjustment = GetVoiceLanguageAdjustment(GetACurrentFittingInstrument().CurrentMemory);
            if (voiceLanguageAdjustment != null)
            {
                voiceLanguageAdjustment.PerformanceStringChanged += VoiceLanguageAdjustment_PerformanceStringChanged;
                voiceLanguageAdjustment.Taper.EnabledStateChanged += VoiceLanguageAdjustment_TaperEnabledStateChanged;
            }
            // One subscription per single side of SupportedSide, so a binaural fitting listens to
            // both instruments' write-transaction flags.
            foreach (Side singleSide in this.SupportedSide.GetSingleSideIterator())
            {
                CommunicationsMgr.CurrentManagerInstance.GetInstrument(singleSide).IndicatorWriteTransactionInProgressChanged += CompositeIndicatorViewModel_IndicatorWriteTransactionInProgressChanged;
            }
        }

        protected override void SetInactive()
        {
            // Unsubscribing works only if this lookup returns the same adjustment object that
            // SetActive subscribed to.
            IAdjustment voiceLanguageAdjustment = GetVoiceLanguageAdjustment(GetACurrentFittingInstrument().CurrentMemory);
            if (voiceLanguageAdjustment != null)
            {
                voiceLanguageAdjustment.PerformanceStringChanged -= VoiceLanguageAdjustment_PerformanceStringChanged;
                voiceLanguageAdjustment.Taper.EnabledStateChanged -= VoiceLanguageAdjustment_TaperEnabledStateChanged;
            }

            base.SetInactive();

            this.ToneGlobalIndicator.IsActive = false;
            this.SpeechGlobalIndicator.IsActive = false;

            foreach (Side singleSide in this.SupportedSide.GetSingleSideIterator())
            {
                CommunicationsMgr.CurrentManagerInstance.GetInstrument(singleSide).IndicatorWriteTransactionInProgressChanged -= CompositeIndicatorViewModel_IndicatorWriteTransactionInProgressChanged;
            }
        }

        /// <summary>
        /// Each composite view model is passed back in together with a per-instrument getter, so
        /// RefreshAdjustmentViewModel can reuse or replace it. The two OnPropertyChanged calls are
        /// needed because the private setters raise no notification.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();

            EnabledLevelChangeViewModel = RefreshAdjustmentViewModel(
                EnabledLevelChangeViewModel,
                new BooleanAdjustmentViewModelFactory() { Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSoftware_Indicators_Label_EnableLevelChange) },
                this.GetEnabledLevelChangeAdjustment);

            VoiceLanguageViewModel = RefreshAdjustmentViewModel(
                VoiceLanguageViewModel,
                new VisibilityEnabledOptionAdjustmentViewModelFactory(),
                this.GetVoiceLanguageAdjustment);

            OnPropertyChanged("EnabledLevelChangeViewModel");
            OnPropertyChanged("VoiceLanguageViewModel");
        }

        public BinauralBooleanAdjustmentCompositeViewModel EnabledLevelChangeViewModel { get; private set; }

        public BinauralOptionAdjustmentCompositeViewModel VoiceLanguageViewModel { get; private set; }

        public GlobalIndicatorViewModelBase ToneGlobalIndicator { get; private set; }

        public GlobalIndicatorViewModelBase SpeechGlobalIndicator { get; private set; }

        /// <summary>
        /// The HasRightDevice/HasLeftDevice check short-circuits before _RightFI/_LeftFI is
        /// dereferenced. The result is true when at least one present device supports
        /// SoundGenerator.
        /// </summary>
        public bool SupportsToneIndicatorGlobalAdjustment
        {
            get
            {
                bool rightHasMushroom = this.HasRightDevice && _RightFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SoundGenerator);
                bool leftHasMushroom = this.HasLeftDevice && _LeftFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SoundGenerator);

                return rightHasMushroom || leftHasMushroom;
            }
        }

        /// <summary>
        /// The speech-melody label is chosen as soon as either present device supports BondTone;
        /// only when neither does is the plain speech label used.
        /// </summary>
        public string GlobalSpeechLabel
        {
            get
            {
                bool rightHasBondSpeech = this.HasRightDevice && _RightFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BondTone);
                bool leftHasBondSpeech = this.HasLeftDevice && _LeftFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BondTone);
                if (rightHasBondSpeech || leftHasBondSpeech)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSoftware_Indicators_Label_GlobalSpeechMelody);
                }
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSoftware_Indicators_Label_GlobalSpeech);
            }
        }

        /// <summary>
        /// Uses the same BondTone rule as GlobalSpeechLabel, so the label and tooltip always name
        /// the same tone type.
        /// </summary>
        public string GlobalSpeechTooltip
        {
            get
            {
                bool rightHasBondSpeech = this.HasRightDevice && _RightFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BondTone);
                bool leftHasBondSpeech = this.HasLeftDevice && _LeftFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BondTone);
                if (rightHasBondSpeech || leftHasBondSpeech)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSoftware_Tooltip_Indicators_IncrementalAdjustmentOfSpeechMelodyTone);
                }
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSoftware_Tooltip_Indicators_IncrementalAdjustmentOfSpeechTone);
            }
        }

        /// <summary>
        /// True if any supported side reports a write in progress. For example, left idle and right
        /// writing gives true. No single side gives false.
        /// </summary>
        public bool IndicatorCommunicationsTaskInProgress
        {
            get
            {
                return SupportedSide.GetSingleSideIterator().Any(singleSide => CommunicationsMgr.CurrentManagerInstance.GetInstrument(singleSide).IndicatorWriteTransactionInProgress);
            }
        }

        private IAdjustment GetEnabledLevelChangeAdjustment(FittingInstrument fi)
        {
            return fi.Instrument.IndicatorMgr.IndicatorLevelDependency;
        }

        private IAdjustment GetVoiceLanguageAdjustment(IMemory currentMem)
        {
            // Looks up the adjustment by the key "VoiceLanguage"; SetActive and SetInactive
            // null-check what comes back.
            return currentMem.ParentInstrument.Adjustments["VoiceLanguage"];
        }

        private void VoiceLanguageAdjustment_PerformanceStringChanged(object sender, EventArgs e)
        {
            IAdjustment voiceLanguageAdj = sender as IAdjustment;
            // Records the newly selected voice language by reading the performance string from the
            // sender, not from a cached reference.
            DataTracking.TrackData.TrackIndicatorScreenAction("Indicator Voice Language Selected", voiceLanguageAdj.PerformanceString);
        }

        private void VoiceLanguageAdjustment_TaperEnabledStateChanged(object sender, EventArgs e)
        {
            // A change in the taper's enabled state rebuilds both adjustment view models so the
            // bindings pick up the new state.
            RefreshAdjustmentViewModels();
        }

        private void CompositeIndicatorViewModel_IndicatorWriteTransactionInProgressChanged(object sender, EventArgs e)
        {
            // IndicatorCommunicationsTaskInProgress is computed, so it needs an explicit
            // notification whenever either instrument's flag flips.
            this.RaisePropertyChanged(() => this.IndicatorCommunicationsTaskInProgress);
        }

        #region IDisposable

        public void Dispose()
        {
            // Only the two indicator view models are disposed here; event handlers are removed in
            // SetInactive, not in Dispose.
            AdjustmentBindingUtilities.AttemptDispose(this.ToneGlobalIndicator);
            AdjustmentBindingUtilities.AttemptDispose(this.SpeechGlobalIndicator);
        }

        #endregion
    }
}
