/*
 * Gives each adjustment a read-only link to its parent instrument, returning the stored field
 * unchanged.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public abstract class InstrumentAdjustmentBase : AdjustmentBase, IInstrumentAdjustment
    {
        public IAudiologyInstrument ParentInstrument
        {
            get { return m_parentInstrument; }
        }
    }
}
