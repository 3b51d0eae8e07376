/*
 * Binaural services that report no wireless link, no other instrument and no old memory
 * environment service, so every member returns false or null.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.InstrumentServices;

using Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class DummyBinauralFittingServices : IBinauralFittingServices, IOtherInstrumentProvider
    {
        public bool IsBinauralWireless => false;

        public IAudiologyInstrument GetOtherInstrument(IAudiologyInstrument ai) => null;

        public IOldMemoryEnvironmentService OldMemoryEnvironmentService => null;
    }
}
