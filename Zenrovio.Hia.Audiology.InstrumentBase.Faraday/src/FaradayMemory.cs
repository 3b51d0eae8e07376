/*
 * Faraday memory type that adds no behavior to TeslaGen2Memory.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday
{
    public class FaradayMemory : TeslaGen2Memory
    {
        public FaradayMemory()
            : base()
        {
        }
    }
}
