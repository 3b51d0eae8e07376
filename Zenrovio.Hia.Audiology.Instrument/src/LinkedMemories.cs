using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;

using InspireStringEnums;


namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// This collection contains the linked memories.
    /// NOTE: Don't change to a Typed Read-only collection as Attributes will be lost which will mean that this property isn't serialized to bin files, etc.
    /// </summary>
    public class LinkedMemories : List<IMemory>
    {
        /// <summary>
        /// Source of candidates for SetState, SetStateFromFastSerialization and
        /// LinkAllValidMemories; indexes in saved state are looked up here by MemoryIndex, not by
        /// list position.
        /// </summary>
        private readonly Memories m_parentMemories;
        private MemoryLinkingStyle _activeMemoryLinkingStyle;

        public LinkedMemories(Memories parentMemories)
        {
            this.m_parentMemories = parentMemories;
        }

        public event EventHandler ActiveMemoryLinkingStyleChanged;
        public event EventHandler LinkedMemoriesChanged;

        public MemoryLinkingStyle ActiveMemoryLinkingStyle
        {
            get { return this._activeMemoryLinkingStyle; }
            set
            {
                // Changing the style empties the list, because memories linked under one style's
                // rules may not be linkable under the other. Assigning the same style again keeps
                // the links.
                if (this._activeMemoryLinkingStyle != value)
                {
                    this._activeMemoryLinkingStyle = value;
                    this.Clear();
                    OnActiveMemoryLinkingStyleChanged();
                }
            }
        }

        /// <summary>
        /// Hides List.Clear so clearing a non-empty list is wrapped in one "Memory Link" undo
        /// transaction and raises LinkedMemoriesChanged. Clearing an empty list raises nothing.
        /// </summary>
        public new void Clear()
        {
            if (this.Count > 0)
            {
                // The undo owner is taken from the first linked memory, so it must be read before
                // base.Clear empties the list.
                AudiologyInstrumentBase owner = this[0].ParentInstrument as AudiologyInstrumentBase;
                try
                {
                    if (owner != null)
                    {
                        owner.FireUndoTransactionBegin("Memory Link");
                    }
                    base.Clear();
                    OnLinkedMemoriesChanged();
                }
                finally
                {
                    if (owner != null)
                    {
                        owner.FireUndoTransactionEnd();
                    }
                }
            }
            else
            {
                base.Clear();
            }
        }

        #region Add/Range

        new public void Add(IMemory memory)
        {
            //First make sure that any memory being linked is linkable under the current rules.
            //It is possible that another instrument (via another linked memories collection)
            //or some weird side affect from the old AGB param, linked memories, etc, could cause
            //mem to be invalid.
            if (!MemoryIsLinkable(memory))
            {
                return;
            }

            // Duplicates are ignored silently, with no undo transaction and no change event.
            if (!this.Contains(memory))
            {
                // Unlike Clear, owner is not null-checked here, so the memory's ParentInstrument
                // must be an AudiologyInstrumentBase.
                AudiologyInstrumentBase owner = memory.ParentInstrument as AudiologyInstrumentBase;
                owner.FireUndoTransactionBegin("Memory Link");
                try
                {
                    base.Add(memory);
                    OnLinkedMemoriesChanged();
                }
                finally
                {
                    owner.FireUndoTransactionEnd();
                }
            }
        }

        /// <summary>
        /// Unlike Add, this does not call MemoryIsLinkable, so any memory passed in is linked
        /// whatever the active style. Memories already present are skipped, and all new ones share
        /// one undo transaction and raise one change event.
        /// </summary>
        new public void AddRange(IEnumerable<IMemory> collection)
        {
            bool linkedMemChanged = false;
            AudiologyInstrumentBase owner = null;
            try
            {
                foreach (IMemory mem in collection)
                {
                    if (!(this.Contains(mem)))
                    {
                        // The transaction begins only when the first new memory is found, so a
                        // range of already-linked memories opens no transaction. The owner comes
                        // from that first new memory and is used for the whole range.
                        if(owner == null)
                        {
                            owner = mem.ParentInstrument as AudiologyInstrumentBase;
                            owner.FireUndoTransactionBegin("Memory Link");
                        }

                        base.Add(mem);
                        linkedMemChanged = true;
                    }
                }
                if (linkedMemChanged)
                {
                    OnLinkedMemoriesChanged();
                }
            }
            finally
            {
                if (owner != null)
                {
                    owner.FireUndoTransactionEnd();
                }
            }
        }
        #endregion

        private void OnLinkedMemoriesChanged()
        {
            LinkedMemoriesChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnActiveMemoryLinkingStyleChanged()
        {
            ActiveMemoryLinkingStyleChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Removing a memory that is not linked does nothing: no undo transaction and no event.
        /// </summary>
        new public void Remove(IMemory memory)
        {
            if (this.Contains(memory))
            {
                AudiologyInstrumentBase owner = memory.ParentInstrument as AudiologyInstrumentBase;
                owner.FireUndoTransactionBegin("Memory Link");
                try
                {
                    base.Remove(memory);
                    OnLinkedMemoriesChanged();
                }
                finally
                {
                    owner.FireUndoTransactionEnd();
                }
            }
        }

        /// <summary>
        /// Restores the list from the comma-separated text written by GetState, e.g. "0,2,3". Base
        /// methods are used directly, so no undo transaction is opened and linkability is not
        /// checked; exactly one LinkedMemoriesChanged is raised.
        /// </summary>
        public void SetState(string linkedMemoryState)
        {
            //Remove all the items in the collection so that we may repopulate them below
            if (this.Count > 0)
            {
                // Only memories also found in the parent collection are removed, so an entry not
                // in the parent survives this step.
                foreach (IMemory mem in this.m_parentMemories)
                {
                    if (this.Contains(mem))
                    {
                        base.Remove(mem);
                    }
                }
            }

            //If the linkedMemory string is not empty, repopulate it with the correct Memory objects
            if (!linkedMemoryState.Equals(string.Empty))
            {
                // A null state throws on Equals above. A non-numeric entry throws FormatException
                // from int.Parse. An index with no matching parent memory throws
                // InvalidOperationException from First.
                string[] memIndexStrings = linkedMemoryState.Split(",".ToCharArray());
                foreach (string memIndexString in memIndexStrings)
                {
                    int memIndex = int.Parse(memIndexString, System.Globalization.CultureInfo.InvariantCulture);
                    base.Add(this.m_parentMemories.First<IMemory>(x => x.MemoryIndex == memIndex));
                }
            }

            OnLinkedMemoriesChanged();
        }

        /// <summary>
        /// Index values are joined with commas using InvariantCulture, e.g. memories with indexes
        /// 0, 2 and 3 give "0,2,3". An empty list gives the empty string, which SetState reads back
        /// as no links.
        /// </summary>
        public string GetState()
        {
            string linkedMemoryState = string.Empty;
            if (this.Count > 0)
            {
                string[] indexes = new string[this.Count];
                int spot = 0;
                foreach (IMemory mem in this)
                {
                    indexes[spot] = mem.MemoryIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    spot++;
                }
                linkedMemoryState = string.Join(",", indexes);
            }
            return linkedMemoryState;
        }

        /// <summary>
        /// Gives MemoryIndex values in link order, not positions in the parent list.
        /// </summary>
        public List<int> GetStateForFastSerialization()
        {
            List<int> memIndices = new List<int>();
            memIndices.AddRange(this.Select<IMemory,int>(mem => mem.MemoryIndex));
            return memIndices;
        }

        /// <summary>
        /// Unlike SetState, an index with no match is not an error: List.Find returns null, and
        /// that null is added to the list.
        /// </summary>
        public void SetStateFromFastSerialization(List<int> listOfMemories)
        {
            base.Clear();
            foreach (int memory in listOfMemories)
            {
                base.Add(this.m_parentMemories.Find(m => m.MemoryIndex == memory));                
            }
            OnLinkedMemoriesChanged();
        }

        #region Two-way vs one-way linking style linking logic

        /// <summary>
        /// This method is now the final arbiter on whether or not the passed in memory can be linked together with already linked memories.
        /// It uses the style that is currently selected plus additional logic is included.
        /// 
        /// This method should be used from anywhere that we check for linkable memories.
        /// </summary>
        /// <param name="memory"></param>
        /// <returns>true if the memory is linkable and false if it's not</returns>
        public bool MemoryIsLinkable(IMemory memory)
        {
            if(this.ActiveMemoryLinkingStyle == MemoryLinkingStyle.TwoWay)
            {
                return this.MemoryIsTwoWayLinkable(memory);
            }
            else if (this.ActiveMemoryLinkingStyle == MemoryLinkingStyle.OneWay)
            {
                return this.MemoryIsOneWayLinkable(memory);
            }

            return false;
        }

        /// <summary>
        /// This method is now the final arbiter on whether or not the passed in memory can be linked together with already linked memories
        /// with Two Way Linking Style.
        ///
        /// MethodFrontend code should not be using this method anywhere, instead they should be using the MemoryIsLinkable method to check
        /// for linkable memories.
        ///
        /// This method only contains logic to check for Two Style Linking Logic
        /// </summary>
        /// <param name="memory"></param>
        /// <returns></returns>
        public bool MemoryIsTwoWayLinkable(IMemory memory)
        {
            //2-Way Linking Rules
            // Memories that cannot be linked:
            //      Custom MECO Memories or Custom Memories
            // Memories that can be linked
            //      Everything else

            if (memory.IsCustomMemory || memory.IsMusicMECOMemory())
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// This method is now the final arbiter on whether or not the passed in memory can be linked together with already linked memories
        /// with One Way Linking Style.
        ///
        /// MethodFrontend code should not be using this method anywhere, instead they should be using the MemoryIsLinkable method to check
        /// for linkable memories.
        ///
        /// This method only contains logic to check for One Style Linking Logic
        /// </summary>
        /// <param name="memory"></param>
        /// <returns></returns>
        public bool MemoryIsOneWayLinkable(IMemory memory)
        {
            //1-Way Linking Rules
            // Memories that cannot be linked:
            //      Coil Memories
            //      Loop Memories
            //      Auto-Streaming Memories
            //      Offset Memories with Coil and Loop Memories on the other hand
            //      Custom Memories
            //      Custom MECO Memories
            // Memories that can be linked
            //      Everything else

            MemoryEnvironment env = memory.MemoryEnvironment;
            if (memory.IsCustomMemory ||
                memory.IsMusicMECOMemory() ||
                env.IsCoilOrLoopEnvironment() ||
                env == MemoryEnvironment.Quiet_MECO ||
                env == MemoryEnvironment.Hearing_in_Emergency ||
                env == MemoryEnvironment.Machine ||
                memory.IsAutoStreamingMemory)
            {
                return false;
            }

            //If the environment is an offset environment, we need to check both memories to make sure that the other memory isn't getting filtered out by the above rules.
            //If it is, than this memory isn't linkable.
            if (EnumExtensions.IsOffsetEnvironment(env.GetMemoryEnvironmentType()))
            {
                // For an offset memory, the memory with the same index on the other-side
                // instrument decides. It is linkable only if that memory is not coil or loop. With
                // no other-side instrument, the offset memory is linkable.
                IAudiologyInstrument otherSideInst = memory.ParentInstrument.GetOtherSideInstrument();
                if (otherSideInst != null)
                {
                    // GetMemory's result is used without a null check, so the other side must have
                    // a memory at this index.
                    IMemory otherSideMem = otherSideInst.GetMemory(memory.MemoryIndex);

                    if (!otherSideMem.MemoryEnvironment.IsCoilOrLoopEnvironment())
                    {
                        return true;
                    }
                    return false;
                }
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Every parent memory goes through Add, so unlinkable and already-linked ones are skipped,
        /// and each memory that is added opens its own undo transaction.
        /// </summary>
        public void LinkAllValidMemories()
        {
            foreach (IMemory mem in this.m_parentMemories)
            {
                this.Add(mem);
            }
        }

    }

    /// <summary>
    /// Moves loud and soft gain together. A failed move is made up by shifting every band whose
    /// DisplayFrequency lies within this channel's LowFrequency..HighFrequency range, both ends
    /// included.
    /// </summary>
    public class LoudSoftPushableCombinedAdjustment : MultiAdjustmentBase
    {
        protected IAdjustment m_gloud;
        protected IAdjustment m_gsoft;
        protected IChannel m_parentChannel;

        /// <summary>
        /// Important to note that the Adjustments dictionary of this class that is eventually being added to through
        /// the constructor will contain references to the adjustment/algorithm and not the adjustment/algorithm itself.
        /// </summary>
        public LoudSoftPushableCombinedAdjustment(IAdjustment gloud, IAdjustment gsoft, IChannel parentChannel)
            : base(parentChannel.ParentMemory)
        {
            m_gloud = gloud;
            m_gsoft = gsoft;
            m_parentChannel = parentChannel;

            // Only loud's IsMin and soft's IsMax are forwarded, matching IsMin and IsMax below.
            // PerformDispose unhooks them.
            gloud.IsMinChanged += new EventHandler(gloud_IsMinChanged);
            gsoft.IsMaxChanged += new EventHandler(gsoft_IsMaxChanged);

            m_name = "LoudSoftPushableCombined";
            this.m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.PushableUndoText);
            this.m_baseToolTipText = AudiologyTranslator.GetString(AudiologyStringKeys.PushableToolTip);

            this.Adjustments.Add(gloud.Name, gloud);
            this.Adjustments.Add(gsoft.Name, gsoft);
        }

        //I am not sure if this is used anywhere, but incase it is, I gave these a generic name and output type.
        public int SoftPosition
        {
            get { return this.m_gsoft.Position; }
            set { CommonPositionSet(this.m_gsoft, value); }
        }

        public int LoudPosition
        {
            get { return this.m_gloud.Position; }
            set { CommonPositionSet(this.m_gloud, value); }
        }

        /// <summary>
        /// Clamps to the taper range 0..Taper.Count-1, e.g. with 10 taper steps, 12 becomes 9 and
        /// -3 becomes 0. Equality is checked before clamping, so a request that clamps to the
        /// current position still runs the transaction.
        /// </summary>
        protected virtual void CommonPositionSet(IAdjustment adjustment, int newPosition)
        {
            int oldPosition = adjustment.Position;

            if (oldPosition != newPosition)
            {
                if (newPosition < 0)
                {
                    newPosition = 0;
                }
                if (newPosition >= adjustment.Taper.Count)
                {
                    newPosition = adjustment.Taper.Count - 1;
                }

                // This cast throws if the instrument is not an AudiologyInstrumentBase.
                AudiologyInstrumentBase owner = (AudiologyInstrumentBase)this.m_parentChannel.ParentMemory.ParentInstrument;

                // When the adjustment suppresses position-change-attempted events, no undo
                // transaction begins here, and none is ended in the finally block.
                bool undoTransactionBegun = !(adjustment as AdjustmentBase).m_suppressPositionChangeAttemptedEvent;
                if(undoTransactionBegun)
                {
                    string undoText = AdjustmentBase.FormatUndoText(this.UndoText, UndoTextType.IncreaseDecreaseWithColon, (oldPosition > newPosition));
                    owner.FireUndoTransactionBegin(undoText);
                }
                try
                {
                    using (owner.BeginAdjustmentChangeTransaction())
                    {
                        //I figure it wont hurt to set this regardless and keep the chain going if there is one.
                        adjustment.Position = newPosition;

                        // If the adjustment stopped short, the rest of the move goes to the bands,
                        // e.g. asking for 8 but stopping at 6 raises each band in the channel by
                        // 2.
                        if (adjustment.Position != newPosition)
                        {
                            int adjustAmount = newPosition - adjustment.Position;

                            foreach (Band currentBand in this.m_parentChannel.ParentMemory.Bands)
                            {
                                if ((m_parentChannel.LowFrequency <= currentBand.DisplayFrequency) &&
                                    (m_parentChannel.HighFrequency >= currentBand.DisplayFrequency))
                                {
                                    currentBand.Adjustment.Position += adjustAmount;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    if (undoTransactionBegun)
                    {
                        owner.FireUndoTransactionEnd();
                    }
                }
            }
        }

        protected override bool OnIncrement(int incrementCount)
        {
            //All we need to do is decrease bands PLUS decrease gsoft which is taken care of somewhere else - still need to sort out details but that is the approach.

            int beforeSoft = this.m_gsoft.Position;
            // The band drop is capped by soft's current position, e.g. a request of 5 with soft at
            // 3 lowers each band by 3. The result reports only whether soft itself moved.
            int maxDecrement = Math.Min(incrementCount, this.m_gsoft.Position);

            foreach (Band currentBand in this.m_parentChannel.ParentMemory.Bands)
            {
                if ((m_parentChannel.LowFrequency <= currentBand.DisplayFrequency) &&
                    (m_parentChannel.HighFrequency >= currentBand.DisplayFrequency))
                {
                    currentBand.Adjustment.Position -= maxDecrement;
                }
            }
           
            return beforeSoft != this.m_gsoft.Position;
        }

        protected override bool OnDecrement(int decrementCount)
        {
            //All we need to do is increase bands PLUS increase gloud which is taken care of somewhere else - still need to sort out details but that is the approach.

            int beforeLoud = this.m_gloud.Position;
            // Headroom is the number of steps loud can still rise, e.g. with 20 taper steps and
            // loud at 15 it is 19 - 15 = 4, so at most 4 is added to each band.
            int headroom = this.m_gloud.Taper.Count - 1 - this.m_gloud.Position;
            int maxIncrement = Math.Min(decrementCount, headroom);

            foreach (Band currentBand in this.m_parentChannel.ParentMemory.Bands)
            {
                if ((m_parentChannel.LowFrequency <= currentBand.DisplayFrequency) &&
                    (m_parentChannel.HighFrequency >= currentBand.DisplayFrequency))
                {
                    currentBand.Adjustment.Position += maxIncrement;
                }
            }
            
            return beforeLoud != this.m_gloud.Position;
        }


        public override bool IsMax
        {
            get { return this.m_gsoft.IsMax; }
        }

        public override bool IsMin
        {
            get { return this.m_gloud.IsMin; }
        }


        public override void OnRecalculateIsMax()
        {
            //Don't do anything since our parent channel will alert us when this needs
            //to be recalculated.
        }

        public override void OnRecalculateIsMin()
        {
            //Don't do anything since our parent channel will alert us when this needs
            //to be recalculated.
        }

        private void gloud_IsMinChanged(object sender, EventArgs e)
        {
            base.OnIsMinChanged(this, EventArgs.Empty);
        }

        private void gsoft_IsMaxChanged(object sender, EventArgs e)
        {
            base.OnIsMaxChanged(this, EventArgs.Empty);
        }

        protected override void PerformDispose()
        {
            m_gloud.IsMinChanged -= gloud_IsMinChanged;
            m_gsoft.IsMaxChanged -= gsoft_IsMaxChanged;
            base.PerformDispose();
        }
    }

    public class MaxOutputLoudSoftPushableCombinedAdjustment : LoudSoftPushableCombinedAdjustment
    {
        private readonly IAdjustment m_maxOutput;
        /// <summary>
        /// Int32.MinValue means no frequency is set yet. Frequency must be assigned before
        /// AttemptPositionSet builds curves at it.
        /// </summary>
        private int m_frequency = Int32.MinValue;
        /// <summary>
        /// Important to note that the Adjustments dictionary of this class that is eventually being added to through
        /// the constructor will contain references to the adjustment/algorithm and not the adjustment/algorithm itself.
        /// </summary>
        public MaxOutputLoudSoftPushableCombinedAdjustment(IAdjustment maxOutput, IAdjustment gloud, IAdjustment gsoft, IChannel parentChannel)
            : base(gloud, gsoft, parentChannel)
        {
            m_maxOutput = maxOutput;
            m_name = "MaxOutputLoudSoftPushableCombined";
        }

        public int Frequency
        {
            get { return m_frequency; }
            set { m_frequency = value; }
        }

        /// <summary>
        /// The special handling is tried first. The base clamping and band spill-over runs only
        /// when that attempt returns false.
        /// </summary>
        protected override void CommonPositionSet(IAdjustment adjustment, int newPosition)
        {
            if (!AttemptPositionSet(adjustment, newPosition))
                base.CommonPositionSet(adjustment, newPosition);
        }

        private bool AttemptPositionSet(IAdjustment adjustment, int attemptedPosition)
        {
            // This sets the raw, unclamped position outside any undo transaction, before the base
            // path runs.
            adjustment.Position = attemptedPosition;// adjust by the base amount for Pushable

            if (adjustment.Position == attemptedPosition)
            {
                //all good
                return true;
            }

            if (adjustment != m_gloud)
            {
                //only the loud handles this special case.  For soft or bands, use the standard adjustment.
                return false;
            }

            //We've must have attempted to set Loud higher and failed.  Secondary logic here.
            if (attemptedPosition > adjustment.Position)
            {
                //We must be attempting to adjust gloud up, which means "Quiet" volume increases, which means the
                //delta is total output is a negative, not a concern.
                return false;
            }

            if (m_maxOutput.IsMax)
            {
                //Max is max, might as well quit now
                return false;
            }
            
            //OK, overall output might increase...gloud is already at (approximately) it's limit
            //so lets see if the output will decrease.  First capture the total output.
            Model model = this.m_parentChannel.ParentMemory.ParentInstrument.Model;
            int memoryIndex = this.m_parentChannel.ParentMemory.MemoryIndex;
            // Each curve holds one point, at Frequency. It is filled with output at a fixed input
            // of 90 and at the model's headroom input level.
            Curve outputCurve = new Curve(new int[]{Frequency});
            Curve inputLevelCurve = new Curve(new int[]{Frequency});
            const int standardInputLevel = 90;
            model.GetAcousticOutput(memoryIndex, ModelConsumerType.Display, standardInputLevel, outputCurve);
            model.GetAcousticOutput(memoryIndex, ModelConsumerType.Display, model.HeadRoomInputLevel, inputLevelCurve);
            double outputBeforeChange = outputCurve.GetByIndex(0);

            // If equal, loud is already at zero.  So need all three conditions here
            if (this.m_gloud.Position == 0 ||
                Math.Abs(inputLevelCurve.GetByIndex(0) - outputBeforeChange) < 2) // do a test for dead SL versus NL1.  Loud is already at zero, but the engine applies low side gains with low inputs.  Test for this.
            {
                // ok - no more room.
                // decrease the 'drivable' adjustment instead
                m_maxOutput.Position--;
                return true;
            }

            //At this point, we may have a chance.  We're not sure that dropping a louder is going to decrease the output
            //at the target frequency, and obviously we haven't changed it yet.
            return false;
        }
    }

    /// <summary>
    /// Represents a list of memories in an IInstrument. 
    /// </summary>
    public class Memories : System.Collections.Generic.List<IMemory>
    {
        /// <summary>
        /// Created with this collection as its parent, so saved link state resolves against these
        /// memories.
        /// </summary>
        private readonly LinkedMemories m_linkedMemories;

        public Memories()
        {
            this.m_linkedMemories = new LinkedMemories(this);
        }

        /// <summary>
        /// This collection contains the linked memories.
        /// NOTE: Don't change to a Typed Read-only collection as Attributes will be lost which will mean that this property isn't serialized to bin files, etc.
        /// </summary>
        public LinkedMemories LinkedMemories
        {
            get { return this.m_linkedMemories; }
        }

        /// <summary>
        /// Copies the parameters from the specified memory index to the destination memory index, overwriting
        /// the destination.
        /// </summary>
        /// <param name="sourceMemory"></param>
        /// <param name="destMemory"></param>
        public void Copy(int sourceMemory, int destMemory)
        {
            this[sourceMemory].CopyTo(destMemory);
        }

        /// <summary>
        /// Copies user-adjustable parameters from a source memory to a destination memory index, overwriting
        /// the destination.  Also copies any additionally specified parameters.
        /// </summary>
        /// <param name="sourceMemory">The memory index of the source memory.</param>
        /// <param name="destMemory">The memory index of the destination memory.</param>
        /// <param name="additionalParameters">Additional parameters to copy.</param>
        public void CopyParametersFromMemoryToMemory(int sourceMemory, int destMemory, IEnumerable<Zenrovio.Hia.Engineering.Firmware.ParameterState> additionalParameters)
        {
            this[sourceMemory].CopyParametersTo(destMemory, additionalParameters);
        }

        /// <summary>
        /// Replaces the parameters in the source memory with a new memory from the library and moves it to the new location,
        /// removing it from the old location.
        /// </summary>
        /// <param name="sourceMemory"></param>
        /// <param name="destMemory"></param>
        public void Move(int sourceMemory, int destMemory)
        {
            this[sourceMemory].MoveTo(destMemory);
        }

        /// <summary>
        /// Null entries are skipped rather than counted.
        /// </summary>
        public int NumberOfEnabledMemories
        {
            get
            {
                int enabledCount = 0;
                foreach (IMemory memory in this)
                {
                    if (memory != null && memory.Enabled)
                    {
                        enabledCount++;
                    }
                }
                return enabledCount;
            }
        }
    }

    public static class MemoriesExtensions
    {
        public static bool ContainsVisibleMemoryIndex(this Memories memories, int index)
        {
            return memories.Any(mem => mem.MemoryIndex == index);
        }

        public static IEnumerable<int> GetVisibleMemoryIndices(this Memories memories)
        {
            return memories.Select(mem => mem.MemoryIndex);
        }
    }
}
