/*
 * Reports the GMRActiveInactive adjustment left at position 1 on an NP5-firmware instrument that
 * has no memory in an automatic memory environment. The fix sets that adjustment's position to 0.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.FeatureFixServices
{
    class FeatureFixForIncorrectGMRActivationOnNP5Devices : IFeatureFixService
    {
        readonly IAudiologyInstrument _ai;

        public FeatureFixForIncorrectGMRActivationOnNP5Devices(IAudiologyInstrument ai)
        {
            _ai = ai;
        }

        public bool ErrorExists
        {
            get
            {
                var isAutomaticMemExists = _ai.Memories.Any(memory => memory.MemoryEnvironment.IsAutomaticMemoryEnvironment());
                var gmrOnOffAdjustment = _ai.Adjustments["GMRActiveInactive"];

                // All four conditions must hold, so a missing adjustment, other firmware, or any
                // automatic memory means no error.
                return _ai.Definition.AudiologyInstrumentConfig.Firmware == Firmware.NP5 &&
                       gmrOnOffAdjustment != null && gmrOnOffAdjustment.Position == 1 && !isAutomaticMemExists;
            }
        }

        public void FixProblem()
        {
            _ai.Adjustments["GMRActiveInactive"].Position = 0;
        }
    }
}
