/*
 * Fills the data-log recommendation list for one memory of the instrument. It adds the
 * Roxo-specific gain, other-sounds, wind, machine-noise and noise recommendations alongside shared
 * ones from the base library. Both constructors only forward to the base, and the second also
 * passes a memory type. Each call of the override appends new instances to the lists without
 * clearing entries added earlier.
 */
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.DataLog
{
    public class RoxoRecommendationsManager : Hia.DataLog.RecommendationsManager
    {
        public RoxoRecommendationsManager(IAudiologyInstrument audiologyInstrument, IDataLog dataLog)
            : base(audiologyInstrument, dataLog)
        {

        }

        public RoxoRecommendationsManager(IAudiologyInstrument audiologyInstrument, IDataLog dataLog, MemoryType memoryType)
            : base(audiologyInstrument, dataLog, memoryType)
        {

        }

        /// <summary>
        /// Every recommendation receives the same instrument, the manager's data log and
        /// memoryIndex, so each one judges only that memory.
        /// </summary>
        protected override void AddMemoryRecommendations(IAudiologyInstrument audiologyInstrument, int memoryIndex)
        {
            this._recommendationsArray.Add(new RoxoIncreaseOverallGainRecommendation(audiologyInstrument, this._dataLog, memoryIndex));
            this._recommendationsArray.Add(new RoxoDecreaseOverallGainRecommendation(audiologyInstrument, this._dataLog, memoryIndex));
            // The disable-memory recommendation is a single instance placed in both
            // disableMemoryRecommendations and the general list, so any change to it is seen
            // through either collection.
            Hia.DataLog.DisableMemoryRecommendation disableMemoryRecommendation = new Hia.DataLog.DisableMemoryRecommendation(audiologyInstrument, this._dataLog, memoryIndex);
            this.disableMemoryRecommendations.Add(disableMemoryRecommendation);
            this._recommendationsArray.Add(disableMemoryRecommendation);
            this._recommendationsArray.Add(new Hia.DataLog.OmniToDynamicRecommendation(audiologyInstrument, this._dataLog, memoryIndex));
            this._recommendationsArray.Add(new Hia.DataLog.DirectionalToDynamicRecommendation(audiologyInstrument, this._dataLog, memoryIndex));
            this._recommendationsArray.Add(new Hia.DataLog.QuietToMinActiveRecommendation(audiologyInstrument, this._dataLog, memoryIndex));
            this._recommendationsArray.Add(new Hia.DataLog.QuietToMaxRecommendation(audiologyInstrument, this._dataLog, memoryIndex));
            // For other sounds and wind, activation requires position 0 while moderate and max
            // require position 1 or 1–2, so activation never overlaps them on position. Moderate
            // and max also exclude each other on gain reduction.
            this._recommendationsArray.Add(new RoxoOtherSoundsActivationRecommendation(audiologyInstrument, this._dataLog, memoryIndex));
            this._recommendationsArray.Add(new RoxoOtherSoundsToModerateRecommendation(audiologyInstrument, this._dataLog, memoryIndex));
            this._recommendationsArray.Add(new RoxoOtherSoundsToMaxRecommendation(audiologyInstrument, this._dataLog, memoryIndex));
            this._recommendationsArray.Add(new RoxoWindNoiseActivationRecommendation(audiologyInstrument, this._dataLog, memoryIndex));
            this._recommendationsArray.Add(new RoxoWindNoiseToModerateRecommendation(audiologyInstrument, this._dataLog, memoryIndex));
            this._recommendationsArray.Add(new RoxoWindNoiseToMaxRecommendation(audiologyInstrument, this._dataLog, memoryIndex));
            // The machine-noise and noise recommendations follow the same activation, moderate,
            // max order.
            this._recommendationsArray.Add(new RoxoMachineNoiseActivationRecommendation(audiologyInstrument, this._dataLog, memoryIndex));
            this._recommendationsArray.Add(new RoxoMachineNoiseToModerateRecommendation(audiologyInstrument, this._dataLog, memoryIndex));
            this._recommendationsArray.Add(new RoxoMachineNoiseToMaxRecommendation(audiologyInstrument, this._dataLog, memoryIndex));
            this._recommendationsArray.Add(new RoxoNoiseActivationRecommendation(audiologyInstrument, this._dataLog, memoryIndex));
            this._recommendationsArray.Add(new RoxoNoiseToModerateRecommendation(audiologyInstrument, this._dataLog, memoryIndex));
            this._recommendationsArray.Add(new RoxoNoiseToMaxRecommendation(audiologyInstrument, this._dataLog, memoryIndex));
        }
    }
}
