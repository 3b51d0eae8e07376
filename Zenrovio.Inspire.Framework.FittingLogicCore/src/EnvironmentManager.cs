using System;
using System.Collections;
using System.Collections.Generic;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// This is the managing logic for the It! Product Memory Environment System.
    /// </summary>
    public class EnvironmentManager
    {
        #region Data Members

        protected IAudiologyInstrument _RightInstrument;
        protected IAudiologyInstrument _LeftInstrument;

        //the first 5 positions correspond to the element index of the 
        //Voice Cap Style Position enum in the control
        private const int VC_TAP_POSITION = 0;
        private const int VC_SWEEP_POSITION = 1;
        private const int VC_MULTIMEMORY_POSITION = 2;
        private const int VC_DUALFUNCTION_POSITION = 3;
        private const int VC_NONE_POSITION = 4;

        private IEnvironmentChangeObserver _EnvironmentChangeObserver;
        private WeakMulticastDelegate<EventHandler> _EnvironmentListItemsChanged;
        private const String ENABLE_PUSH_AND_HOLD_CHANGE_MEMORIES_ADJ_NAME = "PushAndHoldSwitchMemoriesEnabled";
        private const String INCLUDE_LAST_MEMORY_IN_ROTATION_ADJ_NAME = "IncludeLastMemoryInRotation";
        private const String ENABLE_MT_ADJ_NAME = "EnableMT";
        private BooleanAdjustmentWrapper _IncludeLastMemoryInRotationWrapper = new BooleanInstrumentAdjustmentWrapper(INCLUDE_LAST_MEMORY_IN_ROTATION_ADJ_NAME);
        private BooleanAdjustmentWrapper _EnablePushAndHoldChangeMemoriesWrapper = new BooleanInstrumentAdjustmentWrapper(ENABLE_PUSH_AND_HOLD_CHANGE_MEMORIES_ADJ_NAME);
        private Dictionary<int, BooleanMemoryAdjustmentWrapper> _EnableMTWrapperList = new Dictionary<int, BooleanMemoryAdjustmentWrapper>();
        private SideHelper _CapSwitchSupportedSide = new SideHelper();
        protected IAudiologyInstrument GetInstrument(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    return _RightInstrument;
                case Side.Left:
                    return _LeftInstrument;
                default:
                    return null;
            }
        }

        private Hashtable _EnvironmentListItemTable = new Hashtable(3);

        private List<int> _allMemoryIndices = new List<int>();

        #endregion

        #region Constructors

        public EnvironmentManager()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// wrapper to access the IncludeLastMemoryInRotationAdjustment
        /// </summary>
        public BooleanAdjustmentWrapper IncludeLastMemoryInRotationWrapper
        {
            get { return _IncludeLastMemoryInRotationWrapper; }
        }

        /// <summary>
        /// wrapper to access the EnablePushAndHoldChangeMemoriesAdjustment
        /// </summary>
        public BooleanAdjustmentWrapper EnablePushAndHoldChangeMemoriesWrapper
        {
            get { return _EnablePushAndHoldChangeMemoriesWrapper; }
        }

        /// <summary>
        /// Retrieves a wrapper bound to an instrument which will adjust the value of the EnableMT adjustment.
        /// </summary>
        /// <param name="memoryIndex"></param>
        /// <returns></returns>
        public BooleanAdjustmentWrapper GetEnableMTWrapper(int memoryIndex)
        {
            return _EnableMTWrapperList[memoryIndex];
        }

        private BooleanAdjustmentWrapper GetLazilyCreatedEnableMTWrapper(int memoryIndex)
        {
            if (!_EnableMTWrapperList.ContainsKey(memoryIndex))
            {
                _EnableMTWrapperList.Add(memoryIndex, new BooleanMemoryAdjustmentWrapper(ENABLE_MT_ADJ_NAME, memoryIndex, true));
            }
            return _EnableMTWrapperList[memoryIndex];
        }

        #endregion

        #region Methods

        #region Lifespan Methods


        /// <summary>
        /// Resets the Environment System
        /// After this methods completes, the EnvironmentManager's state is restored
        /// and all List Items and other attributes are recalculated
        /// </summary>
        /// <param name="rightInstrument">the right side instrument, can't both sides be null</param>
        /// <param name="leftInstrument">the left side instrument, can't both sides be null</param>
        public void Reset(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument)
        {
            if (rightInstrument == null && leftInstrument == null)
            {
                throw new ArgumentException("At least one instrument must be passed.");
            }

            //Unbind from events and set the references to our instrument
            //to the passed in instruments
            UnbindFromExistingInstrument(Side.Right, _RightInstrument);
            UnbindFromExistingInstrument(Side.Left, _LeftInstrument);

            _RightInstrument = rightInstrument;
            _LeftInstrument = leftInstrument;

            //bind to ALR adjustment
            IncludeLastMemoryInRotationWrapper.BindToInstruments(_RightInstrument, _LeftInstrument);

            //bind to Push Button Enabled Adjustment
            EnablePushAndHoldChangeMemoriesWrapper.BindToInstruments(_RightInstrument, _LeftInstrument);

            ResetMemoryCount();
            ResetEnvironmentLists();

            //bind to each MT adjustment
            foreach (int memoryIndex in _allMemoryIndices)
            {
                GetLazilyCreatedEnableMTWrapper(memoryIndex).BindToInstruments(_RightInstrument, _LeftInstrument);
            }

            //bind to instrument to cap switch options as well logic to reset cap switch as necessary
            BindToInstrument(Side.Right, _RightInstrument);
            BindToInstrument(Side.Left, _LeftInstrument);


        }

        #region CapSwitch Limitation Logic

        /// <summary>
        /// Binds to the instrument's memory environment and linked memories change events, and, when the
        /// instrument supports a cap switch, to the adjustments whose position changes affect the memory environment.
        /// </summary>
        /// <param name="side"></param>
        /// <param name="instrument"></param>
        private void BindToInstrument(Side side, IAudiologyInstrument instrument)
        {
            // Clears any earlier cap-switch mark for this side first, so a null instrument, or one
            // without the cap-switch feature, leaves the side unsupported.
            _CapSwitchSupportedSide.Remove(side);

            if (instrument != null)
            {
                foreach (IMemory memory in instrument.Memories)
                {
                    // Every memory change on either side rebuilds all environment lists through
                    // memory_MemoryEnvironmentChanged.
                    memory.MemoryEnvironmentChanged += new MemoryEnvironmentChangeEventHandler(memory_MemoryEnvironmentChanged);
                }

                instrument.Memories.LinkedMemories.LinkedMemoriesChanged += new EventHandler(memory_LinkedMemoriesChanged);

                if (instrument.Definition.SupportsCircuitFeature(CircuitFeatures.CapSwitch))
                {
                    // Both adjustments are bound only when the definition reports the cap-switch
                    // feature, and UnbindFromExistingInstrument checks the same condition so the
                    // handlers come off in pairs.
                    BindToAdjustmentWhosePositionChangeAffectsMemoryEnvironment(instrument, "DTMFVolumeControlEnabled", true);

                    //bind to position change so that we can capture when someone attempts to change to unsupported mode
                    BindToAdjustmentWhosePositionChangeAffectsMemoryEnvironment(instrument, "CapSwitchMode", true);

                    // Only sides marked here are checked by
                    // InsureCapSwitchAdjustmentReadyForEnvironmentChange before an environment
                    // change.
                    _CapSwitchSupportedSide.Add(side);
                }
            }
        }

        private void UnbindFromExistingInstrument(Side side, IAudiologyInstrument instrument)
        {

            //remove the handlers
            if (instrument != null)
            {
                //remove the handler to the memory enviromnent change event
                foreach (IMemory memory in instrument.Memories)
                {
                    // Removing a newly built delegate works because delegates are equal when they
                    // share the same target and method.
                    memory.MemoryEnvironmentChanged -= new MemoryEnvironmentChangeEventHandler(memory_MemoryEnvironmentChanged);
                }

                instrument.Memories.LinkedMemories.LinkedMemoriesChanged -= new EventHandler(memory_LinkedMemoriesChanged);

                if (instrument.Definition.SupportsCircuitFeature(CircuitFeatures.CapSwitch))
                {
                    BindToAdjustmentWhosePositionChangeAffectsMemoryEnvironment(instrument, "DTMFVolumeControlEnabled", false);

                    //unbind from the position change of the cap switch mode
                    BindToAdjustmentWhosePositionChangeAffectsMemoryEnvironment(instrument, "CapSwitchMode", false);
                }
            }
            // Runs even when the instrument is null, so a side that is dropped never keeps its
            // cap-switch mark.
            _CapSwitchSupportedSide.Remove(side);
        }

        private void BindToAdjustmentWhosePositionChangeAffectsMemoryEnvironment(IAudiologyInstrument instrument, string adjustmentName, bool bind)
        {
            // A missing adjustment is skipped without error, so an instrument may lack either
            // name.
            if (instrument.Adjustments.ContainsKey(adjustmentName))
            {
                if (bind)
                {
                    instrument.Adjustments[adjustmentName].PositionChangeAttempted += new AdjustmentPositionChangeAttemptedEventHandler(MemoryEnvironmentAffectingAdjustment_PositionChangeAttempted);
                }
                else
                {
                    instrument.Adjustments[adjustmentName].PositionChangeAttempted -= new AdjustmentPositionChangeAttemptedEventHandler(MemoryEnvironmentAffectingAdjustment_PositionChangeAttempted);
                }
            }
        }

        /// <summary>
        /// Reset our list items in memory environments if something that affects our memory environment changes.
        /// Note: this could prove to be too broad -- but it is better to do this (than not doing it) and then 
        /// needing to diagnose and repair changes that unexpectedly affect them.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MemoryEnvironmentAffectingAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Fires on every attempted position change, including attempts that are later refused,
            // so the lists are rebuilt even when the value stays the same.
            ResetEnvironmentLists();
        }

        /// <summary>
        /// Updates the CapSwitch adjustment on an instrument as necessary if a change in environment is 
        /// causing DTMF volume control to be disabled.
        /// </summary>
        /// <param name="side"></param>
        /// <returns>true if the cap switch mode was changed on any side</returns>
        private bool InsureCapSwitchAdjustmentReadyForEnvironmentChange(Side side)
        {
            bool capSwitchModeChanged = false;

            // Only sides that are both requested and marked as cap-switch capable are checked, for
            // example Binaural requested with only Right capable checks only Right.
            SideHelper capSwitchEnvironmentChangingSide = new SideHelper(_CapSwitchSupportedSide.GetIntersection(side));

            foreach (Side instrumentSide in capSwitchEnvironmentChangingSide.SingleSideIterator)
            {
                IAudiologyInstrument instrument = GetInstrument(instrumentSide);

                // The mode is forced only when DTMF volume control is missing or at position 0.
                if (instrument.Adjustments["DTMFVolumeControlEnabled"] == null || instrument.Adjustments["DTMFVolumeControlEnabled"].Position == 0)
                {
                    int position = instrument.Adjustments["CapSwitchMode"].Position;
                    // Tap and sweep move to dual function and none moves to multi-memory;
                    // multi-memory and dual function are left as they are and report no change.
                    switch (position)
                    {
                        case VC_TAP_POSITION:
                        case VC_SWEEP_POSITION:
                            instrument.Adjustments["CapSwitchMode"].Position = VC_DUALFUNCTION_POSITION;
                            capSwitchModeChanged = true;
                            break;
                        case VC_NONE_POSITION:
                            instrument.Adjustments["CapSwitchMode"].Position = VC_MULTIMEMORY_POSITION;
                            capSwitchModeChanged = true;
                            break;
                    }
                }
            }

            // True when any side's mode was written, so the caller knows an environment change is
            // needed after the mode change.
            return capSwitchModeChanged;
        }


        #endregion

        #endregion

        #region EnvironmentChangeObserver

        /// <summary>
        /// Sets and gets the IEnvironmentChangeObserver, this is asked whether an attempted
        /// environment change can be completed.
        /// </summary>
        public IEnvironmentChangeObserver EnvironmentChangeObserver
        {
            get { return _EnvironmentChangeObserver; }
            set { _EnvironmentChangeObserver = value; }
        }

        #endregion

        #region EnvironmentListItems

        private void ResetMemoryCount()
        {
            // Replaces the list rather than editing it in place, so a caller holding the old
            // AllMemoryIndices list keeps the stale copy.
            _allMemoryIndices = MemoriesUtils.GetVisibleMemoryIndicesForAllInstruments(_RightInstrument, _LeftInstrument);

            foreach (int memoryIndex in _allMemoryIndices)
            {
                // Wrappers are only added, never removed, so indices that drop out keep their
                // wrapper and stay reachable through GetEnableMTWrapper.
                GetLazilyCreatedEnableMTWrapper(memoryIndex);
            }

            if (_MemoryCountChanged != null)
            {
                _MemoryCountChanged.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Completely resets the environment system, rebuilds the environment lists, does not attempt to 
        /// preserve any aspect of the current state.
        /// Should always be called when an instrument is bound or unbound from the memory logic.
        /// </summary>
        private void ResetEnvironmentLists()
        {
            //clear the list of current EnvironmentListItems
            _EnvironmentListItemTable.Clear();

            //Create a list of EnvironmentListItem for each memory individually.
            if(_RightInstrument != null)
            {
                // When the right instrument is flagged this way the table stays empty and no
                // change event fires, even if a left instrument is present.
                if(_RightInstrument.NotProcessedDueToFactoryReset)
                {
                    return;
                }
                if (_LeftInstrument != null)
                {
                    // Both sides go through the merged build over _allMemoryIndices, so
                    // ResetMemoryCount must run before this in Reset.
                    CreateEnvironmentListItemsForBinaural(_RightInstrument, _LeftInstrument);
                }
                else
                {
                    CreateEnvironmentListItemsForSingleSide(_RightInstrument, Side.Right);
                }
            }
            else if(_LeftInstrument != null)
            {
                if(_LeftInstrument.NotProcessedDueToFactoryReset)
                {
                    return;
                }

                CreateEnvironmentListItemsForSingleSide(_LeftInstrument, Side.Left);
            }

            // Not reached on the factory-reset early returns, so listeners are told of no change
            // in those cases even though the table was cleared.
            this.OnResetEnvironmentLists();
        }

        protected virtual void OnResetEnvironmentLists()
        {
            if (_EnvironmentListItemsChanged != null)
            {
                _EnvironmentListItemsChanged.Invoke(this, EventArgs.Empty);
            }
        }

        private void CreateEnvironmentListItemsForSingleSide(IAudiologyInstrument instrument, Side instrumentSide)
        {
            //iterate the memories and create a list of environment list items for each memory.
            foreach (IMemory memory in instrument.Memories)
            {
                EnvironmentListItems environmentListItemsForMemory = null;

                environmentListItemsForMemory = new EnvironmentListItems();
                // Hashtable.Add throws on a duplicate key, so each memory index must appear only
                // once in instrument.Memories.
                _EnvironmentListItemTable.Add(memory.MemoryIndex, environmentListItemsForMemory);

                //get the current list of environments for the instrument
                EnvironmentItem[] environmentItemList = memory.GetEnvironmentList();

                // Walks the display order and keeps only environments the memory reports, so the
                // list follows display order and not the memory's own order.
                foreach (MemoryEnvironment environment in MemoryEnvironmentAdjustment.AllMemoryEnvironmentsInDisplayOrder)
                {
                    bool memoryEnvironmentIsInList = false;
                    int index = 0;
                    EnvironmentItem supportedMemoryEnvironment = null;
                    while (index < environmentItemList.Length && !memoryEnvironmentIsInList)
                    {
                        if (environmentItemList[index].MemoryEnvironment == environment)
                        {
                            memoryEnvironmentIsInList = true;
                            supportedMemoryEnvironment = environmentItemList[index];
                        }
                        index++;
                    }

                    if (memoryEnvironmentIsInList)
                    {
                        //determine if the given environment is currently selected for the memory
                        Side environmentIsSelectedForSide = Side.None;
                        if (memory.MemoryEnvironment == environment)
                        {
                            environmentIsSelectedForSide = instrumentSide;
                        }

                        //its kinda bogus, but we create these left and right strings to preserve the
                        //display semantics of the old EnvironmentListItem, this way the UI remains unchanged
                        string leftString = null;
                        string rightString = null;
                        // The right side's name goes into the left-text slot and the reverse for
                        // the left side; the binaural build uses the opposite mapping.
                        if (instrumentSide == Side.Right)
                        {
                            leftString = supportedMemoryEnvironment.Name;
                        }
                        else if (instrumentSide == Side.Left)
                        {
                            rightString = supportedMemoryEnvironment.Name;
                        }

                        environmentListItemsForMemory.Add(new EnvironmentListItem(environmentIsSelectedForSide, instrumentSide, leftString, rightString, supportedMemoryEnvironment));
                    }
                }
            }
        }

        protected bool IsMemoryAccessible(IAudiologyInstrument instrument, int memoryIndex)
        {
            if(instrument != null && instrument.GetMemory(memoryIndex) != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For Binaural. Given the instruments, create a list of EnvironmentListItems.
        /// an EnvironmentListItem maintains the two strings (left/right) for each environment and 
        /// which of them is currently selected. If an environment is supported on only one side,
        /// he other string is null.
        /// </summary>
        private void CreateEnvironmentListItemsForBinaural(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument)
        {
            // Memories present on only one side still get an entry; the other side simply adds
            // nothing to it.
            foreach (int memoryIndex in _allMemoryIndices)
            {

                EnvironmentListItems environmentListItemsForMemory = null;

                environmentListItemsForMemory = new EnvironmentListItems();
                _EnvironmentListItemTable.Add(memoryIndex, environmentListItemsForMemory);

                Hashtable workingMemoryEnvironmentItemList = new Hashtable();
                // Every enum value is set to null first, so a lookup for an environment that
                // neither side supports returns null.
                foreach (MemoryEnvironment item in Enum.GetValues(typeof(MemoryEnvironment)))
                {
                    workingMemoryEnvironmentItemList.Add(item, null);
                }

                //if theres a right memory for this memory index then get the list of environments
                if(IsMemoryAccessible(rightInstrument, memoryIndex))
                {
                    MemoryEnvironment rightMemoryEnvironment = rightInstrument.GetMemory(memoryIndex).MemoryEnvironment;
                    //get the current list of environments for the instrument
                    EnvironmentItem[] rightEnvironmentItemList = rightInstrument.GetMemory(memoryIndex).GetEnvironmentList();
                    //foreach right environment item, create a list item appropriate for its memory index selection and side selection
                    foreach (EnvironmentItem rightEnvironmentItem in rightEnvironmentItemList)
                    {
                        Side environmentIsSelectedForSide = Side.None;
                        if (rightMemoryEnvironment == rightEnvironmentItem.MemoryEnvironment)
                        {
                            environmentIsSelectedForSide = Side.Right;
                        }
                        // The right pass always runs first, so a non-null entry seen in the left
                        // pass must have come from the right side.
                        EnvironmentListItem item = new EnvironmentListItem(environmentIsSelectedForSide, Side.Right, rightEnvironmentItem.Name, null, rightEnvironmentItem);
                        workingMemoryEnvironmentItemList[rightEnvironmentItem.MemoryEnvironment] = item;
                    }
                }

                if(IsMemoryAccessible(leftInstrument, memoryIndex))
                {
                    MemoryEnvironment leftMemoryEnvironment = leftInstrument.GetMemory(memoryIndex).MemoryEnvironment;
                    EnvironmentItem[] leftEnvironmentItemList = leftInstrument.GetMemory(memoryIndex).GetEnvironmentList();
                    //foreach left environment item, create a list item appropriate for its memory index selection and side selection
                    foreach (EnvironmentItem leftEnvironmentItem in leftEnvironmentItemList)
                    {
                        //if theres a right item at this index, then retreive it and update 
                        EnvironmentListItem listItem = (EnvironmentListItem)workingMemoryEnvironmentItemList[leftEnvironmentItem.MemoryEnvironment];
                        
                        if (listItem != null)
                        {
                            // An environment found on both sides keeps the right side's
                            // EnvironmentItem; only the left text is added.
                            listItem.SupportedSide = Side.Binaural;
                            listItem.LeftText = leftEnvironmentItem.Name;
                        }
                        else
                        {
                            listItem = new EnvironmentListItem(Side.None, Side.Left, null, leftEnvironmentItem.Name, leftEnvironmentItem);
                            workingMemoryEnvironmentItemList[leftEnvironmentItem.MemoryEnvironment] = listItem;
                        }

                        if (leftMemoryEnvironment == leftEnvironmentItem.MemoryEnvironment)
                        {
                            // Selected on both sides gives Binaural; selected on the left only
                            // gives Left.
                            if (listItem.SelectedSide == Side.Right)
                            {
                                listItem.SelectedSide = Side.Binaural;
                            }
                            else
                            {
                                listItem.SelectedSide = Side.Left;
                            }
                        }
                    }
                }

                //now copy the list into the final order, the list is necessary to sustain the ui isses
                foreach (MemoryEnvironment environment in MemoryEnvironmentAdjustment.AllMemoryEnvironmentsInDisplayOrder)
                {
                    EnvironmentListItem item = (EnvironmentListItem)workingMemoryEnvironmentItemList[environment];
                    if (item != null)
                    {
                        environmentListItemsForMemory.Add(item);
                    }
                    //guarentee it wont get added again for this memory index
                    workingMemoryEnvironmentItemList.Remove(environment);
                }
            }
        }

        /// <summary>
        /// Retrieves the current list of EnvironmentListItems
        /// which reflects the current state of the environment
        /// </summary>
        /// <returns></returns>
        public EnvironmentListItems GetEnvironmentListItems(int memoryIndex)
        {
            // Returns null for an index that has no list, for example after a factory-reset early
            // return.
            return (EnvironmentListItems)_EnvironmentListItemTable[memoryIndex];
        }

        /// <summary>
        /// Fires when the list is updated
        /// </summary>
        [WeakEvent("_EnvironmentListItemsChanged")]
        public event EventHandler EnvironmentListItemsChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _EnvironmentListItemsChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _EnvironmentListItemsChanged, value); }
        }

        #endregion EnvironmentListItems

        #region Environment Setting

        /// <summary>
        /// Changes the Environment of the given memory on each instrument of the given side.
        /// </summary>
        /// <param name="memoryEnvironment">the environment to change to</param>
        public bool SetCurrentMemoryEnvironment(Side side, int memoryIndex, MemoryEnvironment memoryEnvironment, out Dictionary<Side, string> sideErrors)
        {
            // Errors are collected per side, so one side failing does not stop the other side from
            // being changed.
            sideErrors = new Dictionary<Side, string>();

            SideHelper affectedSide = new SideHelper(side);

            foreach(Side singleSide in affectedSide.SingleSideIterator)
            {
                try
                {
                    // Only CopyMoveMemoryException is caught; a null instrument or memory throws
                    // out to the caller.
                    IAudiologyInstrument instrument = GetInstrument(singleSide);
                    instrument.GetMemory(memoryIndex).MemoryEnvironment = memoryEnvironment;
                }
                catch (CopyMoveMemoryException ex)
                {
                    sideErrors[singleSide] = ex.Message;
                }
            }

            // True only when no side reported an error.
            return (sideErrors.Count == 0);
        }

        /// <summary>
        /// Retrieves the current memory environment
        /// </summary>
        /// <returns>
        /// the memory environment of the given memory on the given side.
        /// </returns>
        public MemoryEnvironment GetCurrentMemoryEnvironment(Side side, int memoryIndex)
        {
            SideHelper sideHelper = new SideHelper(side);
            // Falls back to A1 for Binaural, None, or a missing memory. A null instrument for a
            // single side is not handled here and throws.
            if (!sideHelper.IsSingleSide || GetInstrument(side).GetMemory(memoryIndex) == null)
            {
                return MemoryEnvironment.A1;
            }
            return GetInstrument(side).GetMemory(memoryIndex).MemoryEnvironment;
        }

        public void SetSelectedEnvironment(int memoryIndex, EnvironmentListItem environmentListItem)
        {
            SideHelper sideHelper = new SideHelper(environmentListItem.SupportedSide);

            if (sideHelper.IsNone)
            {
                throw new AudiologyException("Unable to set the selected environment");
            }

            foreach (Side side in sideHelper.SingleSideIterator)
            {
                if (GetInstrument(side) == null)
                {
                    throw new AudiologyException(side.ToString() + " Instrument is null");
                }
            }

            Dictionary<Side, string> sideErrors = null;
            bool environmentChangeWasSuccessful = true;

            // Every path below either ends or rolls back this transaction, so the mode change and
            // the environment change undo as one step.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringEnums.InspireStringKeys.GlobalResourcesStrings_Memory), environmentListItem.SupportedSide);

            //begin try block
            try
            {
                //for any memory environment that affects the dtmf volume enabled
                //we run the InsureCapSwitch check beforehand, except on memory index 0

                bool performSetCurrentMemoryEnvironment = true;
                // Memory index 0 skips the cap-switch check, and so do T1 to T3.
                if (memoryIndex != 0)
                {
                    //if the environment we are changing to affects dtmf volume control, perform the different steps
                    switch (environmentListItem.EnvironmentItem.MemoryEnvironment)
                    {
                        case MemoryEnvironment.T1:
                        case MemoryEnvironment.T2:
                        case MemoryEnvironment.T3:
                            break;
                        default:
                            if (InsureCapSwitchAdjustmentReadyForEnvironmentChange(sideHelper.Side))
                            {
                                //dont attempt to change environment again, it wont work
                                performSetCurrentMemoryEnvironment = false;

                                // Runs after the cap-switch mode change inside the same
                                // transaction. Its result is kept so that errors on this path
                                // are reported like those of the normal path.
                                environmentChangeWasSuccessful = SetCurrentMemoryEnvironment(sideHelper.Side, memoryIndex, environmentListItem.EnvironmentItem.MemoryEnvironment, out sideErrors);

                                //if environment change failed, notify and rollback
                                if (_EnvironmentChangeObserver != null && !_EnvironmentChangeObserver.CanEnvironmentChangeBeCompleted())
                                {
                                    // Rolls back the mode change as well as the environment
                                    // change, and returns without raising the failure event.
                                    GlobalFittingData.Instance.UndoMgr.UndoTransactionRollBack();
                                    return;
                                }
                            }
                            break;
                    }
                }

                if (performSetCurrentMemoryEnvironment)
                {
                    environmentChangeWasSuccessful = SetCurrentMemoryEnvironment(sideHelper.Side, memoryIndex, environmentListItem.EnvironmentItem.MemoryEnvironment, out sideErrors);
                }

                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
            }
                //end try block
            catch (Exception)
            {
                // Any exception undoes every partial change before it is rethrown unchanged.
                GlobalFittingData.Instance.UndoMgr.UndoTransactionRollBack();
                throw;
            }

            //raise the external event based on our result
            if (!environmentChangeWasSuccessful && _MemoryEnvironmentChangeFailure != null && sideErrors != null)
            {
                // A side without an error is passed as an empty string, never as null.
                _MemoryEnvironmentChangeFailure.Invoke(this, new MemoryEnvironmentChangeFailureEventArgs(sideErrors.ContainsKey(Side.Right) ? sideErrors[Side.Right] : String.Empty,
                    sideErrors.ContainsKey(Side.Left) ? sideErrors[Side.Left] : String.Empty));
            }

        }

        #endregion

        #region Memory Count

        /// <summary>
        /// Contains a list of all memory indices combined between the two instruments, guarenteed
        /// by business rule to be unqiue all memory indices > 0
        /// </summary>
        public List<int> AllMemoryIndices
        {
            get { return _allMemoryIndices; }
        }

        /// <summary>
        /// Event fires when the memory count changes
        /// </summary>
        [WeakEvent("_MemoryCountChanged")]
        public event EventHandler MemoryCountChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _MemoryCountChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _MemoryCountChanged, value); }
        }
        private WeakMulticastDelegate<EventHandler> _MemoryCountChanged;

        #endregion

        #region External Events

        /// <summary>
        /// Event that fires when a per memory environment change fails.  Hookable publicly by consumers.
        /// </summary>
        [WeakEvent("_MemoryEnvironmentChangeFailure")]
        public event EventHandler<MemoryEnvironmentChangeFailureEventArgs> MemoryEnvironmentChangeFailure
        {
            add { WeakMulticastDelegate<EventHandler<MemoryEnvironmentChangeFailureEventArgs>>.Add(ref _MemoryEnvironmentChangeFailure, value); }
            remove { WeakMulticastDelegate<EventHandler<MemoryEnvironmentChangeFailureEventArgs>>.Remove(ref _MemoryEnvironmentChangeFailure, value); }
        }
        private WeakMulticastDelegate<EventHandler<MemoryEnvironmentChangeFailureEventArgs>> _MemoryEnvironmentChangeFailure;

        /// <summary>
        /// Event that fires when a memory environment of a bound instrument changes.  Hookable publicly by consumers.
        /// </summary>
        [WeakEvent("_ExternalMemoryEnvironmentChanged")]
        public event MemoryEnvironmentChangeEventHandler ExternalMemoryEnvironmentChanged
        {
            add { WeakMulticastDelegate<MemoryEnvironmentChangeEventHandler>.Add(ref _ExternalMemoryEnvironmentChanged, value); }
            remove { WeakMulticastDelegate<MemoryEnvironmentChangeEventHandler>.Remove(ref _ExternalMemoryEnvironmentChanged, value); }
        }
        private WeakMulticastDelegate<MemoryEnvironmentChangeEventHandler> _ExternalMemoryEnvironmentChanged;

        void memory_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            // Rebuilds the lists before telling outside listeners, so handlers that read
            // GetEnvironmentListItems see the new state.
            ResetEnvironmentLists();

            if (_ExternalMemoryEnvironmentChanged != null)
            {
                _ExternalMemoryEnvironmentChanged.Invoke(memory, newEnvironment, oldEnvironment);
            }
        }

        [WeakEvent("_ExternalLinkedMemoriesChanged")]
        public event EventHandler ExternalLinkedMemoriesChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _ExternalLinkedMemoriesChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _ExternalLinkedMemoriesChanged, value); }
        }
        private WeakMulticastDelegate<EventHandler> _ExternalLinkedMemoriesChanged;

        private void memory_LinkedMemoriesChanged(object sender, EventArgs e)
        {
            ResetEnvironmentLists();

            if (_ExternalLinkedMemoriesChanged != null)
            {
                _ExternalLinkedMemoriesChanged.Invoke(sender, e);
            }
        }

        #endregion

        #region cleanup

        /// <summary>
        /// Do any outstanding cleanup
        /// </summary>
        internal void Dispose()
        {
            // The MT wrappers are not unbound here.
            UnbindFromExistingInstrument(Side.Right, _RightInstrument);
            UnbindFromExistingInstrument(Side.Left, _LeftInstrument);

            //unbind from ALR adjustment
            IncludeLastMemoryInRotationWrapper.BindToInstruments(null, null);

            //unbind from Push Button Enabled Adjustment
            EnablePushAndHoldChangeMemoriesWrapper.BindToInstruments(null, null);

            this.EnvironmentChangeObserver = null;

        }

        #endregion
        #endregion
    }
}
