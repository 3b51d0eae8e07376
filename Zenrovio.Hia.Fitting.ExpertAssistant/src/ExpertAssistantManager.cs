namespace Zenrovio.Hia.Fitting.ExpertAssistant
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Serialization.Formatters.Binary;
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Data;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;

    /// <remarks>
    ///   <para>
    ///     There are 2 distinct operating modes for the Expert Assistant: SOLO and
    ///     BINAURAL.  When Reset with a single instrument, SOLO mode is entered; the
    ///     array index mapping for the internal ExpertAssistant state variables is
    ///     defined as:</para>
    ///     <list type="table">
    ///       <item>
    ///         <term>0 (RIGHT_SIDE_INDEX)</term> <description>right side operating slot</description>
    ///       </item>
    ///       <item>
    ///         <term>1 (LEFT_SIDE_INDEX)</term> <description>left side operating slot</description>
    ///       </item>
    ///     </list>
    ///     <para>
    ///     When Reset with two instruments, BINAURAL mode is entered; the array
    ///     index mapping for the internal ExpertAssistant state variables is
    ///     defined as:</para>
    ///     <list type="table">
    ///       <item>
    ///         <term>[for left and right aid settings] 0 (RIGHT_SIDE_INDEX)</term>
    ///         <description>binaural operating slot</description>
    ///       </item>
    ///       <item>
    ///         <term>[only quasi-active for left-only aid settings] 1 (LEFT_SIDE_INDEX)</term>
    ///         <description>left side operating slot</description>
    ///       </item>
    ///     </list>
    ///     <para>
    ///         The binaural operating slot is distinctly different because the
    ///         "binaural state" must be definable even while the expert assistant
    ///         may be visiting a "monaural state".  To accomplish this, all of the
    ///         internal ExpertAssistant state variables get their binaural (index of
    ///         0) copy updated after each call to Reset.  When BINAURAL mode is
    ///         revisited, if any of the four essential parameters of IAudiologyInstrument,
    ///         IAudiologyInstrumentMemory, IAudiologyInstrument, IAudiologyInstrumentMemory
    ///         are the same from the last time BINAURAL state was visited, the
    ///         binaural operating slot (index of 0) is restored and activated from the
    ///         binaural state snapshot.  If the new binaural state reset parameters are
    ///         different, the new binaural state is created at the binaural operating
    ///         slot (index of 0) and becomes activated.  In the case where a new
    ///         product has been applied to the instruments, the new product may not
    ///         be able to support the binaural state reset parameters set at the
    ///         binaural operating slot.  In such a case, the new product's right and
    ///         left categories and complaints are filled and a new state is created
    ///         and becomes activated.
    ///     </para>
    /// </remarks>
    public class ExpertAssistantManager : IUndoItem
    {
        /// <summary>
        /// Transition point from low freq channel processing to high freq channel processing for expert assistant
        /// </summary>
        private const int CUTOFF_FREQUENCY_BETWEEN_LOW_FREQ_AND_HIGH_FREQ_CHANNELS = 1750;
        internal const int EXPERT_CATEGORY_LIST_ALL_ID = -1;

        private const int LEFT_SIDE_INDEX = 1;
        private const int RIGHT_SIDE_INDEX = 0;
        
        private const int ACTION_ID_CONSIDER_DISABLING_TELEPHONE = 163;
        private const int ACTION_ID_CONSIDER_LISTENING_CHECK = 164;
        private const int ACTION_ID_CONSIDER_VENT_MODIFICATIONS = 165;
        private const int ACTION_ID_CONSIDER_USING_SPEECH_MAPPING = 166;

        private const int ACTION_ID_DECREASE_FREQUENCY_TRANSLATION_GAIN = 145;
        private const int ACTION_ID_DECREASE_FREQUENCY_TRANSLATION_RANGE = 146;
        private const int ACTION_ID_ENABLE_FREQUENCY_TRANSLATION = 147;
        private const int ACTION_ID_INCREASE_FREQUENCY_TRANSLATION_GAIN = 148;
        private const int ACTION_ID_INCREASE_FREQUENCY_TRANSLATION_RANGE = 149;
        private const int ACTION_ID_DISABLE_FREQUENCY_TRANSLATION = 150;

        private const int ACTION_ID_CHANGE_FEEDBACK_CANCELLER_TO_STATIC = 144;
        private const int ACTION_ID_DECREASE_SYNONYM_VALUE_AND_RANGE = 142;
        private const int ACTION_ID_INCREASE_SYNONYM_VALUE_AND_RANGE = 143;
        private const int ACTION_ID_OTHER_SYNONYM_ACTION = 158;

        /// <summary>
        /// Sentinel equal to int.MinValue, meaning "no position read yet". GetOldPosition compares
        /// against it to know whether the first side of a binaurally synced adjustment has already
        /// been read.
        /// </summary>
        private const int INVALID_POSITION = -2147483647 - 1;

        /// <summary>
        /// A struct that describes the status of the executed function
        /// </summary>
        private struct ExecutedFunctionStatus
        {
            public bool FunctionAborted;
            public bool FunctionSucceeded;
            public bool FunctionSucceededLeft;
            public bool FunctionSucceededRight;
        }

        #region Nested type: State

        /// <summary>
        ///   A struct that defines everything that the Expert Assistant manager
        ///   object needs to save/restore for Undo/Redo.
        /// </summary>
        [Serializable]
        [Obfuscation(Exclude = true)]
        private struct State
        {
            public Side ActiveSide;
            public int ArrayIndexForActiveSide;
            public IExpertAssistantData ExpertAssistantData;
            public ExpertAssistantMode ExpertAssistantMode;
            public Guid LeftInstrumentGUID;
            public Guid RightInstrumentGUID;
            public bool[] SideBeginComplaintEnabled;
            public Categories[] SideCategories;
            public DataSet[] SideComplaintActions;
            public HistoryList[] SideHistoryList;
            public byte[][] SideInstrumentBLOBBeforeLastAction;
            public int[] SideLastActionInstanceID;
            public int[] SideLastCircuitFeaturePkgID;
            public int[] SideLastProductFamilyID;
            public int[] SideLastStyleID;
            public Category[] SideListAllCategory;
            public int[] SideMemoryIndex;
            public Responses[] SideResponses;
            public Action[] SideSelectedAction;
            public Category[] SideSelectedCategory;
            public Complaint[] SideSelectedComplaint;
            public bool[] SideFrequencyTranslationEnabled;
            public bool[] SideAudiogramValid;
        }

        #endregion

        /// <summary>
        ///   An array of IAudiologyInstrument objects; they will always
        ///   have indexes 0=Right and 1=Left.
        /// </summary>
        /// <remarks>
        ///   When operating in the Solo instrument mode, the inactive slot must
        ///   contain a null reference.  The inactive slot is defined as when the
        ///   previous side is not the current side. For example:
        ///     ActiveSide: RightLeft, PreviousSide: Left, the previous side is 
        ///     inactive.
        /// </remarks>
        private readonly IAudiologyInstrument[] m_sideInstrument;

        /// <summary>
        ///   The unique identifier of this object instance.
        /// </summary>
        private readonly Guid m_uniqueObjectInstanceID;

        /// <summary>
        ///   The side the expert assistant is currently operating on.
        /// </summary>
        private Side m_activeSide;

        /// <summary>
        ///   The index into the side arrays of the active operating slot.
        /// </summary>
        private int m_arrayIndexForActiveSide;

        /// <summary>
        ///   An array of DataSet objects for storing the complaint data.
        /// </summary>
        private DataSet[] m_sideComplaintActions;

        /// <summary>
        ///   Indicates whether the expert assistant's BeginComplaintEnabledChanged event has
        ///   been fired.
        /// </summary>
        private bool m_beginComplaintEnabledChangedEventFired;

        /// <summary>
        ///   Indicates whether the expert assistant's CategoryListChanged event has
        ///   been fired.
        /// </summary>
        private bool m_categoryListChangedEventFired;

        /// <summary>
        ///   Data access object for the expert assistant categories, complaints and actions.
        /// </summary>
        private IExpertAssistantData m_expertAssistantData;

        private ExpertAssistantMode m_expertAssistantMode;

        /// <summary>
        ///   Indicates whether the expert assistant's HintTipChanged event
        ///   has been fired.
        /// </summary>
        private bool m_hintTipChangedEventFired;

        /// <summary>
        ///   The hint tip text.
        /// </summary>
        private string m_hintTipText;

        /// <summary>
        ///   Indicates whether the expert assistant's HistoryListChanged event
        ///   has been fired.
        /// </summary>
        private bool m_historyListChangedEventFired;

        /// <summary>
        ///   Indicates whether the expert assistant's ResponsesChanged event
        ///   has been fired.
        /// </summary>
        private bool m_responsesChangedEventFired;

        /// <summary>
        ///   Indicates whether the expert assistant's SelectedCategoryChangedAndComplaintListChanged
        ///   event has been fired.
        /// </summary>
        private bool m_selectedCategoryChangedAndComplaintListChangedEventFired;

        /// <summary>
        ///   Indicates whether the expert assistant's SelectedComplaintChanged event
        ///   has been fired.
        /// </summary>
        private bool m_selectedComplaintChangedEventFired;

        /// <summary>
        ///   Stores the side that an action was applied to when EA state is Binaural
        /// </summary>
        private Side m_sideActionAppliedToWhileInBinaural;

        /// <summary>
        ///   An array of bool objects for storing the BeginComplaint enabled state.
        /// </summary>
        private bool[] m_sideBeginComplaintEnabled;

        /// <summary>
        ///   An array of Categories objects for storing the expert assistant categories.
        /// </summary>
        private Categories[] m_sideCategories;

        /// <summary>
        ///   An array of HistoryList objects for storing the history list.
        /// </summary>
        private HistoryList[] m_sideHistoryList;

        /// <summary>
        ///   Full copies of both sides of the HeasringInstrument objects captured before
        ///   applying an hearing instrument's action.
        /// </summary>
        private byte[][] m_sideInstrumentBLOBBeforeLastAction;

        /// <summary>
        ///   An array of integers indicating the last Expert Assistant action instance id.
        /// </summary>
        private int[] m_sideLastActionInstanceID;

        /// <summary>
        ///   An array of integers indicating the Last Circuit Feature Package ID.
        /// </summary>
        private int[] m_sideLastCircuitFeaturePkgID;

        /// <summary>
        ///   An array of integers indicating the Product FamilyIDs.
        /// </summary>
        private int[] m_sideLastProductFamilyID;

        /// <summary>
        ///   An array of integers indicating the Style identifiers.
        /// </summary>
        private int[] m_sideLastStyleID;

        private Category[] m_sideListAllCategory;

        /// <summary>
        ///   An array of integers indicating the memory to operate on.
        /// </summary>
        private int[] m_sideMemoryIndex;

        /// <summary>
        ///   An array of bool objects for storing the FreqTrans enabled state on both sides.
        /// </summary>
        private bool[] m_sideFrequencyTranslationEnabled;

        /// <summary>
        ///   An array of bool objects for storing the waahoo and binaural validity state on both sides.
        /// </summary>
        private bool[] m_sideAudiogramValid;

        /// <summary>
        ///   An array of Responses objects for storing the expert assistant responses.
        /// </summary>
        private Responses[] m_sideResponses;

        /// <summary>
        ///   An array of Action objects for storing the expert assistant actions.
        /// </summary>
        private Action[] m_sideSelectedAction;

        /// <summary>
        ///   An array of Category objects for storing the selected category.
        /// </summary>
        private Category[] m_sideSelectedCategory;

        /// <summary>
        ///   An array of Complaint objects for storing the selected complaints.
        /// </summary>
        private Complaint[] m_sideSelectedComplaint;

        /// <summary>
        ///   Indicates whether the setting of the selected action is to be suppressed.
        /// </summary>
        private bool m_suppressSettingSelectedAction;

        #region Events

        /// <summary>
        ///   Event fires after all of the setup happens in call to Reset.
        /// </summary>
        public event EventHandler FullResetPerformed;

        /// <summary>
        ///   Event fires when the expert assistant category list changes.
        /// </summary>
        public event EventHandler CategoryListChanged;

        /// <summary>
        ///   Event fires when the expert assistant selected category or complaint list changes.
        /// </summary>
        public event EventHandler SelectedCategoryChangedAndComplaintListChanged;

        /// <summary>
        ///   Event fires when the expert assistant selected complaint changes.
        /// </summary>
        public event EventHandler SelectedComplaintChanged;

        /// <summary>
        ///   Event fires when the expert assistant selected action changes.
        /// </summary>
        public event EventHandler SelectedActionChanged;

        /// <summary>
        ///   Event fires when the expert assistant hint tip changes.
        /// </summary>
        public event EventHandler HintTipChanged;

        /// <summary>
        ///   Event fires when the expert assistant BeginComplaint enabled flag changes.
        /// </summary>
        public event EventHandler BeginComplaintEnabledChanged;

        /// <summary>
        ///   Event fires when the expert assistant history list changes.
        /// </summary>
        public event EventHandler HistoryListChanged;

        /// <summary>
        ///   Event fires when the expert assistant responses change.
        /// </summary>
        public event EventHandler ResponsesChanged;

        /// <summary>
        ///     Event fires whenever a custom function is about to be executed
        /// </summary>
        public event ExecuteCustomFunctionEventHandler ExecuteCustomFunction;

        /// <summary>
        ///     Event fires to indicate that an expert assistant transaction has ended.
        /// </summary>
        public event UndoTransationEventHandler UndoTransactionEnd;
        
        private void dummy()
        {
            // Warning issued because dummy not used
            bool temp = (this.UndoTransactionRollBack == null);
        }
        
        /// <summary>
        ///     Event fires to indicate that an expert assistant transaction has rolled back.
        /// </summary>
        public event EventHandler UndoTransactionRollBack;

        /// <summary>
        ///     Event fires to indicate that an expert assistant transaction has been aborted.
        /// </summary>
        public event EventHandler UndoTransactionAbort;

        /// <summary>
        ///     Event fires to indicate that an expert assistant transaction is about to begin.
        /// </summary>
        public event UndoTransationEventHandler UndoTransationBegin;

        /// <summary>
        /// Sets the BeginComplaint enabled flag and fires its event when the flag changes.
        /// </summary>
        /// <param name="enabled">Indicates whether to enable BeginComplaint or not</param>
        internal void SetBeginComplaintEnabled(bool enabled)
        {
            if (m_sideBeginComplaintEnabled[m_arrayIndexForActiveSide] != enabled)
            {
                m_sideBeginComplaintEnabled[m_arrayIndexForActiveSide] = enabled;     // update 
                this.OnBeginComplaintEnabledChanged();  // send out event that editEnabled changed
            }

        }

        /// <summary>
        ///     This function is the event handler for the fullResetPerformed event.
        /// </summary>
        protected internal void OnFullResetPerformed()
        {
            if (this.FullResetPerformed != null)
            {
                this.FullResetPerformed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        ///     This function is the event handler for the categoryListChanged event.
        /// </summary>
        protected internal void OnCategoryListChanged()
        {
            if (this.CategoryListChanged != null)
            {
                this.CategoryListChanged(this, EventArgs.Empty);
                this.m_categoryListChangedEventFired = true;
            }
        }

        /// <summary>
        ///     This function is the event handler for the selectedCategoryChangedAndComplaintListChanged event.
        /// </summary>
        protected internal void OnSelectedCategoryChangedAndComplaintListChanged()
        {
            if (this.SelectedCategoryChangedAndComplaintListChanged != null)
            {
                this.SelectedCategoryChangedAndComplaintListChanged(this, EventArgs.Empty);
                this.m_selectedCategoryChangedAndComplaintListChangedEventFired = true;
            }
        }

        /// <summary>
        ///     This function is the event handler for the selectedComplaintChanged event.
        /// </summary>
        protected internal void OnSelectedComplaintChanged()
        {
            if (this.SelectedComplaintChanged != null)
            {
                this.SelectedComplaintChanged(this, EventArgs.Empty);
                this.m_selectedComplaintChangedEventFired = true;
            }
        }

        /// <summary>
        ///     This function is the event handler for the selectedActionChanged event.
        /// </summary>
        protected internal void OnSelectedActionChanged()
        {
            if (this.SelectedActionChanged != null)
            {
                this.SelectedActionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        ///     This function is the event handler for the hintTipChanged event.
        /// </summary>
        protected internal void OnHintTipChanged()
        {
            if (this.HintTipChanged != null)
            {
                this.HintTipChanged(this, EventArgs.Empty);
                this.m_hintTipChangedEventFired = true;
            }
        }

        /// <summary>
        ///     This function is the event handler for the beginComplaintEnabledChanged event.
        /// </summary>
        protected internal void OnBeginComplaintEnabledChanged()
        {
            if (this.BeginComplaintEnabledChanged != null)
            {
                this.BeginComplaintEnabledChanged(this, EventArgs.Empty);
                this.m_beginComplaintEnabledChangedEventFired = true;
            }
        }

        /// <summary>
        ///     This function is the event handler for the historyListChanged event.
        /// </summary>
        protected internal void OnHistoryListChanged()
        {
            if (this.HistoryListChanged != null)
            {
                this.HistoryListChanged(this, EventArgs.Empty);
                this.m_historyListChangedEventFired = true;
            }
        }

        /// <summary>
        ///     This function is the event handler for the responsesChanged event.
        /// </summary>
        protected internal void OnResponsesChanged()
        {
            if (this.ResponsesChanged != null)
            {
                this.ResponsesChanged(this, EventArgs.Empty);
                this.m_responsesChangedEventFired = true;
            }

            // When there are no responses, enable start complaint process.
            if (m_sideResponses[m_arrayIndexForActiveSide].Count == 0)
            {
                if (this.SelectedComplaint != null)
                {
                    this.SetBeginComplaintEnabled(true);
                }
            }
        }

        /// <summary>
        ///     This function is the event handler for the executeCustomFunction event.
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected internal void OnExecuteCustomFunction(ExecuteCustomFunctionEventArgs e)
        {
            if (this.ExecuteCustomFunction != null)
            {
                this.ExecuteCustomFunction(this, e);
            }
        }

        #endregion

        /// <summary>
        ///   Default constructor.  This is the default constructor for
        ///   an expert assistant manager object.
        /// </summary>
        public ExpertAssistantManager()
        {
            // create objects to be used by the manager
            var factory = new AudiologyDataFactory();

            this.m_expertAssistantData = (IExpertAssistantData)factory.Create("IExpertAssistantData");

            this.m_sideComplaintActions = new DataSet[2];
            this.m_sideComplaintActions[RIGHT_SIDE_INDEX] = new DataSet { Locale = CultureInfo.InvariantCulture };
            this.m_sideComplaintActions[LEFT_SIDE_INDEX] = new DataSet { Locale = CultureInfo.InvariantCulture };

            this.m_sideInstrument = new IAudiologyInstrument[2];
            this.m_sideMemoryIndex = new int[2];
            // -1 means no memory has been chosen yet, so the first Reset never matches a
            // restorable state.
            this.m_sideMemoryIndex[RIGHT_SIDE_INDEX] = -1;
            this.m_sideMemoryIndex[LEFT_SIDE_INDEX] = -1;
            this.m_sideFrequencyTranslationEnabled = new bool[2];
            // Both sides start as valid so that the first Reset's comparison starts from a known
            // baseline.
            this.m_sideAudiogramValid = new bool[2] { true, true };
            this.m_sideSelectedCategory = new Category[2];
            this.m_sideListAllCategory = new Category[2];
            this.m_sideSelectedComplaint = new Complaint[2];
            this.m_sideSelectedAction = new Action[2];

            this.m_sideResponses = new Responses[2];
            this.m_sideResponses[RIGHT_SIDE_INDEX] = new Responses();
            this.m_sideResponses[LEFT_SIDE_INDEX] = new Responses();

            this.m_sideHistoryList = new HistoryList[2];
            this.m_sideHistoryList[RIGHT_SIDE_INDEX] = new HistoryList();
            this.m_sideHistoryList[LEFT_SIDE_INDEX] = new HistoryList();

            this.m_sideCategories = new Categories[2];
            this.m_sideCategories[RIGHT_SIDE_INDEX] = new Categories();
            this.m_sideCategories[LEFT_SIDE_INDEX] = new Categories();

            this.m_sideLastActionInstanceID = new int[2];
            this.m_sideLastActionInstanceID[RIGHT_SIDE_INDEX] = -1;
            this.m_sideLastActionInstanceID[LEFT_SIDE_INDEX] = -1;

            this.m_sideBeginComplaintEnabled = new bool[2];
            this.m_sideBeginComplaintEnabled[RIGHT_SIDE_INDEX] = false;
            this.m_sideBeginComplaintEnabled[LEFT_SIDE_INDEX] = false;

            this.m_sideLastProductFamilyID = new int[2];
            // -1 product identifiers make the first Reset always rebuild the category lists.
            this.m_sideLastProductFamilyID[RIGHT_SIDE_INDEX] = -1;
            this.m_sideLastProductFamilyID[LEFT_SIDE_INDEX] = -1;
            this.m_sideLastStyleID = new int[2];
            this.m_sideLastStyleID[RIGHT_SIDE_INDEX] = -1;
            this.m_sideLastStyleID[LEFT_SIDE_INDEX] = -1;
            this.m_sideLastCircuitFeaturePkgID = new int[2];
            this.m_sideLastCircuitFeaturePkgID[RIGHT_SIDE_INDEX] = -1;
            this.m_sideLastCircuitFeaturePkgID[LEFT_SIDE_INDEX] = -1;

            // NotSet matches none of Right, Left or SideNone, so the first Reset never takes a
            // restore shortcut.
            this.m_activeSide = Side.Undefined;
            this.m_arrayIndexForActiveSide = RIGHT_SIDE_INDEX;

            this.ClearAllEventFiredFlags();

            this.m_uniqueObjectInstanceID = Guid.NewGuid();

            this.m_hintTipText = string.Empty;
            this.m_suppressSettingSelectedAction = false;

            this.m_sideInstrumentBLOBBeforeLastAction = new byte[2][];
            this.m_sideInstrumentBLOBBeforeLastAction[RIGHT_SIDE_INDEX] = null;
            this.m_sideInstrumentBLOBBeforeLastAction[LEFT_SIDE_INDEX] = null;
            this.m_sideActionAppliedToWhileInBinaural = Side.Binaural;
        }

        #region IUndoItem Interface

        /// <summary>
        ///     This function is an implementation of the IUndoItem member function
        ///     and provides the UndoManager with the serialized byte array to
        ///     represent the state of this objct.
        /// </summary>
        /// <returns>
        ///     This function returns the byte array that represents the
        ///     state of the object.
        /// </returns>
        public byte[] SerializeForUndo()
        {
            State state = new State();

            state.SideComplaintActions = this.m_sideComplaintActions;
            state.SideMemoryIndex = this.m_sideMemoryIndex;
            state.SideSelectedCategory = this.m_sideSelectedCategory;
            state.SideSelectedComplaint = this.m_sideSelectedComplaint;
            state.SideResponses = this.m_sideResponses;
            state.SideHistoryList = this.m_sideHistoryList;
            state.SideCategories = this.m_sideCategories;
            state.SideSelectedAction = this.m_sideSelectedAction;
            state.SideLastActionInstanceID = this.m_sideLastActionInstanceID;
            state.SideBeginComplaintEnabled = this.m_sideBeginComplaintEnabled;
            state.ActiveSide = this.m_activeSide;
            state.ArrayIndexForActiveSide = this.m_arrayIndexForActiveSide;
            state.ExpertAssistantMode = this.m_expertAssistantMode;
            state.ExpertAssistantData = this.m_expertAssistantData;
            state.SideListAllCategory = this.m_sideListAllCategory;
            state.SideLastProductFamilyID = this.m_sideLastProductFamilyID;
            state.SideLastStyleID = this.m_sideLastStyleID;
            state.SideLastCircuitFeaturePkgID = this.m_sideLastCircuitFeaturePkgID;
            state.SideInstrumentBLOBBeforeLastAction = this.m_sideInstrumentBLOBBeforeLastAction;
            state.SideFrequencyTranslationEnabled = this.m_sideFrequencyTranslationEnabled;
            state.SideAudiogramValid = this.m_sideAudiogramValid;

            // GUID settings are only used for verification during undo/redo.  Only a
            // simliar definition is needed to compare to because the stream that is
            // going to be restored will only be applied to an instrument that is 
            // equal to the current.  
            state.LeftInstrumentGUID = (this.m_sideInstrument[LEFT_SIDE_INDEX] != null) ? this.m_sideInstrument[LEFT_SIDE_INDEX].UniqueObjectInstanceID : Guid.Empty;
            state.RightInstrumentGUID = (this.m_sideInstrument[RIGHT_SIDE_INDEX] != null) ? this.m_sideInstrument[RIGHT_SIDE_INDEX].UniqueObjectInstanceID : Guid.Empty;
            
            MemoryStream output = new MemoryStream();
            BinaryFormatter bFormatter = new BinaryFormatter();
            // The arrays and data objects are serialized by value. Restoring creates new objects,
            // not references to the live ones.
            bFormatter.Serialize(output, state);
            return output.GetBuffer();
        }

        /// <summary>
        ///     This function is an implementation of the IUndoItem member function
        ///     and provides the UndoManager with the serialized byte array to
        ///     deserialize itself into.
        /// </summary>
        /// <param name="serializedData">
        ///     This argument provides the serialized byte array that must be
        ///     deserialized into the current instance.
        /// </param>
        public void DeserializeIntoForUndo(byte[] serializedData)
        {
            this.DeserializeIntoForUndo(serializedData, false);
        }

        /// <summary>
        ///     This function is an implementation of the IUndoItem member function
        ///     and provides the UndoManager with the serialized byte array to
        ///     deserialize itself into.
        /// </summary>
        /// <param name="serializedData">
        ///     This argument provides the serialized byte array that must be
        ///     deserialized into the current instance.
        /// </param>
        /// <param name="skipSelfDiagnosis">
        ///     When the application undoes a connect, the hearing aid must be taken
        ///     out of communications.  As a result, the self diagnostics results storage
        ///     needs to be skipped.
        /// </param>
        public void DeserializeIntoForUndo(byte[] serializedData, bool skipSelfDiagnosis)
        {
            bool fireAllEvents = false;
            BinaryFormatter bFormatter = new BinaryFormatter();
            MemoryStream stateStream = new MemoryStream();

            stateStream.Write(serializedData, 0, serializedData.Length);

            // clear out all the event fired flags in preparation for EA events firing or not
            this.ClearAllEventFiredFlags();
            // An empty buffer leaves the state untouched and only clears the fired flags.
            if (stateStream.GetBuffer().Length != 0)
            {
                stateStream.Seek(0, SeekOrigin.Begin);
                State state = (State)bFormatter.Deserialize(stateStream);

                // check to see if instrument has changed
                if (this.m_sideInstrument[RIGHT_SIDE_INDEX] != null)
                {
                    if (this.m_sideInstrument[RIGHT_SIDE_INDEX].UniqueObjectInstanceID != state.RightInstrumentGUID)
                    {
                        fireAllEvents = true;
                    }
                }
                else
                {
                    if (state.RightInstrumentGUID != Guid.Empty)
                    {
                        fireAllEvents = true;
                    }
                }

                if (this.m_sideInstrument[LEFT_SIDE_INDEX] != null)
                {
                    if (this.m_sideInstrument[LEFT_SIDE_INDEX].UniqueObjectInstanceID != state.LeftInstrumentGUID)
                    {
                        fireAllEvents = true;
                    }
                }
                else
                {
                    if (state.LeftInstrumentGUID != Guid.Empty)
                    {
                        fireAllEvents = true;
                    }
                }

                // check to see if memory has changed
                if (this.m_sideMemoryIndex[RIGHT_SIDE_INDEX] != state.SideMemoryIndex[RIGHT_SIDE_INDEX])
                {
                    fireAllEvents = true;
                }

                if (this.m_sideMemoryIndex[LEFT_SIDE_INDEX] != state.SideMemoryIndex[LEFT_SIDE_INDEX])
                {
                    fireAllEvents = true;
                }

                // check to see if the editing side mode changed
                if (this.m_activeSide != state.ActiveSide)
                {
                    fireAllEvents = true;
                }

                // check to see if the expert assistant mode has changed
                if (this.m_expertAssistantMode != state.ExpertAssistantMode)
                {
                    fireAllEvents = true;
                }

                this.m_sideComplaintActions = state.SideComplaintActions;
                this.m_sideSelectedCategory = state.SideSelectedCategory;
                this.m_sideSelectedComplaint = state.SideSelectedComplaint;
                this.m_sideSelectedAction = state.SideSelectedAction;
                this.m_sideResponses = state.SideResponses;
                this.m_sideHistoryList = state.SideHistoryList;
                this.m_sideCategories = state.SideCategories;
                this.m_sideLastActionInstanceID = state.SideLastActionInstanceID;
                // This must run before the array and index below are replaced. It compares the
                // incoming flag with the current slot, so the change event fires only when the
                // value actually differs.
                SetBeginComplaintEnabled(state.SideBeginComplaintEnabled[m_arrayIndexForActiveSide]);
                // Taken after SetBeginComplaintEnabled has already written into the old array.
                // Replacing the array here keeps the restored value for every slot.
                this.m_sideBeginComplaintEnabled = state.SideBeginComplaintEnabled;
                this.m_arrayIndexForActiveSide = state.ArrayIndexForActiveSide;
                this.m_expertAssistantData = state.ExpertAssistantData;
                this.m_sideListAllCategory = state.SideListAllCategory;
                this.m_sideLastProductFamilyID = state.SideLastProductFamilyID;
                this.m_sideLastStyleID = state.SideLastStyleID;
                this.m_sideLastCircuitFeaturePkgID = state.SideLastCircuitFeaturePkgID;
                this.m_sideInstrumentBLOBBeforeLastAction = state.SideInstrumentBLOBBeforeLastAction;

                // always clear the hint tip
                if (string.Empty != this.m_hintTipText)
                {
                    this.m_hintTipText = String.Empty;
                    this.OnHintTipChanged();
                }

                if (!fireAllEvents)
                {
                    this.m_sideMemoryIndex = state.SideMemoryIndex;
                    this.m_activeSide = state.ActiveSide;
                    this.m_expertAssistantMode = state.ExpertAssistantMode;

                    // ok to fire events because the state of the instrument didn't change
                    this.FireAllEvents(true);
                }
                else
                {
                    // The instrument has changed since the snapshot, so the saved lists may not
                    // match it. The active side is flipped and the slot is nulled so that Reset
                    // sees a different instrument and memory and rebuilds the state in full.
                    if (this.m_activeSide == Side.Right)
                    {
                        // must perform a full reset in case the product family or style has changed
                        this.m_activeSide = state.ActiveSide == Side.Binaural ? Side.Binaural : Side.Left;
                        IAudiologyInstrument tempAid = this.m_sideInstrument[RIGHT_SIDE_INDEX];
                        // With this slot null, DetermineExpertAssistState cannot report the four
                        // parameters as the same, so the full reset path is always taken.
                        this.m_sideInstrument[RIGHT_SIDE_INDEX] = null;
                        this.Reset(tempAid, null, this.m_sideMemoryIndex[RIGHT_SIDE_INDEX], -1, this.m_expertAssistantMode);
                    }
                    else if (this.m_activeSide == Side.Left)
                    {
                        // must perform a full reset in case the product family or style has changed
                        this.m_activeSide = Side.Right;
                        IAudiologyInstrument tempAid = this.m_sideInstrument[LEFT_SIDE_INDEX];
                        this.m_sideInstrument[LEFT_SIDE_INDEX] = null;
                        this.Reset(null, tempAid, -1, this.m_sideMemoryIndex[LEFT_SIDE_INDEX], this.m_expertAssistantMode);
                    }
                    else
                    {
                        // must perform a full reset in case the product family or style has changed
                        this.Reset(this.m_sideInstrument[RIGHT_SIDE_INDEX], this.m_sideInstrument[LEFT_SIDE_INDEX], this.m_sideMemoryIndex[RIGHT_SIDE_INDEX], this.m_sideMemoryIndex[LEFT_SIDE_INDEX], this.m_expertAssistantMode);
                    }
                }
            }
        }

        /// <summary>
        ///     This property is an implementation of the IUndoItem interface property
        ///     that returns back the unique id associated with this object instance.
        /// </summary>
        public Guid UniqueObjectInstanceID
        {
            get { return this.m_uniqueObjectInstanceID; }
        }

        #endregion

        #region Public manager properties to drive the state of the expert

        /// <summary>
        ///   A property that gets the categories of the active side.
        /// </summary>
        public Categories Categories
        {
            get { return this.m_sideCategories[this.m_arrayIndexForActiveSide]; }
        }

        /// <summary>
        ///   A property that sets the currently selected complaint category.
        /// </summary>
        public Category SelectedCategory
        {
            get
            {
                return this.m_sideSelectedCategory[this.m_arrayIndexForActiveSide];
            }

            set
            {
                // Reference equality is used. Reassigning the same category still runs the forced
                // complaint selection below.
                if (this.m_sideSelectedCategory[this.m_arrayIndexForActiveSide] != value)
                {
                    this.m_sideSelectedCategory[this.m_arrayIndexForActiveSide] = value;
                    this.SelectedComplaint = null;
                    this.OnSelectedCategoryChangedAndComplaintListChanged();
                }

                // Done this way to force the SelectedComplaintChanged event out under
                // all circumstances to be sure that the ComplaintList refreshes properly
                // in the case where the selected category is changed to the same categoreis
                // but results in the selected complaint being changed from Invalid to Valid.
                // IE. changing the instrument memory/mode to one that supports a complaint
                // where it didn't before.
                this.SelectedComplaint = this.m_sideSelectedCategory[this.m_arrayIndexForActiveSide].Complaints.Count == 0 ? null : this.m_sideSelectedCategory[this.m_arrayIndexForActiveSide].Complaints[0];
            }
        }

        /// <summary>
        ///   A property that sets the currently selected expert assistant complaint.
        /// </summary>
        public Complaint SelectedComplaint
        {
            get
            {
                return this.m_sideSelectedComplaint[this.m_arrayIndexForActiveSide];
            }

            set
            {
                // Reference equality: the same complaint skips clearing the action, but the code
                // below still runs.
                if (this.m_sideSelectedComplaint[this.m_arrayIndexForActiveSide] != value)
                {
                    this.m_sideSelectedComplaint[this.m_arrayIndexForActiveSide] = value;
                    if (!this.m_suppressSettingSelectedAction)
                    {
                        this.SelectedAction = null;
                    }
                    this.OnSelectedComplaintChanged();
                }
                
                // Done this way to force the SelectedActionChanged event out under
                // all circumstances to be sure that the ActionList refreshes properly
                // in the case where the selected complaint is changed to the same complaint
                // but results in the selected action being changed from Invalid to Valid.
                // IE. changing the instrument memory/mode to one that supports an action
                // where it didn't before.
                if (null != value)
                {
                    // While SelectedAction is setting its parent complaint, this skips reselecting
                    // an action. Without the guard, the two setters would call each other
                    // endlessly.
                    if (!m_suppressSettingSelectedAction)
                    {
                        if (this.m_sideSelectedComplaint[this.m_arrayIndexForActiveSide] != null && this.m_sideSelectedComplaint[this.m_arrayIndexForActiveSide].Actions.Count > 0)
                        {
                            this.SelectedAction = this.m_sideSelectedComplaint[this.m_arrayIndexForActiveSide].Actions[0];

                        }
                        else
                        {
                            this.SelectedAction = null;
                        }
                    }
                    this.SetBeginComplaintEnabled(true);
                }
                else
                {
                    this.SetBeginComplaintEnabled(false);
                }
            }
        }

        /// <summary>
        ///   A property that returns the currently selected expert assistant action or
        ///   null if one does not exist, which is testable via the BeginComplaintEnabled
        ///   property.
        /// </summary>
        public Action SelectedAction
        {
            get
            {
                return this.m_sideSelectedAction[this.m_arrayIndexForActiveSide];
            }

            set
            {
                if (this.m_sideSelectedAction[this.m_arrayIndexForActiveSide] != value)
                {
                    this.m_sideSelectedAction[this.m_arrayIndexForActiveSide] = value;

                    this.OnSelectedActionChanged();

                    if (value != null)
                    {
                        // Incase this action's parent complaint isn't selected already
                        // make sure reverse setting of the selected complaint is done 
                        // AFTER the setting of the selected action, thus stopping recursion
                        // loop.
                        this.m_suppressSettingSelectedAction = true;
                        // The flag is set around this call to block the recursion described in the
                        // SelectedComplaint setter.
                        this.SelectedComplaint = value.ParentComplaint;
                        this.m_suppressSettingSelectedAction = false;
                        // always clear the hint tip
                        if (string.Empty != this.m_hintTipText)
                        {
                            this.m_hintTipText = String.Empty;
                            this.OnHintTipChanged();
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     A property that states whether the complaint listbox must be made visible and
        ///     whether the select button must be enabled.
        /// </summary>
        public bool BeginComplaintEnabled
        {
            get { return this.m_sideBeginComplaintEnabled[this.m_arrayIndexForActiveSide]; }
        }

        /// <summary>
        ///     A property that gets the responses for the selected action of the selected complaint.
        /// </summary>
        public Responses Responses
        {
            get { return this.m_sideResponses[this.m_arrayIndexForActiveSide]; }
        }

        /// <summary>
        ///     A property that gets the complaint administration history.
        /// </summary>
        public HistoryList HistoryList
        {
            get { return this.m_sideHistoryList[this.m_arrayIndexForActiveSide]; }
        }

        /// <summary>
        ///     A property that gets the expert assistant mode.
        /// </summary>
        public ExpertAssistantMode ExpertAssistantMode
        {
            get { return this.m_expertAssistantMode; }
        }

        /// <summary>
        ///     A property used to access the hint tip text.
        /// </summary>
        public string HintTipText
        {
            get
            {
                return this.m_hintTipText;
            }
        }

        #endregion

        #region Public manager methods to drive the state of the expert

        /// <summary>
        ///     This function defines the mode of the expert assistant and the currently
        ///     active instrument to adjust and the fitting to be adjusted.
        /// </summary>
        /// <param name="rightAid">
        ///     A IAudiologyInstrument object or null indicating the active right hearing instrument.
        /// </param>
        /// <param name="leftAid">
        ///     A IAudiologyInstrument object or null indicating the active left hearing instrument.
        /// </param>
        /// <param name="rightMemoryIndex">
        ///     An index indicating the memory in the right hearing instrument to operate on.
        /// </param>
        /// <param name="leftMemoryIndex">
        ///     An index indicating the memory in the left hearing instrument to operate on.
        /// </param>
        /// <param name="expertAssistantMode">
        ///     The mode of the expert assistant: Standard or Advanced.
        /// </param>
        public void Reset(IAudiologyInstrument rightAid, IAudiologyInstrument leftAid, int rightMemoryIndex, int leftMemoryIndex, ExpertAssistantMode expertAssistantMode)
        {
            // clear out all the event fired flags in preparation for EA events firing or not
            this.ClearAllEventFiredFlags();

            // preserve old expert assistant mode
            ExpertAssistantMode oldExpertAssistantMode = this.m_expertAssistantMode;

            // always update the current mode
            this.m_expertAssistantMode = expertAssistantMode;

            if (rightAid == null && leftAid == null)
            {
                // At least one aid is required. Every path below reads the active slot's
                // instrument.
                throw new AudiologyException("Must provide at least one valid hearing instrument.");
            }

            bool fireAllEvents = false;
            bool discardSnapshot = false;

            bool fourParametersAreTheSame;
            bool frequencyTranslationStateIsTheSame;
            bool audiogramStateIsTheSame;
            DetermineExpertAssistState(rightAid, leftAid, rightMemoryIndex, leftMemoryIndex, out fourParametersAreTheSame, out frequencyTranslationStateIsTheSame, out audiogramStateIsTheSame);

            // check if the EA state can be restored
            if (fourParametersAreTheSame)
            {
                SameInstrumentAndMemoryReset(oldExpertAssistantMode);
            }
            else
            {
                // check for a new binaural state with 2 instruments
                if (rightAid != null && leftAid != null)
                {
                    // This throws AidsDoNotSupportBinauralExpertAssistantException when the two
                    // products' complaint maps differ.
                    fireAllEvents = ResetBinaural(rightAid, leftAid, rightMemoryIndex, leftMemoryIndex);
                }
                else
                {
                    // manage the reset for a new state based on only 1 instrument
                    bool discontinueReset = false;
                    Side theActionAppliedToSide = Side.Right;
                    if (rightAid != null)
                    {
                        fireAllEvents = ResetMonaural(rightAid, rightMemoryIndex, RIGHT_SIDE_INDEX, out discontinueReset);
                        // When the right aid is being reset, the stored binaural one-sided action
                        // is replayed only if it was applied to the Left side. When the left aid
                        // is being reset, it is replayed only if it was applied to Right.
                        theActionAppliedToSide = Side.Left;
                    }
                    else
                    {
                        fireAllEvents = ResetMonaural(leftAid, leftMemoryIndex, LEFT_SIDE_INDEX, out discontinueReset);
                    }
                    
                    // if the monaural reset completely setup the EA as needed, no more reset logic is needed
                    if (discontinueReset)
                    {
                        // make sure the ExpertAssistant fires all events for historylist references to be properly handled by Clear package
                        this.m_sideLastProductFamilyID[m_arrayIndexForActiveSide] = m_sideInstrument[m_arrayIndexForActiveSide].Definition.AudiologyInstrumentConfig.ProductFamilyID;
                        this.m_sideLastStyleID[m_arrayIndexForActiveSide] = m_sideInstrument[m_arrayIndexForActiveSide].Definition.AudiologyInstrumentConfig.StyleID;
                        this.m_sideLastCircuitFeaturePkgID[m_arrayIndexForActiveSide] = m_sideInstrument[m_arrayIndexForActiveSide].Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID;
                        // if entering standard mode, check if binaural one-sided action was applied to and if so, check 
                        // if it must be re-applied to the alternate side
                        if (ExpertAssistantMode.Standard == m_expertAssistantMode && theActionAppliedToSide == m_sideActionAppliedToWhileInBinaural)
                        {
                            if (this.Responses.Count > 0)
                            {
                                // execute the custom response using the knowledge that there 
                                // is only 1 response
                                Response customResponse = this.Responses[0];
                                ExecuteResponse(customResponse);
                            }
                        }
                        if (!frequencyTranslationStateIsTheSame)
                        {
                            // force category, complaint, response and history list events
                            this.FillCategoryAndComplaintList();
                            this.SelectedCategory = this.m_sideListAllCategory[this.m_arrayIndexForActiveSide];
                            this.m_sideHistoryList[m_arrayIndexForActiveSide].Clear();
                            this.OnHistoryListChanged();
                            this.m_sideResponses[m_arrayIndexForActiveSide].Clear();
                            this.OnResponsesChanged();
                            this.SelectedAction = null;
                            this.OnFullResetPerformed();
                        }
                        // if a monaural reset [same or different monaural product/memory]
                        // was performed, success
                        return;
                    }
                }

                // check is discarding existing state to create a fresh EA state is needed because it cannot be restored
                // [this cannot be known by a trapped detection with out actually setting and executing the fitting code]
                if (this.m_sideLastProductFamilyID[m_arrayIndexForActiveSide] != m_sideInstrument[m_arrayIndexForActiveSide].Definition.AudiologyInstrumentConfig.ProductFamilyID ||
                    this.m_sideLastStyleID[m_arrayIndexForActiveSide] != m_sideInstrument[m_arrayIndexForActiveSide].Definition.AudiologyInstrumentConfig.StyleID ||
                    this.m_sideLastCircuitFeaturePkgID[m_arrayIndexForActiveSide] != m_sideInstrument[m_arrayIndexForActiveSide].Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID)
                {
                    this.FillCategoryAndComplaintList();
                    discardSnapshot = true;
                }

                this.SelectedCategory = this.m_sideListAllCategory[this.m_arrayIndexForActiveSide];

                this.m_sideHistoryList[m_arrayIndexForActiveSide].Clear();
                this.OnHistoryListChanged();

                this.m_sideResponses[m_arrayIndexForActiveSide].Clear();
                this.OnResponsesChanged();

                this.SelectedAction = null;

                this.OnFullResetPerformed();
            }

            // check is discarding existing state to create a fresh EA state is needed based on 
            // binaural force conditions [this only needs to be checked when the state is not 
            // restored by the four trapped parameters]
            if (!frequencyTranslationStateIsTheSame || !audiogramStateIsTheSame)
            {
                if (!discardSnapshot)
                {
                    this.FillCategoryAndComplaintList();
                    this.SelectedCategory = this.m_sideListAllCategory[this.m_arrayIndexForActiveSide];
                    // Only the restore path still holds old history and responses at this point.
                    // The new-state path cleared them above.
                    if (fourParametersAreTheSame)
                    {
                        this.m_sideHistoryList[m_arrayIndexForActiveSide].Clear();
                        this.OnHistoryListChanged();

                        this.m_sideResponses[m_arrayIndexForActiveSide].Clear();
                        this.OnResponsesChanged();

                        this.SelectedAction = null;

                        this.OnFullResetPerformed();
                    }
                    discardSnapshot = true;
                }
            }

            // always clear the hint tip
            if (string.Empty != this.m_hintTipText)
            {
                this.m_hintTipText = String.Empty;
                this.OnHintTipChanged();
            }

            // fire events
            this.FireAllEvents(fireAllEvents);

            // These are stored last so that the next Reset compares against the product that this
            // call actually set up.
            this.m_sideLastProductFamilyID[m_arrayIndexForActiveSide] = m_sideInstrument[m_arrayIndexForActiveSide].Definition.AudiologyInstrumentConfig.ProductFamilyID;
            this.m_sideLastStyleID[m_arrayIndexForActiveSide] = m_sideInstrument[m_arrayIndexForActiveSide].Definition.AudiologyInstrumentConfig.StyleID;
            this.m_sideLastCircuitFeaturePkgID[m_arrayIndexForActiveSide] = m_sideInstrument[m_arrayIndexForActiveSide].Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID;
        }

        /// <summary>
        ///     This function is used to control the selection of a complaint from the complaint
        ///     list. If a valid complaint is selected and the complaint has a valid action
        ///     instance, then the action instance functions are added to the history list and
        ///     the actions responses are added to the response list.
        /// </summary>
        public void BeginComplaint()
        {
            if (ExpertAssistantMode.Advanced == m_expertAssistantMode)
            {
                throw new AudiologyException("BeginComplaint is not supported in Advanced mode.");
            }

            System.Console.WriteLine("-----------------------------------------------");
            if (null == m_sideSelectedComplaint[this.m_arrayIndexForActiveSide])
            {
                throw new AudiologyException("Complaint must be selected first.");
            }

            this.SetBeginComplaintEnabled(false);
            m_sideHistoryList[m_arrayIndexForActiveSide].Clear();
            this.OnHistoryListChanged();

            // Show the first action/response
            this.FillComplaintActionsList(m_sideSelectedComplaint[this.m_arrayIndexForActiveSide]);
        }

        /// <summary>
        ///     This function applies the currently selected action in Advanced mode.
        /// </summary>
        public void ApplyAction()
        {
            // Advanced mode only 
            if (ExpertAssistantMode.Standard == m_expertAssistantMode)
            {
                throw new AudiologyException("ApplyAction is not supported in Standard mode.");
            }

            if (null == m_sideSelectedAction[this.m_arrayIndexForActiveSide])
            {
                throw new AudiologyException("Action must be selected first.");
            }

            // Show the first action/response
            this.FillComplaintActionsList(m_sideSelectedComplaint[this.m_arrayIndexForActiveSide]);
        }

        /// <summary>
        ///   This function carries out the inputted Response object it has the following steps.
        /// </summary>
        /// <param name="response">
        ///   This argument is the action instance response.
        /// </param>
        public void ExecuteResponse(Response response)
        {
            if (!m_sideResponses[this.m_arrayIndexForActiveSide].Contains(response))
            {
                throw new AudiologyException("Response not currently valid to execute.");
            }

            DataSet set = m_sideComplaintActions[this.m_arrayIndexForActiveSide];
            DataTable actionInstanceResponsesTable = set.Tables["ActionInstanceResponses"];
            DataRow[] actionInstanceResponsesRows = actionInstanceResponsesTable.Select("ExpertActionInstance = " + this.m_sideLastActionInstanceID[this.m_arrayIndexForActiveSide] + " AND ExpertResponse = " + response.ID);
            // A row must exist for this action instance and response pair, or [0] throws.
            DataRow actionInstanceResponsesRow = actionInstanceResponsesRows[0];

            if (Convert.ToString(actionInstanceResponsesRow["UndoLastAction"], CultureInfo.InvariantCulture) == "Y")
            {
                HistoryList list = m_sideHistoryList[this.m_arrayIndexForActiveSide];
                
                // The history must hold at least one entry. The last entry is struck through
                // rather than removed.
                int count = list.Count - 1;
                list[count].StrikeThrough = true;
                // if the action fit to both sides
                if (Side.Right == this.m_activeSide || Side.Binaural == this.m_activeSide)
                {
                    // Commiting transaction will retain entry on undo stack -> no transaction needed
                    // Remember to undo connects and disconnects on instrument, upon undo/redo. 
                    // Binary serialziation won't save this info.
                    // Uses the saved pre-BLOB [copied from instrument] of the side instrument BLOB to restore to. This acts as 
                    // if the performing of the last action was abandoned AND ALSO that the actual applied action to the
                    // hearing instrument was removed -> essentailly back to the state the Hearing instrument was 
                    // before the action request.
                    m_sideInstrument[RIGHT_SIDE_INDEX].DeserializeIntoForUndo(m_sideInstrumentBLOBBeforeLastAction[RIGHT_SIDE_INDEX]);
                }
                // if the action fit to both sides
                if (Side.Left == this.m_activeSide || Side.Binaural == this.m_activeSide)
                {
                    // Commiting transaction will retain entry on undo stack -> no transaction needed
                    // Remember to undo connects and disconnects on instrument, upon undo/redo. 
                    // Binary serialziation won't save this info.
                    // Uses the saved pre-BLOB [copied from instrument] of the side instrument BLOB to restore to. This acts as 
                    // if the performing of the last action was abandoned AND ALSO that the actual applied action to the
                    // hearing instrument was removed -> essentailly back to the state the Hearing instrument was 
                    // before the action request.
                    m_sideInstrument[LEFT_SIDE_INDEX].DeserializeIntoForUndo(m_sideInstrumentBLOBBeforeLastAction[LEFT_SIDE_INDEX]);
                }
            }

            DataTable actionInstancesTable = set.Tables["ActionInstances"];
            int nextExpertActionInstance = Convert.ToInt32(actionInstanceResponsesRow["NextExpertActionInstance"], CultureInfo.InvariantCulture);
            DataRow[] actionInstancesTableRows = actionInstancesTable.Select("ID = " + nextExpertActionInstance);
            // Execution continues at the response's next action instance. That row must exist.
            this.ProcessActionInstance(actionInstancesTableRows[0]);
        }

        #endregion

        #region Support methods for public methods

        /// <summary>
        ///   Method to clear the history lists of both sides.
        /// </summary>
        private void ClearBothSidesHistoryListAndFireEvent()
        {
            if (this.m_sideHistoryList[RIGHT_SIDE_INDEX] != null)
            {
                this.m_sideHistoryList[RIGHT_SIDE_INDEX].Clear();
            }
            if (this.m_sideHistoryList[LEFT_SIDE_INDEX] != null)
            {
                this.m_sideHistoryList[LEFT_SIDE_INDEX].Clear();
            }
            this.OnHistoryListChanged();
        }

        /// <summary>
        ///   Method to clear the response lists of both sides.
        /// </summary>
        private void ClearBothSidesResponseListAndFireEvent()
        {
            if (this.m_sideResponses[RIGHT_SIDE_INDEX] != null)
            {
                this.m_sideResponses[RIGHT_SIDE_INDEX].Clear();
            }
            if (this.m_sideResponses[LEFT_SIDE_INDEX] != null)
            {
                this.m_sideResponses[LEFT_SIDE_INDEX].Clear();
            }
            this.OnResponsesChanged();
        }

        /// <summary>
        ///   Method to reset the monaural state when the same instruments and memories are being reset.
        /// </summary>
        private void SameInstrumentAndMemoryReset(ExpertAssistantMode oldExpertAssistantMode)
        {
            // A change of mode keeps the current selections and clears only history and responses.
            // The same mode with the same parameters does a light reset to the All category.
            if (m_expertAssistantMode != oldExpertAssistantMode)
            {

                this.ClearBothSidesHistoryListAndFireEvent();
                this.ClearBothSidesResponseListAndFireEvent();

                if (this.m_sideSelectedComplaint[this.m_arrayIndexForActiveSide] != null && this.m_sideSelectedComplaint[this.m_arrayIndexForActiveSide].Actions.Count > 0)
                {
                    this.SelectedAction = this.m_sideSelectedComplaint[this.m_arrayIndexForActiveSide].Actions[0];
                }
                else
                {
                    this.SelectedAction = null;
                }
            }
            else
            {
                this.SelectedCategory = m_sideListAllCategory[this.m_arrayIndexForActiveSide];
                m_sideHistoryList[m_arrayIndexForActiveSide].Clear();
                this.OnHistoryListChanged();
                m_sideResponses[m_arrayIndexForActiveSide].Clear();
                this.OnResponsesChanged();
                this.SelectedAction = null;
                this.OnFullResetPerformed();
            }
        }

        /// <summary>
        /// Method to decide what type of state it is allowed to setup when Reset is invoked.
        /// </summary>
        /// <param name="rightAid">object of IAudiologyInstrument or null indicating the active right hearing instrument.</param>
        /// <param name="leftAid">object of IAudiologyInstrument or null indicating the active left hearing instrument.</param>
        /// <param name="rightMemoryIndex">index indicating the memory in the right hearing instrument to operate on.</param>
        /// <param name="leftMemoryIndex">index indicating the memory in the left hearing instrument to operate on.</param>
        /// <param name="fourParametersAreTheSame">indicates that the state CAN be restored</param>
        /// <param name="frequencyTranslationStateIsTheSame">indicates that the FT state is unchanged</param>
        /// <param name="audiogramStateIsTheSame">indicates that the audiogram state is unchanged</param>
        private void DetermineExpertAssistState(IAudiologyInstrument rightAid, IAudiologyInstrument leftAid, int rightMemoryIndex, int leftMemoryIndex, out bool fourParametersAreTheSame, out bool frequencyTranslationStateIsTheSame, out bool audiogramStateIsTheSame)
        {
            fourParametersAreTheSame = false;
            frequencyTranslationStateIsTheSame = false;
            audiogramStateIsTheSame = false;

            // The old flags are captured before the Update calls below overwrite the member
            // arrays. The comparison is only meaningful in that order.
            bool oldRightFrequencyTranslationEnabledState = this.m_sideFrequencyTranslationEnabled[RIGHT_SIDE_INDEX];
            bool oldLeftFrequencyTranslationEnabledState = this.m_sideFrequencyTranslationEnabled[LEFT_SIDE_INDEX];
            bool oldRightAudiogramValidState = this.m_sideAudiogramValid[RIGHT_SIDE_INDEX];
            bool oldLeftAudiogramValidState = this.m_sideAudiogramValid[LEFT_SIDE_INDEX];

            if (rightAid != null && leftAid != null)
            {
                UpdateFreqTranslationEnabledState(rightAid, rightMemoryIndex, RIGHT_SIDE_INDEX);
                UpdateFreqTranslationEnabledState(leftAid, leftMemoryIndex, LEFT_SIDE_INDEX);

                UpdateAudiogramValidState(rightAid, RIGHT_SIDE_INDEX);
                UpdateAudiogramValidState(leftAid, LEFT_SIDE_INDEX);

                if (oldRightFrequencyTranslationEnabledState == m_sideFrequencyTranslationEnabled[RIGHT_SIDE_INDEX] &&
                    oldLeftFrequencyTranslationEnabledState == m_sideFrequencyTranslationEnabled[LEFT_SIDE_INDEX])
                {
                    frequencyTranslationStateIsTheSame = true;
                }

                if (oldRightAudiogramValidState == m_sideAudiogramValid[RIGHT_SIDE_INDEX] &&
                    oldLeftAudiogramValidState == m_sideAudiogramValid[LEFT_SIDE_INDEX])
                {
                    audiogramStateIsTheSame = true;
                }

                // Binaural state counts as restorable only if it was already binaural and both
                // instrument references and both memory indexes match. Object identity is
                // compared, not equality.
                if (Side.Binaural == m_activeSide &&
                    rightAid == m_sideInstrument[RIGHT_SIDE_INDEX] &&
                    leftAid == m_sideInstrument[LEFT_SIDE_INDEX] &&
                    rightMemoryIndex == m_sideMemoryIndex[RIGHT_SIDE_INDEX] &&
                    leftMemoryIndex == m_sideMemoryIndex[LEFT_SIDE_INDEX])
                {
                    fourParametersAreTheSame = true;
                }
            }
            else if (rightAid != null)
            {
                UpdateFreqTranslationEnabledState(rightAid, rightMemoryIndex, RIGHT_SIDE_INDEX);
                UpdateAudiogramValidState(rightAid, RIGHT_SIDE_INDEX);

                if (oldRightFrequencyTranslationEnabledState == m_sideFrequencyTranslationEnabled[RIGHT_SIDE_INDEX])
                {
                    frequencyTranslationStateIsTheSame = true;
                }

                if (oldRightAudiogramValidState == m_sideAudiogramValid[RIGHT_SIDE_INDEX])
                {
                    audiogramStateIsTheSame = true;
                }

                if (Side.Right == m_activeSide &&
                    rightAid == m_sideInstrument[RIGHT_SIDE_INDEX] &&
                    rightMemoryIndex == m_sideMemoryIndex[RIGHT_SIDE_INDEX])
                {
                    fourParametersAreTheSame = true;
                }
            }
            else
            {
                UpdateFreqTranslationEnabledState(leftAid, leftMemoryIndex, LEFT_SIDE_INDEX);
                UpdateAudiogramValidState(leftAid, LEFT_SIDE_INDEX);

                if (oldLeftFrequencyTranslationEnabledState == m_sideFrequencyTranslationEnabled[LEFT_SIDE_INDEX])
                {
                    frequencyTranslationStateIsTheSame = true;
                }

                if (oldLeftAudiogramValidState == m_sideAudiogramValid[LEFT_SIDE_INDEX])
                {
                    audiogramStateIsTheSame = true;
                }

                if (Side.Left == m_activeSide &&
                    leftAid == m_sideInstrument[LEFT_SIDE_INDEX] &&
                    leftMemoryIndex == m_sideMemoryIndex[LEFT_SIDE_INDEX])
                {
                    fourParametersAreTheSame = true;
                }
            }
        }

        /// <summary>
        ///     This function updates the audiogram valid state for the corresponding aid in the appropriate member array.
        /// </summary>
        /// <param name="aid">audiology instrument to evaluate</param>
        /// <param name="sideArrayIndex">array index into member arrays that the state will be updated in</param>
        private void UpdateAudiogramValidState(IAudiologyInstrument aid, int sideArrayIndex)
        {
            IFittingMdaV1 instrumentMda = (IFittingMdaV1)aid.FittingMDA;
            Audiogram instrumentAudiogram = instrumentMda.GetAudiogramCopy(true);
            AudiogramCurve atlThresholdsCurve = instrumentAudiogram.GetATLCurve(aid.Side);
            // A side is valid when its ATL curve has the points the fitting formula needs. This
            // flag controls whether category 25 is offered.
            m_sideAudiogramValid[sideArrayIndex] = Audiogram.DoesCurveHaveRequiredPoints(instrumentMda.FittingFormula, atlThresholdsCurve);
        }

        /// <summary>
        ///     This function updates the frequency translation enabled state for the corresponding aid in the appropriate member array.
        /// </summary>
        /// <param name="aid">audiology instrument to evaluate</param>
        /// <param name="memoryIndex">memory to evaluate in instrument</param>
        /// <param name="sideArrayIndex">array index into member arrays that the state will be updated in</param>
        private void UpdateFreqTranslationEnabledState(IAudiologyInstrument aid, int memoryIndex, int sideArrayIndex)
        {
            IMemory memory = aid.GetMemory(memoryIndex);
            IAdjustment frequencyTranslationEnabled = memory.Adjustments["FrequencyTranslationEnabled"];
            // The flag is set only when the memory has the adjustment and it sits at position 1.
            // If the adjustment is missing, translation is treated as off.
            m_sideFrequencyTranslationEnabled[sideArrayIndex] = (null != frequencyTranslationEnabled &&
                1 == ((IPositionAdjustment)frequencyTranslationEnabled).Position);
        }

        /// <summary>
        ///     This function fills in the category and complaint lists.
        /// </summary>
        private void FillCategoryAndComplaintList()
        {
            int productFamilyID = m_sideInstrument[m_arrayIndexForActiveSide].Definition.AudiologyInstrumentConfig.ProductFamilyID;
            int styleID = m_sideInstrument[m_arrayIndexForActiveSide].Definition.AudiologyInstrumentConfig.StyleID;
            int circuitFeaturePackageID = m_sideInstrument[m_arrayIndexForActiveSide].Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID;

            // fit wait-a-hoo and binaural is valid if either one-sided or both-sided having
            // a valid audiogram curve
            bool allowWaHooOrBinauralAligned = false;
            // This is true when any present instrument has a valid audiogram, or when the only
            // present instrument does. In binaural state, one valid side is enough.
            if (null == m_sideInstrument[RIGHT_SIDE_INDEX] && m_sideAudiogramValid[LEFT_SIDE_INDEX] ||
                null == m_sideInstrument[LEFT_SIDE_INDEX] && m_sideAudiogramValid[RIGHT_SIDE_INDEX] ||
                null != m_sideInstrument[LEFT_SIDE_INDEX] && m_sideAudiogramValid[LEFT_SIDE_INDEX] ||
                null != m_sideInstrument[RIGHT_SIDE_INDEX] && m_sideAudiogramValid[RIGHT_SIDE_INDEX])
            {
                allowWaHooOrBinauralAligned = true;
            }

            DataSet set = this.m_expertAssistantData.GetCategoriesAndComplaints(productFamilyID, styleID, circuitFeaturePackageID);

            DataTable categories = set.Tables["Categories"];
            DataTable complaints = set.Tables["Complaints"];

            Categories categoriesInstance = this.m_sideCategories[this.m_arrayIndexForActiveSide];
            categoriesInstance.Clear();

            // add the All category
            Category allCategory = new Category(EXPERT_CATEGORY_LIST_ALL_ID);
            allCategory.Text = AudiologyTranslator.GetString(AudiologyStringKeys.all);
            this.m_sideListAllCategory[this.m_arrayIndexForActiveSide] = allCategory;

            categoriesInstance.Add(allCategory);
            Complaints allComplaints = allCategory.Complaints;

            Dictionary<int, Complaint> complaintReferences = new Dictionary<int, Complaint>();

            foreach (DataRow categoryRow in categories.Rows)
            {
                int expertCategory = Convert.ToInt32(categoryRow["ID"], CultureInfo.InvariantCulture);

                // WAH and Binaural categories and complaints are only offered when
                // a valid audiogram is available.
                if (25 == expertCategory && !allowWaHooOrBinauralAligned)
                {
                    continue;
                }

                string xCategory = expertCategory.ToString(CultureInfo.InvariantCulture);
                Category category = new Category(expertCategory);

                category.Text = PCTranslator.GetString("PC_EXPERTCATEGORY_" + xCategory);
                categoriesInstance.Add(category);
                Complaints categoryComplaints = category.Complaints;

                foreach (DataRow complaintRow in complaints.Select("ExpertCategory = " + xCategory))
                {
                    int complaintRef = Convert.ToInt32(complaintRow["ID"], CultureInfo.InvariantCulture);
                    Complaint complaint;
                    // A complaint listed under several categories is built once and shared. The
                    // All category and each category then refer to the same Complaint object, and
                    // its actions are loaded only once.
                    if (!complaintReferences.ContainsKey(complaintRef))
                    {
                        int complaintStartID = Convert.ToInt32(complaintRow["COMPLAINTSTARTID"], CultureInfo.InvariantCulture);
                        int expertActionInstance = Convert.ToInt32(complaintRow["FIRSTEXPERTACTIONINSTANCE"], CultureInfo.InvariantCulture);

                        complaint = new Complaint(complaintRef, complaintStartID, expertActionInstance);

                        complaint.Text = PCTranslator.GetString("PC_EXPERTCOMPLAINT_" + complaintRef.ToString(CultureInfo.InvariantCulture));

                        string audioFile = complaintRow["EXPERTAUDIOFILE"].ToString();
                        if (audioFile == "NoChange")
                        {
                            audioFile = string.Empty;
                        }
                        complaint.AudioFileName = audioFile;

                        complaintReferences.Add(complaintRef, complaint);
                        allComplaints.Add(complaint);
                        Dictionary<int, Action> actionReferences = new Dictionary<int, Action>();

                        // Load in all the complaints possible actions & responses
                        this.m_sideComplaintActions[this.m_arrayIndexForActiveSide] = this.m_expertAssistantData.GetComplaintActions(complaintStartID);

                        DataSet complaintDataSet = this.m_sideComplaintActions[this.m_arrayIndexForActiveSide];

                        DataTable actionIDataTable = complaintDataSet.Tables["ActionInstances"];
                        DataTable actionIRDataTable = complaintDataSet.Tables["ActionInstanceResponses"];
                        DataRow[] selectedInstanceRows = actionIDataTable.Select("ID = " + expertActionInstance);
                        // The complaint's first action instance must exist in ActionInstances, or
                        // indexing [0] throws.
                        DataRow instanceRow = selectedInstanceRows[0];

                        // FYI. All action instances for a complaint will have a null
                        //      next action instance on failure row.
                        int expertAction = Convert.ToInt32(instanceRow["ExpertAction"], CultureInfo.InvariantCulture);
                        int actionFailInstanceID = Convert.ToInt32(instanceRow["NextActionInstanceOnFailure"], CultureInfo.InvariantCulture);

                        // iter numbers actions in walk order: first the success path, then the
                        // failure path.
                        int iter = 1;
                        Action action = new Action(expertAction, expertActionInstance, iter);

                        action.Text = GetActionComplaintString(expertAction, false);
                        action.ParentComplaint = complaint;

                        bool hidden = false;
                        // An action ID already listed for this complaint is hidden, so each action
                        // appears at most once. The static feedback canceller action is always
                        // hidden from the list.
                        hidden = actionReferences.ContainsKey(expertAction);
                        hidden |= expertAction == ACTION_ID_CHANGE_FEEDBACK_CANCELLER_TO_STATIC;
                        hidden |= (ProductFamilyExtensions.IsPelvitixMedBoneProductFamily((ProductFamily)productFamilyID) &&
                                (action.Text.Contains("vent") || action.Text.Contains("Vent")));

                        if (!hidden)
                        {
                            complaint.Actions.Add(action);
                            actionReferences.Add(expertAction, action);
                        }

                        // Populate other actions
                        int currentActionInstance = expertActionInstance;
                        // This walks the success chain through each instance's first response. It
                        // stops when there is no response, when the chain loops back to the start
                        // or onto itself, or when it reaches an instance whose failure link is
                        // null.
                        while (true)
                        {
                            DataRow[] rowsConIs = actionIRDataTable.Select("ExpertActionInstance = " + currentActionInstance);

                            if (rowsConIs.Length == 0)
                            {
                                break;
                            }
                            else
                            {
                                DataRow rowConI = rowsConIs[0];

                                // FYI. For action instance responses where the next expert action instance is
                                //      the same action/complaint [loop] or the same instance, exclude from
                                //      the Action List.
                                int nextExpertActionInstance = Convert.ToInt32(rowConI["NextExpertActionInstance"], CultureInfo.InvariantCulture);
                                // This guards against cycles in the data that would otherwise keep
                                // the walk going forever.
                                if (nextExpertActionInstance == expertActionInstance ||
                                    nextExpertActionInstance == currentActionInstance)
                                {
                                    break;
                                }

                                selectedInstanceRows = actionIDataTable.Select("ID = " + nextExpertActionInstance);
                                DataRow actionIRow = selectedInstanceRows[0];
                                if (System.DBNull.Value == actionIRow["NextActionInstanceOnFailure"])
                                {
                                    break;
                                }

                                iter = iter + 1;
                                expertAction = Convert.ToInt32(actionIRow["ExpertAction"], CultureInfo.InvariantCulture);

                                action = new Action(expertAction, nextExpertActionInstance, iter);

                                action.Text = GetActionComplaintString(expertAction, false);
                                action.ParentComplaint = complaint;

                                hidden = false;
                                hidden = actionReferences.ContainsKey(expertAction);
                                hidden |= expertAction == ACTION_ID_CHANGE_FEEDBACK_CANCELLER_TO_STATIC;
                                hidden |= (ProductFamilyExtensions.IsPelvitixMedBoneProductFamily((ProductFamily)productFamilyID) &&
                                        (action.Text.Contains("vent") || action.Text.Contains("Vent")));

                                if (!hidden)
                                {
                                    complaint.Actions.Add(action);
                                    actionReferences.Add(expertAction, action);
                                }

                                currentActionInstance = nextExpertActionInstance;
                            }
                        }

                        // Populate actions that fail path
                        while (true)
                        {
                            selectedInstanceRows = actionIDataTable.Select("ID = " + actionFailInstanceID);
                            DataRow tempRow = selectedInstanceRows[0];
                            if (System.DBNull.Value == tempRow["NextActionInstanceOnFailure"])
                            {
                                break;
                            }

                            iter = iter + 1;
                            expertAction = Convert.ToInt32(tempRow["ExpertAction"], CultureInfo.InvariantCulture);

                            action = new Action(expertAction, actionFailInstanceID, iter);

                            action.Text = GetActionComplaintString(expertAction, false);
                            action.ParentComplaint = complaint;

                            // The link is read before the hidden check so the walk advances even
                            // when this action is hidden.
                            actionFailInstanceID = Convert.ToInt32(tempRow["NextActionInstanceOnFailure"], CultureInfo.InvariantCulture);

                            hidden = false;
                            hidden = actionReferences.ContainsKey(expertAction);
                            hidden |= expertAction == ACTION_ID_CHANGE_FEEDBACK_CANCELLER_TO_STATIC;
                            hidden |= (ProductFamilyExtensions.IsPelvitixMedBoneProductFamily((ProductFamily)productFamilyID) && (action.Text.Contains("vent") || action.Text.Contains("Vent")));

                            if (!hidden)
                            {
                                complaint.Actions.Add(action);
                                actionReferences.Add(expertAction, action);
                            }
                        }
                    }
                    else
                    {
                        complaint = complaintReferences[complaintRef];
                    }

                    categoryComplaints.Add(complaint);
                }

                // The category lists are sorted after each category is filled. All is re-sorted as
                // complaints accumulate across categories.
                categoryComplaints.Sort();
                allComplaints.Sort();
            }

            categoriesInstance.Sort();

            IEnumerable<int> actionIDsToFilterOut = BuildActionIDFilterList();

            FilterOutActionIDsFromCategories(actionIDsToFilterOut, categoriesInstance);

            this.OnCategoryListChanged();
        }

        /// <summary>
        /// Builds the list of Action ID's to be filtered out based on the current product's supported features.
        /// </summary>
        /// <returns>Action ID's that the currently selected product does not support</returns>
        private IEnumerable<int> BuildActionIDFilterList()
        {
            List<int> filterIDList = new List<int>();
            IEnumerable<AudiologyFeature> supportedFeatures = ProductFeatures.ForDefinition(m_sideInstrument[this.m_arrayIndexForActiveSide].Definition);

            if (!supportedFeatures.Contains(AudiologyFeature.FrequencyTranslation))
            {
                // disable frequency translation customer complaints and customer actions
                filterIDList.AddRange(Enumerable.Range(ACTION_ID_CHANGE_FEEDBACK_CANCELLER_TO_STATIC, 8));
            }

            return filterIDList;
        }

        /// <summary>
        /// Filters out the action ID's provided in the supplied Complaint Categories
        /// </summary>
        /// <param name="actionIDsToFiler">Action ID's to be removed</param>
        /// <param name="categories">Complaint Categories to remove action ID's from</param>
        private void FilterOutActionIDsFromCategories(IEnumerable<int> actionIDsToFiler, Categories categories)
        {
            var filteredActions = new List<Action>();
            var complaintsWithoutActions = new List<Complaint>();
            var categoriesWithoutComplaints = new List<Category>();

            // Items to remove are gathered first and removed afterwards, because removing from a
            // collection while it is being enumerated would throw.
            foreach(Category category in categories)
            {
                foreach(Complaint complaint in category.Complaints)
                {
                    // locate actions with desired action id
                    foreach(Action action in complaint.Actions)
                    {
                        if (actionIDsToFiler.Contains(action.ID))
                        {
                            filteredActions.Add(action);
                        }
                    }

                    // remove actions whose id's were located
                    foreach(Action actionToRemove in filteredActions)
                    {
                        complaint.Actions.Remove(actionToRemove);
                    }
                                    
                    if (filteredActions.Count > 0)
                    {
                        // reset complaint's first action instance if an action has been removed
                        complaint.ResetFirstActionInstanceID();
                    }

                    filteredActions.Clear();

                    // remove complaints with no actions
                    if (complaint.Actions.Count == 0)
                    {
                        complaintsWithoutActions.Add(complaint);
                    }
                }

                foreach (Complaint complaint in complaintsWithoutActions)
                {
                    category.Complaints.Remove(complaint);
                }

                complaintsWithoutActions.Clear();

                // remove categories with no complaints
                if (category.Complaints.Count == 0)
                {
                    categoriesWithoutComplaints.Add(category);
                }
            }

            foreach (Category category in categoriesWithoutComplaints)
            {
                categories.Remove(category);
            }
        }

        /// <summary>
        ///     Determines whether the current configuration of the instrument
        ///     is a best fit candidate for frequency translation.
        /// </summary>
        /// <returns>
        ///     bool indicating whether frequency translation is a best fit candidate
        /// </returns>
        private bool MeetsFrequencyTranslationBestFitCriteria()
        {
            if (Side.Binaural == m_activeSide)
            {
                IFittingMdaV1 rightFittingMda = (IFittingMdaV1)m_sideInstrument[RIGHT_SIDE_INDEX].FittingMDA;
                IFittingMdaV1 leftFittingMda = (IFittingMdaV1)m_sideInstrument[LEFT_SIDE_INDEX].FittingMDA;
                AudiogramCurve rightSidePureTone = rightFittingMda.GetAudiogramCopy(true).GetATLCurve(Side.Right);
                AudiogramCurve leftSidePureTone = leftFittingMda.GetAudiogramCopy(true).GetATLCurve(Side.Left);
                // The curve passed as the average is built from the right side only. The left ATL
                // curve is passed separately.
                Curve averageCurve = Audiogram.TranslateATLCurve(rightSidePureTone); 

                return FrequencyTranslation.IsBestFitCandidate(averageCurve, rightFittingMda.PediatricGroup, leftSidePureTone, rightFittingMda.FittingFormula, leftFittingMda.FittingFormula);
            }
            else
            {
                return m_sideInstrument[this.m_arrayIndexForActiveSide].IsFrequencyTranslationCandidate;
            }
        }

        /// <summary>
        ///     Determines whether the current configuration of the instrument
        ///     has frequency translation enabled.
        /// </summary>
        /// <returns>bool</returns>
        private bool IsFrequencyTranslationOn(bool eitherEar)
        {
            bool rightEarEnabled = false;
            bool leftEarEnabled = false;

            // Only the sides in use count. In monaural state the other side stays false, so "both
            // ears" can be true only when both sides are active.
            if (Side.Right == m_activeSide || Side.Binaural == m_activeSide)
            {
                rightEarEnabled = m_sideFrequencyTranslationEnabled[RIGHT_SIDE_INDEX];
            }

            if (Side.Left == m_activeSide || Side.Binaural == m_activeSide)
            {
                leftEarEnabled = m_sideFrequencyTranslationEnabled[LEFT_SIDE_INDEX];
            }

            if (eitherEar)
            {
                return rightEarEnabled || leftEarEnabled;
            }

            return rightEarEnabled && leftEarEnabled;
        }

        /// <summary>
        ///     Determines whether the current configuration of the instrument
        ///     has frequency translation disabled.
        /// </summary>
        /// <returns>bool</returns>
        private bool IsFrequencyTranslationOff(bool eitherEar)
        {
            bool rightEarDisabled = false;
            bool leftEarDisabled = false;

            if (Side.Right == m_activeSide || Side.Binaural == m_activeSide)
            {
                rightEarDisabled = m_sideFrequencyTranslationEnabled[RIGHT_SIDE_INDEX];
            }

            if (Side.Left == m_activeSide || Side.Binaural == m_activeSide)
            {
                leftEarDisabled = m_sideFrequencyTranslationEnabled[LEFT_SIDE_INDEX];
            }

            if (eitherEar)
            {
                // This returns the complement of the enabled flags. A side not in use counts as
                // false, so it reads as off.
                return !rightEarDisabled || !leftEarDisabled;
            }

            return !rightEarDisabled && !leftEarDisabled;
        }

        /// <summary>
        ///     This function fills the action list box according to the input complaintID. The
        ///     complaintID has the action list that must be filled in.
        /// </summary>
        /// <param name="complaint">
        ///     The Complaint object used to obtain the list of actions.
        /// </param>
        private void FillComplaintActionsList(Complaint complaint)
        {
            this.m_sideComplaintActions[this.m_arrayIndexForActiveSide] = this.m_expertAssistantData.GetComplaintActions(complaint.ComplaintStartID);

            DataSet set = this.m_sideComplaintActions[this.m_arrayIndexForActiveSide];
            DataTable actionsTable = set.Tables["ActionInstanceFunctions"];
            DataTable actionInstanceResponses = set.Tables["ActionInstanceResponses"];
            DataTable fParametersTable = set.Tables["FunctionParameterValues"];

            DataTable actionIDataTable = m_sideComplaintActions[this.m_arrayIndexForActiveSide].Tables["ActionInstances"];
            DataRow[] selectedInstanceRows = actionIDataTable.Select("ID = " + complaint.FirstActionInstanceID);
            DataRow instanceRow = selectedInstanceRows[0];

            Responses responses = new Responses();

            int value = Convert.ToInt32(instanceRow["ID"], CultureInfo.InvariantCulture);
            bool exists = false;
            Responses existingResponses = this.m_sideResponses[this.m_arrayIndexForActiveSide];
            bool atLeastOneResponseFound = false;
            foreach (DataRow iResponseRow in actionInstanceResponses.Select("ExpertActionInstance = " + value))
            {
                int intID = Convert.ToInt32(iResponseRow["ExpertResponse"], CultureInfo.InvariantCulture);
                string strName = Convert.ToString(iResponseRow["Name"], CultureInfo.InvariantCulture);
                int sortOrder = Convert.ToInt32(iResponseRow["SortOrder"], CultureInfo.InvariantCulture);

                // Only responses whose name contains "Custom" are collected here. They replace the
                // existing list, which is cleared once on the first match.
                if (strName.Contains("Custom"))
                {
                    if (!exists)
                    {
                        // always clear in a pristine way, outside of the Response list firing procedure
                        existingResponses.Clear();

                        atLeastOneResponseFound = true;
                        exists = true;
                    }
                    Response response = new Response(intID, sortOrder);
                    response.Text = strName;
                    response.Enabled = true;
                    existingResponses.Add(response);
                }
            }

            bool customResponseExecuted = false;
            // In Standard mode, a custom response whose condition holds is executed automatically.
            // This skips the normal processing of the first action instance.
            if (atLeastOneResponseFound && ExpertAssistantMode.Standard == m_expertAssistantMode)
            {
                this.m_sideLastActionInstanceID[this.m_arrayIndexForActiveSide] = Convert.ToInt32(instanceRow["ID"], CultureInfo.InvariantCulture);
                customResponseExecuted = this.PerformCustomResponse();
            }

            if (!customResponseExecuted)
            {
                if (ExpertAssistantMode.Standard == m_expertAssistantMode)
                {
                    // perform the complaint action
                    DataRow[] selectedActionIRows = actionIDataTable.Select("ID = " + complaint.FirstActionInstanceID);
                    this.ProcessActionInstance(selectedActionIRows[0]);
                }
                else if (ExpertAssistantMode.Advanced == m_expertAssistantMode)
                {
                    // Advanced mode applies only the action the user selected, not the whole
                    // complaint tree.
                    int selectedActionInstanceID = m_sideSelectedAction[this.m_arrayIndexForActiveSide].ActionInstanceID;
                    DataRow[] selectedActionIRows = actionIDataTable.Select("ID = " + selectedActionInstanceID);
                    this.FindAndExecuteActionFunctions(selectedActionIRows[0]);
                }
            }
        }

        /// <summary>
        ///     This function locates and executes the action instance functions for
        ///     the given action instance. This is specifically used for the advanced
        ///     mode case since only one action instance will be applied at a time.
        ///     In the standard case the action instances are associated through the
        ///     action instance responses.
        /// </summary>
        /// <param name="actionInstanceDataRow">
        ///   This argument is the current action instance.
        /// </param>
        private void FindAndExecuteActionFunctions(DataRow actionInstanceDataRow)
        {
            string actionCompliantString = string.Empty;

            Side sideActionApplied = this.m_activeSide;

            int functionIDAppliedTo = -1;

            // The pre-action image of each side about to change is saved. An "undo last action"
            // response restores from this image.
            if (Side.Right == this.m_activeSide || Side.Binaural == this.m_activeSide)
            {
                m_sideInstrumentBLOBBeforeLastAction[RIGHT_SIDE_INDEX] = m_sideInstrument[RIGHT_SIDE_INDEX].SerializeForUndo();
            }
            if (Side.Left == this.m_activeSide || Side.Binaural == this.m_activeSide)
            {
                m_sideInstrumentBLOBBeforeLastAction[LEFT_SIDE_INDEX] = m_sideInstrument[LEFT_SIDE_INDEX].SerializeForUndo();
            }

            // An undo transaction is opened only when someone listens and the action text is not
            // empty. The finally block below still raises End or Abort whenever a handler exists.
            if (null != this.UndoTransationBegin)
            {
                DataTable actionInstancesTable = m_sideComplaintActions[this.m_arrayIndexForActiveSide].Tables["ActionInstances"];

                int nextActionInstance = Convert.ToInt32(actionInstanceDataRow["ID"], CultureInfo.InvariantCulture);
                if (-1 != nextActionInstance)
                {
                    DataRow[] table = actionInstancesTable.Select("ID = " + nextActionInstance);
                    if (0 != table.Length)
                    {
                        functionIDAppliedTo = Convert.ToInt32(table[0]["ExpertAction"], CultureInfo.InvariantCulture);
                        actionCompliantString = this.GetActionComplaintString(functionIDAppliedTo, false);
                    }
                }

                if (!string.IsNullOrEmpty(actionCompliantString))
                {
                    this.UndoTransationBegin(this, new UndoTransactionEventArgs("EA " + actionCompliantString, m_activeSide));
                }
            }

            // The true flag indicates that no function could be applied. The undo transaction
            // is then aborted instead of ended.
            bool executeFunctionIsCancelled = false;

            try
            {
                // Get the local references to the various DataSet tables for
                // readability.
                DataSet set = this.m_sideComplaintActions[this.m_arrayIndexForActiveSide];
                DataTable actionsTable = set.Tables["ActionInstanceFunctions"];
                DataTable fParametersTable = set.Tables["FunctionParameterValues"];

                // Mark the last action instance as being the action instance passed in.
                this.m_sideLastActionInstanceID[this.m_arrayIndexForActiveSide] = Convert.ToInt32(actionInstanceDataRow["ID"], CultureInfo.InvariantCulture);

                // Use to track whether at least one function succeeded.
                bool atleastOneResultsFailure = false;
                {
                    DataRow[] selectedRows = actionsTable.Select("ExpertActionInstance = " + this.m_sideLastActionInstanceID[this.m_arrayIndexForActiveSide]);
                    bool atLeastOneValidFunctionDefined = selectedRows.Length >= 1;

                    bool functionSucceededRight = false;
                    bool functionSucceededLeft = false;
                    foreach (DataRow row in selectedRows)
                    {
                        bool thisFunctionSucceeded = false;
                        int functionID = Convert.ToInt32(row["ExpertFunction"], CultureInfo.InvariantCulture);
                        int expertActionInstanceFunctionId = Convert.ToInt32(row["ID"], CultureInfo.InvariantCulture);

                        // Get associated function parameters
                        DataRow[] parameterDataRows = fParametersTable.Select("ExpertActionInstanceFunction = " + expertActionInstanceFunctionId);

                        ExecutedFunctionStatus functionStatus = ExecuteFunction(functionID, parameterDataRows);
                        thisFunctionSucceeded = functionStatus.FunctionSucceeded;
                        functionSucceededRight = functionStatus.FunctionSucceededRight || functionSucceededRight;
                        functionSucceededLeft = functionStatus.FunctionSucceededLeft || functionSucceededLeft;
                        bool functionAborted = functionStatus.FunctionAborted;

                        // Despite its name, this flag becomes true when any function changed
                        // something.
                        atleastOneResultsFailure |= thisFunctionSucceeded;
                        if (functionAborted)
                        {
                            // break out of loop
                            throw new AudiologyException("Execution of custom function was aborted");
                        }
                    }

                    if (atLeastOneValidFunctionDefined && atleastOneResultsFailure)
                    {
                        // Get the function ID and print ExpertAction string
                        DataTable actionIDataTable = set.Tables["ActionInstances"];
                        DataRow[] actionIRows = actionIDataTable.Select("ID = " + this.m_sideLastActionInstanceID[this.m_arrayIndexForActiveSide]);
                        functionIDAppliedTo = Convert.ToInt32(actionIRows[0]["ExpertAction"], CultureInfo.InvariantCulture);

                        string historyText = GetActionComplaintString(functionIDAppliedTo, true);

                        // update the EA Action History
                        sideActionApplied = Side.Binaural;

                        // Result mapping: only right changed gives Right, only left changed gives
                        // Left, neither changed gives the active side, and both changed stays
                        // SideNone.
                        if (functionSucceededRight && !functionSucceededLeft)
                        {
                            sideActionApplied = Side.Right;
                        }
                        else if (functionSucceededLeft && !functionSucceededRight)
                        {
                            sideActionApplied = Side.Left;
                        }
                        else if (!functionSucceededLeft)
                        {
                            // both sides were done
                            sideActionApplied = m_activeSide;
                        }

                        HistoryListItem item = new HistoryListItem(historyText, functionIDAppliedTo, false, sideActionApplied);
                        // only Bold an action applied to 1 side in binaural state where is was applied to 1 side instead of both sides.
                        if (Side.Binaural == this.m_activeSide && sideActionApplied != m_activeSide)
                        {
                            item.Bold = true;
                        }
                        m_sideHistoryList[this.m_arrayIndexForActiveSide].Add(item);
                        this.OnHistoryListChanged();
                        return;
                    }
                    else
                    {
                        // no function could be applied
                        executeFunctionIsCancelled = true;
                    }
                }

                // Show an explanation that the action could not be applied
                if (functionIDAppliedTo != -1)
                {
                    // Frequency translation actions (145 to 150) and the "consider" actions (163
                    // to 166) get the second help text. Every other action, and the case where no
                    // action is known, gets the first one.
                    if (functionIDAppliedTo >= ACTION_ID_DECREASE_FREQUENCY_TRANSLATION_GAIN &&
                        functionIDAppliedTo <= ACTION_ID_DISABLE_FREQUENCY_TRANSLATION ||
                        functionIDAppliedTo >= ACTION_ID_CONSIDER_DISABLING_TELEPHONE &&
                        functionIDAppliedTo <= ACTION_ID_CONSIDER_USING_SPEECH_MAPPING)
                    {
                        m_hintTipText = AudiologyTranslator.GetString(AudiologyStringKeys.cannot_comply_helptext_two);
                    }
                    else
                    {
                        m_hintTipText = AudiologyTranslator.GetString(AudiologyStringKeys.cannot_comply_helptext_one);
                    }
                }
                else
                {
                    m_hintTipText = AudiologyTranslator.GetString(AudiologyStringKeys.cannot_comply_helptext_one);
                }
                this.OnHintTipChanged();
            }
            finally
            {
                if (executeFunctionIsCancelled)
                {
                    if (null != this.UndoTransactionAbort)
                    {
                        this.UndoTransactionAbort(this, new UndoTransactionEventArgs("EA " + actionCompliantString, sideActionApplied));
                    }
                }
                else
                {
                    if (null != this.UndoTransactionEnd)
                    {
                        this.UndoTransactionEnd(this, new UndoTransactionEventArgs("EA " + actionCompliantString, sideActionApplied));
                    }
                }
            }
        }

        /// <summary>
        ///     Process and execute the action instance passed in the action instance data row. First the
        ///     passed in action instance is executed. The next action instance to execute is determined
        ///     by the list of passed in action instance responses.
        /// </summary>
        /// <param name="actionInstanceDataRow">
        ///     The current action instance that needs to be executed.
        /// </param>
        private void ProcessActionInstance(DataRow actionInstanceDataRow)
        {
            string actionCompliantString = string.Empty;

            Side sideActionApplied = this.m_activeSide;

            int functionIDAppliedTo = -1;
            // This is set when a custom function asks to abort the complaint. The tree walk then
            // stops, no history entry is added, and the responses are left cleared.
            bool treeIsAbandoned = false;

            if (Side.Right == this.m_activeSide || Side.Binaural == this.m_activeSide)
            {
                m_sideInstrumentBLOBBeforeLastAction[RIGHT_SIDE_INDEX] = m_sideInstrument[RIGHT_SIDE_INDEX].SerializeForUndo();
            }
            if (Side.Left == this.m_activeSide || Side.Binaural == this.m_activeSide)
            {
                m_sideInstrumentBLOBBeforeLastAction[LEFT_SIDE_INDEX] = m_sideInstrument[LEFT_SIDE_INDEX].SerializeForUndo();
            }

            if (null != this.UndoTransationBegin)
            {
                DataTable actionInstancesTable = m_sideComplaintActions[this.m_arrayIndexForActiveSide].Tables["ActionInstances"];

                // perform the complaint action
                int nextActionInstance = Convert.ToInt32(actionInstanceDataRow["ID"], CultureInfo.InvariantCulture);
                if (-1 != nextActionInstance)
                {
                    DataRow[] table = actionInstancesTable.Select("ID = " + nextActionInstance);
                    if (0 != table.Length)
                    {
                        functionIDAppliedTo = Convert.ToInt32(table[0]["ExpertAction"], CultureInfo.InvariantCulture);
                        actionCompliantString = this.GetActionComplaintString(functionIDAppliedTo, false);
                    }
                }

                if (!string.IsNullOrEmpty(actionCompliantString))
                {
                    this.UndoTransationBegin(this, new UndoTransactionEventArgs("EA " + actionCompliantString, m_activeSide));
                }
            }

            // The true flag indicates that the complaint tree step could not be applied. The undo 
            // transaction is then aborted instead of ended, causing the state to roll back to the
            // before state of the pending complaint tree navigation step.
            bool executeFunctionIsCancelled = false;

            try
            {
                // Get the local references to the various DataSet tables for
                // readability.
                DataSet set = this.m_sideComplaintActions[this.m_arrayIndexForActiveSide];
                DataTable actionsTable = set.Tables["ActionInstanceFunctions"];
                DataTable actionInstanceResponses = set.Tables["ActionInstanceResponses"];
                DataTable fParametersTable = set.Tables["FunctionParameterValues"];

                // Mark the last action instance as being the action instance passed in.
                this.m_sideLastActionInstanceID[this.m_arrayIndexForActiveSide] = Convert.ToInt32(actionInstanceDataRow["ID"], CultureInfo.InvariantCulture);

                bool functionSucceededRight = false;
                bool functionSucceededLeft = false;

                // Use to track whether at least one function succeeded.
                bool atleastOneResultsFailure = false;

                // Walk the failure path of the complaint tree until a function succeeds,
                // no function is defined or the tree is abandoned.
                while (true)
                {
                    atleastOneResultsFailure = false;
                    DataRow[] selectedRows = actionsTable.Select("ExpertActionInstance = " + this.m_sideLastActionInstanceID[this.m_arrayIndexForActiveSide]);
                    bool atLeastOneValidFunctionDefined = selectedRows.Length >= 1;
                    functionSucceededRight = false;
                    functionSucceededLeft = false;
                    foreach (DataRow row in selectedRows)
                    {
                        bool thisFunctionSucceeded = false;
                        int functionID = Convert.ToInt32(row["ExpertFunction"], CultureInfo.InvariantCulture);
                        int expertActionInstanceFunctionId = Convert.ToInt32(row["ID"], CultureInfo.InvariantCulture);

                        // Get associated function parameters
                        DataRow[] parameterDataRows = fParametersTable.Select("ExpertActionInstanceFunction = " + expertActionInstanceFunctionId);

                        ExecutedFunctionStatus functionStatus = ExecuteFunction(functionID, parameterDataRows);
                        thisFunctionSucceeded = functionStatus.FunctionSucceeded;
                        functionSucceededRight = functionStatus.FunctionSucceededRight || functionSucceededRight;
                        functionSucceededLeft = functionStatus.FunctionSucceededLeft || functionSucceededLeft;
                        treeIsAbandoned = functionStatus.FunctionAborted;

                        atleastOneResultsFailure |= thisFunctionSucceeded;
                        if (treeIsAbandoned)
                        {
                            // break out of loop
                            break;
                        }
                    }

                    if (treeIsAbandoned)
                    {
                        break;
                    }

                    // Stop walking when no function is defined or a function succeeded
                    if (!atLeastOneValidFunctionDefined || atleastOneResultsFailure)
                    {
                        break;
                    }

                    // FAIL
                    int localLastActionInstanceID = this.m_sideLastActionInstanceID[this.m_arrayIndexForActiveSide];

                    // populate responses
                    Responses responsesInstance = this.m_sideResponses[this.m_arrayIndexForActiveSide];
                    bool exists = false;
                    bool newResponses = false;
                    {
                        foreach (DataRow iResponseRow in actionInstanceResponses.Select("ExpertActionInstance = " + localLastActionInstanceID))
                        {
                            int intID = Convert.ToInt32(iResponseRow["ExpertResponse"], CultureInfo.InvariantCulture);
                            string strName = Convert.ToString(iResponseRow["Name"], CultureInfo.InvariantCulture);
                            int sortOrder = Convert.ToInt32(iResponseRow["SortOrder"], CultureInfo.InvariantCulture);

                            if (strName.Contains("Custom"))
                            {
                                if (!exists)
                                {
                                    // always clear in a pristine way, outside of the Response list firing procedure
                                    responsesInstance.Clear();

                                    newResponses = true;
                                    exists = true;
                                }
                                Response response = new Response(intID, sortOrder);
                                response.Text = strName;
                                response.Enabled = true;
                                responsesInstance.Add(response);
                            }
                        }
                    }

                    // if the responses must be considered a custom action, 
                    // this function will do the possibly recursive call and return.
                    if (newResponses && ExpertAssistantMode.Standard == m_expertAssistantMode && this.PerformCustomResponse())
                    {
                        return;
                    }

                    // When there is no custom response, continue on with the
                    // automatic complaint resolution tree.
                    DataTable actionIDataTable = set.Tables["ActionInstances"];
                    DataRow[] selectedIRows = actionIDataTable.Select("ID = " + this.m_sideLastActionInstanceID[this.m_arrayIndexForActiveSide]);

                    // Determine whether there is another failure link, and if there is....
                    this.m_sideLastActionInstanceID[this.m_arrayIndexForActiveSide] = Convert.ToInt32(selectedIRows[0]["NextActionInstanceOnFailure"], CultureInfo.InvariantCulture);

                    // keep track of where we think we are in this complaint tree at the 
                    // latest time.
                    if (-1 != this.m_sideLastActionInstanceID[this.m_arrayIndexForActiveSide])
                    {
                        DataRow[] table = actionIDataTable.Select("ID = " + this.m_sideLastActionInstanceID[this.m_arrayIndexForActiveSide]);
                        if (0 != table.Length)
                        {
                            functionIDAppliedTo = Convert.ToInt32(table[0]["ExpertAction"], CultureInfo.InvariantCulture);
                            actionCompliantString = this.GetActionComplaintString(functionIDAppliedTo, false);
                        }
                    }
                }

                // A walk that ended without any change and without an abort aborts the undo
                // transaction. A history entry is still added for the location reached.
                if (!treeIsAbandoned && !atleastOneResultsFailure)
                {
                    executeFunctionIsCancelled = true;
                }

                Responses responses = this.m_sideResponses[this.m_arrayIndexForActiveSide];
                responses.Clear();

                if (!treeIsAbandoned)
                {
                    // Get the function ID and print ExpertAction string
                    DataTable actionIDataTable = set.Tables["ActionInstances"];
                    int treeLocationID = this.m_sideLastActionInstanceID[this.m_arrayIndexForActiveSide];

                    DataRow[] actionIRows = actionIDataTable.Select("ID = " + treeLocationID);
                    functionIDAppliedTo = Convert.ToInt32(actionIRows[0]["ExpertAction"], CultureInfo.InvariantCulture);

                    string historyText = GetActionComplaintString(functionIDAppliedTo, true);

                    // update the EA Action History
                    sideActionApplied = Side.Binaural;

                    if (functionSucceededRight && !functionSucceededLeft)
                    {
                        sideActionApplied = Side.Right;
                    }
                    else if (functionSucceededLeft && !functionSucceededRight)
                    {
                        sideActionApplied = Side.Left;
                    }
                    else if (!functionSucceededLeft)
                    {
                        // both sides were done
                        sideActionApplied = m_activeSide;
                    }

                    HistoryListItem item = new HistoryListItem(historyText, functionIDAppliedTo, false, sideActionApplied);
                    // only Bold an action applied to 1 side in binaural state where is was applied to 1 side instead of both sides.
                    if (Side.Binaural == this.m_activeSide && sideActionApplied != m_activeSide)
                    {
                        item.Bold = true;
                    }
                    m_sideHistoryList[this.m_arrayIndexForActiveSide].Add(item);
                    this.OnHistoryListChanged();

                    // Populate responses in successful functions case
                    int localLastActionInstanceID = treeLocationID;
                    foreach (DataRow iResponseRow in actionInstanceResponses.Select("ExpertActionInstance = " + localLastActionInstanceID))
                    {
                        int intID = Convert.ToInt32(iResponseRow["ExpertResponse"], CultureInfo.InvariantCulture);
                        string strName = Convert.ToString(iResponseRow["Name"], CultureInfo.InvariantCulture);
                        int sortOrder = Convert.ToInt32(iResponseRow["SortOrder"], CultureInfo.InvariantCulture);

                        Response response = new Response(intID, sortOrder);
                        response.Text = PCTranslator.GetString("PC_EXPERTRESPONSE_" + intID.ToString(CultureInfo.InvariantCulture));
                        response.Enabled = true;
                        // Custom responses are never shown to the user. Only ordinary responses
                        // are listed, using their translated text.
                        if (!strName.Contains("Custom"))
                        {
                            responses.Add(response);
                        }
                    }

                    // track what actions were performed for when going to standard from advanced
                    if (Side.Binaural == m_activeSide)
                    {
                        m_sideActionAppliedToWhileInBinaural = sideActionApplied;
                    }
                }

                this.OnResponsesChanged();
            }
            finally
            {
                if (executeFunctionIsCancelled)
                {
                    if (null != this.UndoTransactionAbort)
                    {
                        this.UndoTransactionAbort(this, new UndoTransactionEventArgs("EA " + actionCompliantString, sideActionApplied));
                    }
                }
                else
                {
                    if (null != this.UndoTransactionEnd)
                    {
                        this.UndoTransactionEnd(this, new UndoTransactionEventArgs("EA " + actionCompliantString, sideActionApplied));
                    }
                }
            }
        }

        /// <summary>
        ///     This function is used to recursively perform the custom action
        ///     if the conditions of a custom action exist. In effect, this
        ///     function is used to perform a custom action that does not need
        ///     user input.
        /// </summary>
        private bool PerformCustomResponse()
        {
            foreach (Response response in m_sideResponses[this.m_arrayIndexForActiveSide])
            {
                // The text must split into exactly two parts, such as
                // "Custom:FreqTransOnEitherEar". Texts without the prefix are skipped, and an
                // unknown selector throws.
                String[] functions = response.Text.Split(new char[] { ':' });
                String prefix = functions[0];
                if (functions.Length == 2 && string.Compare(prefix, "Custom", true, CultureInfo.InvariantCulture) == 0)
                {
                    // This is what is specified within Inspire for the Custom:<CaseExpression>
                    String selector = functions[1];
                    if (!String.IsNullOrEmpty(selector))
                    {
                        switch (selector)
                        {
                            case "FreqTransOnEitherEar":
                                if (IsFrequencyTranslationOn(true))
                                {
                                    // There is exactly one response available
                                    // at this point, since we are in a custom
                                    // response.
                                    ExecuteResponse(response);
                                    return true;
                                }
                                break;
                            case "FreqTransOnBothEars":
                                if (IsFrequencyTranslationOn(false))
                                {
                                    // There is exactly one response available
                                    // at this point, since we are in a custom
                                    // response.
                                    ExecuteResponse(response);
                                    return true;
                                }
                                break;
                            case "FreqTransOffBothEars":
                                if (IsFrequencyTranslationOff(false))
                                {
                                    // There is exactly one response available
                                    // at this point, since we are in a custom
                                    // response.
                                    ExecuteResponse(response);
                                    return true;
                                }
                                break;
                            case "FreqTransOffEitherEar":
                                if (IsFrequencyTranslationOff(true))
                                {
                                    // There is exactly one response available
                                    // at this point, since we are in a custom
                                    // response.
                                    ExecuteResponse(response);
                                    return true;
                                }
                                break;
                            default:
                                throw new AudiologyException("Unimplemented custom response " + response.Text);
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        ///     This function executes the inputted function ID against the hearing
        ///     instruments.
        /// </summary>
        /// <param name="functionID">
        ///     This argument is the action instance function identifer. It matches against 
        ///     the Function table in the Inspire database.
        /// </param>
        /// <param name="parameterDataRows">
        ///     This argument provides the action instance functions parameter data
        ///     rows. The actionInstanceFunctionParameters table contains the 
        ///     Function Parameter row. 
        /// </param>
        /// <returns>
        ///     The status of the executed function.
        /// </returns>
        private ExecutedFunctionStatus ExecuteFunction(int functionID, DataRow[] parameterDataRows)
        {
            ExecutedFunctionStatus executedFunctionStatus = new ExecutedFunctionStatus();
            string adjustmentName = string.Empty;
            int deltaPosition = 0;
            int startFrequency = -1;
            int endFrequency = -1;

            bool functionSucceededRight = false;
            bool functionSucceededLeft = false;

            Functions function = (Functions)functionID;
            switch (function)
            {
                case Functions.AdjustmentOffset:
                    {
                        // setup function parameters
                        adjustmentName = Convert.ToString(parameterDataRows[0]["ParameterValue"], CultureInfo.InvariantCulture);
                        deltaPosition = Convert.ToInt32(parameterDataRows[1]["ParameterValue"], CultureInfo.InvariantCulture);

                        // if needed, remap adjustment name based on specific condition
                        adjustmentName = RemapAdjustmentNameIfNeeded(adjustmentName);

                        // make offset adjustment
                        AdjustmentOffset(adjustmentName, deltaPosition, out functionSucceededRight, out functionSucceededLeft);
                        executedFunctionStatus.FunctionSucceeded = functionSucceededRight || functionSucceededLeft;
                        executedFunctionStatus.FunctionSucceededRight = functionSucceededRight;
                        executedFunctionStatus.FunctionSucceededLeft = functionSucceededLeft;
                    }
                    break;
                case Functions.AdjustmentAbsolute:
                    {
                        // setup function parameters
                        adjustmentName = Convert.ToString(parameterDataRows[0]["ParameterValue"], CultureInfo.InvariantCulture);
                        int absolutePosition = Convert.ToInt32(parameterDataRows[1]["ParameterValue"], CultureInfo.InvariantCulture);

                        // if needed, remap adjustment name based on specific condition
                        adjustmentName = RemapAdjustmentNameIfNeeded(adjustmentName);

                        // make absolute adjustment
                        AdjustmentAbsolute(adjustmentName, absolutePosition, out functionSucceededRight, out functionSucceededLeft);
                        executedFunctionStatus.FunctionSucceeded = functionSucceededRight || functionSucceededLeft;
                        executedFunctionStatus.FunctionSucceededRight = functionSucceededRight;
                        executedFunctionStatus.FunctionSucceededLeft = functionSucceededLeft;
                    }
                    break;
                case Functions.MultiAdjustmentOffset:
                    {
                        // setup function parameters
                        string multiAdjustmentName = Convert.ToString(parameterDataRows[0]["ParameterValue"], CultureInfo.InvariantCulture);
                        deltaPosition = Convert.ToInt32(parameterDataRows[1]["ParameterValue"], CultureInfo.InvariantCulture);

                        // make multi adjustment 
                        MultiAdjustmentOffset(multiAdjustmentName, deltaPosition, out functionSucceededRight, out functionSucceededLeft);
                        executedFunctionStatus.FunctionSucceeded = functionSucceededRight || functionSucceededLeft;
                        executedFunctionStatus.FunctionSucceededRight = functionSucceededRight;
                        executedFunctionStatus.FunctionSucceededLeft = functionSucceededLeft;
                    }
                    break;
                case Functions.BandAdjustmentByFrequency:
                    {
                        // For band adjustments, row 0 is the delta, row 1 the start frequency and
                        // row 2 the end frequency.
                        deltaPosition = Convert.ToInt32(parameterDataRows[0]["ParameterValue"], CultureInfo.InvariantCulture);
                        startFrequency = Convert.ToInt32(parameterDataRows[1]["ParameterValue"], CultureInfo.InvariantCulture);
                        endFrequency = Convert.ToInt32(parameterDataRows[2]["ParameterValue"], CultureInfo.InvariantCulture);

                        BandAdjustmentByFrequency(deltaPosition, startFrequency, endFrequency, out functionSucceededRight, out functionSucceededLeft);
                        executedFunctionStatus.FunctionSucceeded = functionSucceededRight || functionSucceededLeft;
                        executedFunctionStatus.FunctionSucceededRight = functionSucceededRight;
                        executedFunctionStatus.FunctionSucceededLeft = functionSucceededLeft;
                    }
                    break;
                case Functions.HighFrequencyChannelAdjustmentOffset:
                    {
                        // setup function parameters
                        adjustmentName = Convert.ToString(parameterDataRows[0]["ParameterValue"], CultureInfo.InvariantCulture);
                        deltaPosition = Convert.ToInt32(parameterDataRows[1]["ParameterValue"], CultureInfo.InvariantCulture);

                        HighFrequencyChannelAdjustmentOffset(adjustmentName, deltaPosition, out functionSucceededRight, out functionSucceededLeft);
                        executedFunctionStatus.FunctionSucceeded = functionSucceededRight || functionSucceededLeft;
                        executedFunctionStatus.FunctionSucceededRight = functionSucceededRight;
                        executedFunctionStatus.FunctionSucceededLeft = functionSucceededLeft;
                    }
                    break;
                case Functions.LowFrequencyChannelAdjustmentOffset:
                    {
                        // setup function parameters
                        adjustmentName = Convert.ToString(parameterDataRows[0]["ParameterValue"], CultureInfo.InvariantCulture);
                        deltaPosition = Convert.ToInt32(parameterDataRows[1]["ParameterValue"], CultureInfo.InvariantCulture);

                        LowFrequencyChannelAdjustmentOffset(adjustmentName, deltaPosition, out functionSucceededRight, out functionSucceededLeft);
                        executedFunctionStatus.FunctionSucceeded = functionSucceededRight || functionSucceededLeft;
                        executedFunctionStatus.FunctionSucceededRight = functionSucceededRight;
                        executedFunctionStatus.FunctionSucceededLeft = functionSucceededLeft;
                    }
                    break;
                case Functions.Custom_TKLowFrequencyOffset:
                    {
                        deltaPosition = Convert.ToInt32(parameterDataRows[0]["ParameterValue"], CultureInfo.InvariantCulture);
                        this.Custom_TKLowFrequencyOffset(deltaPosition, out functionSucceededRight, out functionSucceededLeft);
                        executedFunctionStatus.FunctionSucceeded = functionSucceededRight || functionSucceededLeft;
                        executedFunctionStatus.FunctionSucceededRight = functionSucceededRight;
                        executedFunctionStatus.FunctionSucceededLeft = functionSucceededLeft;
                    }
                    break;
                case Functions.Custom_TKHighFrequencyOffset:
                    {
                        deltaPosition = Convert.ToInt32(parameterDataRows[0]["ParameterValue"], CultureInfo.InvariantCulture);
                        this.Custom_TKHighFrequencyOffset(deltaPosition, out functionSucceededRight, out functionSucceededLeft);
                        executedFunctionStatus.FunctionSucceeded = functionSucceededRight || functionSucceededLeft;
                        executedFunctionStatus.FunctionSucceededRight = functionSucceededRight;
                        executedFunctionStatus.FunctionSucceededLeft = functionSucceededLeft;
                    }
                    break;
                case Functions.Custom_TKAllFrequenciesOffset:
                    {
                        deltaPosition = Convert.ToInt32(parameterDataRows[0]["ParameterValue"], CultureInfo.InvariantCulture);
                        this.Custom_TKAllFrequenciesOffset(deltaPosition, out functionSucceededRight, out functionSucceededLeft);
                        executedFunctionStatus.FunctionSucceeded = functionSucceededRight || functionSucceededLeft;
                        executedFunctionStatus.FunctionSucceededRight = functionSucceededRight;
                        executedFunctionStatus.FunctionSucceededLeft = functionSucceededLeft;
                    }
                    break;
                case Functions.Custom_FreqTrans_BestFitCriteria:
                    {
                        Custom_FreqTrans_BestFitCriteria(out functionSucceededRight, out functionSucceededLeft);
                        executedFunctionStatus.FunctionSucceeded = functionSucceededRight || functionSucceededLeft;
                        executedFunctionStatus.FunctionSucceededRight = functionSucceededRight;
                        executedFunctionStatus.FunctionSucceededLeft = functionSucceededLeft;
                    }
                    break;
                case Functions.ChannelAdjustmentByFrequency:
                    {
                        // setup function parameters
                        adjustmentName = Convert.ToString(parameterDataRows[0]["ParameterValue"], CultureInfo.InvariantCulture);
                        // The rows are in this order: name, delta, start frequency, end frequency.
                        deltaPosition = Convert.ToInt32(parameterDataRows[1]["ParameterValue"], CultureInfo.InvariantCulture);
                        startFrequency = Convert.ToInt32(parameterDataRows[2]["ParameterValue"], CultureInfo.InvariantCulture);
                        endFrequency = Convert.ToInt32(parameterDataRows[3]["ParameterValue"], CultureInfo.InvariantCulture);

                        ChannelAdjustmentByFrequency(adjustmentName, deltaPosition, startFrequency, endFrequency, out functionSucceededRight, out functionSucceededLeft);
                        executedFunctionStatus.FunctionSucceeded = functionSucceededRight || functionSucceededLeft;
                        executedFunctionStatus.FunctionSucceededRight = functionSucceededRight;
                        executedFunctionStatus.FunctionSucceededLeft = functionSucceededLeft;
                    }
                    break;
                case Functions.Custom_InitializeFeedbackCancellation:
                    {
                        // Test before attempting to execute running the Feedback Cancellation Initialization Test
                        if (CanRunFeedbackCancellerInitialization)
                        {
                            executedFunctionStatus = PerformExternalCustomFunction(functionID, executedFunctionStatus);
                        }
                    }
                    break;
                case Functions.Custom_FeedbackCancellerToStatic:
                    {
                        // When Feedback Cancellation has been initialized, move it to the Static position.
                        // If not initialized yet, Initialize it and then make the static adjustment.
                        bool feedbackCancellerInitialized = IsFeebackCancellerInitialized();
                        if (!feedbackCancellerInitialized && CanRunFeedbackCancellerInitialization)
                        {
                            // The canceller is initialized first when needed. The static position
                            // is set only if it was already initialized or the initialization
                            // reported success.
                            executedFunctionStatus = PerformExternalCustomFunction((int)Functions.Custom_InitializeFeedbackCancellation, executedFunctionStatus);
                        }

                        if (feedbackCancellerInitialized || executedFunctionStatus.FunctionSucceeded)
                        {
                            // Position 2 of FeedbackCancellation is set on every side in use.
                            AdjustmentAbsolute("FeedbackCancellation", 2, out functionSucceededRight, out functionSucceededLeft);
                            executedFunctionStatus.FunctionSucceeded = functionSucceededRight || functionSucceededLeft;
                            executedFunctionStatus.FunctionSucceededRight = functionSucceededRight;
                            executedFunctionStatus.FunctionSucceededLeft = functionSucceededLeft;
                        }
                    }
                    break;
                default:
                    throw new NotImplementedException("Functions enum  " + function + " not implemented");
            }

            // Return the execution of the given function where the actual return
            // value provides more tracked details of the function.
            return executedFunctionStatus;
        }

        /// <summary>
        ///     This function provides the oportunity to remap the adjustment name allowing for pediatric cases flipping of noise model types.
        /// </summary>
        /// <param name="adjustmentName">original name of the adjustment to remap</param>
        /// <returns>string containing the adjustment once any needed remaping is applied</returns>
        private string RemapAdjustmentNameIfNeeded(string adjustmentName)
        {
            IAudiologyInstrument aid = m_sideInstrument[this.m_arrayIndexForActiveSide];

            // Products that have binaural noise reduction carry this control under a different
            // name, so the requested name is swapped for it.
            if (adjustmentName == "SingleMicNoiseReduction" && aid.Has(AudiologyFeature.BinauralNoiseReduction))
            {
                // Requested adjustment is available with monaural noise reduction
                return "MonauralNoiseReduction";
            }
            else
            {
                return adjustmentName;
            }
        }

        /// <summary>
        ///   Is running the feedback canceller initialization appropriate?
        /// </summary>
        /// <returns>True unless the fitting belongs to the excluded pediatric group</returns>
        private bool CanRunFeedbackCancellerInitialization
        {
            get
            {
                IAudiologyInstrument aid = m_sideInstrument[this.m_arrayIndexForActiveSide];
                IFittingMdaV1 fittingMda = (IFittingMdaV1)aid.FittingMDA;

                return fittingMda.PediatricGroup != PediatricGroup.NoPediatric;
            }
        }

        /// <summary>
        ///   Is FeedbackCancellation adjusted to confirmation?
        /// </summary>
        /// <returns>True if the answer is yes</returns>
        private bool IsFeebackCancellerInitialized()
        {
            IAudiologyInstrument aid = m_sideInstrument[this.m_arrayIndexForActiveSide];
            int memoryIndex = this.m_sideMemoryIndex[this.m_arrayIndexForActiveSide];

            // A missing instrument is not treated as uninitialized. Only a present memory whose
            // state is not Confirmation returns false.
            if (aid != null && aid.GetMemory(memoryIndex).FeedbackCancellationState != FeedbackCancellationState.InitializationSucceeded)
            {
                return false;
            }

            // In binaural state, the left side must also be in Confirmation.
            if (Side.Binaural == m_activeSide)
            {
                aid = m_sideInstrument[LEFT_SIDE_INDEX];
                memoryIndex = this.m_sideMemoryIndex[LEFT_SIDE_INDEX];

                if (aid != null && aid.GetMemory(memoryIndex).FeedbackCancellationState != FeedbackCancellationState.InitializationSucceeded)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        ///   Perform an Expert Assistant function as a potential platform action
        /// </summary>
        /// <param name="functionID">Function multi-cast key across platform actions</param>
        /// <param name="functionStatus">status of function for determining compliance with function</param>
        /// <returns>Function status</returns>
        private ExecutedFunctionStatus PerformExternalCustomFunction(int functionID, ExecutedFunctionStatus functionStatus)
        {
            // Keep the return result for later message's in HistoryList
            string objectMessage = string.Empty;
            StringDictionary arguments = new StringDictionary();

            ExecuteCustomFunctionEventArgs executeCustomFunctionEventArgs = new ExecuteCustomFunctionEventArgs(functionID, arguments, functionStatus.FunctionSucceeded, functionStatus.FunctionAborted, objectMessage);
            this.OnExecuteCustomFunction(executeCustomFunctionEventArgs);
            // The handler decides success through the event args. Abort is copied only when the
            // handler requests it, and its message is logged to history.
            functionStatus.FunctionSucceeded = executeCustomFunctionEventArgs.FunctionSucceeded;
            
            if (executeCustomFunctionEventArgs.AbortComplaint)
            {
                functionStatus.FunctionAborted = executeCustomFunctionEventArgs.AbortComplaint;

                // log the abort message in the history list
                m_sideHistoryList[this.m_arrayIndexForActiveSide].Add(
                    new HistoryListItem(executeCustomFunctionEventArgs.AbortMessage, false, this.m_activeSide));
                this.OnHistoryListChanged();
            }

            return functionStatus;
        }

        /// <summary>
        ///     Perform an adjustment by the offset provided by the function parameters.
        /// </summary>
        /// <param name="adjustmentName">
        ///     This argument provides the adjustment name.
        /// </param>
        /// <param name="deltaPosition">
        ///     This argument provides the offset amount.
        /// </param>
        /// <param name="functionSucceededRight">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the right side.
        /// </param>
        /// <param name="functionSucceededLeft">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the left side.
        /// </param>
        private void AdjustmentOffset(string adjustmentName, int deltaPosition, out bool functionSucceededRight, out bool functionSucceededLeft)
        {
            functionSucceededRight = false;
            functionSucceededLeft = false;

            IAudiologyInstrument aid = m_sideInstrument[this.m_arrayIndexForActiveSide];
            int oldPosition = INVALID_POSITION;

            // In binaural state the loop runs twice: the first pass handles the right slot, then
            // the left instrument and memory are loaded for the second pass.
            int numberOfSidesToStudy = 1;
            if (Side.Binaural == m_activeSide)
            {
                numberOfSidesToStudy = 2;
            }

            int mIndex = this.m_sideMemoryIndex[this.m_arrayIndexForActiveSide];

            for (int counter = 0; counter < numberOfSidesToStudy; ++counter)
            {
                bool functionSucceeded = false;

                if (null != aid)
                {
                    // Check all top level adjustments for the hearing aid
                    IAdjustment adjustment = null;
                    // Instrument-level adjustments take priority, then memory-level ones, then
                    // channel-level ones.
                    if (aid.Adjustments.ContainsKey(adjustmentName))
                    {
                        adjustment = aid.Adjustments[adjustmentName];
                    }
                    else if (aid.GetMemory(mIndex).Adjustments.ContainsKey(adjustmentName))
                    {
                        adjustment = aid.GetMemory(mIndex).Adjustments[adjustmentName];
                    }

                    if (adjustment == null)
                    {
                        // Check channel level adjustments for the hearing aid
                        // We check only the channel at index zero because channel
                        // level adjustments are currently guaranteed to exist on all
                        // channels or no channels.
                        if (aid.GetMemory(mIndex).Channels[0].Adjustments.ContainsKey(adjustmentName))
                        {
                            // All channels are changed inside one adjustment transaction so the
                            // instrument sees a single change.
                            using (aid.BeginAdjustmentChangeTransaction())
                            {
                                Channels channels = aid.GetMemory(mIndex).Channels;
                                for (int x = 0, z = channels.Count; x < z; ++x)
                                {
                                    adjustment = channels[x].Adjustments[adjustmentName];
                                    // For a binaurally synced adjustment in binaural mode, the
                                    // second side reuses the position read from the first side.
                                    // Both copies then get the same old position plus delta and
                                    // stay in step instead of being offset twice.
                                    oldPosition = GetOldPosition(adjustment, numberOfSidesToStudy, oldPosition);
                                    adjustment.Position = oldPosition + deltaPosition;
                                    // Success means the position actually moved. A value already
                                    // at its limit leaves the position unchanged and counts as no
                                    // change.
                                    if (oldPosition != adjustment.Position)
                                    {
                                        functionSucceeded = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Disabled adjustments are skipped and count as not succeeded.
                        if (adjustment.Enabled)
                        {
                            oldPosition = GetOldPosition(adjustment, numberOfSidesToStudy, oldPosition);
                            adjustment.Position = oldPosition + deltaPosition;
                            if (oldPosition != adjustment.Position)
                            {
                                functionSucceeded = true;
                            }
                        }
                    }
                }

                if (Side.Binaural == m_activeSide)
                {
                    if (0 == counter)
                    {
                        functionSucceededRight = functionSucceeded;
                    }
                    else
                    {
                        functionSucceededLeft = functionSucceeded;
                    }

                    aid = m_sideInstrument[LEFT_SIDE_INDEX];
                    mIndex = this.m_sideMemoryIndex[LEFT_SIDE_INDEX];

                }
                else if (Side.Left == m_activeSide)
                {
                    functionSucceededLeft = functionSucceeded;
                }
                else if (Side.Right == m_activeSide)
                {
                    functionSucceededRight = functionSucceeded;
                }
            }
        }

        /// <summary>
        /// This functions provides the current position of the adjustment.  In the event that both adjustments were in  
        /// binaural mode, the binaural copy of the adjustments are kept in synch by knowing which adjustments
        /// are the binaural ILinkedAdjustment and NOT changing them twice which would cause them to be out of sync.
        /// </summary>
        /// <param name="adjustment">positionable adjustment to query the position of</param>
        /// <param name="numberOfSides">number of sides that the EA is operating on</param>
        /// <param name="currentOldPosition">current copy of the old position that can be know to want be the correct answer</param>
        /// <returns>position of the current adjustment</returns>
        private int GetOldPosition(IPositionAdjustment adjustment, int numberOfSides, int currentOldPosition)
        {            
            // if the EA is in binaural mode AND if the adjustment is modal
            // AND the mode is binaural, if the current right side of the
            // linked adjustment was already read, use that position to
            // EXPLICITLY set the other side, else if not yet read, read it.
            IModeDependentBinauralSyncingAdjustment mdbsAdjustment = adjustment as IModeDependentBinauralSyncingAdjustment;
            if ((1 < numberOfSides) && (null != mdbsAdjustment))
            {
                if (mdbsAdjustment.BinauralSyncModeActive)
                {
                    if (INVALID_POSITION == currentOldPosition)
                    {
                        return adjustment.Position;
                    }
                    else
                    {
                        return currentOldPosition;
                    }
                }
            }

            return adjustment.Position;
        }

        /// <summary>
        ///     Perform an adjustment to the absolute position provided by the function parameters.
        /// </summary>
        /// <param name="adjustmentName">
        ///     This argument provides the adjustment name.
        /// </param>
        /// <param name="absolutePosition">
        ///     This argument provides the absolute position.
        /// </param>
        /// <param name="functionSucceededRight">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the right side.
        /// </param>
        /// <param name="functionSucceededLeft">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the left side.
        /// </param>
        private void AdjustmentAbsolute(string adjustmentName, int absolutePosition, out bool functionSucceededRight, out bool functionSucceededLeft)
        {
            functionSucceededRight = false;
            functionSucceededLeft = false;

            IAudiologyInstrument aid = m_sideInstrument[this.m_arrayIndexForActiveSide];

            int numberOfSidesToStudy = 1;
            if (Side.Binaural == m_activeSide)
            {
                numberOfSidesToStudy = 2;
            }

            int mIndex = this.m_sideMemoryIndex[this.m_arrayIndexForActiveSide];

            for (int counter = 0; counter < numberOfSidesToStudy; ++counter)
            {
                bool functionSucceeded = false;

                if (null != aid)
                {
                    // Check all top level adjustments for the hearing aid
                    IAdjustment adjustment = null;
                    if (aid.Adjustments.ContainsKey(adjustmentName))
                    {
                        adjustment = aid.Adjustments[adjustmentName];
                    }
                    else if (aid.GetMemory(mIndex).Adjustments.ContainsKey(adjustmentName))
                    {
                        adjustment = aid.GetMemory(mIndex).Adjustments[adjustmentName];
                    }

                    if (adjustment != null)
                    {
                        if (adjustment.Enabled)
                        {
                            int oldPosition = adjustment.Position;
                            adjustment.Position = absolutePosition;
                            // Setting a value equal to the current position counts as failure. For
                            // example, moving 2 to 2 gives false.
                            if (oldPosition != adjustment.Position)
                            {
                                functionSucceeded = true;
                            }
                        }
                    }
                    else if (aid.GetMemory(mIndex).Channels[0].Adjustments.ContainsKey(adjustmentName))
                    {
                        // Check channel level adjustments for the hearing aid
                        // We check only the channel at index zero because channel
                        // level adjustments are currently guaranteed to exist on all
                        // channels or no channels.
                        Channels channels = aid.GetMemory(mIndex).Channels;
                        for (int x = 0, z = channels.Count; x < z; ++x)
                        {
                            adjustment = channels[x].Adjustments[adjustmentName];
                            int oldPosition = adjustment.Position;
                            adjustment.Position = absolutePosition;
                            if (oldPosition != adjustment.Position)
                            {
                                functionSucceeded = true;
                            }
                        }
                    }
                }

                if (Side.Binaural == m_activeSide)
                {
                    if (0 == counter)
                    {
                        functionSucceededRight = functionSucceeded;
                    }
                    else
                    {
                        functionSucceededLeft = functionSucceeded;
                    }

                    aid = m_sideInstrument[LEFT_SIDE_INDEX];
                    mIndex = this.m_sideMemoryIndex[LEFT_SIDE_INDEX];

                }
                else if (Side.Left == m_activeSide)
                {
                    functionSucceededLeft = functionSucceeded;
                }
                else if (Side.Right == m_activeSide)
                {
                    functionSucceededRight = functionSucceeded;
                }
            }
        }

        /// <summary>
        ///     Perform an adjustment by the offset provided by the function parameters on only LowFrequency Channels
        /// </summary>
        /// <param name="adjustmentName">
        ///     This argument provides the adjustment name.
        /// </param>
        /// <param name="deltaPosition">
        ///     This argument provides the offset amount.
        /// </param>
        /// <param name="functionSucceededRight">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the right side.
        /// </param>
        /// <param name="functionSucceededLeft">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the left side.
        /// </param>
        private void LowFrequencyChannelAdjustmentOffset(string adjustmentName, int deltaPosition, out bool functionSucceededRight, out bool functionSucceededLeft)
        {
            functionSucceededRight = false;
            functionSucceededLeft = false;

            IAudiologyInstrument aid = m_sideInstrument[this.m_arrayIndexForActiveSide];

            int numberOfSidesToStudy = 1;
            if (Side.Binaural == m_activeSide)
            {
                numberOfSidesToStudy = 2;
            }

            int mIndex = this.m_sideMemoryIndex[this.m_arrayIndexForActiveSide];

            for (int counter = 0; counter < numberOfSidesToStudy; ++counter)
            {
                bool functionSucceeded = false;

                if (null != aid)
                {
                    // Check channel level adjustments for the hearing aid
                    // We check only the channel at index zero because channel
                    // level adjustments are currently guaranteed to exist on all
                    // channels or no channels.
                    if (aid.GetMemory(mIndex).Channels[0].Adjustments.ContainsKey(adjustmentName))
                    {
                        Channels channels = aid.GetMemory(mIndex).Channels;
                        for (int x = 0, z = channels.Count; x < z; ++x)
                        {
                            // A channel counts as low frequency only if its whole band ends at or
                            // below 1750 Hz. For example, a 1500–2000 Hz channel is skipped here
                            // and also skipped by the high-frequency variant.
                            if (channels[x].HighFrequency <= CUTOFF_FREQUENCY_BETWEEN_LOW_FREQ_AND_HIGH_FREQ_CHANNELS)
                            {
                                IAdjustment adjustment = channels[x].Adjustments[adjustmentName];
                                int oldPosition = adjustment.Position;
                                adjustment.Position = oldPosition + deltaPosition;
                                if (oldPosition != adjustment.Position)
                                {
                                    functionSucceeded = true;
                                }
                            }
                        }
                    }
                }

                if (Side.Binaural == m_activeSide)
                {
                    if (0 == counter)
                    {
                        functionSucceededRight = functionSucceeded;
                    }
                    else
                    {
                        functionSucceededLeft = functionSucceeded;
                    }

                    aid = m_sideInstrument[LEFT_SIDE_INDEX];
                    mIndex = this.m_sideMemoryIndex[LEFT_SIDE_INDEX];

                }
                else if (Side.Left == m_activeSide)
                {
                    functionSucceededLeft = functionSucceeded;
                }
                else if (Side.Right == m_activeSide)
                {
                    functionSucceededRight = functionSucceeded;
                }
            }
        }

        /// <summary>
        ///     Perform an adjustment by the offset provided by the function parameters on only HighFrequency Channels
        /// </summary>
        /// <param name="adjustmentName">
        ///     This argument provides the adjustment name.
        /// </param>
        /// <param name="deltaPosition">
        ///     This argument provides the offset amount.
        /// </param>
        /// <param name="functionSucceededRight">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the right side.
        /// </param>
        /// <param name="functionSucceededLeft">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the left side.
        /// </param>
        private void HighFrequencyChannelAdjustmentOffset(string adjustmentName, int deltaPosition, out bool functionSucceededRight, out bool functionSucceededLeft)
        {
            functionSucceededRight = false;
            functionSucceededLeft = false;

            IAudiologyInstrument aid = m_sideInstrument[this.m_arrayIndexForActiveSide];

            int numberOfSidesToStudy = 1;
            if (Side.Binaural == m_activeSide)
            {
                numberOfSidesToStudy = 2;
            }

            int mIndex = this.m_sideMemoryIndex[this.m_arrayIndexForActiveSide];

            for (int counter = 0; counter < numberOfSidesToStudy; ++counter)
            {
                bool functionSucceeded = false;

                if (null != aid)
                {
                    // Check channel level adjustments for the hearing aid
                    // We check only the channel at index zero because channel
                    // level adjustments are currently guaranteed to exist on all
                    // channels or no channels.
                    if (aid.GetMemory(mIndex).Channels[0].Adjustments.ContainsKey(adjustmentName))
                    {
                        Channels channels = aid.GetMemory(mIndex).Channels;
                        for (int x = 0, z = channels.Count; x < z; ++x)
                        {
                            // A channel counts as high frequency only if its band starts at or
                            // above 1750 Hz. A channel that straddles 1750 Hz is touched by
                            // neither the low nor the high offset.
                            if (channels[x].LowFrequency >= CUTOFF_FREQUENCY_BETWEEN_LOW_FREQ_AND_HIGH_FREQ_CHANNELS)
                            {
                                IAdjustment adjustment = channels[x].Adjustments[adjustmentName];
                                int oldPosition = adjustment.Position;
                                adjustment.Position = oldPosition + deltaPosition;
                                if (oldPosition != adjustment.Position)
                                {
                                    functionSucceeded = true;
                                }
                            }
                        }
                    }
                }

                if (Side.Binaural == m_activeSide)
                {
                    if (0 == counter)
                    {
                        functionSucceededRight = functionSucceeded;
                    }
                    else
                    {
                        functionSucceededLeft = functionSucceeded;
                    }

                    aid = m_sideInstrument[LEFT_SIDE_INDEX];
                    mIndex = this.m_sideMemoryIndex[LEFT_SIDE_INDEX];

                }
                else if (Side.Left == m_activeSide)
                {
                    functionSucceededLeft = functionSucceeded;
                }
                else if (Side.Right == m_activeSide)
                {
                    functionSucceededRight = functionSucceeded;
                }
            }
        }

        /// <summary>
        ///     Perform a channel adjustment by the offset provided by the function parameters.
        /// </summary>
        /// <param name="adjustmentName">
        ///     This argument provides the adjustment name.
        /// </param>
        /// <param name="deltaPosition">
        ///     This argument provides the offset amount.
        /// </param>
        /// <param name="startFrequency">
        ///     This argument provides the start frequency.
        /// </param>
        /// <param name="endFrequency">
        ///     This argument provides the end frequency.
        /// </param>
        /// <param name="functionSucceededRight">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the right side.
        /// </param>
        /// <param name="functionSucceededLeft">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the left side.
        /// </param>
        private void ChannelAdjustmentByFrequency(string adjustmentName, int deltaPosition, int startFrequency, int endFrequency, out bool functionSucceededRight, out bool functionSucceededLeft)
        {
            functionSucceededRight = false;
            functionSucceededLeft = false;

            IAudiologyInstrument aid = m_sideInstrument[this.m_arrayIndexForActiveSide];

            int numberOfSidesToStudy = 1;
            if (Side.Binaural == m_activeSide)
            {
                numberOfSidesToStudy = 2;
            }

            int mIndex = this.m_sideMemoryIndex[this.m_arrayIndexForActiveSide];

            for (int counter = 0; counter < numberOfSidesToStudy; ++counter)
            {
                bool functionSucceeded = false;

                if (aid != null)
                {
                    using (aid.BeginAdjustmentChangeTransaction())
                    {
                        Channels channels = aid.GetMemory(mIndex).Channels;
                        foreach (IChannel channel in channels)
                        {
                            // Only channels lying wholly inside [startFrequency, endFrequency] are
                            // offset. For example, with a range of 1000–4000, a 750–1250 channel
                            // is left alone.
                            if (channel.LowFrequency >= startFrequency &&
                                channel.HighFrequency <= endFrequency)
                            {
                                IAdjustment adjustment = channel.Adjustments[adjustmentName];
                                int oldPosition = adjustment.Position;
                                adjustment.Position = oldPosition + deltaPosition;
                                if (oldPosition != adjustment.Position)
                                {
                                    functionSucceeded = true;
                                }
                            }
                        }
                    }
                }

                if (Side.Binaural == m_activeSide)
                {
                    if (0 == counter)
                    {
                        functionSucceededRight = functionSucceeded;
                    }
                    else
                    {
                        functionSucceededLeft = functionSucceeded;
                    }

                    aid = m_sideInstrument[LEFT_SIDE_INDEX];
                    mIndex = this.m_sideMemoryIndex[LEFT_SIDE_INDEX];

                }
                else if (Side.Left == m_activeSide)
                {
                    functionSucceededLeft = functionSucceeded;
                }
                else if (Side.Right == m_activeSide)
                {
                    functionSucceededRight = functionSucceeded;
                }
            }
        }

        /// <summary>
        ///     Perform a band adjustment by the offset provided by the function parameters.
        /// </summary>
        /// <param name="deltaPosition">
        ///     This argument provides the offset amount.
        /// </param>
        /// <param name="startFrequency">
        ///     This argument provides the start frequency.
        /// </param>
        /// <param name="endFrequency">
        ///     This argument provides the end frequency.
        /// </param>
        /// <param name="functionSucceededRight">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the right side.
        /// </param>
        /// <param name="functionSucceededLeft">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the left side.
        /// </param>
        private void BandAdjustmentByFrequency(int deltaPosition, int startFrequency, int endFrequency, out bool functionSucceededRight, out bool functionSucceededLeft)
        {
            functionSucceededRight = false;
            functionSucceededLeft = false;

            IAudiologyInstrument aid = m_sideInstrument[this.m_arrayIndexForActiveSide];

            int numberOfSidesToStudy = 1;
            if (Side.Binaural == m_activeSide)
            {
                numberOfSidesToStudy = 2;
            }

            int mIndex = this.m_sideMemoryIndex[this.m_arrayIndexForActiveSide];

            for (int counter = 0; counter < numberOfSidesToStudy; ++counter)
            {
                bool functionSucceeded = false;

                if (aid != null)
                {
                    using (aid.BeginAdjustmentChangeTransaction())
                    {
                        Bands bands = aid.GetMemory(mIndex).Bands;
                        foreach (Band band in bands)
                        {
                            // Bands are chosen by their display frequency, inclusive at both ends.
                            // For example, a range of 500–2000 includes bands displayed at exactly
                            // 500 and at exactly 2000.
                            if (band.DisplayFrequency >= startFrequency &&
                                band.DisplayFrequency <= endFrequency)
                            {
                                IAdjustment adjustment = band.Adjustment;
                                int oldPosition = adjustment.Position;
                                adjustment.Position = oldPosition + deltaPosition;
                                if (oldPosition != adjustment.Position)
                                {
                                    functionSucceeded = true;
                                }
                            }
                        }
                    }
                }

                if (Side.Binaural == m_activeSide)
                {
                    if (0 == counter)
                    {
                        functionSucceededRight = functionSucceeded;
                    }
                    else
                    {
                        functionSucceededLeft = functionSucceeded;
                    }

                    aid = m_sideInstrument[LEFT_SIDE_INDEX];
                    mIndex = this.m_sideMemoryIndex[LEFT_SIDE_INDEX];

                }
                else if (Side.Left == m_activeSide)
                {
                    functionSucceededLeft = functionSucceeded;
                }
                else if (Side.Right == m_activeSide)
                {
                    functionSucceededRight = functionSucceeded;
                }
            }
        }

        /// <summary>
        ///     Perform a multi adjustment by the offset provided by the function parameters.
        /// </summary>
        /// <param name="multiAdjustmentName">
        ///     This argument provides the multi adjustment name.
        /// </param>
        /// <param name="deltaPosition">
        ///     This argument provides the offset amount.
        /// </param>
        /// <param name="functionSucceededRight">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the right side.
        /// </param>
        /// <param name="functionSucceededLeft">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the left side.
        /// </param>
        private void MultiAdjustmentOffset(string multiAdjustmentName, int deltaPosition, out bool functionSucceededRight, out bool functionSucceededLeft)
        {
            functionSucceededRight = false;
            functionSucceededLeft = false;

            IAudiologyInstrument aid = m_sideInstrument[this.m_arrayIndexForActiveSide];

            int numberOfSidesToStudy = 1;
            if (Side.Binaural == m_activeSide)
            {
                numberOfSidesToStudy = 2;
            }

            int mIndex = this.m_sideMemoryIndex[this.m_arrayIndexForActiveSide];

            for (int counter = 0; counter < numberOfSidesToStudy; ++counter)
            {
                bool functionSucceeded = false;

                if (null != aid)
                {
                    IMultiAdjustment multiAdjustment = aid.GetMemory(mIndex).MultiAdjustments[multiAdjustmentName];

                    // A zero delta calls neither method and reports no change.
                    if (deltaPosition < 0)
                    {
                        functionSucceeded |= multiAdjustment.Increment(Math.Abs(deltaPosition));
                    }
                    else if (deltaPosition > 0)
                    {
                        functionSucceeded |= multiAdjustment.Decrement(deltaPosition);
                    }
                }

                if (Side.Binaural == m_activeSide)
                {
                    if (0 == counter)
                    {
                        functionSucceededRight = functionSucceeded;
                    }
                    else
                    {
                        functionSucceededLeft = functionSucceeded;
                    }

                    aid = m_sideInstrument[LEFT_SIDE_INDEX];
                    mIndex = this.m_sideMemoryIndex[LEFT_SIDE_INDEX];

                }
                else if (Side.Left == m_activeSide)
                {
                    functionSucceededLeft = functionSucceeded;
                }
                else if (Side.Right == m_activeSide)
                {
                    functionSucceededRight = functionSucceeded;
                }
            }
        }

        /// <summary>
        ///     Perform an adjustment to the TK Low Frequency Thresholds.
        /// </summary>
        /// <param name="deltaPosition">
        ///     This argument provides the offset amount.
        /// </param>
        /// <param name="functionSucceededRight">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the right side.
        /// </param>
        /// <param name="functionSucceededLeft">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the left side.
        /// </param>
        private void Custom_TKLowFrequencyOffset(int deltaPosition, out bool functionSucceededRight, out bool functionSucceededLeft)
        {
            LowAndHighFrequencyThresholdOffset(true, false, deltaPosition, out functionSucceededRight, out functionSucceededLeft);
        }

        /// <summary>
        ///     Perform an adjustment to the TK High Frequency Thresholds.
        /// </summary>
        /// <param name="deltaPosition">
        ///     This argument provides the offset amount.
        /// </param>
        /// <param name="functionSucceededRight">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the right side.
        /// </param>
        /// <param name="functionSucceededLeft">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the left side.
        /// </param>
        private void Custom_TKHighFrequencyOffset(int deltaPosition, out bool functionSucceededRight, out bool functionSucceededLeft)
        {
            LowAndHighFrequencyThresholdOffset(false, true, deltaPosition, out functionSucceededRight, out functionSucceededLeft);
        }

        /// <summary>
        ///     Perform an adjustment to ALL TK Frequency Thresholds.
        /// </summary>
        /// <param name="deltaPosition">
        ///     This argument provides the offset amount.
        /// </param>
        /// <param name="functionSucceededRight">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the right side.
        /// </param>
        /// <param name="functionSucceededLeft">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the left side.
        /// </param>
        private void Custom_TKAllFrequenciesOffset(int deltaPosition, out bool functionSucceededRight, out bool functionSucceededLeft)
        {
            LowAndHighFrequencyThresholdOffset(true, true, deltaPosition, out functionSucceededRight, out functionSucceededLeft);
        }

        /// <summary>
        ///     Performs an adjustment to LowFrequency or HighFrequency or Both LowFrequency and HighFrequency TK
        /// </summary>
        /// <param name="adjustTKLow">Indicates to adjust the low frequency threshold group of TK parameters</param>
        /// <param name="adjustTKHigh">Indicates to adjust the high frequency threshold group of TK parameters</param>
        /// <param name="deltaPosition">
        ///     This argument provides the offset amount.
        /// </param>
        /// <param name="functionSucceededRight">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the right side.
        /// </param>
        /// <param name="functionSucceededLeft">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the left side.
        /// </param>
        private void LowAndHighFrequencyThresholdOffset(bool adjustTKLow, bool adjustTKHigh, int deltaPosition, out bool functionSucceededRight, out bool functionSucceededLeft)
        {
            functionSucceededRight = false;
            functionSucceededLeft = false;

            IAudiologyInstrument aid = m_sideInstrument[this.m_arrayIndexForActiveSide];

            int numberOfSidesToStudy = 1;
            if (Side.Binaural == m_activeSide)
            {
                numberOfSidesToStudy = 2;
            }

            int mIndex = this.m_sideMemoryIndex[this.m_arrayIndexForActiveSide];

            // The memory's ThresholdSpectrumType decides which path is taken. Only the active
            // slot's memory is checked, even though both sides may be processed.
            if (aid.GetMemory(mIndex).Adjustments.ContainsKey("ThresholdSpectrumType"))
            {
                for (int counter = 0; counter < numberOfSidesToStudy; ++counter)
                {
                    bool functionSucceeded = false;
                    IAdjustment threshType = aid.GetMemory(mIndex).Adjustments["ThresholdSpectrumType"];
                    // When ThresholdSpectrumType sits at position 2, negative offsets are not
                    // applied on that side.
                    bool thresholdTypeIsFlat = (2 == threshType.Position);

                    if (!thresholdTypeIsFlat || deltaPosition > 0)
                    {
                        functionSucceeded = ExpertAssistantManager.ThresholdSpectrumTypeAndTKOffset(aid, adjustTKLow, adjustTKHigh, mIndex, deltaPosition);
                    }
                    
                    if (Side.Binaural == m_activeSide)
                    {
                        if (0 == counter)
                        {
                            functionSucceededRight = functionSucceeded;
                        }
                        else
                        {
                            functionSucceededLeft = functionSucceeded;
                        }

                        aid = m_sideInstrument[LEFT_SIDE_INDEX];
                        mIndex = this.m_sideMemoryIndex[LEFT_SIDE_INDEX];

                    }
                    else if (Side.Left == m_activeSide)
                    {
                        functionSucceededLeft = functionSucceeded;
                    }
                    else if (Side.Right == m_activeSide)
                    {
                        functionSucceededRight = functionSucceeded;
                    }
                }
            }
            else
            {
                // Without ThresholdSpectrumType, the offset goes to the LowThreshold channels in
                // the chosen frequency half and to the matching flat threshold adjustment. Success
                // is OR-ed across both.
                bool tempLeft;
                bool tempRight;
                if (adjustTKLow)
                {
                    LowFrequencyChannelAdjustmentOffset("LowThreshold", deltaPosition, out tempRight, out tempLeft);
                    functionSucceededRight |= (tempRight);
                    functionSucceededLeft |= (tempLeft);

                    AdjustmentOffset("ThresholdLowFrequencyFlat", deltaPosition, out tempRight, out tempLeft);
                    functionSucceededRight |= (tempRight);
                    functionSucceededLeft |= (tempLeft);
                }

                if (adjustTKHigh)
                {
                    HighFrequencyChannelAdjustmentOffset("LowThreshold", deltaPosition, out tempRight, out tempLeft);
                    functionSucceededRight |= (tempRight);
                    functionSucceededLeft |= (tempLeft);

                    AdjustmentOffset("ThresholdHighFrequencyFlat", deltaPosition, out tempRight, out tempLeft);
                    functionSucceededRight |= (tempRight);
                    functionSucceededLeft |= (tempLeft);
                }
            }
        }

        private static bool ThresholdSpectrumTypeAndTKOffset(IAudiologyInstrument instrument, bool adjustTKLow, bool adjustTKHigh, int memoryIndex, int deltaPosition)
        {
            // handle the threshold groups that have this threshold spectrum type [only 2 for inspire]
            // assuming the parameter contraint max/min value based on most capable threshold adjustment device.
            bool functionSucceeded = false;

            if (instrument != null)
            {
                IAdjustment spectrumType = null;
                IMemory memory = instrument.GetMemory(memoryIndex);
                if (memory.Adjustments.ContainsKey("ThresholdSpectrumType"))
                {
                    spectrumType = memory.Adjustments["ThresholdSpectrumType"];
                }

                if (spectrumType != null)
                {
                    IAdjustment lowFrequencyThreshold = null;
                    IAdjustment highFrequencyThreshold = null;
                    if (memory.Adjustments.ContainsKey("ThresholdLowFrequencyFlat"))
                    {
                        lowFrequencyThreshold = memory.Adjustments["ThresholdLowFrequencyFlat"];
                    }

                    if (memory.Adjustments.ContainsKey("ThresholdHighFrequencyFlat"))
                    {
                        highFrequencyThreshold = memory.Adjustments["ThresholdHighFrequencyFlat"];
                    }

                    // Any type other than 3 is first moved to 3. The value difference caused by
                    // that move is then added to each flat threshold so they shift with it.
                    if (3 != ((IPositionAdjustment)spectrumType).Position)
                    {
                        int oldTypeValue = ((IPositionAdjustment)spectrumType).Position;
                        double oldValue = (spectrumType.Value);
                        // Only when the old type was 1 is the threshold group that was not
                        // requested also shifted.
                        bool shouldModifyHighFrequency = 1 == oldTypeValue;

                        // if this one is not T1 Flat, force to T1-Flat
                        ((IPositionAdjustment)spectrumType).Position = 3;

                        // find the closest position where the flat threshold type is now at
                        double valueOfOffset = Math.Abs((spectrumType.Value) - oldValue);

                        if (adjustTKLow)
                        {
                            // Since the thresholds are flat, just offset each the same amount as to what
                            // the T1-TypeID-Flat is moving.  The flat adjustments may have been adjusted
                            // to positions that were not at the same levels.  The code addresses this
                            // issue by finding the offset of the typeID and applying that offset to
                            // each group of hearing aid thresholds
                            double thresholdToAverageOnLeftSide = (lowFrequencyThreshold.Value) + valueOfOffset;
                            functionSucceeded = FindClosestValidPositionAndSet(lowFrequencyThreshold, thresholdToAverageOnLeftSide, deltaPosition);

                            // handle the helper thresholds if needed
                            if (shouldModifyHighFrequency && !adjustTKHigh)
                            {
                                thresholdToAverageOnLeftSide = (highFrequencyThreshold.Value) + valueOfOffset;
                                FindClosestValidPositionAndSet(highFrequencyThreshold, thresholdToAverageOnLeftSide, deltaPosition);
                            }
                        }
                        if (adjustTKHigh)
                        {
                            // Since the thresholds are flat, just offset each the same amount as to what
                            // the T1-TypeID-Flat is moving.  The flat adjustments may have been adjusted
                            // to positions that were not at the same levels.  The code addresses this
                            // issue by finding the offset of the typeID and applying that offset to
                            // each group of hearing aid thresholds
                            double thresholdToAverageOnLeftSide = (highFrequencyThreshold.Value) + valueOfOffset;
                            functionSucceeded |= FindClosestValidPositionAndSet(highFrequencyThreshold, thresholdToAverageOnLeftSide, deltaPosition);

                            // handle the helper thresholds if needed
                            if (shouldModifyHighFrequency && !adjustTKLow)
                            {
                                thresholdToAverageOnLeftSide = (lowFrequencyThreshold.Value) + valueOfOffset;
                                FindClosestValidPositionAndSet(lowFrequencyThreshold, thresholdToAverageOnLeftSide, deltaPosition);
                            }
                        }
                    }
                    else
                    {
                        // do the flat threshold curves work.
                        if (adjustTKLow)
                        {
                            int oldLowThreshValue = ((IPositionAdjustment)lowFrequencyThreshold).Position;
                            ((IPositionAdjustment)lowFrequencyThreshold).Position += deltaPosition;
                            if (oldLowThreshValue != ((IPositionAdjustment)lowFrequencyThreshold).Position)
                            {
                                functionSucceeded = true;
                            }
                        }

                        if (adjustTKHigh)
                        {
                            int oldHighThreshValue = ((IPositionAdjustment)highFrequencyThreshold).Position;
                            ((IPositionAdjustment)highFrequencyThreshold).Position += deltaPosition;
                            if (oldHighThreshValue != ((IPositionAdjustment)highFrequencyThreshold).Position)
                            {
                                functionSucceeded = true;
                            }
                        }
                    }
                }
            }

            return functionSucceeded;
        }

        /// <summary>
        ///     Perform a best fit check on whether to adjust frequency translation.
        /// </summary>
        /// <param name="functionSucceededRight">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the right side.
        /// </param>
        /// <param name="functionSucceededLeft">
        ///     This argument provides return value to indicate whether
        ///     the function succeeded on the left side.
        /// </param>
        private void Custom_FreqTrans_BestFitCriteria(out bool functionSucceededRight, out bool functionSucceededLeft)
        {
            functionSucceededRight = false;
            functionSucceededLeft = false;

            IAudiologyInstrument aid = m_sideInstrument[this.m_arrayIndexForActiveSide];

            if (this.MeetsFrequencyTranslationBestFitCriteria())
            {
                int mIndex = this.m_sideMemoryIndex[this.m_arrayIndexForActiveSide];

                IMemory memory = aid.GetMemory(mIndex);
                if (null != memory && memory.Enabled)
                {
                    IAdjustment adjustment = memory.Adjustments["FrequencyTranslationEnabled"];
                    // The adjustment is turned on only if it is present and currently off. A side
                    // where it is already on does not count as success.
                    if (null != adjustment && 0 == ((IPositionAdjustment)adjustment).Position)
                    {
                        ((IPositionAdjustment)adjustment).Position = 1;
                        if (Side.Binaural == m_activeSide || Side.Right == m_activeSide)
                        {
                            functionSucceededRight = true;
                        }
                        else
                        {
                            functionSucceededLeft = true;
                        }
                    }
                }

                if (Side.Binaural == m_activeSide)
                {
                    // The left memory is taken using the active slot's memory index.
                    memory = m_sideInstrument[LEFT_SIDE_INDEX].GetMemory(mIndex);
                    if (null != memory && memory.Enabled)
                    {
                        IAdjustment adjustment = memory.Adjustments["FrequencyTranslationEnabled"];
                        if (null != adjustment && 0 == ((IPositionAdjustment)adjustment).Position)
                        {
                            ((IPositionAdjustment)adjustment).Position = 1;
                            functionSucceededLeft = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     This function takes an adjustment and makes sure that its new position is
        ///     closest to the desired value is not. If the new position falls into an invalid
        ///     value position, the value returned to the device will cause the device to return
        ///     an invalid operation. Thus this function simulates go left or go right device
        ///     behavior to try to find the next closest valid position.
        /// </summary>
        /// <param name="thresholdAdjustment">
        ///     This argument provides the threshold adjustment.
        /// </param>
        /// <param name="thresholdValueToApproximate">
        ///     This argument provides the threshold value to approximate.
        /// </param>
        /// <param name="deltaPosition">
        ///     This argument provides the delta position to obtain the value from
        /// </param>
        private static bool FindClosestValidPositionAndSet(IAdjustment thresholdAdjustment, double thresholdValueToApproximate, int deltaPosition)
        {
            bool successful = false;

            int index = -1;

            if (deltaPosition < 0)
            {
                // For a negative delta, the taper is scanned from the top down, and the first
                // entry above the target is chosen. A zero delta never sets a position.
                for (int i = thresholdAdjustment.Taper.Count - 1; i >= 0; --i)
                {
                    if (thresholdValueToApproximate < thresholdAdjustment.Taper[i])
                    {
                        index = i;
                        break;
                    }
                }
            }
            else if (deltaPosition > 0)
            {
                // For a positive delta, the taper is scanned from the bottom up, and the first
                // entry below the target is chosen. If there is no match, the position is left as
                // it is and false is returned.
                for (int i = 0; i < thresholdAdjustment.Taper.Count; ++i)
                {
                    if (thresholdValueToApproximate > thresholdAdjustment.Taper[i])
                    {
                        index = i;
                        break;
                    }
                }
            }

            // if it was found, set the device for the caller.
            if (-1 != index)
            {
                ((IPositionAdjustment)thresholdAdjustment).Position = index;
                successful = true;
            }

            return successful;
        }

        /// <summary>
        ///     This function determines if the two sides of the fitting can possibly
        ///     support the same binaural state.
        /// </summary>
        /// <param name="rightAid">
        ///     This argument provides the currently right instrument.
        /// </param>
        /// <param name="leftAid">
        ///     This argument provides the currently left instrument.
        /// </param>
        /// <returns>
        ///     This function returns true if the hearing instruments are feature comaptible.
        /// </returns>
        private bool SupportsBinaural(IAudiologyInstrument rightAid, IAudiologyInstrument leftAid)
        {
            bool featureCompatible = false;
            if (rightAid != null && leftAid != null)
            {
                // both hearing instruments must agree on support of frequency translation
                if (rightAid.Definition.SupportsAudiologyFeature(AudiologyFeature.FrequencyTranslation) !=
                    leftAid.Definition.SupportsAudiologyFeature(AudiologyFeature.FrequencyTranslation))
                {
                    return false;
                }
                
                int rightArrayIndex = rightAid.Definition.AudiologyInstrumentConfig.ProductFamilyID;
                int rightStyleArrayIndex = rightAid.Definition.AudiologyInstrumentConfig.StyleID;
                int rightCircuitFeaturePkgArrayIndex = rightAid.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID;

                // Query for the corresponding styles
                DataSet rightSet = this.m_expertAssistantData.GetProductComplaintMap(rightArrayIndex, rightStyleArrayIndex, rightCircuitFeaturePkgArrayIndex);

                DataTable rightTable = rightSet.Tables["ProductComplaintMap"];

                int leftArrayIndex = leftAid.Definition.AudiologyInstrumentConfig.ProductFamilyID;
                int leftStyleArrayIndex = leftAid.Definition.AudiologyInstrumentConfig.StyleID;
                int leftCircuitFeaturePkgArrayIndex = leftAid.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID;

                // Query for the corresponding styles
                DataSet leftSet = this.m_expertAssistantData.GetProductComplaintMap(leftArrayIndex, leftStyleArrayIndex, leftCircuitFeaturePkgArrayIndex);

                DataTable leftTable = leftSet.Tables["ProductComplaintMap"];

                int rightRowCount = rightTable.Rows.Count;
                int leftRowCount = leftTable.Rows.Count;
                // The aids are compatible only if both product maps have the same number of rows
                // and every right start ID matches exactly one left row.
                if (rightRowCount == leftRowCount)
                {
                    int discoverExactMatch = 0;

                    foreach (DataRow rightRow in rightTable.Rows)
                    {
                        int expertComplaintStart = Convert.ToInt32(rightRow["EXPERTCOMPLAINTSTART"], CultureInfo.InvariantCulture);
                        DataRow[] leftRows = leftTable.Select("EXPERTCOMPLAINTSTART = " + expertComplaintStart);

                        if (leftRows.Length != 1)
                        {
                            break;
                        }
                        ++discoverExactMatch;
                    }

                    if(discoverExactMatch == rightRowCount && discoverExactMatch == leftRowCount)
                    {
                        featureCompatible = true;
                    }
                }
            }

            return featureCompatible;
        }

        /// <summary>
        ///   Copy the Expert Assistant state from fromSideIndex to toSideIndex.
        /// </summary>
        /// <param name="fromSideIndex">
        ///   This argument provides the source index for Expert Assistant state.
        /// </param>
        /// <param name="toSideIndex">
        ///   This argument provides the target index for Expert Assistant state
        ///   copy.
        /// </param>
        private void CopyOneSideToAnother(int fromSideIndex, int toSideIndex)
        {
            // Deep copies are taken so that later monaural changes on one slot do not alter the
            // other.
            this.m_sideComplaintActions[toSideIndex] = this.m_sideComplaintActions[fromSideIndex].Copy();
            this.m_sideResponses[toSideIndex] = this.m_sideResponses[fromSideIndex].Clone();
            this.m_sideHistoryList[toSideIndex] = this.m_sideHistoryList[fromSideIndex].Clone();
            this.m_sideCategories[toSideIndex] = this.m_sideCategories[fromSideIndex].Clone();

            // The clones hold new objects, so each selection is carried across by its position in
            // the source list. The position is found by reference first and then by ID.
            int categoryIndex = this.m_sideCategories[fromSideIndex].IndexOf(this.m_sideSelectedCategory[fromSideIndex]);
            if (-1 == categoryIndex)
            {
                for (int i = 0; i < this.m_sideCategories[fromSideIndex].Count; ++i)
                {
                    if (this.m_sideCategories[fromSideIndex][i].ID == this.m_sideSelectedCategory[fromSideIndex].ID)
                    {
                        categoryIndex = i;
                        break;
                    }
                }
            }

            this.m_sideSelectedCategory[toSideIndex] = this.m_sideCategories[toSideIndex][categoryIndex];

            int complaintIndex = this.m_sideSelectedCategory[fromSideIndex].Complaints.IndexOf(this.m_sideSelectedComplaint[fromSideIndex]);
            if (-1 == complaintIndex)
            {
                for (int i = 0; i < this.m_sideSelectedCategory[fromSideIndex].Complaints.Count; ++i)
                {
                    if (this.m_sideSelectedCategory[fromSideIndex].Complaints[i].ID == this.m_sideSelectedComplaint[fromSideIndex].ID)
                    {
                        complaintIndex = i;
                        break;
                    }
                }
            }

            this.m_sideSelectedComplaint[toSideIndex] = this.m_sideSelectedCategory[toSideIndex].Complaints[complaintIndex];

            int actionIndex = this.m_sideSelectedComplaint[fromSideIndex].Actions.IndexOf(this.m_sideSelectedAction[fromSideIndex]);
            // An action position outside the target complaint's list leaves no action selected.
            if (actionIndex < 0 || actionIndex >= m_sideSelectedComplaint[toSideIndex].Actions.Count)
            {
                this.m_sideSelectedAction[toSideIndex] = null;
            }
            else
            {
                this.m_sideSelectedAction[toSideIndex] = this.m_sideSelectedComplaint[toSideIndex].Actions[actionIndex];
            }

            int listIndex = this.m_sideCategories[fromSideIndex].IndexOf(this.m_sideListAllCategory[fromSideIndex]);
            this.m_sideListAllCategory[toSideIndex] = this.m_sideCategories[toSideIndex][listIndex];

            this.m_sideLastActionInstanceID[toSideIndex] = this.m_sideLastActionInstanceID[fromSideIndex];

            this.m_sideBeginComplaintEnabled[toSideIndex] = this.m_sideBeginComplaintEnabled[fromSideIndex];
        }

        /// <summary>
        ///    Method to remove Side based history one-sided items from the the removeFromSideIndex's
        ///    history list.
        /// </summary>
        /// <param name="removeFromSideIndex">index of the history list to search and remove items</param>
        /// <param name="side">side whose items are removed from the history list</param>
        private void RemoveSideFromHistoryList(int removeFromSideIndex, Side side)
        {
            HistoryList hl = this.m_sideHistoryList[removeFromSideIndex];
            HistoryListItem item;
            // The list is walked backwards so that RemoveAt does not shift entries that have not
            // been visited yet.
            for (int i = hl.Count - 1; i >= 0; --i)
            {
                item = hl[i];
                if (side == item.SidesAppliedTo)
                {
                    // remove binaural grayed out items of the fromSideIndex's history list
                    hl.RemoveAt(i);
                    continue;
                }
                else
                {
                    // remove bolding from existing items of the fromSideIndex's history list
                    if (item.Bold)
                    {
                        item.Bold = false;
                    }
                }
            }
        }

        /// <summary>
        ///   This function fires all necessary events if the fireAllEvents flag is
        ///   set.  It fires all events if they haven't been already fired during
        ///   state change processing, to keep the number of firings to a minimum.
        /// </summary>
        /// <param name="fireAllEvents">
        ///   This argument indicates whether all events should be fired [true] or not [false].
        /// </param>
        private void FireAllEvents(bool fireAllEvents)
        {
            // Despite the fact that the expert assistant always retains at least one
            // value for each of the manager properties, firing the events is still
            // necessary to get the client of the expert assistant to fill their
            // items with the correct information.  Don't be tempted to put a check here
            // that the category list doesn't change, for example if one were to put
            // if (this.m_categoryListChangedEventFired) then fire the event.
            // This breaks clients like the trouble shooter screen when the expert
            // assistant manager is called to machine complaints.
            if (fireAllEvents)
            {
                // Only events not yet raised in this cycle are fired. The selected action event is
                // always fired again.
                if (!this.m_categoryListChangedEventFired)
                {
                    this.OnCategoryListChanged();
                }

                if (!this.m_selectedCategoryChangedAndComplaintListChangedEventFired)
                {
                    this.OnSelectedCategoryChangedAndComplaintListChanged();
                }

                if (!this.m_selectedComplaintChangedEventFired)
                {
                    this.OnSelectedComplaintChanged();
                }

                this.OnSelectedActionChanged();

                if (!this.m_hintTipChangedEventFired)
                {
                    this.OnHintTipChanged();
                }

                if (!this.m_beginComplaintEnabledChangedEventFired)
                {
                    this.OnBeginComplaintEnabledChanged();
                }

                if (!this.m_responsesChangedEventFired)
                {
                    this.OnResponsesChanged();
                }

                if (!this.m_historyListChangedEventFired)
                {
                    this.OnHistoryListChanged();
                }
            }

            // The flags are cleared whether or not events fired, so each cycle starts fresh.
            this.ClearAllEventFiredFlags();
        }

        /// <summary>
        /// Method to set all of the event fired flags to false indicating no events have been yet fired.
        /// </summary>
        private void ClearAllEventFiredFlags()
        {
            this.m_categoryListChangedEventFired = false;
            this.m_selectedCategoryChangedAndComplaintListChangedEventFired = false;
            this.m_selectedComplaintChangedEventFired = false;
            this.m_hintTipChangedEventFired = false;
            this.m_beginComplaintEnabledChangedEventFired = false;
            this.m_responsesChangedEventFired = false;
            this.m_historyListChangedEventFired = false;
        }

        /// <summary>
        /// Method to create a new BINAURAL state if binaural state can be setup in ExpertAssistant
        /// </summary>
        /// <param name="rightAid">object of IAudiologyInstrument representing the RIGHT instrument</param>
        /// <param name="leftAid">object of IAudiologyInstrument representing the LEFT instrument</param>
        /// <param name="rightMemoryIndex">index indicating the memory in the right hearing instrument to operate on</param>
        /// <param name="leftMemoryIndex">index indicating the memory in the left hearing instrument to operate on</param>
        /// <returns>boolean indicating if all events should be fired due to fullreset [true] or not [false]</returns>
        private bool ResetBinaural(IAudiologyInstrument rightAid, IAudiologyInstrument leftAid, int rightMemoryIndex, int leftMemoryIndex)
        {
            bool fireAllEvents = false;

            if (rightAid != null && leftAid != null)
            {
                bool supportsBinauralState = SupportsBinaural(rightAid, leftAid);
                // Both sides are cleared and BeginComplaint is enabled before throwing. This lets
                // the caller fall back to a monaural state that is usable right away.
                if (!supportsBinauralState)
                {
                    // Get rid of selected complaint so a complaint can always be selected that contains an action
                    // since future applications of state will allow monaural state to be setup where the monaural 
                    // EA state can is valid
                    this.ClearBothSidesHistoryListAndFireEvent();
                    this.ClearBothSidesResponseListAndFireEvent();
                    // Indexes 0 and 1 are the right and left slots.
                    m_sideBeginComplaintEnabled[0] = true;
                    m_sideBeginComplaintEnabled[1] = true;
                    OnBeginComplaintEnabledChanged();
                    if (this.m_sideSelectedComplaint[this.m_arrayIndexForActiveSide] != null && this.m_sideSelectedComplaint[this.m_arrayIndexForActiveSide].Actions.Count > 0)
                    {
                        this.SelectedAction = this.m_sideSelectedComplaint[this.m_arrayIndexForActiveSide].Actions[0];

                    }
                    else
                    {
                        this.SelectedAction = null;
                    }
                                                            
                    throw new AidsDoNotSupportBinauralExpertAssistantException("Binaural adjustments in ExpertAssistant are currently not allowed");
                }

                // make the index active for future binaural operating state work needs to be done
                if (m_arrayIndexForActiveSide != RIGHT_SIDE_INDEX)
                {
                    // make both operational slots exactly the same
                    m_arrayIndexForActiveSide = RIGHT_SIDE_INDEX;
                    fireAllEvents = true;
                }

                this.m_activeSide = Side.Binaural;
                this.m_sideInstrument[RIGHT_SIDE_INDEX] = rightAid;
                this.m_sideInstrument[LEFT_SIDE_INDEX] = leftAid;
                this.m_sideMemoryIndex[RIGHT_SIDE_INDEX] = rightMemoryIndex;
                this.m_sideMemoryIndex[LEFT_SIDE_INDEX] = leftMemoryIndex;
            }
            
            return fireAllEvents;
        }

        /// <summary>
        ///     Method to create a new MONAURAL state if monaural state can be setup in ExpertAssistant
        /// </summary>
        /// <param name="aid">object of IAudiologyInstrument representing the instrument</param>
        /// <param name="memoryIndex">index indicating the memory in the hearing instrument to operate on</param>
        /// <param name="sideIndex">index of side being used 0 = right, 1 = left</param>
        /// <param name="discontinueReset">indicates that the method did everything that reset would do to setup a new state</param>
        /// <returns>boolean indicating if all events should be fired due to fullreset [true] or not [false]</returns>
        private bool ResetMonaural(IAudiologyInstrument aid, int memoryIndex, int sideIndex, out bool discontinueReset)
        {            
            discontinueReset = false;
            bool fireAllEvents = false;
            if (aid != null)
            {
                // make the index active for future binaural operating state work needs to be done
                if (m_arrayIndexForActiveSide != sideIndex)
                {
                    // make both operational slots exactly the same
                    m_arrayIndexForActiveSide = sideIndex;
                    fireAllEvents = true;
                }

                //  test use case for Binaural to Monaural transition by examining whether the current state is binaural
                if (Side.Binaural == m_activeSide)
                {
                    // make both operational slots exactly the same
                    this.CopyOneSideToAnother(RIGHT_SIDE_INDEX, LEFT_SIDE_INDEX);

                    if (0 == sideIndex)
                    {
                        // figure out which sides items transition to if the action ends up applying to both
                        RemoveSideFromHistoryList(RIGHT_SIDE_INDEX, Side.Left);
                        RemoveSideFromHistoryList(LEFT_SIDE_INDEX, Side.Right);
                    }
                    else
                    {
                        // figure out which sides items transition to if the action ends up applying to both
                        RemoveSideFromHistoryList(LEFT_SIDE_INDEX, Side.Right);
                        RemoveSideFromHistoryList(RIGHT_SIDE_INDEX, Side.Left);
                    }
                    this.OnHistoryListChanged();
                }

                // identify which side this is for
                this.m_activeSide = (0 == sideIndex) ? Side.Right : Side.Left;

                //  test use case for Monaural Single to Monaural Single with the same instrument and memory
                if ((aid == m_sideInstrument[m_arrayIndexForActiveSide]) &&
                    (memoryIndex == m_sideMemoryIndex[m_arrayIndexForActiveSide]))
                {
                    if (string.Empty != this.m_hintTipText)
                    {
                        this.m_hintTipText = String.Empty;
                        this.OnHintTipChanged();
                    }
                    FireAllEvents(fireAllEvents);
                    discontinueReset = true;
                }
                else
                {
                    this.m_sideInstrument[m_arrayIndexForActiveSide] = aid;
                    this.m_sideMemoryIndex[m_arrayIndexForActiveSide] = memoryIndex;
                }
            }
            return fireAllEvents;
        }

        /// <summary>
        ///     This function provides the action string that should be printed in the N or NT string values
        /// </summary>
        /// <param name="actionID">
        ///     This argument provides the action ID that can be translated easily.
        /// </param>
        /// <param name="past">
        ///     This argument provides the whether to use the past tense form of the string.
        /// </param>
        /// <returns>
        ///     Thus function returns the translated Action String.
        /// </returns>
        private string GetActionComplaintString(int actionID, bool past)
        {
            string actionString = string.Empty;

            // The synonym actions take a format string from the database. The instrument's
            // translated synonym is inserted into {0}.
            if (actionID == ACTION_ID_DECREASE_SYNONYM_VALUE_AND_RANGE ||
                actionID == ACTION_ID_INCREASE_SYNONYM_VALUE_AND_RANGE ||
                actionID == ACTION_ID_OTHER_SYNONYM_ACTION)
            {
                IAudiologyInstrument instrument = this.m_sideInstrument[this.m_arrayIndexForActiveSide];
                // Which synonym is used depends only on whether the instrument has binaural noise
                // reduction.
                Synonyms translatedSynonym = instrument.Has(AudiologyFeature.BinauralNoiseReduction) ? 
                    Synonyms.ModelDimensionTFVTVSynonymClear : Synonyms.ModelDimensionTFVTVSynonymNatural;

                // combine the string that is in the database with the translated synonym.
                actionString = string.Format(CultureInfo.CurrentCulture, GetSynonymActionCompliantString(actionID, past), instrument.GetTranslatedSynonym(translatedSynonym));
            }
            else 
            {
                if (past)
                {
                    actionString = PCTranslator.GetString("PC_EXPERTACTION_PASTTENSE_" + actionID.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    actionString = PCTranslator.GetString("PC_EXPERTACTION_" + actionID.ToString(CultureInfo.InvariantCulture));
                }
            }

            return actionString;
        }

        /// <summary>
        /// Returns the translated complaint pc string without performing any translations to it.
        /// </summary>
        /// <param name="actionID">
        ///     This argument provides the action ID that can be translated easily.
        /// </param>
        /// <param name="past">
        ///     This argument provides the whether to use the past tense form of the string.
        /// </param>
        /// <returns>
        /// A a translated action string defined in the database.
        /// </returns>
        private static string GetSynonymActionCompliantString(int actionID, bool past)
        {
            string actionString = string.Empty;

            if (past)
            {
                actionString = PCTranslator.GetString("PC_EXPERTACTION_PASTTENSE_" + actionID.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                actionString = PCTranslator.GetString("PC_EXPERTACTION_" + actionID.ToString(CultureInfo.InvariantCulture));
            }

            return actionString;
        }
        #endregion
    }
}
