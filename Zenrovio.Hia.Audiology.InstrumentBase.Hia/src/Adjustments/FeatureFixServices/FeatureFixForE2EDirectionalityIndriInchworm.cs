/*
 * Builds the expected parameter list for instruments in the IsInchwormOrLeechProductFamily or
 * IsIndriProductFamily families that have no E2EDynamicDirectionalityEnabled adjustment. For
 * these, ENHANCED_DIR_DWO is expected to be 0 in the firmware memory of each memory. Any other
 * instrument gets an empty list.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.FeatureFixServices
{
    class FeatureFixForE2EDirectionalityIndriInchworm : FeatureFixServiceBase
    {
        public FeatureFixForE2EDirectionalityIndriInchworm(IAudiologyInstrument instrument) : base(instrument)
        {
        }

        protected override void PopulateExpectedParamValues()
        {
            if (_instrument.Definition.AudiologyInstrumentConfig.ProductFamily
                                .IsInchwormOrLeechProductFamily() ||
                _instrument.Definition.AudiologyInstrumentConfig.ProductFamily
                           .IsIndriProductFamily())
            {
                // The check uses the instrument-level adjustment table, and nothing is added when
                // the adjustment exists. With four memories from GetAllMemories, four entries are
                // added, one per firmware memory.
                if (_instrument.Adjustments[HIAAdjustmentType.E2EDynamicDirectionalityEnabled] == null)
                {
                    foreach (var mem in _instrument.GetAllMemories())
                    {
                        _paramValues.Add(new ExpectedParam
                                           {
                                               Mem = CommonAdjustmentFunctions.GetFirmwareMemory(mem.MemoryIndex),
                                               ID = Engineering.Firmware.ParamIdentifier.ENHANCED_DIR_DWO,
                                               Value = 0
                                           });
                    }
                }
            }
        }
    }
}
