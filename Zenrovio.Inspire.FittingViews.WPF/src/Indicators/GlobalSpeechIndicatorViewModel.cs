/*
 * Specialises the global indicator base for the speech indicator. It selects the instrument's
 * GlobalSpeech indicator and builds the presentation-level adjustment context. The context label
 * depends on whether either present device supports BondTone. The class also records a tracking
 * action after a reset and supplies the undo text for a global voice reset.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.Indicators;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    public class GlobalSpeechIndicatorViewModel : GlobalIndicatorViewModelBase
    {
        private readonly IndicatorAttributesContainer _attributesContainer;

        public GlobalSpeechIndicatorViewModel(
            IGenerateToneSequenceProvider generateToneSequenceProvider,
            ICommunicationsServiceProvider communicationsServiceProvider,
            IndicatorAttributesContainer attributeContainer,
            IFittingViewModelContext context)
            : base(generateToneSequenceProvider, communicationsServiceProvider, context)
        {
            _attributesContainer = attributeContainer;
        }

        public override string Label
        {
            get
            {
                // This fixed identifier is returned untranslated, unlike the user-facing strings
                // elsewhere in the class.
                return "GlobalSpeech";
            }
        }

        protected override void RefreshPresentationLevelAdjustmentContext()
        {
            // The plain speech label is the default. It switches to the speech-melody label when
            // either present device supports BondTone, matching the container's GlobalSpeechLabel
            // rule.
            InspireStringEnums.InspireStringKeys labelKey = InspireStringEnums.InspireStringKeys.FittingSoftware_Indicators_Label_SpeechIncrementalAdjustment;
            bool rightHasBondSpeech = this.HasRightDevice && _RightFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BondTone);
            bool leftHasBondSpeech = this.HasLeftDevice && _LeftFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BondTone);
            if (rightHasBondSpeech || leftHasBondSpeech)
            {
                labelKey = InspireStringEnums.InspireStringKeys.FittingSoftware_Indicators_Label_SpeechMelodyIncrementalAdjustment;
            }

            // Events are unbound before the context is refreshed and rebound afterwards. This
            // keeps the handlers attached to whichever context instance RefreshAdjustmentViewModel
            // returns and avoids a second subscription on a reused one.
            this.UnbindPresentationViewmodelContextEvents();

            this.PresentationLevelAdjustmentContext = this.RefreshAdjustmentViewModel(
                this.PresentationLevelAdjustmentContext,
                GetLevelUpDownAdjustment,
                UITranslator.GetString(labelKey),
                false);

            this.BindPresentationViewModelContextEvents();
        }

        protected override void ExecuteReset(object parameter)
        {
            // The base reset runs first, so the tracking action is recorded only after the reset
            // call has returned without throwing.
            base.ExecuteReset(parameter);
            DataTracking.TrackData.TrackIndicatorScreenAction("Indicator Global Reset Clicked", "Voice");
        }

        protected override GlobalIndicator GetGlobalIndicator(IAudiologyInstrument ai)
        {
            // A null instrument yields null through the conditional access instead of throwing.
            return ai?.IndicatorMgr.GlobalSpeech;
        }

        protected override string GetResetUndoText()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingSoftware_Undo_GlobalVoiceReset);
        }
    }
}
