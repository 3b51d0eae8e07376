using System;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    /// <summary>
    /// Provides undo redo functionality
    /// </summary>
    public interface IUndoService
    {
        #region Properties

        /// <summary>
        /// Indicates if there are items in the undo stack other than the most recent
        /// </summary>
        bool UndoItemsExist
        {
            // True only when the undo stack holds more than the most recent item, so a stack with
            // a single entry reads false.
            get;
        }

        /// <summary>
        /// Indicates if there are items in the redo stack
        /// </summary>
        bool RedoItemsExist
        {
            get;
        }

        /// <summary>
        /// Indicates if the undo process is currently in progress
        /// </summary>
        bool IsUndoInProcess
        {
            // Lets handlers tell changes made by undo from changes made by the user.
            get;
        }

        /// <summary>
        /// Indicates if the redo process is currently in progress
        /// </summary>
        bool IsRedoInProcess
        {
            // Lets handlers tell changes made by redo from changes made by the user.
            get;
        }

        #endregion Properties

        #region Events

        /// <summary>
        /// Occurs when undo items are added to or removed from the stack
        /// </summary>
        event EventHandler UndoStackChanged;
        
        /// <summary>
        /// Occurs when redo items are added to or removed from the stack
        /// </summary>
        event EventHandler RedoStackChanged;

        #endregion Events

        #region Methods

        /// <summary>
        /// Will apply all transactions from the top of the undo stack down to the item with the matching index
        /// </summary>
        /// <param name="index">Index of the item in the transaction description list</param>        
        void Undo(int index);

        /// <summary>
        /// Will apply all transactions from the top of the redo stack down to the item with the matching index
        /// </summary>
        /// <param name="index">Index of the item in the transaction description list</param>        
        void Redo(int index);

        #endregion Methods
    }
}
