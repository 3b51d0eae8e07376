/*
 * List of binaural memories, in the order the builder pairs the left instrument's memories.
 */
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// BinauralMemories
    /// </summary>
    public class BinauralMemories : List<BinauralMemory>
    {
        public BinauralMemories()
        {
        }
    }
}
