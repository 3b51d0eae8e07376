/*
 * Declares the contract for an undo/redo manager that exposes an undo stack and a redo stack of
 * UndoRedoStackItem, undo and redo calls that take a stack index, transaction calls keyed by text
 * and Side, and events raised for stack and ignore-flag changes.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Undo
{
    public interface IUndoManager : IDisposable
    {
        event EventHandler UndoStackChanged;

        event EventHandler RedoStackChanged;

        event EventHandler IgnoreAllTransactionsChanged;

        UndoItemsToTrack UndoItemsToTrack { get; }

        UndoRedoStack UndoStack { get; }

        UndoRedoStack RedoStack { get; }

        bool UndoRedoOperationInProgress { get; }

        bool IgnoreAllTransactions { set; get; }

        void ClearStacks();

        void Undo(int stackIndex);

        void Redo(int stackIndex);

        void ReserializeForUndo(IReserializableUndoItem undoItemToReserialize);

        void UndoWithoutRedo(int stackIndex);

        void UndoTransactionBegin(string undoRedoText, Side side);

        /// <summary>
        /// Parameter order here is side then text, the reverse of UndoTransactionBegin.
        /// </summary>
        void UndoTransactionEnd(Side side, string undoRedoText);

        void UndoTransactionEnd();

        void UndoTransactionRollBack();

        void UndoTransactionAbort();

        void PushCurrentStateOntoUndoStack(bool fireEvents, string undoText, Side side);

        void SetIgnoreAllTransactionsWithoutFiringEvent(bool ignore);

        string ConvertUndoFileForEmail(string filename);
    }
}
