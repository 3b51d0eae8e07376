/*
 * Reads and writes the RIC receiver type straight through to the fitting MDA given at
 * construction, with no checks or caching of its own.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.InstrumentServices;

namespace Zenrovio.Hia.Audiology.Instrument {
    internal class AudiologyInstrumentBaseReceiverTypeService : IReceiverTypeService {
        private IFittingMdaV1 fittingMda;

        public AudiologyInstrumentBaseReceiverTypeService( IFittingMdaV1 mda) {
            fittingMda = mda;
        }
        
        public RICReceiverTypeEnum GetReceiverType() {
            return fittingMda.RICReceiverType;
        }
        public void SetReceiverType(RICReceiverTypeEnum receiverType) {
            fittingMda.RICReceiverType = receiverType;
        }
        
        /// <summary>
        /// Empty because this service holds no event subscriptions.
        /// </summary>
        public void Dispose() {
        }
    }
}
