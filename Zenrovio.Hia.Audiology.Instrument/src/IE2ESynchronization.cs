/*
 * Lets an object synchronize its state with a given audiology instrument.
 */
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument
{ 
    public interface IE2ESynchronization
    {
        void SynchronizeWithInstrument(IAudiologyInstrument instrument);
    }
}
