/*
 * Fills the inherited _paramValues list with expected firmware values, one per memory, only when
 * the instrument definition lacks frequency translation; the base class receives the instrument
 * and owns that list.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.FeatureFixServices
{
    /// <summary>
    /// When frequency translation is unsupported, HEARING_AID_ENHANCE_ENABLE is expected to be 0 in
    /// every memory.
    /// </summary>
    class FeatureFixForFrequencyTranslationUnavailableInstruments : FeatureFixServiceBase
    {
        public FeatureFixForFrequencyTranslationUnavailableInstruments(IAudiologyInstrument instrument)
            : base(instrument)
        {
        }

        protected override void PopulateExpectedParamValues()
        {
            var definition = _instrument.Definition;

            // When the feature is supported, this override adds no entries at all.
            if (!definition.SupportsAudiologyFeature(AudiologyFeature.FrequencyTranslation))
            {
                foreach (var mem in _instrument.GetAllMemories())
                {
                    // Each memory index is mapped to its firmware memory, so three memories give
                    // three entries, each expecting 0.
                    _paramValues.Add(new ExpectedParam
                    {
                        Mem = CommonAdjustmentFunctions.GetFirmwareMemory(mem.MemoryIndex),
                        ID = Engineering.Firmware.ParamIdentifier.HEARING_AID_ENHANCE_ENABLE,
                        Value = 0
                    });
                }
            }
        }
    }
}
