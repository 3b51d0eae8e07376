/*
 * Service contract to read and write the receiver type as an enum from the definition library.
 */
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument.InstrumentServices
{
    public interface IReceiverTypeService : IInstrumentService
    {
        RICReceiverTypeEnum GetReceiverType();
        void SetReceiverType(RICReceiverTypeEnum receiverType);
    }
}
