/*
 * Proposes moving one memory's Directionality adjustment from Position 1 to Position 2 when its
 * data log shows use but under 98 percent directional time. The constructor caches that memory's
 * data-log entry and adjustment and builds the display and undo text. ReevaluateRecommendation
 * tests the cached objects against the live memory and instrument, and ApplyRecommendation writes
 * the new position.
 */
using Zenrovio.Hia.Audiology.Definition;
using System.Linq;
using System.Text;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Instrument;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.DataLog
{
    /// <summary>
    /// Created from Initial Selection Program (ISP) Migration Table
    /// See Firmware Technical Manual - Application Guide section "Datalog Recommendation"
    /// </summary>
    public class DirectionalToDynamicRecommendation : MemoryRecommendationBase
    {
        private IAdjustment _directionalityAdj;
        private IDataLogMemoryV1 _dataLogMemory;

        public DirectionalToDynamicRecommendation(IAudiologyInstrument audiologyInstrument, IDataLogV1 dataLog, int memoryIndex) : 
            base(audiologyInstrument, dataLog, memoryIndex)
        {
            _Category = RecommendationCategoryForMemoryIndex(memoryIndex) | RecommendationCategory.Review | RecommendationCategory.Auto;
            _dataLogMemory = DataLog.GetDataLogMemory(MemoryType);
            // Captured once here; later calls use this reference rather than looking it up again.
            _directionalityAdj = AudiologyInstrument.GetMemory(MemoryIndex).Adjustments["Directionality"];
            // memoryIndex is zero-based, so index 0 is shown as memory 1.
            _displayText = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.RecommendationDirToDynamicForMemory1Message), memoryIndex + 1);
            // The same adjustment is treated as IUpDownAdjustment here and as IPositionAdjustment
            // elsewhere. When it is absent, a no-undo string is used.
            _undoText = _directionalityAdj != null ? ((IUpDownAdjustment)_directionalityAdj).UndoText : AudiologyTranslator.GetString(AudiologyStringKeys.UndoNoneDisplayText);
        }

        public override void ReevaluateRecommendation()
        {
            // Short-circuit order puts the null check before Enabled and the final cast. Example:
            // DirectionalPercentage 0.97 passes and 0.98 fails; Noisy, WiFi and coil environments
            // are excluded.
            ConditionMet = DataLog.GetMemoryPercentageValue(MemoryType) > 0 && 
                _directionalityAdj != null && _directionalityAdj.Enabled && 
                AudiologyInstrument.GetMemory(MemoryIndex).Enabled && 
                AudiologyInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.Directional) && 
                !AudiologyInstrument.IsFixedDirectional && 
                _dataLogMemory.DirectionalPercentage < .98 &&
                AudiologyInstrument.GetMemory(MemoryIndex).MemoryEnvironment != MemoryEnvironment.Noisy &&
                !CommonAdjustmentFunctions.IsCoilMemoryEnvironment(AudiologyInstrument.GetMemory(MemoryIndex).MemoryEnvironment) &&
                AudiologyInstrument.GetMemory(MemoryIndex).MemoryEnvironment != MemoryEnvironment.WiFi &&
                ((IPositionAdjustment)_directionalityAdj).Position == 1;
        }

        public override void ApplyRecommendation()
        {
            ((IPositionAdjustment)_directionalityAdj).Position = 2;
        }
    }
}
