/*
 * Wraps the global undo manager's UndoTransactionBegin and UndoTransactionEnd calls in
 * IDisposable, so a using block brackets the changes made inside it.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    using System;

    using Zenrovio.Hia.Audiology;
    using Zenrovio.Inspire.Framework.FittingLogicCore;

    public class UndoTransaction : IDisposable
    {
        public UndoTransaction(string undoText, Side side)
        {
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(undoText, side);
        }

        public void Dispose()
        {
            GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
        }
    }
}
