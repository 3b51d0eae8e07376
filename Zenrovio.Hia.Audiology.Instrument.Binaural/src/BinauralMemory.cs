/*
 * Groups, for one memory index, the paired adjustments, multi-adjustments and channels. All three
 * collections are created in the constructor and have no setter, so callers fill them in place.
 * The index cannot change after construction.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public class BinauralMemory
    {
        private BinauralAdjustments m_binAdjustments;
        private BinauralChannels m_binChannels;
        private BinauralMultiAdjustments m_binMultiAdjustments;
        private BinauralInstrument m_binauralParentInstrument;

        public BinauralMemory(int memoryIndex)
        {
            m_binAdjustments = new BinauralAdjustments();
            m_binMultiAdjustments = new BinauralMultiAdjustments();
            m_binChannels = new BinauralChannels();
            _memoryIndex = memoryIndex;
        }

        internal BinauralInstrument ParentInstrument
        {
            get { return m_binauralParentInstrument; }
            set { m_binauralParentInstrument = value; }
        }


        public BinauralMultiAdjustments BinauralMultiAdjustments
        {
            get { return m_binMultiAdjustments; }
        }

        public BinauralChannels BinauralChannels
        {
            get { return m_binChannels; }
        }


        public BinauralAdjustments BinauralAdjustments
        {
            get { return m_binAdjustments; }
        }

        /// <summary>
        /// Set in the constructor; the builder passes the MemoryIndex that the paired left and
        /// right memories share.
        /// </summary>
        private int _memoryIndex;

        public int MemoryIndex
        {
            get { return _memoryIndex; ; }
        }
    }
}
