/*
 * Redo menu command that is enabled only while in fitting, when the global undo manager has redo
 * entries and is not ignoring all transactions; Action asks UndoRedoManager to redo with an
 * argument of 0.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main
{
    public class MenuItem_Edit_Redo : ICommand
    {
        public string DisplayString()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MENUTitle_Redo);
        }

        public int EnabledState()
        {
            if (CurrentViewManager.Instance.IsInFitting)
            {
                var undoMgr = GlobalFittingData.Instance.UndoMgr;
                // Both conditions are needed: redo entries alone do not enable the item while
                // IgnoreAllTransactions is set.
                if (undoMgr.RedoStack.Count() > 0 && !undoMgr.IgnoreAllTransactions)
                {
                    return (int)EEnabledState.enabled;
                }
            }

            return (int)EEnabledState.disabled;
        }

        public int CheckedState()
        {
            return (int)ECheckedState.checkedOff;
        }

        public int RadioState()
        {
            return (int)ERadioState.visibleNotSelected;
        }

        public void Action()
        {
            UndoRedoManager.Redo(0);
        }
    }
}
