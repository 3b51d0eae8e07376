/*
 * Merges the memory indices of up to two instruments into one list of ints, as a union or as an
 * intersection, over editable, visible (Memories) or base memories. A null instrument is skipped.
 * A single present instrument therefore yields its own indices, and with both missing the list is
 * empty.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public static class MemoriesUtils
    {
        /// <summary>
        /// GetAllMemoriesForAllInstruments because of the removal from inspire to cross products. Memories can't be treated the same anymore
        /// (hence the getAll instead of get visible)
        /// </summary>
        public static List<int> GetAllEditableMemoryIndicesForAllInstruments(FittingInstrument fi1, FittingInstrument fi2)
        {
            var allMemoryIndices = new List<int>();
            // The instrument's Instrument property must be non-null, not just the
            // FittingInstrument itself, before its editable memories are read.
            if (fi1?.Instrument != null)
            {
                // If the second instrument is missing, these indices are returned as they are,
                // duplicates included; only the Union with the second removes duplicates.
                allMemoryIndices.AddRange(fi1.GetAllEditableMemories().Select(mem => mem.MemoryIndex));
            }
            if (fi2?.Instrument != null)
            {
                // Union keeps the first instrument's order and appends the second's new indices:
                // {0,1,2} with {0,2,3} gives [0,1,2,3].
                allMemoryIndices = allMemoryIndices.Union(fi2.GetAllEditableMemories().Select(mem => mem.MemoryIndex)).ToList();
            }
            return allMemoryIndices;
        }

        public static List<int> GetVisibleMemoryIndicesForAllInstruments(IAudiologyInstrument ai1, IAudiologyInstrument ai2)
        {
            var allMemoryIndices = new List<int>();
            if (ai1 != null)
            {
                // Visible here means the instrument's Memories collection, as opposed to
                // BaseMemories in the next method.
                allMemoryIndices.AddRange(ai1.Memories.Select(mem => mem.MemoryIndex));
            }
            if (ai2 != null)
            {
                allMemoryIndices = allMemoryIndices.Union(ai2.Memories.Select(mem => mem.MemoryIndex)).ToList();
            }
            return allMemoryIndices;
        }

        public static List<int> GetBaseMemoryIndicesForAllInstruments(IAudiologyInstrument ai1, IAudiologyInstrument ai2)
        {
            var allMemoryIndices = new List<int>();
            if (ai1 != null)
            {
                allMemoryIndices.AddRange(ai1.BaseMemories.Select(mem => mem.MemoryIndex));
            }
            if (ai2 != null)
            {
                allMemoryIndices = allMemoryIndices.Union(ai2.BaseMemories.Select(mem => mem.MemoryIndex)).ToList();
            }
            return allMemoryIndices;
        }

        // Methods that take intersection

        public static List<int> GetIntersectionOfVisibleMemoryIndicesForAllInstruments(IAudiologyInstrument ai1, IAudiologyInstrument ai2)
        {
            var allMemoryIndices = new List<int>();
            if (ai1 != null)
            {
                allMemoryIndices.AddRange(ai1.Memories.Select(mem => mem.MemoryIndex));
            }
            // Intersect applies only when both are present: {0,1,2} with {0,2,3} gives [0,2], in
            // the first instrument's order and without duplicates. If only the second is present,
            // its indices are returned whole rather than an empty list.
            if (ai1 != null && ai2 != null)
            {
                allMemoryIndices = allMemoryIndices.Intersect(ai2.Memories.Select(mem => mem.MemoryIndex)).ToList();
            }
            else if (ai2 != null)
            {
                allMemoryIndices.AddRange(ai2.Memories.Select(mem => mem.MemoryIndex));
            }
            return allMemoryIndices;
        }

        public static List<int> GetIntersectionOfBaseMemoryIndicesForAllInstruments(IAudiologyInstrument ai1, IAudiologyInstrument ai2)
        {
            var allMemoryIndices = new List<int>();
            if (ai1 != null)
            {
                allMemoryIndices.AddRange(ai1.BaseMemories.Select(mem => mem.MemoryIndex));
            }
            if (ai1 != null && ai2 != null)
            {
                // Follows the same rule as the visible intersection, on BaseMemories: with one
                // instrument missing, nothing is filtered out.
                allMemoryIndices = allMemoryIndices.Intersect(ai2.BaseMemories.Select(mem => mem.MemoryIndex)).ToList();
            }
            else if (ai2 != null)
            {
                allMemoryIndices.AddRange(ai2.BaseMemories.Select(mem => mem.MemoryIndex));
            }
            return allMemoryIndices;
        }
    }
}
