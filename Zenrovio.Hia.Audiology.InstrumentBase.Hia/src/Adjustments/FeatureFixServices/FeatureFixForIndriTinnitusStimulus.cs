/*
 * On IsIndriProductFamily instruments with an AutoStreamingEnabled adjustment,
 * TINNITUS_STIMULUS_TYPE_DWO is expected to be 0 in the auto-streaming memory's firmware memory
 * whenever its current value is above 0. PostFixSynchronization then resyncs that memory's
 * TinnitusEnabled adjustment from its parameters.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.FeatureFixServices
{
    class FeatureFixForIndriTinnitusStimulus : FeatureFixServiceBase
    {
        public FeatureFixForIndriTinnitusStimulus(IAudiologyInstrument ai) : base(ai)
        {
        }

        protected override void PopulateExpectedParamValues()
        {
            var autoStreaming = _instrument.Adjustments[HIAAdjustmentType.AutoStreamingEnabled];

            if (autoStreaming != null)
            {
                if ((_instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsIndriProductFamily()))
                {
                    var as_mem = _instrument.Memories.FirstOrDefault(m => m.IsAutoStreamingMemory);
                    // The entry is added only when the current value is above 0, so an instrument
                    // already at 0, or one without an auto-streaming memory, gives an empty list.
                    // The same firmware memory index feeds both the read and the expected entry.
                    if (as_mem != null &&
                        _instrument.GetParamValue(CommonAdjustmentFunctions.GetFirmwareMemory(as_mem.MemoryIndex), Engineering.Firmware.ParamIdentifier.TINNITUS_STIMULUS_TYPE_DWO) > 0)
                    {
                        _paramValues.Add(new ExpectedParam
                        {
                            Mem = CommonAdjustmentFunctions.GetFirmwareMemory(as_mem.MemoryIndex),
                            ID = Engineering.Firmware.ParamIdentifier.TINNITUS_STIMULUS_TYPE_DWO,
                            Value = 0
                        });
                    }
                }
            }
        }

        protected override void PostFixSynchronization()
        {
            // The auto-streaming memory is looked up again without the product family or
            // AutoStreamingEnabled checks. The null-conditional skips the resync when there is no
            // such memory or it lacks TinnitusEnabled.
            var autoStreaming = _instrument.Memories.FirstOrDefault(m => m.IsAutoStreamingMemory);

            if (autoStreaming?.Adjustments[HIAAdjustmentType.TinnitusEnabled] != null)
            {
                ((HIAAdjustmentBase) autoStreaming.Adjustments[HIAAdjustmentType.TinnitusEnabled]).SyncPositionWithParameters(false);
            }
        }
    }
}
