using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// A write to an instrument captured from the instructions that say which side, content and
    /// memory to write, with the memory write it holds.
    /// </summary>
    public interface IInstrumentWriteTransaction
    {
        WriteTransactionInstructions Instructions { get; }

        IMemoryWriteTransaction MemoryWriteTransaction { get; }
    }
}
