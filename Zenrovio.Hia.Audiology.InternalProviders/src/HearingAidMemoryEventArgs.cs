using System;

namespace Zenrovio.Hia.Audiology.InternalProviders
{
    /// <summary>
    /// An eventargs class to be used when a feature is sharing information for a specific memory in the hearing aid.
    /// </summary>
    public class HearingAidMemoryEventArgs : EventArgs
    {

        /// <summary>
        /// An eventargs class to be used when a feature is sharing information for a specific memory in the hearing aid.
        /// </summary>
        /// <param name="memoryIndex"></param>
        public HearingAidMemoryEventArgs(int memoryIndex)
        {
            // The index is fixed at construction; handlers receive it read-only. No range check is
            // made, so a negative or out-of-range index passes through unchanged.
            MemoryIndex = memoryIndex;
        }
        
        /// <summary>
        /// Gets the zero based index related to the memory in the hearing aid
        /// </summary>
        public int MemoryIndex { get; private set; }
    }
}
