/*
 * Index lookups on binaural memories that also accept index 5 on a five-memory collection, mapping
 * it to the last memory (index 4); other out-of-range indices throw ArgumentOutOfRangeException,
 * and ContainsMemoryAtIndex reports that extra index as present.
 */
using System;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.MVC
{
    public static class BinauralMemoriesExtensions
    {
        public static BinauralMemory GetBinauralMemory(this BinauralMemories bmems, int idx)
        {
            if (idx >= 0 && idx < bmems.Count)
            {
                return (bmems)[idx];
            }
            if (idx == 5 && bmems.Count == 5)
            {
                return (bmems)[4]; //virtual user 5 exists with binaural memories.
            }
            throw new ArgumentOutOfRangeException();
        }

        public static bool ContainsMemoryAtIndex(this BinauralMemories bmems, int idx)
        {
            if (idx < bmems.Count)
            {
                return true;
            }

            if (idx == 5 && bmems.Count >= 5)
            {
                return true;
            }

            return false;
        }
    }
}
