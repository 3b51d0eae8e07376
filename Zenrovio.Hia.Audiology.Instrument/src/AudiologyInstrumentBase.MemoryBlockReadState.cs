using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Which serialized memory blocks a read from the aid has filled: the communications layer
    /// marks every block as not read when it builds an instrument from a read, and marks a block
    /// as read when a sync applies content that covers it.
    /// </summary>
    public abstract partial class AudiologyInstrumentBase
    {
        private readonly HashSet<SerializationMemoryBlock> _memoryBlocksNotRead = new HashSet<SerializationMemoryBlock>();

        public void RecordMemoryBlockHasNotBeenRead(SerializationMemoryBlock memoryBlock)
        {
            _memoryBlocksNotRead.Add(memoryBlock);
        }

        public void RecordMemoryBlockHasBeenRead(SerializationMemoryBlock memoryBlock)
        {
            _memoryBlocksNotRead.Remove(memoryBlock);
        }
    }
}
