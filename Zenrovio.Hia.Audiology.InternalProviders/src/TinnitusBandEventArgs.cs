using System;

namespace Zenrovio.Hia.Audiology.InternalProviders
{
    /// <summary>
    /// An eventargs that stores related to a single tinnitus band
    /// </summary>
    public class TinnitusBandEventArgs : EventArgs
    {
        /// <summary>
        /// An eventargs that stores related to a single tinnitus band
        /// </summary>
        /// <param name="memoryIndex">The index of the instrument memory</param>
        /// <param name="bandIndex">The index of the affect tinnitus band</param>
        public TinnitusBandEventArgs(int memoryIndex, int bandIndex)
        {
            // Both indexes are stored as given and stay settable afterwards, so a handler can
            // change them for later handlers of the same event. Nothing here checks them against
            // BandCount.
            MemoryIndex = memoryIndex;
            BandIndex = bandIndex;
        }

        /// <summary>
        /// The index (0 based) of the affected memory
        /// </summary>
        public int MemoryIndex { get; set; }

        /// <summary>
        /// The index (0 based) of the affected band
        /// </summary>
        public int BandIndex { get; set; }
    }
}
