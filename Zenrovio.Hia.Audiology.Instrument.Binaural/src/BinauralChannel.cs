/*
 * Holds the paired adjustments and multi-adjustments of one channel. Both collections are created
 * in the constructor and have no setter, so callers fill them in place.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public class BinauralChannel
    {
        private BinauralAdjustments m_binAdjustments;
        private BinauralMultiAdjustments m_binMultiAdjustments;

        public BinauralChannel()
        {
            m_binAdjustments = new BinauralAdjustments();
            m_binMultiAdjustments = new BinauralMultiAdjustments();
        }

        public BinauralAdjustments BinauralAdjustments
        {
            get { return m_binAdjustments; }
        }

        public BinauralMultiAdjustments BinauralMultiAdjustments
        {
            get { return m_binMultiAdjustments; }
        }
    }
}
