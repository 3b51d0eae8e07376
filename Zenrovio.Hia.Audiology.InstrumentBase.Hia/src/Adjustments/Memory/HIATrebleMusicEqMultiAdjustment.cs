/*
 * Treble music EQ adjustment named TrebleMusicEq; it passes the parent memory and
 * InputLevel.Level55 to MusicQuickFitAdjustmentBase and adds nothing else.
 */
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory
{
    public class HIATrebleMusicEqMultiAdjustment : MusicQuickFitAdjustmentBase
    {
        #region Constructor

        public HIATrebleMusicEqMultiAdjustment(IMemory parentMemory)
            : base(parentMemory, InputLevel.Level55)
        {
            m_name = "TrebleMusicEq";
        }

        #endregion
    }
}
