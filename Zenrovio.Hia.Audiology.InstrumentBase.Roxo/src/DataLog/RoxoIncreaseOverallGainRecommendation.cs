using System;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.DataLog
{
    /// <summary>
    /// This class represents increase overall gain recommendation
    /// </summary>
    public class RoxoIncreaseOverallGainRecommendation : IncreaseBandGainRecommendation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RoxoIncreaseOverallGainRecommendation"/> class.
        /// </summary>
        /// <param name="audiologyInstrument">The audiology instrument.</param>
        /// <param name="dataLog">The data log.</param>
        /// <param name="memoryIndex">Index of the memory.</param>
        public RoxoIncreaseOverallGainRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex) : base(audiologyInstrument, dataLog, memoryIndex)
        {
            _displayText = string.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.RecommendationTypeIncreaseOverallGainMemory), memoryIndex + 1);
        }

        /// <summary>
        /// Applies the recommendation.
        /// </summary>
        public override void ApplyRecommendation()
        {
            if (_volumeControlAdjustment != null)
            {
                // calculate the multislot values from the data log value
                int overallGain = (int)(_volumeControlAdjustment.Taper[_dataLogMemory.VolumeControlPosition] - _volumeControlAdjustment.Value) / 2;

                IMultiAdjustment multiAdjustment = AudiologyInstrument.Memories[MemoryIndex].MultiAdjustments["OverallGain"];

                // Marked as applied before incrementing, so the flag is already set even if
                // Increment throws.
                _dataLogMemory.IncreaseGainRecommendationHasBeenApplied = true;

                // increment
                multiAdjustment.Increment(overallGain);
                _undoText = multiAdjustment.UndoText;
            }
        }

        /// <summary>
        /// Volumes the control condition met.
        /// </summary>
        /// <returns>indicates if the condition has been met</returns>
        protected override bool VolumeControlConditionMet()
        {
            // The taper must exceed the value by more than 2, so the applied step count is always
            // at least 1.
            return (_volumeControlAdjustment != null) && _dataLogMemory.IsVolumeControlPositionValid && _volumeControlAdjustment.Taper[_dataLogMemory.VolumeControlPosition] > _volumeControlAdjustment.Value + 2;
        }

        /// <summary>
        /// Determines whether this instance can increment gain.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can increment gain; otherwise, <c>false</c>.
        /// </returns>
        protected override bool CanIncrementGain()
        {
            bool allBandsD = true;

            // Bands without an adjustment are skipped; if there are no bands at all, incrementing
            // is refused.
            for (int channel = 0; channel < AudiologyInstrument.Memories[MemoryIndex].Bands.Count; ++channel)
            {
                IAdjustment adjustment = AudiologyInstrument.Memories[MemoryIndex].Adjustments["Band" + channel];

                if (adjustment != null)
                {
                    allBandsD &= ((IUpDownAdjustment)adjustment).IsMax;
                }
            }

            // An increment is allowed while at least one band is below its maximum.
            return !allBandsD;
        }

        /// <summary>
        /// Gets the priority.
        /// </summary>
        /// <param name="recommendationObject">The recommendation object.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        protected override int GetPriority(object recommendationObject, Type type)
        {
            // Providing a max value(230) to ensure this recommendation is always at the end
            if (type == typeof(RoxoIncreaseOverallGainRecommendation))
            {
                // 230 places this just before the decrease-gain recommendation at 235.
                return 230 + GetMemoryFactor(recommendationObject, type);
            }

            return base.GetPriority(recommendationObject, type);
        }
    }
}
