/*
 * Pairs a tracked undo item with the serialized state it had when tracking began.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Undo
{
    public class UndoItemToTrack
    {
        #region fields

        public readonly IUndoItem UndoItem;

        #endregion

        #region Constructor

        public UndoItemToTrack(IUndoItem item, byte[] state)
        {
            UndoItem = item;
            InitialState = state;
        }

        #endregion

        /// <summary>
        /// Fallback data restored when a snapshot has no entry for this item; ClearStacks sets it
        /// to null.
        /// </summary>
        public byte[] InitialState
        {
            get;
            set;
        }
    }
}
