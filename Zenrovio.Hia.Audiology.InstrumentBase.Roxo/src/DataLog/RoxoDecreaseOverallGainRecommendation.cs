using System;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.DataLog
{
    /// <summary>
    /// This class represents decrease overall gain recommendation
    /// </summary>
    public class RoxoDecreaseOverallGainRecommendation : DecreaseBandGainRecommendation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RoxoDecreaseOverallGainRecommendation"/> class.
        /// </summary>
        /// <param name="audiologyInstrument">The audiology instrument.</param>
        /// <param name="dataLog">The data log.</param>
        /// <param name="memoryIndex">Index of the memory.</param>
        public RoxoDecreaseOverallGainRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex) : base(audiologyInstrument, dataLog, memoryIndex)
        {
            // Memory numbers are shown to the user starting at 1, so index 0 is displayed as
            // memory 1.
            _displayText = string.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.RecommendationTypeDecreaseOverallGainMemory), memoryIndex + 1);
        }

        /// <summary>
        /// Applies the recommendation.
        /// </summary>
        public override void ApplyRecommendation()
        {
            if (_volumeControlAdjustment != null)
            {
                // calculate the multislot values from the data log value
                int overallGain = (int)(_volumeControlAdjustment.Value - _volumeControlAdjustment.Taper[_dataLogMemory.VolumeControlPosition]) / 2;

                IMultiAdjustment multiAdjustment = AudiologyInstrument.Memories[MemoryIndex].MultiAdjustments["OverallGain"];

                // Marked as applied before decrementing, so the flag is already set even if
                // Decrement throws.
                _dataLogMemory.DecreaseGainRecommendationHasBeenApplied = true;

                // decrement
                multiAdjustment.Decrement(overallGain);
                _undoText = multiAdjustment.UndoText;
            }
        }

        /// <summary>
        /// Volumes the control condition met.
        /// </summary>
        /// <returns>indicates if the condition has been met</returns>
        protected override bool VolumeControlConditionMet()
        {
            return
                (_volumeControlAdjustment != null) &&
                _dataLogMemory.IsVolumeControlPositionValid &&
                _volumeControlAdjustment.Taper[_dataLogMemory.VolumeControlPosition] + 2 < _volumeControlAdjustment.Value;
        }

        /// <summary>
        /// Determines whether this instance can decrement gain.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can decrement gain; otherwise, <c>false</c>.
        /// </returns>
        protected override bool CanDecrementGain()
        {
            bool allBandsD = true;

            // Bands without a "BandN" adjustment are ignored; if none exist, allBandsD stays true
            // and decrementing is refused.
            for (int channel = 0; channel < AudiologyInstrument.Memories[MemoryIndex].Bands.Count; ++channel)
            {
                IAdjustment adjustment = AudiologyInstrument.Memories[MemoryIndex].Adjustments["Band" + channel];

                if (adjustment != null)
                {
                    allBandsD &= ((IUpDownAdjustment)adjustment).IsMin;
                }
            }

            // A decrement is allowed while at least one band is above its minimum.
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
            // Providing a max value(235) to ensure this recommendation is always at the end
            if (type == typeof(RoxoDecreaseOverallGainRecommendation))
            {
                // The per-memory factor is added to 235 so that the same recommendation in
                // different memories sorts apart.
                return 235 + GetMemoryFactor(recommendationObject, type);
            }

            return base.GetPriority(recommendationObject, type);
        }
    }
}
