using System;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Datalog
{
    public class TeslaIncreaseMusicStrengthRecommendation : EnvironmentDetectionMemoryRecommendation
    {
        #region Constructor

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="audiologyInstrument"></param>
        /// <param name="dataLog"></param>
        /// <param name="memoryIndex"></param>
        public TeslaIncreaseMusicStrengthRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex)
            : base(audiologyInstrument, dataLog, memoryIndex)
        {
            // This recommendation is filed both under its memory's category and under music.
            _Category = RecommendationCategoryForMemoryIndex(MemoryIndex) | RecommendationCategory.AUDIOLOGY_MUSIC;
            _adjustment = AudiologyInstrument.GetMemory(MemoryIndex).Adjustments["MusicAdaptation"];

            //For now, let's use external memory 1 as the default for all memories.
            //What we really want is whatever external memory that the EnvironmentPercentage
            //data is applicable to.
            _displayText = string.Format(AudiologyTranslator.GetString(AudiologyStringKeys.GDC_EnhanceExternal1Memory), memoryIndex + 1);

            // This is the position that counts as not yet applied. AdjPositionConditionMet
            // requires the adjustment to be at 0.
            _newPositionForTheApply = 0;
            // The adjustment can be null when the memory has no "MusicAdaptation" adjustment.
            // Apply then does nothing and a generic undo text is used.
            _undoText = _adjustment != null ? ((IUpDownAdjustment)_adjustment).UndoText : AudiologyTranslator.GetString(AudiologyStringKeys.GDC_UndoEnhanceExternal);
        }

        #endregion

        #region Recommendation Overrides

        /// <summary>
        ///     Override Apply
        /// </summary>
        public override void ApplyRecommendation()
        {
            if (_adjustment != null)
            {
                //1. Set best fit setting
                ((HIAMusicAdaptationAdjustment)_adjustment).SetToBestFitSetting();
            }
        }

        #endregion

        #region Condition Overides
        /// <summary>
        ///     Checks the current memory's environment to determine whether an increase should be recommended.
        /// </summary>
        /// <returns></returns>
        protected override bool MemEnvironmentConditionMet()
        {
            //1. Get the current memory
            IMemory memory = AudiologyInstrument.GetMemory(MemoryIndex);
            if (memory == null)
            {
                return false;
            }

            //2. Make sure this is a valid memory to apply this to
            bool memEnvOk = (memory.MemoryIndex == AudiologyInstrument.FindStarNormalMemoryIndex() || 
                             memory.MemoryEnvironment == MemoryEnvironment.External1 || 
                             memory.MemoryEnvironment == MemoryEnvironment.StreamMusic);
            if (memory.MemoryEnvironment == MemoryEnvironment.StreamMusic)
            {
                // Streamed music memories also need more than one hour a day of streaming on
                // average. The cast means this fails for data logs that are not TatraDataLogV5.
                memEnvOk = memEnvOk && ((TatraDataLogV5)DataLog).AverageDailyStreamingUsageInHoursPerDay.TotalHours > 1;
            }

            return memEnvOk;
        }

        protected override bool AdjPositionConditionMet()
        {
            // Not suggested when the user already raised the average volume during streaming.
            return _adjustment != null && ((IPositionAdjustment)_adjustment).Position == 0 && !WasAverageVcIncreasedInThisSoundClass(EnvironmentType.AudioStreaming);
        }
        protected override bool EnvPercentageConditionMet()
        {
            // More than 1% of logged time must have been spent streaming audio.
            return _dataLogMemory.EnvironmentPercentage[EnvironmentType.AudioStreaming] > 0.01;
        }

        #endregion

        #region Evaluation Override
        /// <summary>
        ///     Calculates the priority for the music recommendation.
        /// </summary>
        /// <param name="recommendationObject"> Music Adaptation</param>
        /// <param name="type">Type of Music Adaptation</param>
        /// <returns></returns>
        protected override int GetPriority(object recommendationObject, Type type)
        {
            if (type == typeof(TeslaIncreaseMusicStrengthRecommendation))
            {
                // Priority 500 plus the memory factor ranks this above all the other suggestions
                // here.
                return 500 + GetMemoryFactor(recommendationObject, type);
            }

            return base.GetPriority(recommendationObject, type);
        }

        #endregion
    }
}
