/*
 * Implements the undo-manager wrapper by forwarding each member to the undo manager of the
 * GlobalFittingData singleton.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Framework.MVC.ModelHelpers
{
    /// <summary>Wraps undo manager (in DLL) away to support unit testing.</summary>
    public class UndoManagerWrapper : IUndoManagerWrapper
    {
        public bool IgnoreAllTransactions
        {
            // Read through on every access, so changes made elsewhere show here.
            get { return GlobalFittingData.Instance.UndoMgr.IgnoreAllTransactions; }
            set { GlobalFittingData.Instance.UndoMgr.IgnoreAllTransactions = value; }
        }

        public void ClearStacks()
        {
            GlobalFittingData.Instance.UndoMgr.ClearStacks();
        }
    }
}
