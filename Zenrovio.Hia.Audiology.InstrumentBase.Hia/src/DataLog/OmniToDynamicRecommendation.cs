/*
 * Per-memory recommendation that moves Directionality from position 0 to position 2 when a used
 * memory has logged noise. The constructor looks up the adjustment and the data log memory once.
 * ReevaluateRecommendation checks the conditions on each call, and ApplyRecommendation sets the
 * new position.
 */
using Zenrovio.Hia.Audiology.Definition;
using System.Globalization;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    /// <summary>
    /// The omni counterpart of DirectionalToDynamicRecommendation: a used memory left at omni
    /// (directionality position 0) that logged noise is moved to dynamic directionality.
    /// </summary>
    public class OmniToDynamicRecommendation : MemoryRecommendationBase
    {
        private IAdjustment _directionalityAdj;
        private IDataLogMemoryV1 _dataLogMemory;

        public OmniToDynamicRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex) :
            base(audiologyInstrument, dataLog, memoryIndex)
        {
            _Category = RecommendationCategoryForMemoryIndex(memoryIndex) | RecommendationCategory.Review | RecommendationCategory.Auto;
            _dataLogMemory = DataLog.GetDataLogMemory(MemoryType);
            // This is null when the memory has no Directionality adjustment. The undo text falls
            // back to the "none" text, and the condition check tests for null.
            _directionalityAdj = AudiologyInstrument.GetMemory(MemoryIndex).Adjustments["Directionality"];
            _undoText = _directionalityAdj != null ? ((IUpDownAdjustment)_directionalityAdj).UndoText : AudiologyTranslator.GetString(AudiologyStringKeys.UndoNoneDisplayText);
        }

        public override void ReevaluateRecommendation()
        {
            // Every clause must hold: the memory was used, Directionality is enabled, the circuit
            // supports directional and is not fixed directional, noise above 0 was logged, and the
            // memory is neither coil nor WiFi. The null test comes before Enabled and Position are
            // read.
            ConditionMet = DataLog.GetMemoryPercentageValue(MemoryType) > 0 &&
                _directionalityAdj != null && _directionalityAdj.Enabled &&
                AudiologyInstrument.GetMemory(MemoryIndex).Enabled &&
                AudiologyInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.Directional) &&
                !AudiologyInstrument.IsFixedDirectional &&
                _dataLogMemory.EnvironmentPercentage[EnvironmentType.Noise] > 0 &&
                !CommonAdjustmentFunctions.IsCoilMemoryEnvironment(AudiologyInstrument.GetMemory(MemoryIndex).MemoryEnvironment) &&
                AudiologyInstrument.GetMemory(MemoryIndex).MemoryEnvironment != MemoryEnvironment.WiFi &&
                ((IPositionAdjustment)_directionalityAdj).Position == 0;
        }

        /// <summary>
        /// Position 2 is the dynamic setting named in the class summary. ConditionMet is only true
        /// when the adjustment exists.
        /// </summary>
        public override void ApplyRecommendation()
        {
            ((IPositionAdjustment)_directionalityAdj).Position = 2;
        }
    }
}
