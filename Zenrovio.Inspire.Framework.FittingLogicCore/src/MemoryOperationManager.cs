using log4net;
using log4net.Util;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Used for Copy and Move of the memories, and for link and unlink of an
    /// environment pairs. The Real operation on the memory
    /// is preformed in the feature helper, and instrument list.Therefore, the idea
    /// of this class is to keep the logic only in one place (eventhough we have
    /// two feature, StdProgram and DiagProgram, it is not separated into
    /// two classes, but one class, so that we don't write the logic more than once.
    /// </summary>
    public class MemoryOperationManager
    {
        #region Private Fields

        private EnvironmentManager _EnvironmentManager;
        private IAudiologyInstrument _RightInstrument;
        private IAudiologyInstrument _LeftInstrument;

        private WeakMulticastDelegate<EventHandler> _MemoryCountChanged;
        private WeakMulticastDelegate<EventHandler> _LinkedMemoriesChanged;
        private WeakMulticastDelegate<MemoryEnvironmentChangeFailureHandler>
                        _MemoryEnvironmentChangeFailure;

        /// <summary>
        /// Keyed by memory index. Each table holds one MemoryOperationItem per index present on
        /// either instrument, and is rebuilt from scratch whenever the memory count or linked set
        /// changes.
        /// </summary>
        private Hashtable _MemoryLinkItemTable = new Hashtable(3);
        private Hashtable _MemoryCopyItemTable = new Hashtable(3);
        private Hashtable _MemoryMoveItemTable = new Hashtable(3);

        /// <summary>
        /// Indices that public operations accept. It is refreshed only in ResetMemoryCount, so it
        /// stays empty until the environment manager first reports a count change.
        /// </summary>
        private List<int> _visibleMemoryIndexList = new List<int>();

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// The manager holds no instruments until Reset is called. Until then the item tables and
        /// the visible index list are empty.
        /// </summary>
        public MemoryOperationManager()
        {
            _EnvironmentManager = new EnvironmentManager();

            // When we reset the environment, as a result we may add or delete memory
            _EnvironmentManager.MemoryCountChanged +=
                            new EventHandler(EnvironmentManager_MemoryCountChanged);
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// One of the two instruments may be null for a single ear fitting. Passing both as null
        /// throws before any state changes.
        /// </summary>
        public void Reset(IAudiologyInstrument rightInstrument,
                                                IAudiologyInstrument leftInstrument)
        {
            if (rightInstrument == null && leftInstrument == null)
            {
                throw new ArgumentException("At least one instrument must be passed.");
            }

            // Handlers are detached from the old instruments before the fields are overwritten.
            // Otherwise the previous pair would keep raising LinkedMemoriesChanged into this
            // manager.
            UnbindFromExistingInstruments();

            _RightInstrument = rightInstrument;
            _LeftInstrument = leftInstrument;

            // This may raise MemoryCountChanged and rebuild every table, so the instrument fields
            // must already hold the new pair at this point.
            _EnvironmentManager.Reset(rightInstrument, leftInstrument);

            // Subscribing after the environment reset means link changes made during that reset do
            // not trigger a second rebuild of the link table.
            BindToInstruments();
        }

        #endregion Public Methods

        #region Private Methods

        private void BindToInstruments()
        {
            if (_RightInstrument != null)
            {
                _RightInstrument.Memories.LinkedMemories.LinkedMemoriesChanged += memory_LinkedMemoriesChanged;
            }

            if (_LeftInstrument != null)
            {
                _LeftInstrument.Memories.LinkedMemories.LinkedMemoriesChanged += memory_LinkedMemoriesChanged;
            }
        }

        private void UnbindFromExistingInstruments()
        {
            if (_RightInstrument != null)
            {
                _RightInstrument.Memories.LinkedMemories.LinkedMemoriesChanged -= memory_LinkedMemoriesChanged;
            }

            if (_LeftInstrument != null)
            {
                _LeftInstrument.Memories.LinkedMemories.LinkedMemoriesChanged -= memory_LinkedMemoriesChanged;
            }
        }

        /// <summary>
        /// Event is fired any time the memory count changes.
        /// </summary>
        private void ResetMemoryCount()
        {
            // The visible index list must be recomputed before the tables are rebuilt, because
            // callers validate indices against this list.
            _visibleMemoryIndexList = MemoriesUtils.GetVisibleMemoryIndicesForAllInstruments(_RightInstrument, _LeftInstrument);
            // The link event is suppressed here and raised once at the end, after the count event,
            // so listeners see a consistent count before the link state.
            ResetLinkCollection(true);
            ResetCopyMoveCollections();

            if (_MemoryCountChanged != null)
            {
                _MemoryCountChanged.Invoke(this, EventArgs.Empty);
            }
            FireLinkedMemoriesChangedEvent();
        }

        /// <summary>
        /// Rebuilds the link table from the instruments' LinkedMemories. Pass preventEventFire as
        /// true when the caller raises LinkedMemoriesChanged itself.
        /// </summary>
        private void ResetLinkCollection(bool preventEventFire)
        {
            if (_RightInstrument != null && _LeftInstrument == null)
            {
                CreateMemoryLinkItemsForSingleSide(_RightInstrument, Side.Right);
            }
            else if (_RightInstrument == null && _LeftInstrument != null)
            {
                CreateMemoryLinkItemsForSingleSide(_LeftInstrument, Side.Left);
            }
            else
            {
                // This branch is also reached when both instruments are null. Reset rules that
                // case out, but a rebuild before the first Reset would dereference null.
                CreateMemoryLinkItemsForBinaural(_RightInstrument, _LeftInstrument);
            }

            if (!preventEventFire)
            {
                FireLinkedMemoriesChangedEvent();
            }
        }

        private void ResetCopyMoveCollections()
        {
            if (_RightInstrument != null && _LeftInstrument == null)
            {
                CreateMemoryCopyItemsForSingleSide(_RightInstrument, Side.Right);
                CreateMemoryMoveItemsForSingleSide(_RightInstrument, Side.Right);
            }
            else if (_RightInstrument == null && _LeftInstrument != null)
            {
                CreateMemoryCopyItemsForSingleSide(_LeftInstrument, Side.Left);
                CreateMemoryMoveItemsForSingleSide(_LeftInstrument, Side.Left);
            }
            else
            {
            	CreateMemoryCopyItemsBinarual(_RightInstrument, _LeftInstrument);
                CreateMemoryMoveItemsBinarual(_RightInstrument, _LeftInstrument);
            }
        }

        private void EnvironmentManager_MemoryCountChanged(object sender, EventArgs e)
        {
            ResetMemoryCount();
        }

        private void memory_LinkedMemoriesChanged(object sender, EventArgs e)
        {
            ResetLinkCollection(false);
        }

        /// <summary>
        /// Creates a collection to be used for all operations that require
        /// such collection.
        /// </summary>
        /// <param name="instrument"></param>
        private void CreateMemoryLinkItemsForSingleSide(IAudiologyInstrument instrument, Side instrumentSide)
        {
            // Clearing first is required because Hashtable.Add throws on a duplicate index.
            _MemoryLinkItemTable.Clear();

            foreach (IMemory memory in instrument.Memories)
            {
                // SelectedSide records which ears currently have this memory linked. Neither means
                // it is unlinked on this instrument.
                Side selectedSide = Side.None;

                if (instrument.Memories.LinkedMemories.Contains(memory))
                {
                    selectedSide = instrumentSide;
                }

                _MemoryLinkItemTable.Add(memory.MemoryIndex, new MemoryOperationItem(selectedSide, instrumentSide, memory.MemoryIndex));
            }
        }

        /// <summary>
        /// The right side is built first and then the left is merged into it. For example, index 2
        /// linked only on the right and present on both becomes Supported Both, Selected Right.
        /// </summary>
        private void CreateMemoryLinkItemsForBinaural(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument)
        {
            // Create the right side
            CreateMemoryLinkItemsForSingleSide(rightInstrument, Side.Right);

            foreach (IMemory memory in leftInstrument.Memories)
            {
                MemoryOperationItem item;
                // Indices shared by both ears are merged into a single item rather than added
                // twice.
                if (_MemoryLinkItemTable.Contains(memory.MemoryIndex))
                {
                    // We are updating an item that already exists
                    item = (MemoryOperationItem)_MemoryLinkItemTable[memory.MemoryIndex];
                    item.SupportedSide = Side.Both;
                }
                else
                {
                    // This is a new item. Don't think we would every get here though...
                    item = new MemoryOperationItem(Side.None, Side.Left, memory.MemoryIndex);
                    _MemoryLinkItemTable.Add(memory.MemoryIndex, item);
                }

                if (leftInstrument.Memories.LinkedMemories.Contains(memory))
                {
                    // SelectedSide can only be Right or Neither here, because it was set during
                    // the right side pass.
                    if (item.SelectedSide == Side.Right)
                    {
                        // If right side was previously selected, change to both.
                        item.SelectedSide = Side.Both;
                    }
                    else
                    {
                        item.SelectedSide = Side.Left;
                    }
                }
            }
        }

        /// <summary>
        /// Creates collection that will be used for a copy operation for a
        /// sinle ear situation. Since this is a single ear situation, you
        /// can either copy or not, so there is no SelectedSide property
        /// </summary>
        private void CreateMemoryCopyItemsForSingleSide(IAudiologyInstrument instrument, Side instrumentSide)
        {
            _MemoryCopyItemTable.Clear();

            foreach (IMemory memory in instrument.Memories)
            {
                _MemoryCopyItemTable.Add(memory.MemoryIndex, new MemoryOperationItem(Side.None, instrumentSide, memory.MemoryIndex));
            }
        }

        /// <summary>
        /// Copy and move items start unselected. Only SupportedSide is merged, to Both when the
        /// index exists on both ears.
        /// </summary>
        private void CreateMemoryCopyItemsBinarual(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument)
        {
            CreateMemoryCopyItemsForSingleSide(rightInstrument, Side.Right);

            foreach (IMemory memory in leftInstrument.Memories)
            {
                if (_MemoryCopyItemTable.Contains(memory.MemoryIndex))
                {
                    ((MemoryOperationItem)(_MemoryCopyItemTable[memory.MemoryIndex])).SupportedSide = Side.Both;
                }
                else
                {
                    _MemoryCopyItemTable.Add(memory.MemoryIndex, new MemoryOperationItem(Side.None, Side.Left, memory.MemoryIndex));
                }
            }
        }

        /// <summary>
        /// Creates collection for move, for one ear. See notes in CreateMemoryCopyItemsForSingleSide()
        /// </summary>
        private void CreateMemoryMoveItemsForSingleSide(IAudiologyInstrument instrument, Side instrumentSide)
        {
            _MemoryMoveItemTable.Clear();

            foreach (IMemory memory in instrument.Memories)
            {
                _MemoryMoveItemTable.Add(memory.MemoryIndex, new MemoryOperationItem(Side.None, instrumentSide, memory.MemoryIndex));
            }
        }

        /// <summary>
        /// Creates collection for move, for two ears. See notes in CreateMemoryCopyItemsForSingleSide()
        /// </summary>
        private void CreateMemoryMoveItemsBinarual(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument)
        {
            CreateMemoryMoveItemsForSingleSide(rightInstrument, Side.Right);

            foreach (IMemory memory in leftInstrument.Memories)
            {
                if (_MemoryMoveItemTable.Contains(memory.MemoryIndex))
                {
                    ((MemoryOperationItem)(_MemoryMoveItemTable[memory.MemoryIndex])).SupportedSide = Side.Both;
                }
                else
                {
                    _MemoryMoveItemTable.Add(memory.MemoryIndex, new MemoryOperationItem(Side.None, Side.Left, memory.MemoryIndex));
                }
            }
        }

        /// <summary>
        /// Determines if item side indicates that it is needed to apply an operation
        /// (Copy/Move) to the right side of the binarual pair.Then, it also
        /// determines if the particuler Right instrument has memory at the
        /// given index.
        /// </summary>
        private bool IsValidForRightInstrument(Side side, Int32 memoryIndex)
        {
            // A side that excludes the right ear yields false rather than an error. The exception
            // is raised only when the right ear is requested but absent.
            Boolean isValid = false;

            if (side == Side.Right || side == Side.Both)
            {
                if (_RightInstrument == null)
                {
                    throw new AudiologyException("Right Instrument is null");
                }

                isValid = _RightInstrument.Memories.ContainsVisibleMemoryIndex(memoryIndex);
            }

            return isValid;
        }

        /// <summary>
        /// Determines if item side indicates that it is needed to apply an operation
        /// (Copy/Move) to the left side of the binarual pair.Then, it also
        /// determines if the particuler left instrument has memory at the
        /// given index.
        /// </summary>
        private bool IsValidForLeftInstrument(Side side, Int32 memoryIndex)
        {
            // Mirrors IsValidForRightInstrument for the left ear.
            Boolean isValid = false;

            if (side == Side.Left || side == Side.Both)
            {
                if (_LeftInstrument == null)
                {
                    throw new AudiologyException("Left Instrument is null");
                }

                isValid = _LeftInstrument.Memories.ContainsVisibleMemoryIndex(memoryIndex);
            }

            return isValid;
        }

        /// <summary>
        /// Method helps to validate that the memoryIndex is a valid item.
        /// If it is not valid, the exception is thrown with a passed
        /// parameter name as a parameter.This parameter name ideally is a name
        /// of original method callee that requires memoryIndex as a parameter.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        private void InsureValidMemoryIndex(Int32 memoryIndex,
                                            String originalParameterName)
        {
            // Validation uses the visible index list, not the item tables. An index missing from
            // the list throws ArgumentOutOfRangeException naming the caller's parameter.
            if (!_visibleMemoryIndexList.Contains(memoryIndex))
            {
                throw new ArgumentOutOfRangeException(originalParameterName,
                                                      memoryIndex,
                                                      "InsureValidMemoryIndex() failed. Invalid memory index: " + memoryIndex.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Determines if operation should be applied to right and left
        /// instrument with the specified source and destination memory
        /// indexes.
        /// </summary>
        private Boolean IsBinauralOperation(MemoryOperationItem sourceMemoryItem,
                                            MemoryOperationItem destMemoryItem,
                                            Int32 sourceMemoryIndex,
                                            Int32 destMemoryIndex)
        {
            // True only when both source and destination qualify on both ears. For example, if the
            // source's SupportedSide is Right, the first left check returns false and the
            // operation is not treated as binaural.
            return IsValidForLeftInstrument(sourceMemoryItem.SupportedSide, sourceMemoryIndex) &&
                    IsValidForLeftInstrument(destMemoryItem.SupportedSide, destMemoryIndex) &&
                    IsValidForRightInstrument(sourceMemoryItem.SupportedSide, sourceMemoryIndex) &&
                    IsValidForRightInstrument(destMemoryItem.SupportedSide, destMemoryIndex);
        }
        #endregion Private Methods

        #region Public Properties

        /// <summary>
        /// Link / unlink memory at the specified index.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public void LinkMemory(Int32 memoryIndex)
        {
            // After validation, the item lookup returns null if the index is not in the link
            // table, and reading SupportedSide would then throw.
            InsureValidMemoryIndex(memoryIndex, "memoryIndex");

            MemoryOperationItem item = (MemoryOperationItem)_MemoryLinkItemTable[memoryIndex];
            // Each case toggles the link state. A selected side is removed and an unselected one
            // is added. The table itself is updated later through the LinkedMemoriesChanged
            // handler.
            switch (item.SupportedSide)
            {
                case Side.Right:
                    if (item.SelectedSide == Side.Right)
                    {
                        _RightInstrument.Memories.LinkedMemories.Remove(_RightInstrument.GetMemory(memoryIndex));
                    }
                    else
                    {
                        _RightInstrument.Memories.LinkedMemories.Add(_RightInstrument.GetMemory(memoryIndex));
                    }
                    break;

                case Side.Left:
                    if (item.SelectedSide == Side.Left)
                    {
                        _LeftInstrument.Memories.LinkedMemories.Remove(_LeftInstrument.GetMemory(memoryIndex));
                    }
                    else
                    {
                        _LeftInstrument.Memories.LinkedMemories.Add(_LeftInstrument.GetMemory(memoryIndex));
                    }
                    break;

                case Side.Both:
                    // The usual and most complicated case
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringEnums.InspireStringKeys.LinkMemory_Undo_Description), Side.Both);

                    try
                    {
                        switch (item.SelectedSide)
                        {
                            case Side.Both:
                                _RightInstrument.Memories.LinkedMemories.Remove(_RightInstrument.GetMemory(memoryIndex));
                                _LeftInstrument.Memories.LinkedMemories.Remove(_LeftInstrument.GetMemory(memoryIndex));
                                break;

                            case Side.None:
                                // We are linking, so add to both instruments
                                _RightInstrument.Memories.LinkedMemories.Add(_RightInstrument.GetMemory(memoryIndex));
                                _LeftInstrument.Memories.LinkedMemories.Add(_LeftInstrument.GetMemory(memoryIndex));
                                break;

                            // With only the left side linked, clicking unlinks it. The result is
                            // Neither rather than linking the right ear.
                            case Side.Left:
                                // We are unlinking from the left, so remove from left only
                                _LeftInstrument.Memories.LinkedMemories.Remove(_LeftInstrument.GetMemory(memoryIndex));
                                break;

                            case Side.Right:
                                // We are unlinking from the right, so remove from right only
                                _RightInstrument.Memories.LinkedMemories.Remove(_RightInstrument.GetMemory(memoryIndex));
                                break;
                        }
                    }
                    finally
                    {
                        GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                    }
                    break;
            }
        }

        /// <summary>
        /// Copies memory at the intem with sourceMemoryIndex to the item
        /// that has index destMemoryIndex.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public void CopyMemory(Int32 sourceMemoryIndex, Int32 destMemoryIndex)
        {
            #region Get memory operaton items and check for errors

            InsureValidMemoryIndex(sourceMemoryIndex, "sourceMemoryIndex");
            InsureValidMemoryIndex(destMemoryIndex, "destMemoryIndex");

            MemoryOperationItem sourceMemoryItem = (MemoryOperationItem)_MemoryCopyItemTable[sourceMemoryIndex];
            MemoryOperationItem destMemoryItem = (MemoryOperationItem)_MemoryCopyItemTable[destMemoryIndex];

            // The undo transaction is opened only when both ears take part, so a single ear copy
            // is recorded without grouping.
            Boolean isBinaural = IsBinauralOperation(sourceMemoryItem, destMemoryItem, sourceMemoryIndex, destMemoryIndex);
            #endregion Get memory operaton items and check for errors

            if (isBinaural)
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringEnums.InspireStringKeys.CopyMemory_Undo_Description), Side.Both);
            }

            // These strings will hold any environment change failure error message
            String leftError = string.Empty;
            String rightError = string.Empty;

            try
            {
                #region Perform the operation on the target instruments

                // Perform the operations...
                if (IsValidForLeftInstrument(sourceMemoryItem.SupportedSide, sourceMemoryIndex) &&
                    IsValidForLeftInstrument(destMemoryItem.SupportedSide, destMemoryIndex))
                {
                    try
                    {
                        _LeftInstrument.Memories.Copy(sourceMemoryIndex, destMemoryIndex);
                    }
                    catch (CopyMoveMemoryException ex)
                    {
                        leftError = ex.Message;
                    }
                }

                if (IsValidForRightInstrument(sourceMemoryItem.SupportedSide, sourceMemoryIndex) &&
                    IsValidForRightInstrument(destMemoryItem.SupportedSide, destMemoryIndex))
                {
                    try
                    {
                        _RightInstrument.Memories.Copy(sourceMemoryIndex, destMemoryIndex);
                    }
                    catch (CopyMoveMemoryException ex)
                    {
                        rightError = ex.Message;
                    }
                }

                #endregion Perform the operation on the target instruments
            }
            finally
            {
                if (isBinaural)
                {
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                }
            }

            // If we have an error message, let listeners know
            if (leftError != string.Empty || rightError != string.Empty)
            {
                if (_MemoryEnvironmentChangeFailure != null)
                {
                    _MemoryEnvironmentChangeFailure.Invoke(this, new MemoryEnvironmentChangeFailureEventArgs(rightError, leftError));
                }
            }
        }

        /// <summary>
        /// Moves memory at the intem with sourceMemoryIndex to the item
        /// that has index destMemoryIndex.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public void MoveMemory(Int32 sourceMemoryIndex, Int32 destMemoryIndex)
        {
            #region Get memory operaton items and check for errors

            InsureValidMemoryIndex(sourceMemoryIndex, "sourceMemoryIndex");
            InsureValidMemoryIndex(destMemoryIndex, "destMemoryIndex");

            // If source and destination are the same we do not need to actually move anything.
            if (sourceMemoryIndex == destMemoryIndex)
            {
                return;
            }

            MemoryOperationItem sourceMemoryItem = (MemoryOperationItem)_MemoryMoveItemTable[sourceMemoryIndex];
            MemoryOperationItem destMemoryItem = (MemoryOperationItem)_MemoryMoveItemTable[destMemoryIndex];

            Boolean isBinaural = IsBinauralOperation(sourceMemoryItem, destMemoryItem, sourceMemoryIndex, destMemoryIndex);

            // These strings will hold any environment change failure error message
            String leftError = string.Empty;
            String rightError = string.Empty;

            if (isBinaural)
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringEnums.InspireStringKeys.MoveMemory_Undo_Description), Side.Both);
            }
            #endregion Get memory operaton items and check for errors

            try
            {
                #region Perform the operation on the target instruments

                // Perform the operations...
                if (IsValidForLeftInstrument(sourceMemoryItem.SupportedSide, sourceMemoryIndex) &&
                    IsValidForLeftInstrument(destMemoryItem.SupportedSide, destMemoryIndex))
                {
                    try
                    {
                        _LeftInstrument.Memories.Move(sourceMemoryIndex, destMemoryIndex);
                    }
                    catch (CopyMoveMemoryException ex)
                    {
                        leftError = ex.Message;
                    }
                }

                if (IsValidForRightInstrument(sourceMemoryItem.SupportedSide, sourceMemoryIndex) &&
                    IsValidForRightInstrument(destMemoryItem.SupportedSide, destMemoryIndex))
                {
                    try
                    {
                        _RightInstrument.Memories.Move(sourceMemoryIndex, destMemoryIndex);
                    }
                    catch (CopyMoveMemoryException ex)
                    {
                        rightError = ex.Message;
                    }
                }

                #endregion Perform the operation on the target instruments
            }
            finally
            {
                // Undo after both instruments have been moved
                if (isBinaural)
                {
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                }
            }

            // If we have an error message, let listeners know
            if (leftError != string.Empty || rightError != string.Empty)
            {
                if (_MemoryEnvironmentChangeFailure != null)
                {
                    _MemoryEnvironmentChangeFailure.Invoke(this, new MemoryEnvironmentChangeFailureEventArgs(rightError, leftError));
                }
            }
        }

        /// <summary>
        /// Returns null for an index not in the table. The same applies to the copy and move
        /// getters.
        /// </summary>
        public MemoryOperationItem GetMemoryLinkItem(Int32 memoryIndex)
        {
            return (MemoryOperationItem)_MemoryLinkItemTable[memoryIndex];
        }

        public MemoryOperationItem GetMemoryCopyItem(Int32 memoryIndex)
        {
            return (MemoryOperationItem)_MemoryCopyItemTable[memoryIndex];
        }

        public MemoryOperationItem GetMemoryMoveItem(Int32 memoryIndex)
        {
            return (MemoryOperationItem)_MemoryMoveItemTable[memoryIndex];
        }

        /// <summary>
        /// The live list is returned, not a copy. ResetMemoryCount replaces the list rather than
        /// changing it in place.
        /// </summary>
        public List<int> VisibleMemoryIndexList
	    {
		    get { return _visibleMemoryIndexList; }
	    }

        public EnvironmentManager EnvironmentManager
        {
            get { return _EnvironmentManager; }
        }

        #endregion Public Properties

        #region Public Events

        /// <summary>
        /// Subscribers are held through WeakMulticastDelegate, so the manager does not keep
        /// listeners alive.
        /// </summary>
        [WeakEvent("_MemoryCountChanged")]
        public event EventHandler MemoryCountChanged
        {
            add
            {
                WeakMulticastDelegate<EventHandler>.Add(ref _MemoryCountChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler>.Remove(ref _MemoryCountChanged, value);
            }
        }

        [WeakEvent("_LinkedMemoriesChanged")]
        public event EventHandler LinkedMemoriesChanged
        {
            add
            {
                WeakMulticastDelegate<EventHandler>.Add(ref _LinkedMemoriesChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler>.Remove(ref _LinkedMemoriesChanged, value);
            }
        }
        private void FireLinkedMemoriesChangedEvent()
        {
            if (_LinkedMemoriesChanged != null)
            {
                _LinkedMemoriesChanged.Invoke(this, EventArgs.Empty);
            }
        }

        public delegate void MemoryEnvironmentChangeFailureHandler(object sender, MemoryEnvironmentChangeFailureEventArgs e);

        [WeakEvent("_MemoryEnvironmentChangeFailure")]
        public event MemoryEnvironmentChangeFailureHandler MemoryEnvironmentChangeFailure
        {
            add
            {
                WeakMulticastDelegate<MemoryEnvironmentChangeFailureHandler>.Add(ref _MemoryEnvironmentChangeFailure, value);
            }
            remove
            {
                WeakMulticastDelegate<MemoryEnvironmentChangeFailureHandler>.Remove(ref _MemoryEnvironmentChangeFailure, value);
            }
        }

        #endregion Public Events
    }
}
