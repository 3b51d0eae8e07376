/*
 * Pairs a write transaction with the integer progress identifier reported for it.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    public struct RestoreFactorySettingsWriteTransaction
    {
        public IInstrumentWriteTransaction writeTransaction;
        public int progressID;
    }
}
