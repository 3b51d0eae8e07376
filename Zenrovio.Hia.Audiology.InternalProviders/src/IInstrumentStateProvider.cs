using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Feature.Common;

namespace Zenrovio.Hia.Audiology.InternalProviders {
    /// <summary>
    /// Memories are given as indexes, and LinkedMemories covers only the linked ones while
    /// AvailableMemories covers all of them.
    /// </summary>
    public interface IInstrumentStateProvider : IAudiologyProvider
    {
        /// <summary>
        /// The collection of all available memories for the instrument (regardless of linked status)
        /// </summary>
        IEnumerable<int> AvailableMemories { get; }

        /// <summary>
        /// The collection of memories that are are linked
        /// </summary>
        IEnumerable<int> LinkedMemories { get; }
        
    }
}
