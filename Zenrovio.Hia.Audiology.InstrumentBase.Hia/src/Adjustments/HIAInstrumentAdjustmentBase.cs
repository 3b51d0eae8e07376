/*
 * Base for adjustments that belong to an instrument. It keeps the parent in m_parentInstrument and
 * forwards attach, unset and detach to the base class. ParentHIAInstrument casts that parent to
 * HIAInstrument, so it throws for any other instrument type.
 */
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public abstract class HIAInstrumentAdjustmentBase : HIAAdjustmentBase, IInstrumentAdjustment
    {
        public IAudiologyInstrument ParentInstrument
        {
            get { return m_parentInstrument; }
        }

        protected HIAInstrument ParentHIAInstrument
        {
            get { return (HIAInstrument)ParentInstrument; }
        }

        public void SetParentInstrumentOnBaseClass(IAudiologyInstrument parentInstrument)
        {
            m_parentInstrument = parentInstrument;
            PassInstrumentToBaseClass(parentInstrument);
        }

        public void UnsetParentInstrumentOnBaseClass()
        {
            UnSetParentInstrument();
        }

        /// <summary>
        /// With a parent, that instrument is handed to the base detach. Without one, it falls back
        /// to UnSetParentInstrument.
        /// </summary>
        public void DetachInstrumentFromBaseClass()
        {
            IAudiologyInstrument parentInstrument = m_parentInstrument;

            if (parentInstrument != null)
            {
                DetachInstrumentFromBaseClass(parentInstrument);
            }
            else
            {
                UnSetParentInstrument();
            }
        }
    }
}
