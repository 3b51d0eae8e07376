/*
 * Declares an instrument type and a memory type that add no members of their own, so all their
 * behaviour comes from the Faraday base classes.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday;

namespace Zenrovio.Dormerex.Audiology.InstrumentBase.Hopper
{
    public class HopperInstrument : FaradayInstrument
    {
        /// <summary>
        /// Hands the definition unchanged to the base constructor and does no setup of its own.
        /// </summary>
        public HopperInstrument(AudiologyInstrumentDefinition definition) : base(definition)
        {

        }
    }
    public class HopperMemory : FaradayMemory
    {
        public HopperMemory()
        {

        }
    }
}
