/*
 * Root of a binaural pairing: holds the paired memories, the instrument-level adjustments and an
 * optional volume-control adjustment. It is the undo source for its child adjustments, which call
 * FireUndoTransationBegin and FireUndoTransactionEnd around each step. Each instance gets its own
 * Guid at construction as its identity.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public class BinauralInstrument : IUndoItem
    {
        private BinauralMemories m_binMemories;
        private BinauralAdjustments m_binAdjustments;
        /// <summary>
        /// Stays null unless a volume-control pairing is assigned; the builder sets it only when
        /// both sides have the gain adjustment.
        /// </summary>
        private BinauralAdjustment m_binVolumeControlAdjustment;

        public BinauralInstrument()
        {
            m_binMemories = new BinauralMemories();
            m_binAdjustments = new BinauralAdjustments();
            m_UniqueObjectInstanceID = Guid.NewGuid();
        }

        /// <summary>  
        /// Fires the undo transation begin.
        /// </summary>
        /// <param name="undoRedoText">The undo redo text.</param>
        internal void FireUndoTransationBegin(string undoRedoText)
        {
            // With no subscriber the call does nothing. The event arguments always carry
            // Side.Binaural along with the description.
            if (UndoTransationBegin != null)
            {
                UndoTransationBegin(this, new UndoTransactionEventArgs(undoRedoText, Side.Binaural));
            }
        }

        /// <summary>  
        /// Fires the undo transaction end.
        /// </summary>
        internal void FireUndoTransactionEnd()
        {
            if (UndoTransactionEnd != null)
            {
                // The end event carries no description, only the empty argument instance.
                UndoTransactionEnd(this, UndoTransactionEventArgs.Empty);
            }
        }

        public BinauralMemories BinauralMemories
        {
            get { return m_binMemories; }
        }

        public BinauralAdjustments BinauralAdjustments
        {
            get { return m_binAdjustments; }
        }

        /// <summary>
        /// Not part of BinauralAdjustments, so code that walks that dictionary does not see the
        /// volume-control pairing.
        /// </summary>
        public BinauralAdjustment BinauralVolumeControlAdjustment
        {
            get { return m_binVolumeControlAdjustment; }
            set { m_binVolumeControlAdjustment = value; }
        }

        #region Undo Implementation
        public byte[] SerializeForUndo()
        {
            return null;
        }

        public void DeserializeIntoForUndo(byte[] blobState)
        {
        }

        public void DeserializeIntoForUndo(byte[] blobState, bool skipSelfDiagnosis)
        {
        }

        /// <summary>  
        /// Gets the unique object instance ID.
        /// </summary>  
        /// <value>  
        /// The unique object instance ID.
        /// </value>
        private Guid m_UniqueObjectInstanceID;
        public Guid UniqueObjectInstanceID { get { return m_UniqueObjectInstanceID; } }

        public event UndoTransationEventHandler UndoTransactionEnd;
        public event UndoTransationEventHandler UndoTransationBegin;
        public event EventHandler UndoTransactionAbort;
        private void dummy2() { var x = UndoTransactionAbort == null; }

        public event EventHandler UndoTransactionRollBack;
        private void dummy() { var x = UndoTransactionRollBack == null; }
        #endregion
    }
}
