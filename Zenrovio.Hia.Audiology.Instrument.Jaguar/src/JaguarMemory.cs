/*
 * Memory used by the Jaguar builder, overriding one check so that memory index 3 can stop
 * controlling its own enable state.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Jaguar
{
    internal class JaguarMemory : Tatra3GainControlMemory
    {
        protected override bool IsMemoryEnableControlledByMemory(bool newValue)
        {
            // Returns false for index 3 when an IncludeLastMemoryInRotation adjustment is present;
            // otherwise the base decides.
            return MemoryIndex != 3 || ParentInstrument.Adjustments["IncludeLastMemoryInRotation"] == null
                   ? base.IsMemoryEnableControlledByMemory(newValue)
                   : false;
        }
    }
}
