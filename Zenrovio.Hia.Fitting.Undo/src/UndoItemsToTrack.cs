/*
 * Holds the items whose state goes into every undo snapshot and passes their transaction events on
 * to the owning UndoManager. Adding an item subscribes to its begin, end, rollback and abort
 * events. If the item implements IReserializableUndoItem, its reserialize request is subscribed as
 * well. Removing an item unsubscribes the same handlers. LastBlobState holds the blob the manager
 * last recorded or restored, and each new snapshot is compared against it to decide whether
 * anything changed.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Undo
{
    /// <summary>
    /// collection containing a list of undo items with their initial state.
    /// 
    /// </summary>
    public class UndoItemsToTrack : List<UndoItemToTrack>
    {
        /// <summary>
        /// Receives every relayed event; each handler calls straight into it.
        /// </summary>
        private readonly UndoManager m_undoManager;

        public UndoItemsToTrack(UndoManager undoManager)
        {
            m_undoManager = undoManager;
        }

        #region Properties
        /// <summary>
        /// Null means there is no reference state, so the next comparison in UndoManager always
        /// counts as a change.
        /// </summary>
        public byte[] LastBlobState
        {
            get;
            set;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Hides List.Add rather than overriding it, so the subscriptions are made only when Add is
        /// called through an UndoItemsToTrack reference. Adding the same item twice subscribes its
        /// handlers twice.
        /// </summary>
        public void Add(UndoItemToTrack undoItemToTrack)
        {
            base.Add(undoItemToTrack);

            undoItemToTrack.UndoItem.UndoTransationBegin += undoItem_UndoTransationBegin;
            undoItemToTrack.UndoItem.UndoTransactionEnd += undoItem_UndoTransactionEnd;
            undoItemToTrack.UndoItem.UndoTransactionRollBack += UndoItem_UndoTransactionRollBack;
            undoItemToTrack.UndoItem.UndoTransactionAbort += UndoItem_UndoTransactionAbort;
            if (undoItemToTrack.UndoItem is IReserializableUndoItem)
            {
                ((IReserializableUndoItem) (undoItemToTrack.UndoItem)).RequestReserializeForUndo +=
                    UndoItem_RequestReserializeForUndo;
            }
        }

        /// <summary>
        /// Takes the item's current serialized state as its InitialState, the fallback used when a
        /// restored snapshot has no entry for it.
        /// </summary>
        public void Add(IUndoItem undoItem)
        {
            Add(new UndoItemToTrack(undoItem, undoItem.SerializeForUndo()));
        }

        /// <summary>
        /// Null is ignored. The handlers are detached even if the item was not in the list.
        /// </summary>
        public void Remove(UndoItemToTrack undoItem)
        {
            if (undoItem == null)
                return;

            base.Remove(undoItem);
            undoItem.UndoItem.UndoTransationBegin -= undoItem_UndoTransationBegin;
            undoItem.UndoItem.UndoTransactionEnd -= undoItem_UndoTransactionEnd;
            undoItem.UndoItem.UndoTransactionRollBack -= UndoItem_UndoTransactionRollBack;
            undoItem.UndoItem.UndoTransactionAbort -= UndoItem_UndoTransactionAbort;
            if (undoItem.UndoItem is IReserializableUndoItem)
            {
                ((IReserializableUndoItem)(undoItem.UndoItem)).RequestReserializeForUndo -=
                    UndoItem_RequestReserializeForUndo;
            }
        }

        /// <summary>
        /// Reads the entry before RemoveAt so its handlers can still be detached. An index out of
        /// range throws from the indexer before anything is removed.
        /// </summary>
        public void Remove(int index)
        {
            UndoItemToTrack undoItem = this[index];

            RemoveAt(index);
            undoItem.UndoItem.UndoTransationBegin -= undoItem_UndoTransationBegin;
            undoItem.UndoItem.UndoTransactionEnd -= undoItem_UndoTransactionEnd;
            undoItem.UndoItem.UndoTransactionRollBack -= UndoItem_UndoTransactionRollBack;
            undoItem.UndoItem.UndoTransactionAbort -= UndoItem_UndoTransactionAbort;
            if (undoItem.UndoItem is IReserializableUndoItem)
            {
                ((IReserializableUndoItem)(undoItem.UndoItem)).RequestReserializeForUndo -=
                    UndoItem_RequestReserializeForUndo;
            }
        }

        public new IEnumerator<UndoItemToTrack> GetEnumerator()
        {
            return base.GetEnumerator();
        }
        #endregion

        #region Private Event Handlers

        void undoItem_UndoTransationBegin(object sender, UndoTransactionEventArgs e)
        {
            m_undoManager.UndoTransactionBegin( e.UndoRedoText, e.Side );    
        }

        /// <summary>
        /// A default Side together with empty text means there is nothing to override, so the
        /// manager keeps the side and text from the begin call. Any other values replace them.
        /// </summary>
        void undoItem_UndoTransactionEnd(object sender, UndoTransactionEventArgs e)
        {
            if (e.Side == default(Side) && e.UndoRedoText.Equals(string.Empty))
            {
                m_undoManager.UndoTransactionEnd();
            }
            else
            {
                m_undoManager.UndoTransactionEnd(e.Side, e.UndoRedoText);
            }         
        }

        private void UndoItem_UndoTransactionRollBack(object sender, System.EventArgs e)
        {
            m_undoManager.UndoTransactionRollBack();
        }

        private void UndoItem_UndoTransactionAbort(object sender, System.EventArgs e)
        {
            m_undoManager.UndoTransactionAbort();
        }

        /// <summary>
        /// The sender must be the IReserializableUndoItem itself, because it is cast and passed to
        /// the manager.
        /// </summary>
        private void UndoItem_RequestReserializeForUndo(object sender, System.EventArgs e)
        {
            m_undoManager.ReserializeForUndo((IReserializableUndoItem)sender);
        }
        #endregion
    }
}
