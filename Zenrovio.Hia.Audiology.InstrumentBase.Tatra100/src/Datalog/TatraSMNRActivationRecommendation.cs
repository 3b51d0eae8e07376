/*
 * Proposes switching on single-microphone noise reduction for one memory of an instrument.
 * Data-logged environment shares and volume-control behaviour decide whether it is offered. The
 * base recommendation calls the condition overrides. The recommendation is offered only while the
 * noise-reduction adjustment is at Off and the logged usage suggests it. Applying it moves the
 * adjustment to its best-fit setting. Priority ranks it against other recommendations for the same
 * memory.
 */
using System;
using System.Globalization;

using InspireStringEnums;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog
{
    public class TatraSMNRActivationRecommendation : EnvironmentDetectionMemoryRecommendation
    {
        public TatraSMNRActivationRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV2 dataLog, int memoryIndex)
        // CR83626 TatraRecommendation now receives a IDataLogV1 instead of IDataLog.
            : base(audiologyInstrument, dataLog, memoryIndex)
        {
            // The category combines the memory-specific flag with the common-apply and
            // minor-adjustment flags.
            _Category = RecommendationCategoryForMemoryIndex(memoryIndex) | RecommendationCategory.kCommonApply | RecommendationCategory.kMinorAdjustment;

            // The memory may lack this adjustment, in which case the field stays null. The
            // condition checks and the undo text guard against that.
            _adjustment = AudiologyInstrument.GetMemory(MemoryIndex).Adjustments["SingleMicNoiseReduction"];

            // The memory index is zero-based, so one is added to it for the displayed memory
            // number.
            _displayText = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.txtRecommendationActivateSMNR), audiologyInstrument.GetTranslatedSynonym(Synonyms.kHfa), memoryIndex + 1);
            _newPositionForTheApply = (int)HIASingleMicNoiseReductionAdjustment.Settings.On;
            _undoText = ((_adjustment != null) ? ((IUpDownAdjustment)_adjustment).UndoText : AudiologyTranslator.GetString(AudiologyStringKeys.lblAdjustmentOff));
        }
            
        /// <summary>
        /// Execution code for applying the recommendation to an instrument.
        /// </summary>
        public override void ApplyRecommendation()
        {
            // Applying does nothing when there is no instrument or its definition lacks the
            // noise-reduction feature.
            if ((AudiologyInstrument != null) &&
                (AudiologyInstrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.SingleMicNoiseReduction)))
            {
                ((HIASingleMicNoiseReductionAdjustment)_adjustment).SetToBestFitSetting();
            }
        }

        protected override bool EnvPercentageConditionMet()
        {
            bool vcConditionMet = false,
                        envConditionMet = false;

            // A two-position taper means Off and On only, so only the quiet environment is
            // weighed. Other tapers weigh both quiet and noise.
            if ((_adjustment != null) && (_adjustment.Taper.Count == 2))
            {
                // Inverted logic:
                // SM = OFF (0)
                // SM = ON (1)
                // Different taper [0;1], using only "kCalmEnv":
                vcConditionMet = !WasAverageVcIncreasedInThisSoundClass(EnvironmentType.Quiet);
                envConditionMet = _dataLogMemory.EnvironmentPercentage[EnvironmentType.Quiet] > 0.05;
            }
            else
            {
                // Both classes must show no volume increase, while a share above 0.05 in either
                // class is enough.
                vcConditionMet = !WasAverageVcIncreasedInThisSoundClass(EnvironmentType.Quiet) && !WasAverageVcIncreasedInThisSoundClass(EnvironmentType.Noise);
                envConditionMet = _dataLogMemory.EnvironmentPercentage[EnvironmentType.Noise] > 0.05 || _dataLogMemory.EnvironmentPercentage[EnvironmentType.Quiet] > 0.05;
            }

            // Volume control must be enabled as well. One failing term blocks the recommendation.
            return IsVolumeControlEnabled && vcConditionMet && envConditionMet;
        }
            
        protected override bool AdjPositionConditionMet()
        {
            // CR79661 SM Running Recommendation Should Continue to Run When SM is OFF
            // Need the Recommendation to run only when SM is off.
            return (_adjustment != null) && (((IPositionAdjustment)_adjustment).Position == (int)(HIASingleMicNoiseReductionAdjustment.Settings.Off));
        }

        protected override int GetPriority(object recommendationObject, System.Type type)
        {
            if (type == typeof(TatraSMNRActivationRecommendation))
            {
                // This type's priority is a base of 415 shifted by the memory factor. Other types
                // defer to the base ranking.
                return (415 + GetMemoryFactor(recommendationObject, type));
            }
            else
            {
                return base.GetPriority(recommendationObject, type);
            }
        }
    }
}
