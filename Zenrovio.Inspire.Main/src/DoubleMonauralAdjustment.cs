/*
 * Mirrors a position change made on one ear's adjustment onto the other ear, inside one undo
 * transaction that spans both sides. Begin must be called before the change to record the starting
 * offset and open the transaction. End must be called after it to set the other side's position
 * and close the transaction.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Main
{
    public class DoubleMonauralAdjustment
    {
        private readonly IAdjustment _ChangingAdjustment;
        private readonly IAdjustment _OtherSideAdjustment;
        private readonly bool _AdjustRelative;
        private int _AdjustmentDifference;

        /// <summary>
        /// When otherSideAdjustment is non-null, both adjustments must implement
        /// IPositionAdjustment and the changing one must also implement IUpDownAdjustment, or the
        /// casts throw InvalidCastException.
        /// </summary>
        public DoubleMonauralAdjustment(IAdjustment changingAdjustment, IAdjustment otherSideAdjustment, bool adjustRelative)
        {
            _ChangingAdjustment = changingAdjustment;
            _OtherSideAdjustment = otherSideAdjustment;
            _AdjustRelative = adjustRelative;
        }

        public void Begin()
        {
            // No need to adjust the other side if the instruments don't match.
            if (_OtherSideAdjustment == null)
                return;

            // The offset is captured before the position moves: changing at 5 and other at 3
            // stores 2.
            _AdjustmentDifference = ((IPositionAdjustment)_ChangingAdjustment).Position - ((IPositionAdjustment)_OtherSideAdjustment).Position;
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(((IUpDownAdjustment)_ChangingAdjustment).UndoText, Side.Both);
        }

        public void End()
        {
            // No need to adjust the other side if the instruments don't match.
            if (_OtherSideAdjustment == null)
                return;

            // Relative mode keeps the original offset, so moving the changing side to 8 sets the
            // other side to 8 - 2 = 6. Absolute mode sets the other side to 8.
            if (_AdjustRelative)
                ((IPositionAdjustment)_OtherSideAdjustment).Position = ((IPositionAdjustment)_ChangingAdjustment).Position - _AdjustmentDifference;
            else
                ((IPositionAdjustment)_OtherSideAdjustment).Position = ((IPositionAdjustment)_ChangingAdjustment).Position;

            GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(Side.Both, ((IUpDownAdjustment)_ChangingAdjustment).UndoText);
        }
    }
}
