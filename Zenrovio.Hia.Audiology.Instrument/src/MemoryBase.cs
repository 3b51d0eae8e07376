/*
 * Holds the state of one memory of an instrument and the rules for changing, copying and moving
 * it. That state is its channels, adjustments, bands, enabled flag, directivity values and the
 * applied and requested environments. A user-driven environment change goes through a command
 * object, MemoryBaseSetEnvironmentCommand by default. The command validates the request, copies
 * and offsets adjustments from a source memory, writes the fitting MDA, and raises the Changing,
 * PartiallyChanged and Changed events in that order. Syncing from the MDA takes a shorter path: it
 * skips the offsetting and can hold back events so that all memories are updated before any
 * listener runs. GetEnvironmentList builds the environments a memory may take; the copy, move and
 * set paths check requests against that list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using Zenrovio.Framework.Xml;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.InstrumentCommands;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Translation;

[assembly: InspireTranslationCategory(InspireTranslationCategory.Audiology)]
namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Base class for a product-specific IMemory implementation.  Contains common
    /// memory implementation details for Paris and all later products.
    /// </summary>
    public abstract class MemoryBase : IMemory
    {
        /// <summary>
        /// Created once in the constructor and exposed only through get-only properties, so callers
        /// change what these collections hold but never swap the collections themselves.
        /// </summary>
        private readonly Channels m_channels;
        private readonly MemoryAdjustments m_adjustments;
        private readonly MultiAdjustments m_multiAdjustments;
        private readonly Bands m_bands;
        /// <summary>
        /// The environment paths in this class set this false for Automatic and true for every
        /// other environment. It starts true to match the Normal default below.
        /// </summary>
        private bool m_enabled;
        /// <summary>
        /// The environment currently applied to the memory. It changes only through the
        /// set-environment command, the MDA sync paths or SetMemoryEnvironmentMinimally.
        /// </summary>
        private MemoryEnvironment m_memoryEnvironment = MemoryEnvironment.Normal;
        /// <summary>
        /// The requested environment. The command writes it before running any check, the public
        /// setter can overwrite it, and the sync and minimal setters realign it with the applied
        /// environment.
        /// </summary>
        private MemoryEnvironment m_TargetMemoryEnvironment = MemoryEnvironment.Normal;
        /// <summary>
        /// Directivity index pair, written only through SetDirectivityIndexValues so that a change
        /// raises DirectivityIndexesChanged.
        /// </summary>
        private double m_keymarValue;
        private double m_freefieldValue;
        /// <summary>
        /// Assigned by subclasses. The feedback state should go through
        /// SetFeedbackCancellationStateAndFireEvent so that listeners are told of a change.
        /// </summary>
        protected FeedbackCancellationState m_feedbackCancellationState;
        protected FrequencyTranslation m_frequencyTranslation;
        protected ISelfLearning m_selfLearning;
        protected IDirectionalityManager m_directionalityManager;
        /// <summary>
        /// One-slot cache for the star normal environment list. The null entry it starts with makes
        /// the first GetStarNormalEnvironmentList call build it.
        /// </summary>
        private EnvironmentItem[] m_starNormalEnvironmentItems = new EnvironmentItem[1];

        /// <summary>
        /// Suffix passed to the naming lookup when the memory being named is the star normal one.
        /// </summary>
        private const string STAR_NORMAL_SUFFIX = "Star";
        private const string AUTOMATIC_SUFFIX = "Automatic";
        private const string AUTOCOIL_SUFFIX = "Autocoil";

        /// <summary>
        /// Set by subclasses. Most members dereference it without a check, so it must be assigned
        /// before environment, list or validation calls. CopyTo and MoveTo check it explicitly.
        /// </summary>
        protected IAudiologyInstrument m_parentInstrument;
        /// <summary>
        /// Zero-based index. User-facing messages below add one, so memory 0 is reported as memory
        /// 1.
        /// </summary>
        protected int m_memoryIndex;
        protected int m_crossoverCount;
        protected bool _isCustomMemory;
        protected bool _isCustomMemoryLoadedWithUserSettings;
        protected bool _isAutoStreamingMemory;
        /// <summary>
        /// A single helper instance handed to every set-environment command. Within one Execute it
        /// first loads data for the next environment and then uses that data to normalize and
        /// offset, so those calls must keep that order.
        /// </summary>
        protected Zenrovio.Hia.Audiology.Instrument.InstrumentCommands.MemoryBaseEnvironmentSettingsHelper _environmentSettings = new InstrumentCommands.MemoryBaseEnvironmentSettingsHelper();

        /// <summary>
        /// Gets or sets a value indicating whether the gain targets need to be updated.
        /// </summary>
        /// <value>
        /// <c>true</c> if [do gain targets need update]; otherwise, <c>false</c>.
        /// </value>
        public bool DoGainTargetsNeedUpdate { get; set; }

        /// <summary>
        /// Initializes a new instance of the MemoryBase class.
        /// </summary>
        protected MemoryBase()
        {
            // The collections start empty; subclasses fill them when they load the product's
            // parameters.
            m_channels = new Channels();
            m_adjustments = new MemoryAdjustments();
            m_multiAdjustments = new MultiAdjustments();
            m_bands = new Bands();

            // The default as we're creating this object.
            m_enabled = true;
            // Starts visible; only subclasses can hide the memory through the protected setter.
            Visible = true;
        }

        #region Abstract and overridable members

        /// <summary>
        /// Loads the given parameters into the memory.
        /// </summary>
        public abstract void LoadParameters(IEnumerable<ParameterState> nonAcousticParametersToLoad, IEnumerable<ParameterState> acousticParametersToLoad, int? musicPosition, int? tinnitusShapePosition);

        /// <summary>
        /// Gets the current settings.
        /// </summary>
        public abstract string CurrentSettings { get; }

        /// <summary>
        /// Gets the virtual volume control reserve gain.
        /// </summary>
        public abstract float VirtualVolumeControlReserveGain { get; }

        /// <summary>
        /// Applies the adjacent channel constraint.
        /// </summary>
        public abstract void ApplyAdjacentChannelConstraint();

        /// <summary>
        /// Adjusts the gain automatically when needed.
        /// </summary>
        public virtual void AutoAdjustGainIfNecessary()
        {
        }

        #endregion

        #region Memory Environment

        /// <summary>
        /// Changes MemoryEnvironment without firing events or updating the
        /// block 70.  This is specifically useful to callers who are
        /// updating the object as a result of a block 70 report, which is
        /// described as informational only and not needed for changes in the
        /// memory environment.
        /// </summary>
        protected void SetMemoryEnvironmentWithoutFiringOffsettingCode_ForSubclassesOnly(MemoryEnvironment newMemoryEnvironment)
        {
            // Passing false makes events fire at once when there are subscribers, instead of the
            // deferred mode used when all memories are synced together.
            SetMemoryEnvironmentWithoutFiringOffsettingCode_Private(newMemoryEnvironment, false);
        }

        /// <summary>
        /// Occurs when [memory environment is changing].
        /// </summary>
        public event MemoryEnvironmentChangeEventHandler MemoryEnvironmentChanging;

        /// <summary>
        /// Raised by the set-environment command before any adjustment is touched, and only when
        /// the requested environment differs from the applied one.
        /// </summary>
        private void OnMemoryEnvironmentIsChanging(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            MemoryEnvironmentChanging?.Invoke(memory, newEnvironment, oldEnvironment);
        }

        /// <summary>
        /// Occurs when [memory environment is partially changed].
        /// </summary>
        public event MemoryEnvironmentChangeEventHandler MemoryEnvironmentPartiallyChanged;

        /// <summary>
        /// Raised after the new environment has been stored and written to the MDA, but before
        /// indicators, controls and feature hooks are refreshed. The sync paths raise it just
        /// before Changed.
        /// </summary>
        private void OnMemoryEnvironmentPartiallyChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            MemoryEnvironmentPartiallyChanged?.Invoke(memory, newEnvironment, oldEnvironment);
        }
        
        /// <summary>
        /// Occurs when [memory environment is changed].
        /// </summary>
        public event MemoryEnvironmentChangeEventHandler MemoryEnvironmentChanged;

        /// <summary>
        /// Raised last. In the command it runs from the finally block after
        /// EndMemoryEnvironmentChange, so listeners see the instrument out of its
        /// environment-change state.
        /// </summary>
        private void OnMemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            MemoryEnvironmentChanged?.Invoke(memory, newEnvironment, oldEnvironment);
        }

        /// <summary>
        /// Syncs our <see cref="MemoryEnvironment"/> property with the structures in the
        /// block 70 driver.  This is not subject to all the offsetting code that
        /// normally occurs when MemoryEnvironment is set.
        /// </summary>
        /// <remarks>
        /// This is called everytime the MDA is set from the instrument and thus can
        /// run quite frequently, especially during a fitting session.
        /// </remarks>
        protected void SyncMemoryEnvironment()
        {
            // Events fire straight away here, which can leave a paired memory briefly out of date.
            // SyncAllMemoryEnvironmentsAtOnce avoids that.
            SyncMemoryEnvironment_Private(false);
        }

        /// <summary>
        /// Sync all the Memories for an instrument by first updating the
        /// MemoryEnvironment for each memory and then, once all have been sync'd,
        /// firing the events.  This is necessary because sometimes multiple memories
        /// fire memory environment changed events as a pair, and if the other memory
        /// is at an old value, the event cycle has to go through two complete cycles
        /// which is less desierable than having one firing of an event which has
        /// valid (and matched) data from both memories.
        /// </summary>
        /// <remarks>
        /// This is called everytime the MDA is set from the instrument and thus
        /// can run quite frequently, especially during a fitting session.
        /// </remarks>
        protected void SyncAllMemoryEnvironmentsAtOnce()
        {
            // Memories whose environment moved and which have listeners; their events are raised
            // only after every memory has been synced.
            var memoriesWithEventsToFire = new List<MemoryBase>();
            // Old environments are captured before each sync so the deferred events can still
            // report the old value. A memory that appears twice in GetAllMemories would make Add
            // throw.
            var dictionaryOfOriginalEnvironments = new Dictionary<MemoryBase, MemoryEnvironment>(m_parentInstrument.Memories.Count);
            foreach (MemoryBase memory in m_parentInstrument.GetAllMemories())
            {
                dictionaryOfOriginalEnvironments.Add(memory, memory.MemoryEnvironment);
                // True means the environment changed and someone is listening, but the events were
                // held back by the delay flag.
                var eventsNeedFiring = memory.SyncMemoryEnvironment_Private(true);
                if (eventsNeedFiring)
                {
                    memoriesWithEventsToFire.Add(memory);
                }
            }

            // Second pass. Every memory already holds its new value here, so a handler that reads
            // a sibling memory sees matched data.
            foreach (MemoryBase memoryToFireEvent in memoriesWithEventsToFire)
            {
                // PartiallyChanged precedes Changed, the same order used by the immediate path.
                memoryToFireEvent.OnMemoryEnvironmentPartiallyChanged(memoryToFireEvent, memoryToFireEvent.MemoryEnvironment, dictionaryOfOriginalEnvironments[memoryToFireEvent]);
                memoryToFireEvent.OnMemoryEnvironmentChanged(memoryToFireEvent, memoryToFireEvent.MemoryEnvironment, dictionaryOfOriginalEnvironments[memoryToFireEvent]);
            }
        }

        /// <summary>
        /// Updates the thresholds when the acoustic nature of the environment changes.
        /// </summary>
        /// <param name="sourceMemoryEnvironment">The environment being left.</param>
        /// <param name="targetMemoryEnvironment">The environment being entered.</param>
        protected void UpdateAcousticInput(MemoryEnvironment sourceMemoryEnvironment, MemoryEnvironment targetMemoryEnvironment)
        {
            // Thresholds are refreshed only when the feature is present and the move crosses
            // between an acoustic and a non-acoustic environment. Moving between two acoustic
            // environments, or between two non-acoustic ones, leaves them alone.
            if (ParentInstrument.Has(AudiologyFeature.NonAcousticEnvironments) &&
                EnumExtensions.IsNonAcousticEnvironment(targetMemoryEnvironment) != EnumExtensions.IsNonAcousticEnvironment(sourceMemoryEnvironment))
            {
                // Thresholds are built for the environment being entered, not the one being left.
                UpdateThresholds(targetMemoryEnvironment);
            }
        }

        /// <summary>
        /// Sets the directivity index values and fires <see cref="DirectivityIndexesChanged"/> when they change.
        /// </summary>
        protected void SetDirectivityIndexValues(double keymarValue, double freefieldValue)
        {
            // Exact double comparison: any difference in either value stores both and raises one
            // event, and writing the same pair again raises nothing.
            if (m_freefieldValue != freefieldValue || keymarValue != m_keymarValue)
            {
                m_freefieldValue = freefieldValue;
                m_keymarValue = keymarValue;
                // Raised once per call, after both values are stored, so a handler reads a
                // consistent pair.
                DirectivityIndexesChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets the memory specific fields of the fitting MDA.
        /// </summary>
        protected IList<int> GetFittingMDAMemorySpecificFields(int sourceMemoryIndex)
        {
            // The fitting MDA must be a FittingMdaBase; any other type makes the cast throw
            // InvalidCastException. The same holds for the setter below.
            return ((FittingMdaBase)m_parentInstrument.FittingMDA).GetFittingMDAMemorySpecificFields(sourceMemoryIndex);
        }

        /// <summary>
        /// Sets the memory specific fields of the fitting MDA.
        /// </summary>
        protected void SetFittingMDAMemorySpecificFields(int destMemoryIndex, IList<int> state)
        {
            ((FittingMdaBase)m_parentInstrument.FittingMDA).SetFittingMDAMemorySpecificFields(destMemoryIndex, state);
        }

        /// <summary>
        /// Empty hook. The command calls it after the MDA write and the E2E update with the applied
        /// and previous environments, even when they are the same.
        /// </summary>
        protected virtual void SetIndicatorOnMemoryEnvironmentChange(MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
        }

        /// <summary>
        /// The base returns null. The command calls Begin and EndSuppressionScope on the result
        /// when entering Music with MusicMECOSuppression, so subclasses for such products must
        /// return an object.
        /// </summary>
        public virtual IGainControlConstraintSuppressor GetGainControlConstraintSuppressor()
        {
            return null;
        }

        /// <summary>
        /// Called by the command only outside a target match and only for product families that are
        /// not Paris-or-newer.
        /// </summary>
        public virtual void SetFeedbackCancellationSensitivityAdjustment(MemoryEnvironment memoryEnvironment)
        {
        }

        /// <summary>
        /// Called by the command on every change that is not Automatic to Automatic, and by
        /// UpdateAcousticInput when the acoustic nature flips.
        /// </summary>
        public virtual void UpdateThresholds(MemoryEnvironment memoryEnvironment)
        {
        }

        /// <summary>
        /// Empty in the base; subclasses supply any threshold correction.
        /// </summary>
        public virtual void CorrectThresholds()
        {
        }

        /// <summary>
        /// Sets the enabled state and fires <see cref="EnabledChanged"/> when it changes.
        /// </summary>
        protected virtual void SetEnabled(bool newValue)
        {
            // Only a real change stores the value and raises EnabledChanged, so repeated calls
            // with the same value are silent.
            if (newValue != m_enabled)
            {
                m_enabled = newValue;
                EnabledChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Perform actions for the given environment that need to occur after the environment adjustments have been changed and the MDA cache updated.
        /// </summary>
        protected virtual void SetEnviromentFinalActions(MemoryEnvironment memoryEnvironment, int sourceMemoryIndex, bool isTargetMatchInProgress)
        {
        }

        /// <summary>
        /// Additional feature specific actions that need to happen as the memory environment is configured.
        /// </summary>
        protected virtual void PerformFeatureMemoryEnvironmentActions(bool isTargetMatch)
        {
        }

        /// <summary>
        /// Syncs the MemoryEnvironment property to the value in the fitting MDA.
        /// </summary>
        /// <param name="delayFiringEnvironmentChangedEvent">
        /// Used to delay firing the MemoryEnvironmentChanged and MemoryEnvironmentPartiallyChanged events.
        /// Necessary in some memory scenarios where both memories have to be synced to their new states before
        /// the events are fired.
        /// </param>
        /// <returns>
        /// A boolean indicating whether the events still need to be fired.
        /// </returns>
        private bool SyncMemoryEnvironment_Private(bool delayFiringEnvironmentChangedEvent)
        {
            // Get the environment indicated by the MDA.
            MemoryEnvironment mdaMemoryEnvironment = ((IFittingMdaV1)ParentInstrument.FittingMDA).GetMemoryEnvironment(MemoryIndex);
            // The MDA may report Automatic for memory 0. Mapping it to None sends it through the
            // unassigned-environment handling in the next method.
            if (MemoryIndex == 0 && mdaMemoryEnvironment == MemoryEnvironment.Automatic)
            {
                // You CANNOT have an "Automatic" star normal memory, so the
                // environment is treated as unassigned and resolved below.
                mdaMemoryEnvironment = MemoryEnvironment.None;
            }
            // The delay flag passes through unchanged; the return value tells a batch caller
            // whether it still owes the events.
            return SetMemoryEnvironmentWithoutFiringOffsettingCode_Private(mdaMemoryEnvironment, delayFiringEnvironmentChangedEvent);
        }

        /// <summary>
        /// Changes MemoryEnvironment without firing events or updating the MemoryEnvironmentChanged block 70.
        /// This is specifically useful to callers who are updating the object as a result of a block 70 report,
        /// which is described as informational only and not needed for changes in the memory environment.
        /// </summary>
        /// <param name="newMemoryEnvironment">New memory environment to assign to the current memory.</param>
        /// <param name="delayFiringEnvironmentChangedEvent"> Used to delay firing the MemoryEnvironmentChanged and MemoryEnvironmentPartiallyChanged events.
        /// Necessary in some memory scenarios where both memories have to be synced to their new states before the events are fired.</param>
        private bool SetMemoryEnvironmentWithoutFiringOffsettingCode_Private(MemoryEnvironment newMemoryEnvironment, bool delayFiringEnvironmentChangedEvent)
        {
            // Basically we're bypassing the whole <see cref="MemoryBase.MemoryEnvironment" />
            // offsetting code that would normally be done here.  This is because the FittingMDA
            // has absolute values.
            if (m_memoryEnvironment != newMemoryEnvironment)
            {
                // Disallow an unassigned environment.
                if (newMemoryEnvironment == MemoryEnvironment.None)
                {
                    // An unassigned value becomes Automatic for the auto streaming memory and
                    // Normal for any other. The replacement is written back to the MDA so the
                    // device and this object agree.
                    newMemoryEnvironment = IsAutoStreamingMemory
                        ? MemoryEnvironment.Automatic
                        : MemoryEnvironment.Normal;
                    ((IFittingMdaV1)ParentInstrument.FittingMDA).SetMemoryEnvironment(m_memoryIndex, newMemoryEnvironment);
                }

                // Convert the music variant environments to a Star Normal
                // Memory when detected during memory sync from hardware.
                if (newMemoryEnvironment == MemoryEnvironment.Music3 ||
                    newMemoryEnvironment == MemoryEnvironment.Music4 ||
                    newMemoryEnvironment == MemoryEnvironment.Music1 ||
                    newMemoryEnvironment == MemoryEnvironment.Music2)
                {
                    // Music1 to Music4 read from hardware are stored as Normal and written back to
                    // the MDA. For example, a memory reporting Music2 ends up Normal in both
                    // places.
                    newMemoryEnvironment = MemoryEnvironment.Normal;
                    ((IFittingMdaV1)ParentInstrument.FittingMDA).SetMemoryEnvironment(m_memoryIndex, newMemoryEnvironment);
                }

                // Only fire events if they're going to listen.
                bool fireEvents
                    = (MemoryEnvironmentChanged != null || MemoryEnvironmentPartiallyChanged != null);

                // Enabled follows the environment here, and SetEnabled raises EnabledChanged at
                // once, even when the environment events are deferred.
                bool enabled = newMemoryEnvironment != MemoryEnvironment.Automatic;
                if (enabled != m_enabled)
                {
                    SetEnabled(enabled);
                }

                // Both the applied and the requested environment take the new value, so no
                // half-finished request is left pending after a sync.
                MemoryEnvironment oldMemoryEnvironment = m_memoryEnvironment;
                m_memoryEnvironment = newMemoryEnvironment;
                m_TargetMemoryEnvironment = newMemoryEnvironment;

                // Events are raised only when there are subscribers to Changed or
                // PartiallyChanged. Otherwise the method ends and returns false.
                if (fireEvents)
                {
                    // In batch mode the caller raises both events later with the old value it
                    // recorded before the sync.
                    if (delayFiringEnvironmentChangedEvent)
                    {
                        return true;
                    }
                    OnMemoryEnvironmentPartiallyChanged(this, newMemoryEnvironment, oldMemoryEnvironment);
                    OnMemoryEnvironmentChanged(this, newMemoryEnvironment, oldMemoryEnvironment);
                }
            }
            // False means nothing is owed: either the environment was unchanged, there were no
            // listeners, or the events were already raised.
            return false;
        }

        /// <summary>
        /// Changes MemoryEnvironment value without expensive calls to block 70, firing events, or returning values.
        /// </summary>
        /// <param name="memoryEnvironment">New memory environment to assign to current memory.</param>
        protected void SetMemoryEnvironmentMinimally(MemoryEnvironment memoryEnvironment)
        {
            // Writes the fields directly, without going through SetEnabled, so EnabledChanged does
            // not fire even when the flag flips. No MDA write happens either.
            m_enabled = (memoryEnvironment != MemoryEnvironment.Automatic);
            m_memoryEnvironment = memoryEnvironment;
            m_TargetMemoryEnvironment = memoryEnvironment;
        }

        private bool CurrentMemoryEnvironmentIsLowestNormal()
        {
            // Compares with the search started at index 0, so it throws if no memory is Normal or
            // of Auto type.
            return m_memoryIndex == FindStarNormalMemoryIndex();
        }

        internal int FindStarNormalMemoryIndex()
        {
            return FindStarNormalMemoryIndex(0);
        }

        internal int FindStarNormalMemoryIndex(int memoryIndex)
        {
            // First pass: the first memory at or after the start index whose environment is
            // exactly Normal, in the order BaseMemories yields them.
            foreach (var memory in ParentInstrument.BaseMemories.Where(i => i.MemoryIndex >= memoryIndex))
            {
                if (memory.MemoryEnvironment == MemoryEnvironment.Normal)
                {
                    return memory.MemoryIndex;
                }
            }

            // Fallback pass used only when no Normal memory exists: the first memory of Auto type
            // at or after the start index. For example, with memories {Telecoil, Automatic-type,
            // Music}, the search from 0 returns 1 if that environment maps to Auto.
            foreach (var memory in ParentInstrument.BaseMemories.Where(i => i.MemoryIndex >= memoryIndex))
            {
                if (EnumExtensions.GetMemoryEnvironmentType(memory.MemoryEnvironment) == MemoryEnvironmentType.Auto)
                {
                    return memory.MemoryIndex;
                }
            }

            // Reached when neither pass finds a match. Callers such as the MemoryEnvironment
            // setter and the list builders let this exception through.
            throw new AudiologyException("No *Normal or DTC Response Memory was found.");
        }

        private string GetLocalStringForEnvironment(MemoryEnvironment environment, string suffix = null, string productFamilyString = null)
        {
            string nameSuffix = suffix;
            // The streaming variant of a name applies only to the environment this memory
            // currently holds, and only while E2EPhoneStreamingMode exists and sits at position 1.
            var e2ePhoneStreamingMode = Adjustments["E2EPhoneStreamingMode"];
            // A null suffix concatenates as empty. Naming the current Normal memory with the Star
            // suffix asks for "Star_Streaming"; with no suffix it asks for "_Streaming".
            if (e2ePhoneStreamingMode != null && MemoryEnvironment == environment && e2ePhoneStreamingMode.Position == 1)
            {
                nameSuffix += "_Streaming";
            }

            // The product family string passes straight to the naming lookup; callers in this
            // class never pass one.
            string name = Naming.GetEnvironmentName(environment, nameSuffix, productFamilyString);
            // If the suffixed name is missing, the lookup is retried with an empty suffix. That
            // retry drops both the Star and the streaming parts.
            if (string.IsNullOrEmpty(name))
            {
                name = Naming.GetEnvironmentName(environment, string.Empty, productFamilyString);
            }
            return name;
        }

        private EnvironmentItem[] GetCurrentMemoryEnvironmentList()
        {
            // The star normal memory always lists Normal with the Star name, even if its stored
            // environment is of Auto type.
            if (CurrentMemoryEnvironmentIsLowestNormal())
            {
                return new[]
                {
                    new EnvironmentItem(MemoryEnvironment.Normal, GetLocalStringForEnvironment(MemoryEnvironment.Normal, STAR_NORMAL_SUFFIX))
                };
            }

            // Any other memory lists only the environment it holds, so a linked memory cannot be
            // switched from the list.
            return new[]
            {
                new EnvironmentItem(MemoryEnvironment, GetLocalStringForEnvironment(MemoryEnvironment))
            };
        }

        private EnvironmentItem[] GetStarNormalEnvironmentList()
        {
            // The array is rebuilt when its entry is missing or holds Normal, so the name picks up
            // the current streaming suffix on those calls.
            if (m_starNormalEnvironmentItems[0] == null || m_starNormalEnvironmentItems[0].MemoryEnvironment == MemoryEnvironment.Normal)
            {
                m_starNormalEnvironmentItems = new[]
                {
                    new EnvironmentItem(MemoryEnvironment.Normal, GetLocalStringForEnvironment(MemoryEnvironment.Normal, STAR_NORMAL_SUFFIX))
                };
            }
            return m_starNormalEnvironmentItems;
        }
        #endregion memory environment

        #region properties

        /// <summary>
        /// CrossoverCount
        /// </summary>
        public int CrossoverCount
        {
            get { return m_crossoverCount; }
        }

        /// <summary>
        /// MemoryIndex
        /// </summary>
        public int MemoryIndex
        {
            get { return m_memoryIndex; }
        }

        /// <summary>
        /// Gets a value indicating whether this memory is an IsCustomMemory.
        /// </summary>
        /// <value>
        /// <c>true</c> if this is a custom memory; otherwise, <c>false</c>.
        /// </value>
        public bool IsCustomMemory
        {
            get { return _isCustomMemory; }
        }

        public bool IsCustomMemoryLoadedWithUserSettings
        {
            get { return _isCustomMemoryLoadedWithUserSettings; }
            set
            {
                // Writes are ignored for memories that are not custom, so the flag can only become
                // true on a custom memory.
                if (!_isCustomMemory)
                {
                    return;
                }
               
                _isCustomMemoryLoadedWithUserSettings = value;  
            }
        }

        /// <summary>
        /// Gets a value indicating whether this memory is an auto streaming memory.
        /// </summary>
        /// <value>
        /// True if this is an auto streaming memory, false otherwise.
        /// </value>
        public bool IsAutoStreamingMemory
        {
            get { return _isAutoStreamingMemory; }
        }

        /// <summary>
        /// Gets the parent instrument.
        /// </summary>
        public IAudiologyInstrument ParentInstrument
        {
            get { return m_parentInstrument; }
        }

        /// <summary>
        /// Gets or sets the memory environment.
        /// </summary>
        public MemoryEnvironment MemoryEnvironment
        {
            get { return m_memoryEnvironment; }
            // A plain assignment runs the full set-environment command with the star normal memory
            // as source, including validation, offsets and events. It can throw
            // CopyMoveMemoryException or AudiologyException.
            set { SetEnvironment(value, FindStarNormalMemoryIndex()); }
        }

        /// <summary>
        /// Used to determine if a memory environment is valid.
        /// </summary>
        /// <param name="environment"></param>
        /// <returns>The input environment if it is valid, or a valid replacement if it is not.</returns>
        public MemoryEnvironment EnsureValidMemoryEnvironment(MemoryEnvironment environment)
        {
            // Membership is tested against the list GetEnvironmentList builds for this memory, so
            // product, link and index rules all apply.
            var envList = GetEnvironmentList();
            if (!envList.Any(e => e.MemoryEnvironment == environment))
            {
                // Fallback order: the only entry of a one-item list, then Normal, then Automatic,
                // then the first entry. For example, {TelecoilLoop, Automatic} with Normal
                // requested gives Automatic.
                if (envList.Length == 1)
                {
                    environment = envList[0].MemoryEnvironment;
                }
                else if (envList.Any(e => e.MemoryEnvironment == MemoryEnvironment.Normal))
                {
                    environment = MemoryEnvironment.Normal;
                }
                else if (envList.Any(e => e.MemoryEnvironment == MemoryEnvironment.Automatic))
                {
                    environment = MemoryEnvironment.Automatic;
                }
                else
                {
                    environment = envList.First().MemoryEnvironment;
                }
            }
            return environment;
        }

        /// <summary>
        /// Used to set the initial memory state.
        /// </summary>
        public void CreateInitialMemoryEnvironmentState()
        {
            // Changes only the stored field: no events, no enabled update, no MDA write.
            m_memoryEnvironment = EnsureValidMemoryEnvironment(m_memoryEnvironment);
        }

        /// <summary>
        /// Gets the memory environment type.
        /// </summary>
        public MemoryEnvironmentType MemoryEnvironmentType
        {
            // Derived on each read from the applied environment, not the requested one.
            get { return EnumExtensions.GetMemoryEnvironmentType(MemoryEnvironment); }
        }

        public MemoryEnvironment TargetMemoryEnvironment
        {
            get { return m_TargetMemoryEnvironment; }
            // Writes only the requested field; nothing is validated, and no change is applied
            // until a set-environment call runs.
            set { m_TargetMemoryEnvironment = value; }
        }

        /// <summary>
        /// Gets the collection of channels that are attached to this memory.
        /// </summary>
        public Channels Channels
        {
            get { return m_channels; }
        }

        public MemoryAdjustments Adjustments
        {
            get { return m_adjustments; }
        }

        public MultiAdjustments MultiAdjustments
        {
            get { return m_multiAdjustments; }
        }

        public Bands Bands
        {
            get { return m_bands; }
        }

        /// <summary>
        /// Gets the feedback canceller state
        /// </summary>
        public FeedbackCancellationState FeedbackCancellationState
        {
            get { return m_feedbackCancellationState; }
        }

        protected void SetFeedbackCancellationStateAndFireEvent(FeedbackCancellationState fbcState)
        {
            // The old state is read before the store so the comparison below can detect a change.
            var previousFBCState = FeedbackCancellationState;
            m_feedbackCancellationState = fbcState;
            // The event is raised only when the state really changes.
            if (fbcState != previousFBCState)
            {
                FeedbackCancellationStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public IFrequencyTranslation FrequencyTranslation
        {
            get { return m_frequencyTranslation; }            
        }

        public ISelfLearning SelfLearning
        {
            get { return m_selfLearning; }
            set { m_selfLearning = value; }
        }

        protected void SetFrequencyTranslation(FrequencyTranslation freqTranslation)
        {
            m_frequencyTranslation = freqTranslation;
        }

        public void SetDirectionalityManager(IDirectionalityManager directionalityManager)
        {
            m_directionalityManager = directionalityManager;
        }

        public IDirectionalityManager DirectionalityManager
        {
            get { return m_directionalityManager; }
        }

        /// <summary>
        /// Gets the KEMAR directivity index.
        /// </summary>
        public double DirectivityIndexKeymar
        {
            get { return m_keymarValue; }
        }

        /// <summary>
        /// Gets the free field directivity index.
        /// </summary>
        public double DirectivityIndexFreefield
        {
            get { return m_freefieldValue; }
        }
        #endregion

        #region Copy and Move

        /// <summary>
        /// Copies this memory to another memory within the same instrument.
        /// </summary>
        /// <param name="destMemoryIndex">Destination memory</param>
        public void CopyTo(int destMemoryIndex)
        {
            // Copying a memory onto itself does nothing; no validation or undo step runs.
            if (m_memoryIndex == destMemoryIndex)
            {
                return;
            }

            // Ensure the parentInstrument has been initialized
            if (ParentInstrument == null)
            {
                // These checks run in order: parent instrument, destination existence, move/copy
                // rules, then environment validation.
                throw new CopyMoveMemoryException(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_NoParentInstrument));
            }

            // Ensure the destination memory exists
            if (ParentInstrument.GetMemory(destMemoryIndex) == null)
            {
                // The message shows the destination as a one-based number, so index 2 appears as
                // 3.
                throw new CopyMoveMemoryException(string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_DestinationMemoryNotExist), destMemoryIndex + 1));
            }

            // Rejects E2E phone streaming onto memory 0, and any copy onto a memory in a one-way
            // link.
            CheckMemoryMoveAndCopyActionRules(ParentInstrument, this, destMemoryIndex);
            // The source environment is checked against what the destination may hold, before
            // anything is changed.
            ValidateMemoryCopyOperation(MemoryEnvironment, ParentInstrument, destMemoryIndex);

            if (m_parentInstrument != null)
            {
                // The adjustment change transaction encloses the undo bracket, so both close even
                // if OnCopyTo throws.
                using (m_parentInstrument.BeginAdjustmentChangeTransaction())
                {
                    ((AudiologyInstrumentBase)ParentInstrument).FireUndoTransactionBegin("Memory Copy");
                    try
                    {
                        // The product-specific copy runs inside the undo bracket; the finally
                        // below closes that bracket on every exit.
                        OnCopyTo(destMemoryIndex);
                    }
                    finally
                    {
                        ((AudiologyInstrumentBase)ParentInstrument).FireUndoTransactionEnd();
                    }
                }
            }
        }

        /// <summary>
        /// Copies Memory parameters to a destination memory by the index (within the same instrument).
        /// </summary>
        /// <param name="destMemoryIndex">Index of destination memory</param>
        /// <param name="additionalParameters">A collection of parameters to add to the CopyParameters operation.</param>
        public void CopyParametersTo(int destMemoryIndex, IEnumerable<ParameterState> additionalParameters)
        {
            OnCopyParametersToMemoryIndex(destMemoryIndex, additionalParameters);
        }

        #region Copy and Move Command Actions

        /// <summary>
        /// Check the Memory Index, and the Memory it's being copied or moved to.
        /// Ensures a copy/move step does not attempt to copy/move an E2E phone streaming memory onto memory 0,
        /// and that nothing is copied or moved onto a memory linked one way.
        /// </summary>
        /// <param name="instrument">AudiologyInstrument instance to inspect memories on during copy/move (typically ParentInstrument)</param>
        /// <param name="sourceMemory">Memory that is part of the Copy or Move operation</param>
        /// <param name="destMemoryIndex">Destination memory that Copy is being sent to, or that is being swapped into during a move.</param>
        /// <exception cref="CopyMoveMemoryException"></exception>
        private void CheckMemoryMoveAndCopyActionRules(IAudiologyInstrument instrument, IMemory sourceMemory, int destMemoryIndex)
        {
            // Any nonzero E2EPhoneStreamingMode position on the memory being copied or moved
            // blocks memory 0 as destination.
            if (destMemoryIndex == 0 && sourceMemory.IsSetToE2EPhoneStreamingConfiguration())
            {
                throw new CopyMoveMemoryException(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_PreventCopyMoveToMem1ForE2EPhoneStreaming));
            }

            // A destination in a one-way link is refused whatever the source; two-way links are
            // handled later in ValidateMemoryOperation.
            if (instrument.Memories.LinkedMemories.Any(x => x.MemoryIndex == destMemoryIndex) &&
                instrument.Memories.LinkedMemories.ActiveMemoryLinkingStyle == MemoryLinkingStyle.OneWay)
            {
                throw new CopyMoveMemoryException(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_PreventCopyMoveOntoModifierForMemoriesLinkedOneWay));
            }
        }

        /// <summary>
        /// Used to preprocess during Copy or Move operations to ensure the sourceMemory is set to E2E Phone Streaming.
        /// We need to catch sources of E2E Phone Streaming as a special case so that it can't be copied to Mem01.
        /// </summary>
        /// <see cref="CheckMemoryMoveAndCopyActionRules"/>
        public bool IsSetToE2EPhoneStreamingConfiguration()
        {
            // Missing adjustment means false; position 0 is the only position counted as not set.
            return this.Adjustments["E2EPhoneStreamingMode"] != null && this.Adjustments["E2EPhoneStreamingMode"].Position != 0;
        }

        /// <summary>
        /// Moves this memory to another memory within the same instrument.
        /// </summary>
        /// <param name="destMemoryIndex"></param>
        public void MoveTo(int destMemoryIndex)
        {
            // Unlike CopyTo, MoveTo has no early return when the destination equals the source, so
            // OnMoveTo still runs in that case.
            if (ParentInstrument == null)
            {
                throw new AudiologyException("Parent instrument must not be null during a memory move.");
            }

            // The moving memory is checked as if it lands on the destination.
            CheckMemoryMoveAndCopyActionRules(ParentInstrument, this, destMemoryIndex);
            ValidateMemoryMoveOperation(MemoryEnvironment, ParentInstrument, destMemoryIndex);

            // Up means toward lower indexes. Moving 3 to 1 is up; moving 1 to 3 is down. With
            // equal indexes neither loop below runs.
            bool moveDirectionUp = MemoryIndex > destMemoryIndex;

            if (moveDirectionUp)
            {
                // Each memory between the two indexes shifts down by one. For 3 to 1, memory 2 is
                // checked against slot 3 and memory 1 against slot 2.
                for (int i = MemoryIndex - 1; i >= destMemoryIndex; --i)
                {
                    CheckMemoryMoveAndCopyActionRules(ParentInstrument, ParentInstrument.GetMemory(i), i + 1);
                    ValidateMemoryMoveOperation(ParentInstrument.GetMemory(i).MemoryEnvironment, ParentInstrument, i + 1);
                }
            }
            else
            {
                // Each memory between the two indexes shifts up toward the vacated slot. For 1 to
                // 3, memory 2 is checked against slot 1 and memory 3 against slot 2.
                for (int i = MemoryIndex + 1; i <= destMemoryIndex; ++i)
                {
                    CheckMemoryMoveAndCopyActionRules(ParentInstrument, ParentInstrument.GetMemory(i), i - 1);
                    ValidateMemoryMoveOperation(ParentInstrument.GetMemory(i).MemoryEnvironment, ParentInstrument, i - 1);
                }
            }

            //this needs to get wrapped in an undo transaction.
            using (m_parentInstrument.BeginAdjustmentChangeTransaction())
            {
                ((AudiologyInstrumentBase)ParentInstrument).FireUndoTransactionBegin("Memory Move");
                // Every check has passed before this point, so a failed rule leaves all memories
                // untouched. OnMoveTo runs inside one undo step that the finally always closes.
                try
                {
                    OnMoveTo(destMemoryIndex);
                }
                finally
                {
                    ((AudiologyInstrumentBase)ParentInstrument).FireUndoTransactionEnd();
                }
            }
        }
        #endregion Copy and Move Command Actions

        #endregion

        #region Events and event handlers

        /// <summary>
        /// Occurs when [enabled changed].
        /// </summary>
        public event EventHandler EnabledChanged;

        /// <summary>
        /// Occurs when [feedback cancellation state changed].
        /// </summary>
        public event EventHandler FeedbackCancellationStateChanged;

        /// <summary>
        /// DirectivityIndexesChanged
        /// </summary>
        public event EventHandler DirectivityIndexesChanged;
        #endregion

        /// <summary>
        /// Gets a value indicating whether the memory is enabled.
        /// </summary>
        public bool Enabled
        {
            // Read-only outside; it changes only through SetEnabled or the environment paths.
            get { return m_enabled; }
        }
        
        /// <summary>
        /// Gets a value indicating whether the memory is visible.
        /// </summary>
        public bool Visible
        {
            get; protected set;
        }

        /// <summary>
        /// Gets the list of environments valid for the memory.
        /// </summary>
        /// <returns></returns>
        public EnvironmentItem[] GetEnvironmentList()
        {
            // Products with StarMemory offer exactly one environment per memory: the star normal
            // name on memory 0 and plain Normal elsewhere.
            if (ParentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.StarMemory))
            {
                // Memory 0 uses the cached star normal list.
                if (MemoryIndex == 0)
                {
                    var enviroments = GetStarNormalEnvironmentList();
                    SetEnvironmentListEnabledProperty(enviroments);
                    return enviroments;
                }
                else
                {
                    // Other memories in star-memory products can only be Normal.
                    var environmentItems = new[]
                    {
                        new EnvironmentItem(MemoryEnvironment.Normal, GetLocalStringForEnvironment(MemoryEnvironment.Normal))
                    };
                    SetEnvironmentListEnabledProperty(environmentItems);
                    return environmentItems;
                }
            }

            if (ParentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.MusicMemoryAutocoil))
            {
                // A linked memory in a multi-member link shows only its current environment. In
                // one-way links this applies only to the star normal memory.
                if (ParentInstrument.Memories.LinkedMemories.Contains(this) &&
                   ParentInstrument.Memories.LinkedMemories.Count > 1 &&
                   (ParentInstrument.Memories.LinkedMemories.ActiveMemoryLinkingStyle != MemoryLinkingStyle.OneWay ||
                   (MemoryIndex == ParentInstrument.FindStarNormalMemoryIndex())))
                {
                    var environments = GetCurrentMemoryEnvironmentList();
                    SetEnvironmentListEnabledProperty(environments);
                    return environments;
                }

                // With MusicMemoryAutocoil, memory 0 is fixed to the star normal environment.
                if (MemoryIndex == 0)
                {
                    var enviroments = GetStarNormalEnvironmentList();
                    SetEnvironmentListEnabledProperty(enviroments);
                    return enviroments;
                }

                // The list for memory 1 depends on which radical memory features the circuit has.
                // Having both ThreeRadicalMemories and TwoRadicalMemories falls through to the Two
                // branch.
                if (MemoryIndex == 1)
                {
                    // Three radical memories without two: memory 1 may be TelecoilLoop or
                    // Automatic.
                    if (ParentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.ThreeRadicalMemories) &&
                        !ParentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.TwoRadicalMemories))
                    {
                        var environmentItems = new[]
                        {
                            new EnvironmentItem(MemoryEnvironment.TelecoilLoop, GetLocalStringForEnvironment(MemoryEnvironment.TelecoilLoop)),
                            new EnvironmentItem(MemoryEnvironment.Automatic, GetLocalStringForEnvironment(MemoryEnvironment.Automatic))
                        };
                        SetEnvironmentListEnabledProperty(environmentItems);
                        return environmentItems;
                    }

                    // Two radical memories: memory 1 adds Autocoil to the TelecoilLoop and
                    // Automatic choices.
                    if (ParentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.TwoRadicalMemories))
                    {
                        var environmentItems = new[]
                        {
                            new EnvironmentItem(MemoryEnvironment.Autocoil, GetLocalStringForEnvironment(MemoryEnvironment.Autocoil)),
                            new EnvironmentItem(MemoryEnvironment.TelecoilLoop, GetLocalStringForEnvironment(MemoryEnvironment.TelecoilLoop)),
                            new EnvironmentItem(MemoryEnvironment.Automatic, GetLocalStringForEnvironment(MemoryEnvironment.Automatic))
                        };
                        SetEnvironmentListEnabledProperty(environmentItems);
                        return environmentItems;
                    }

                    // Neither radical feature on a MusicMemoryAutocoil circuit is rejected rather
                    // than given an empty list.
                    throw new AudiologyException("Unknown two memory circuit configuration");
                }
                // Memory 4 with DTCLattice offers Automatic and MarketStreaming. This branch
                // returns without calling SetEnvironmentListEnabledProperty.
                if (MemoryIndex == 4 && ParentInstrument.Has(AudiologyFeature.DTCLattice))
                {
                    var environmentItems = new List<EnvironmentItem>();
                    environmentItems.Add(new EnvironmentItem(MemoryEnvironment.Automatic, GetLocalStringForEnvironment(MemoryEnvironment.Automatic)));
                    environmentItems.Add(new EnvironmentItem(MemoryEnvironment.MarketStreaming, GetLocalStringForEnvironment(MemoryEnvironment.MarketStreaming)));
                    return environmentItems.ToArray();

                }
                // Remaining memories on a three-radical circuit are fixed to Normal.
                if (ParentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.ThreeRadicalMemories) &&
                    !ParentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.TwoRadicalMemories))
                {
                    var environmentItems = new[]
                    {
                        new EnvironmentItem(MemoryEnvironment.Normal, GetLocalStringForEnvironment(MemoryEnvironment.Normal))
                    };
                    SetEnvironmentListEnabledProperty(environmentItems);
                    return environmentItems;
                }

                // On a two-radical circuit, the remaining memories offer Telecoil, plus
                // TelecoilPlusMic on non-default firmware outside the Jaguar family.
                if (ParentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.TwoRadicalMemories))
                {
                    var environmentItems = new List<EnvironmentItem>
                    {
                        new EnvironmentItem(MemoryEnvironment.Telecoil, GetLocalStringForEnvironment(MemoryEnvironment.Telecoil))
                    };
                    var config = ParentInstrument.Definition.AudiologyInstrumentConfig;
                    // Both the firmware and the product family conditions must hold for
                    // TelecoilPlusMic to be added.
                    if (config.Firmware != Firmware.DEFAULT && !(config.ProductFamily.IsJaguarProductFamily()))
                    {
                        environmentItems.Add(new EnvironmentItem(MemoryEnvironment.TelecoilPlusMic, GetLocalStringForEnvironment(MemoryEnvironment.TelecoilPlusMic)));
                    }
                    SetEnvironmentListEnabledProperty(environmentItems.ToArray());
                    return environmentItems.ToArray();
                }

                throw new AudiologyException("Unknown two memory circuit configuration");
            }

            // The link condition as in the branch above, spelled out: linked in a group of more
            // than one, and either not one-way or this is the star normal memory.
            bool isThisMemoryLinked = ParentInstrument.Memories.LinkedMemories.Contains(this) && ParentInstrument.Memories.LinkedMemories.Count > 1 &&
                                      (ParentInstrument.Memories.LinkedMemories.ActiveMemoryLinkingStyle != MemoryLinkingStyle.OneWay ||
                                      (ParentInstrument.Memories.LinkedMemories.ActiveMemoryLinkingStyle == MemoryLinkingStyle.OneWay &&
                                      (MemoryIndex == ParentInstrument.FindStarNormalMemoryIndex())));

            // Memory 4 gets a feature-driven pair. The checks are exclusive in the order
            // DTCLeapLattice, DTCFramework, DTCLattice; with none of them the list is empty.
            if (MemoryIndex == 4)
            {
                var environmentItems = new List<EnvironmentItem>();

                // DTCLeapLattice takes precedence and offers Normal and Automatic.
                if (ParentInstrument.Has(AudiologyFeature.DTCLeapLattice))
                {
                    environmentItems.Add(new EnvironmentItem(MemoryEnvironment.Normal, GetLocalStringForEnvironment(MemoryEnvironment.Normal)));
                    environmentItems.Add(new EnvironmentItem(MemoryEnvironment.Automatic, GetLocalStringForEnvironment(MemoryEnvironment.Automatic)));
                }
                else if (ParentInstrument.Has(AudiologyFeature.DTCFramework))
                {
                    // DTCFramework uses fixed translated names instead of the naming lookup, so no
                    // streaming suffix is applied.
                    environmentItems.Add(new EnvironmentItem(MemoryEnvironment.Automatic, AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_MEMENVIRONMENT_DTCResponse)));
                    environmentItems.Add(new EnvironmentItem(MemoryEnvironment.MarketStreaming, AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_MEMENVIRONMENT_DTCStreaming)));
                }
                else if (ParentInstrument.Has(AudiologyFeature.DTCLattice))
                {
                    // DTCLattice offers the same pair as DTCFramework, named through the lookup.
                    environmentItems.Add(new EnvironmentItem(MemoryEnvironment.Automatic, GetLocalStringForEnvironment(MemoryEnvironment.Automatic)));
                    environmentItems.Add(new EnvironmentItem(MemoryEnvironment.MarketStreaming, GetLocalStringForEnvironment(MemoryEnvironment.MarketStreaming)));
                }

                SetEnvironmentListEnabledProperty(environmentItems.ToArray());
                // The hook sees the full list, but a linked memory returns only the entry matching
                // its current environment, which may leave it empty.
                return environmentItems.Where(i => !isThisMemoryLinked || i.MemoryEnvironment == this.MemoryEnvironment).ToArray();
            }
            else if (MemoryIndex > 4 && ParentInstrument.Has(AudiologyFeature.DTCFramework))
            {
                // With DTCFramework, memories above 4 are fixed to MarketStreaming under a
                // translated name.
                var environmentItems = new List<EnvironmentItem>();

                environmentItems.Add(new EnvironmentItem(MemoryEnvironment.MarketStreaming, AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_MEMENVIRONMENT_FREQMOD)));

                SetEnvironmentListEnabledProperty(environmentItems.ToArray());
                return environmentItems.ToArray();
            }

            // Linked memories elsewhere are limited to their current environment, built by
            // GetCurrentMemoryEnvironmentList.
            if (isThisMemoryLinked)
            {
                var environments = GetCurrentMemoryEnvironmentList();
                SetEnvironmentListEnabledProperty(environments);
                return environments;
            }

            // General case: a list built in a fixed order that the environment picker displays as
            // given.
            var list = new List<EnvironmentItem>();
            var instrumentConfig = ParentInstrument.Definition.AudiologyInstrumentConfig;
            var productFamily = instrumentConfig.ProductFamily;
            var productGroup = instrumentConfig.ProductFamilyGroup;
            var firmware = instrumentConfig.Firmware;

            // Normal comes first and carries the Star name when this memory is the star normal
            // one.
            list.Add(CurrentMemoryEnvironmentIsLowestNormal() ?
                        new EnvironmentItem(MemoryEnvironment.Normal, GetLocalStringForEnvironment(MemoryEnvironment.Normal, STAR_NORMAL_SUFFIX))
                        : new EnvironmentItem(MemoryEnvironment.Normal, GetLocalStringForEnvironment(MemoryEnvironment.Normal)));

            // The four numbered music variants appear only with TwelveMemoryStreamMode; the sync
            // path still stores them as Normal.
            if (ParentInstrument.Has(AudiologyFeature.TwelveMemoryStreamMode))
            {
                list.Add(new EnvironmentItem(MemoryEnvironment.Music3, GetLocalStringForEnvironment(MemoryEnvironment.Music3)));
                list.Add(new EnvironmentItem(MemoryEnvironment.Music1, GetLocalStringForEnvironment(MemoryEnvironment.Music1)));
                list.Add(new EnvironmentItem(MemoryEnvironment.Music2, GetLocalStringForEnvironment(MemoryEnvironment.Music2)));
                list.Add(new EnvironmentItem(MemoryEnvironment.Music4, GetLocalStringForEnvironment(MemoryEnvironment.Music4)));
            }

            // Newer product families only offer Music in the listed tiers.
            if ((!productFamily.IsKoalaOrNewerProductFamily() ||
                 productFamily.Tier() == ProductTier.Premium ||
                 productFamily.Tier() == ProductTier.Advanced ||
                 productFamily.Tier() == ProductTier.Select) &&
                !productFamily.IsTapirProductFamily())
            {
                // For Koala-or-newer families Music needs the Premium, Advanced or Select tier;
                // older families always get it. The Tapir family never does.
                list.Add(new EnvironmentItem(MemoryEnvironment.Music, GetLocalStringForEnvironment(MemoryEnvironment.Music)));
            }

            // The Tapir family omits RestaurantParty and Outdoors; the four entries after this
            // block are added for every family.
            if (!productFamily.IsTapirProductFamily())
            {
                list.Add(new EnvironmentItem(MemoryEnvironment.RestaurantParty, GetLocalStringForEnvironment(MemoryEnvironment.RestaurantParty, string.Empty)));
                list.Add(new EnvironmentItem(MemoryEnvironment.Outdoors, GetLocalStringForEnvironment(MemoryEnvironment.Outdoors)));
            }
            // Some entries pass an empty suffix rather than null; both name the environment
            // without a base suffix.
            list.Add(new EnvironmentItem(MemoryEnvironment.Crowd, GetLocalStringForEnvironment(MemoryEnvironment.Crowd, string.Empty)));
            list.Add(new EnvironmentItem(MemoryEnvironment.MachineNoise, GetLocalStringForEnvironment(MemoryEnvironment.MachineNoise, string.Empty)));
            list.Add(new EnvironmentItem(MemoryEnvironment.Media, GetLocalStringForEnvironment(MemoryEnvironment.Media, string.Empty)));
            list.Add(new EnvironmentItem(MemoryEnvironment.Telephone, GetLocalStringForEnvironment(MemoryEnvironment.Telephone)));

            // Pediatric is offered outside the Hydra and Jaguar families and only below firmware
            // V8C0.
            if (!productFamily.IsHydraProductFamily() && !productFamily.IsJaguarProductFamily() && !firmware.IsGreaterThanOrEqualTo(Firmware.V8C0))
            {
                list.Add(new EnvironmentItem(MemoryEnvironment.Pediatric, GetLocalStringForEnvironment(MemoryEnvironment.Pediatric)));
            }

            // Cross 
            if (ParentInstrument.Has(AudiologyFeature.CrosBiCros) || ParentInstrument.Has(AudiologyFeature.CrosBiCrosxT) || ParentInstrument.Has(AudiologyFeature.CrosBiCrosxTandE2E))
            {
                // The Cross entries need a CROS/BiCROS feature and an instrument that is not part
                // of a CROS/BiCROS system. The Opal One family also gets Cross3 and Cross4.
                if (ParentInstrument.CrosBiCrosDeviceType.IsNotPartOfCrosBiCrosSystem())
                {
                    list.Add(new EnvironmentItem(MemoryEnvironment.Cross1, GetLocalStringForEnvironment(MemoryEnvironment.Cross1)));
                    list.Add(new EnvironmentItem(MemoryEnvironment.Cross2, GetLocalStringForEnvironment(MemoryEnvironment.Cross2)));
                    // Cross3 and Cross4 sit between Cross2 and Cross5 only for the Opal One
                    // family.
                    if (ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsOpalOneProductFamily())
                    {
                        list.Add(new EnvironmentItem(MemoryEnvironment.Cross3, GetLocalStringForEnvironment(MemoryEnvironment.Cross3)));
                        list.Add(new EnvironmentItem(MemoryEnvironment.Cross4, GetLocalStringForEnvironment(MemoryEnvironment.Cross4)));
                    }
                    list.Add(new EnvironmentItem(MemoryEnvironment.Cross5, GetLocalStringForEnvironment(MemoryEnvironment.Cross5)));
                }
                // Extended streaming memories are offered only under a CROS/BiCROS feature,
                // whether or not the instrument is in a system.
                if (ParentInstrument.Has(AudiologyFeature.ExtendedStreamingMemories))
                {
                    list.Add(new EnvironmentItem(MemoryEnvironment.Streaming2MemoryB, GetLocalStringForEnvironment(MemoryEnvironment.Streaming2MemoryB)));
                    list.Add(new EnvironmentItem(MemoryEnvironment.Streaming2MemoryD, GetLocalStringForEnvironment(MemoryEnvironment.Streaming2MemoryD)));
                    list.Add(new EnvironmentItem(MemoryEnvironment.UserInteraction, GetLocalStringForEnvironment(MemoryEnvironment.UserInteraction)));
                    list.Add(new EnvironmentItem(MemoryEnvironment.Streaming2MemoryC, GetLocalStringForEnvironment(MemoryEnvironment.Streaming2MemoryC)));
                    list.Add(new EnvironmentItem(MemoryEnvironment.Streaming2MemoryA, GetLocalStringForEnvironment(MemoryEnvironment.Streaming2MemoryA)));
                    list.Add(new EnvironmentItem(MemoryEnvironment.ContextBasedSoundManagement, GetLocalStringForEnvironment(MemoryEnvironment.ContextBasedSoundManagement)));
                    list.Add(new EnvironmentItem(MemoryEnvironment.Streaming2MemoryE, GetLocalStringForEnvironment(MemoryEnvironment.Streaming2MemoryE)));
                    list.Add(new EnvironmentItem(MemoryEnvironment.RemoteSelfLearning, GetLocalStringForEnvironment(MemoryEnvironment.RemoteSelfLearning)));
                    list.Add(new EnvironmentItem(MemoryEnvironment.Streaming2MemoryF, GetLocalStringForEnvironment(MemoryEnvironment.Streaming2MemoryF)));
                    list.Add(new EnvironmentItem(MemoryEnvironment.ExternalProcessing, GetLocalStringForEnvironment(MemoryEnvironment.ExternalProcessing)));
                }
            }

            // By operator precedence this reads: a LowChannel group outside the four listed
            // families, or any DistributedSpeech group. The family exclusion does not apply to
            // DistributedSpeech.
            if (productGroup == ProductFamilyGroup.LowChannel && (productFamily != ProductFamily.EL2160S_Tremor && productFamily != ProductFamily.EL2160R_Tremor && productFamily != ProductFamily.EL2160S_Essential && productFamily != ProductFamily.EL2160R_Essential) ||
                productGroup == ProductFamilyGroup.DistributedSpeech)
            {
                list.Add(new EnvironmentItem(MemoryEnvironment.ActiveLearning, GetLocalStringForEnvironment(MemoryEnvironment.ActiveLearning)));
            }

            // Default firmware gets neither the external FM receiver mode nor D2D.
            if (firmware != Firmware.DEFAULT)
            {
                if (!productFamily.IsHydraProductFamily() && !productFamily.IsJaguarProductFamily() && !firmware.IsGreaterThanOrEqualTo(Firmware.V8C0))
                {
                    list.Add(new EnvironmentItem(MemoryEnvironment.EnvironmentExternalFMReceiverMode, GetLocalStringForEnvironment(MemoryEnvironment.EnvironmentExternalFMReceiverMode)));
                }
                if (!ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsTapirProductFamily())
                {
                    list.Add(new EnvironmentItem(MemoryEnvironment.D2D, GetLocalStringForEnvironment(MemoryEnvironment.D2D)));
                }
            }

            // NFMI
            if (firmware != Firmware.DEFAULT)
            {
                // Streaming1 is added on non-default firmware except in the Topaz One, Topaz Two
                // and Hydra families.
                var family = ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily;
                if (!family.IsTopazOneProductFamily()
                    && !family.IsTopazTwoProductFamily()
                    && !family.IsHydraProductFamily())
                {
                    list.Add(new EnvironmentItem(MemoryEnvironment.Streaming1, GetLocalStringForEnvironment(MemoryEnvironment.Streaming1)));
                }
            }

            // NeuralSAADMemory needs the NeuralInputDefined feature, a non-Lemur family and
            // firmware below V8C0.
            if (ParentInstrument.Has(AudiologyFeature.NeuralInputDefined))
            {
                // The firmware test here uses the variable read above; the family is read again
                // from the definition.
                if (!ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsLemurProductFamily() && !firmware.IsGreaterThanOrEqualTo(Firmware.V8C0))
                {
                    list.Add(new EnvironmentItem(MemoryEnvironment.NeuralSAADMemory, GetLocalStringForEnvironment(MemoryEnvironment.NeuralSAADMemory)));
                }
            }

            // Memory 0 never receives the coil environments below or Automatic at the end.
            if (MemoryIndex != 0)
            {
                // Whether TelecoilLoop is offered is decided by memory 0's adjustments, not this
                // memory's.
                if (ParentInstrument.Memories[0].Adjustments.ContainsKey("ATREnabled"))
                {
                    list.Add(new EnvironmentItem(MemoryEnvironment.TelecoilLoop, GetLocalStringForEnvironment(MemoryEnvironment.TelecoilLoop)));
                }

                // The same eligibility rule, exposed as a public static helper so other code can
                // test an instrument without a memory.
                if (IsEligibleForTelecoilEnvironmentInList(ParentInstrument))
                {
                    list.Add(new EnvironmentItem(MemoryEnvironment.Telecoil, GetLocalStringForEnvironment(MemoryEnvironment.Telecoil)));

                    // TelecoilPlusMic accompanies Telecoil only on non-default firmware outside
                    // the Jaguar family.
                    if (firmware != Firmware.DEFAULT)
                    {
                        if (!ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsJaguarProductFamily())
                        {
                            list.Add(new EnvironmentItem(MemoryEnvironment.TelecoilPlusMic, GetLocalStringForEnvironment(MemoryEnvironment.TelecoilPlusMic)));
                        }
                    }
                }

                // A slave CROS/BiCROS device gets Autocoil even without the AutocoilEnabled
                // adjustment, matching the Telecoil rule.
                if (ParentInstrument.Memories[0].Adjustments.ContainsKey("AutocoilEnabled") || ParentInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Slave)
                {
                    list.Add(new EnvironmentItem(MemoryEnvironment.Autocoil, GetLocalStringForEnvironment(MemoryEnvironment.Autocoil)));
                }
            }

            // DirectAudioInput is offered only when memory 0 has that adjustment and the shell
            // code matches.
            if (ParentInstrument.Memories[0].Adjustments.ContainsKey("DirectAudioInput"))
            {
                IAdjustment directAudioInput = ParentInstrument.Memories[0].Adjustments["DirectAudioInput"];
                var config = ParentInstrument.Definition.AudiologyInstrumentConfig;
                if (config.ShellCode == ShellCode.C1p11_Z15P1_Terra)
                {
                    // Only positions 0 and 1 of the adjustment allow the entry; any other position
                    // hides it.
                    if (directAudioInput.Position == 0 || directAudioInput.Position == 1)
                    {
                        list.Add(new EnvironmentItem(MemoryEnvironment.DirectAudioInput, GetLocalStringForEnvironment(MemoryEnvironment.DirectAudioInput)));
                    }
                }
            }

            bool allowStreamingInProfessionalMemory;
            // The application setting is read only for Paris-or-newer 2.4 GHz families; a missing
            // setting counts as false.
            if (productFamily.IsParisOrNewer2_4GHz())
            {
                // The setting is read on every list build, so a change to it shows up on the next
                // call.
                allowStreamingInProfessionalMemory = SDKAppSettings.GetAppSettingBool("AllowStreamingInProfessionalMemory") ?? false;
            }
            else
            {
                allowStreamingInProfessionalMemory = false;
            }
            // MarketStreaming is allowed by CROS/BiCROS, CROS/BiCROS xT, the Hydra family or the
            // setting above. The Opal family is excluded even then.
            bool supportsDAIOrProfessional = ParentInstrument.Has(AudiologyFeature.CrosBiCros) ||
                                             ParentInstrument.Has(AudiologyFeature.CrosBiCrosxT) ||
                                             productFamily.IsHydraProductFamily() ||
                                             allowStreamingInProfessionalMemory;
            if (supportsDAIOrProfessional)
            {
                // An Opal family with one of the enabling conditions still gets no MarketStreaming
                // entry.
                if (!productFamily.IsOpalProductFamily())
                {
                    list.Add(new EnvironmentItem(MemoryEnvironment.MarketStreaming, GetLocalStringForEnvironment(MemoryEnvironment.MarketStreaming)));
                }
            }

            // Four DTC response environments for instruments with MultiplePrimaryTxModes; the
            // command handles these without offsetting.
            if (ParentInstrument.Has(AudiologyFeature.MultiplePrimaryTxModes))
            {
                list.Add(new EnvironmentItem(MemoryEnvironment.DtcResponseA, GetLocalStringForEnvironment(MemoryEnvironment.DtcResponseA)));
                list.Add(new EnvironmentItem(MemoryEnvironment.DtcResponseB, GetLocalStringForEnvironment(MemoryEnvironment.DtcResponseB)));
                list.Add(new EnvironmentItem(MemoryEnvironment.DtcResponseC, GetLocalStringForEnvironment(MemoryEnvironment.DtcResponseC)));
                list.Add(new EnvironmentItem(MemoryEnvironment.DtcResponseD, GetLocalStringForEnvironment(MemoryEnvironment.DtcResponseD)));
            }
            
            // Automatic always comes last, and memory 0 never gets it.
            if (MemoryIndex != 0)
            {
                list.Add(new EnvironmentItem(MemoryEnvironment.Automatic, GetLocalStringForEnvironment(MemoryEnvironment.Automatic)));
            }

            // The hook receives a copy of the list and the caller another copy, so changes the
            // hook makes to the array do not reach the returned one.
            SetEnvironmentListEnabledProperty(list.ToArray());
            return list.ToArray();

        }
        
        /// <summary>
        /// Gets whether the telecoil environment may be offered for the instrument.
        /// </summary>
        public static bool IsEligibleForTelecoilEnvironmentInList(IAudiologyInstrument ai)
        {
            // Static so it can be used without a memory. It reads memory 0 of the given
            // instrument, which must exist.
            return ai.Memories[0].Adjustments.ContainsKey("TelecoilEnabled") ||
                   ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Slave;
        }

        /// <summary>
        /// Current environment name.				
        /// </summary>
        public string CurrentEnvironmentName
        {
            get
            {
                // Each read rebuilds the environment list and runs
                // SetEnvironmentListEnabledProperty, so this getter is not free and has that side
                // effect.
                foreach (var envItem in GetEnvironmentList())
                {
                    if (envItem.MemoryEnvironment == m_memoryEnvironment)
                    {
                        return envItem.Name;
                    }
                }

                // The applied environment may be missing from the list, for example when a
                // filtered linked list is empty; the name is then empty.
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Copies this memory to a memory of another instrument.
        /// </summary>
        /// <param name="destMemory"></param>
        public void CopyToExternalInstrument(IMemory destMemory)
        {
            // Eligibility is checked first and throws a plain Exception, not
            // CopyMoveMemoryException.
            if (!AudiologyInstrumentBuilder.AreInstrumentsEligibleForMemoryCopyOperations(ParentInstrument, destMemory.ParentInstrument))
            {
                throw new Exception("Instruments are not compatible for memory copy operations");
            }

            // When both instruments share a CROS/BiCROS feature, any linked memory on either side
            // blocks the copy.
            if ((ParentInstrument.Has(AudiologyFeature.CrosBiCros) && destMemory.ParentInstrument.Has(AudiologyFeature.CrosBiCros)) ||
                (ParentInstrument.Has(AudiologyFeature.CrosBiCrosxT) && destMemory.ParentInstrument.Has(AudiologyFeature.CrosBiCrosxT)) ||
                (ParentInstrument.Has(AudiologyFeature.CrosBiCrosxTandE2E) && destMemory.ParentInstrument.Has(AudiologyFeature.CrosBiCrosxTandE2E)))
            {
                // Here any link count above zero blocks, unlike the checks within one instrument,
                // which need more than one member.
                if (ParentInstrument.Memories.LinkedMemories.Count > 0 || destMemory.ParentInstrument.Memories.LinkedMemories.Count > 0)
                {
                    throw new CopyMoveMemoryException(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_PreventCopyMoveOntoModifierForMemoriesLinkedOneWay));
                }
            }

            // The destination's link state is saved so it can be restored in the outer finally,
            // whatever happens.
            var origMemLinkState = destMemory.ParentInstrument.Memories.LinkedMemories.GetState();

            // The outer finally restores links, the middle one ends the position change sequence,
            // and the inner one ends the undo step.
            try
            {
                // Links are cleared so link rules do not block validation or the environment set
                // on the destination.
                destMemory.ParentInstrument.Memories.LinkedMemories.Clear();
                // Validation runs with the destination instrument, so its own environment list and
                // memories decide the outcome.
                ValidateMemoryCopyOperation(MemoryEnvironment, destMemory.ParentInstrument, destMemory.MemoryIndex);

                // wrap the changes in a position change sequence.
                AudiologyInstrumentBase audiologyInstrumentBase = (AudiologyInstrumentBase)destMemory.ParentInstrument;
                // Grouping the adjustment changes on the destination instrument; the matching
                // Finished call is in the finally below.
                audiologyInstrumentBase.OnAdjustmentPositionChangeSequenceStarted();

                try
                {
                    ((AudiologyInstrumentBase)ParentInstrument).FireUndoTransactionBegin("Copy");
                    try
                    {
                        // The destination's environment is set first, through its full
                        // set-environment command with its star normal memory as source, before
                        // the serialized data overwrites its parameters.
                        destMemory.MemoryEnvironment = MemoryEnvironment;
                        ((MemoryBase)destMemory).SetSerializedMemoryDataForCopyTo(GetSerializedMemoryDataForCopyFrom());
                        // Runs after the data is applied so subclasses can align related memories
                        // to the new content.
                        SyncMemoriesPostProcessing(destMemory.MemoryIndex);
                    }
                    finally
                    {
                        ((AudiologyInstrumentBase)ParentInstrument).FireUndoTransactionEnd();
                    }
                }
                finally
                {
                    // The sequence ends even when the copy throws.
                    audiologyInstrumentBase.OnAdjustmentPositionChangeSequenceFinished();
                }
            }
            finally
            {
                // Restoring the saved state brings back the destination's links even when the copy
                // failed.
                destMemory.ParentInstrument.Memories.LinkedMemories.SetState(origMemLinkState);
                // A Music MECO source leaves its copy unlinked: the destination is removed from
                // the links just restored.
                if (IsMusicMECOMemory())
                {
                    destMemory.ParentInstrument.Memories.LinkedMemories.Remove(destMemory);
                }
            }
        }

        /// <summary>
        /// Additional processing or synchronization after the copy has been done.
        /// </summary>
        /// <param name="destMemory"></param>
        protected virtual void SyncMemoriesPostProcessing(int destMemory) { }

        /// <summary>
        /// Gets the serialized data as a string.
        /// </summary>
        protected abstract string GetSerializedMemoryDataForCopyFrom();

        /// <summary>
        /// Sets the serialized memory data for copy to.
        /// </summary>
        /// <param name="serializationData"></param>
        protected abstract void SetSerializedMemoryDataForCopyTo(string serializationData);

        /// <summary>
        /// On copy to overridden.
        /// </summary>
        /// <param name="destMemoryIndex"></param>
        protected abstract void OnCopyTo(int destMemoryIndex);

        /// <summary>
        /// Used to handle the actual copy of a memory within the same instrument.  Just here to
        /// facilitate calls to copy an additional couple of memories.  Simple convenience.
        /// </summary>
        /// <param name="destMemoryIndex">Destination Memory</param>
        /// <param name="additionalParameters">List of additional parameters to copy as required</param>
        protected abstract void OnCopyParametersToMemoryIndex(int destMemoryIndex, IEnumerable<ParameterState> additionalParameters);

        /// <summary>
        /// Occurs when [move to function is overridden].
        /// </summary>
        protected abstract void OnMoveTo(int destMemoryIndex);

        /// <summary>
        /// Set telephone beep tone parameters when on or off.
        /// </summary>
        /// <param name="turnSwitchOn">On or off indicator</param>
        protected abstract void SetTelephoneBeepToneParametersOnOrOff(bool turnSwitchOn);

        /// <summary>
        /// Set environment list enabled property.
        /// </summary>
        protected abstract void SetEnvironmentListEnabledProperty(EnvironmentItem[] envArray);

        #region Environment Settings

        /// <summary>
        /// ValidateMemoryCopyOperation
        /// </summary>
        /// <param name="memoryEnvironment"></param>
        /// <param name="destInstrument"></param>
        /// <param name="destMemoryIndex"></param>
        private void ValidateMemoryCopyOperation(MemoryEnvironment memoryEnvironment, IAudiologyInstrument destInstrument, int destMemoryIndex)
        {
            // Copy checks add the uniqueness rules for E2E, automatic and star memories that a
            // move does not need.
            ValidateMemoryOperation(memoryEnvironment, destInstrument, destMemoryIndex, isCopyOperation: true);
        }

        /// <summary>
        /// ValidateMemoryMoveOperation
        /// </summary>
        private void ValidateMemoryMoveOperation(MemoryEnvironment memoryEnvironment, IAudiologyInstrument destInstrument, int destMemoryIndex)
        {
            ValidateMemoryOperation(memoryEnvironment, destInstrument, destMemoryIndex, isCopyOperation: false);
        }

        /// <summary>
        /// ValidateMemoryOperation
        /// </summary>
        private void ValidateMemoryOperation(MemoryEnvironment memoryEnvironment, IAudiologyInstrument destInstrument, int destMemoryIndex, bool isCopyOperation)
        {
            // None of the automatic or coil-type environments may land on memory 0.
            // TelecoilPlusMic shares the Telecoil message.
            if (destMemoryIndex == 0 && memoryEnvironment == MemoryEnvironment.Automatic)
            {
                throw new CopyMoveMemoryException(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_PreventCopyMoveOntoMemory1));
            }
            if (destMemoryIndex == 0 && memoryEnvironment == MemoryEnvironment.Telecoil)
            {
                throw new CopyMoveMemoryException(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_CopyMove_PreventCopyMoveOfTelephone));
            }
            if (destMemoryIndex == 0 && memoryEnvironment == MemoryEnvironment.Autocoil)
            {
                throw new CopyMoveMemoryException(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_CopyMove_PreventCopyMoveOfAutocoil));
            }
            if (destMemoryIndex == 0 && memoryEnvironment == MemoryEnvironment.TelecoilLoop)
            {
                throw new CopyMoveMemoryException(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_CopyMove_PreventCopyMoveOfTelecoilLoop));
            }
            if (destMemoryIndex == 0 && memoryEnvironment == MemoryEnvironment.TelecoilPlusMic)
            {
                throw new CopyMoveMemoryException(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_CopyMove_PreventCopyMoveOfTelephone));
            }

            // The cast throws if the identity MDA is of another type; a null identity MDA takes
            // the else branch.
            IAudiologyIdentityMdaV1 identityMda = (IAudiologyIdentityMdaV1)destInstrument.IdentityMDA;
            // A version 1.3 or later identity MDA in programming state uses the stricter rule,
            // which accepts either radical memory feature.
            if (identityMda != null && identityMda.IsMinimumVersion(1, 3) && identityMda.AidState == AidStateEnum.Programming)
            {
                // Telecoil or TelecoilPlusMic needs RadicalMemories or TwoRadicalMemories, unless
                // the destination is a CROS/BiCROS slave. Failure throws AudiologyException here.
                if ((memoryEnvironment == MemoryEnvironment.Telecoil || memoryEnvironment == MemoryEnvironment.TelecoilPlusMic) &&
                    (!destInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.RadicalMemories)
                    && !destInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.TwoRadicalMemories)
                    && (destInstrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.Slave)))
                {
                    throw new AudiologyException("Illegal attempt to set memory to Telecoil or Telecoil Loop in a device that doesn't support Autocoil or Telecoil in MfgSettings");
                }
            }
            else
            {
                // Otherwise only RadicalMemories counts, with the same slave exemption, and
                // failure throws CopyMoveMemoryException.
                if (memoryEnvironment == MemoryEnvironment.Telecoil || memoryEnvironment == MemoryEnvironment.TelecoilPlusMic)
                {
                    if (!destInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.RadicalMemories)
                        && (destInstrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.Slave))
                    {
                        throw new CopyMoveMemoryException(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_CopyMove_PreventCopyMoveOfTelephone2));
                    }
                }
            }

            // TelecoilLoop needs ThreeRadicalMemories on the destination, and slave devices are
            // not exempt.
            if (memoryEnvironment == MemoryEnvironment.TelecoilLoop && !destInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.ThreeRadicalMemories))
            {
                throw new CopyMoveMemoryException(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_PreventCopyTelecoilLoopMemory));
            }

            // Autocoil needs TwoRadicalMemories unless the destination is a slave.
            if (memoryEnvironment == MemoryEnvironment.Autocoil && !destInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.TwoRadicalMemories)
                && (destInstrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.Slave))
            {
                throw new CopyMoveMemoryException(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_PreventCopyAutocoilMemory));
            }

            // E2E Streaming 1-Memory configuration:
            // Don't allow two E2E phone streaming memories.
            if ((EnumExtensions.GetMemoryEnvironmentType(memoryEnvironment) == MemoryEnvironmentType.Stream &&
                 (Adjustments["E2EPhoneStreamingMode"] != null && Adjustments["E2EPhoneStreamingMode"].Position == 1))
                 && isCopyOperation)
            {
                // This reads the source's own E2EPhoneStreamingMode. When it is at position 1, no
                // other destination memory may also be at position 1. The destination's current
                // value is ignored because it is about to be replaced.
                foreach (var memory in destInstrument.BaseMemories)
                {
                    if (memory.MemoryIndex != destMemoryIndex && memory.Adjustments["E2EPhoneStreamingMode"] != null && memory.Adjustments["E2EPhoneStreamingMode"].Position == 1)
                    {
                        throw new CopyMoveMemoryException(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_PreventCopyMoveMoreThanOneE2EPhoneMemory));
                    }
                }
            }

            // E2E Streaming 1-Memory configuration (cont'd):
            // Don't allow a second memory in the other E2E phone streaming modes.
            if ((EnumExtensions.GetMemoryEnvironmentType(memoryEnvironment) == MemoryEnvironmentType.Loop &&
                  (Adjustments["E2EPhoneStreamingMode"] != null && (Adjustments["E2EPhoneStreamingMode"].Position == 3 || Adjustments["E2EPhoneStreamingMode"].Position == 2)))
                  && isCopyOperation)
            {
                // Same rule for Loop-type environments, with positions 2 and 3 counted as one
                // group. A source at 3 is blocked by another memory at 2.
                foreach (var memory in destInstrument.BaseMemories)
                {
                    if (memory.MemoryIndex != destMemoryIndex && memory.Adjustments["E2EPhoneStreamingMode"] != null &&
                        (memory.Adjustments["E2EPhoneStreamingMode"].Position == 3 ||
                         memory.Adjustments["E2EPhoneStreamingMode"].Position == 2))
                    {
                        throw new CopyMoveMemoryException(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_PreventCopyMoveMoreThanOneE2EPhoneMemory));
                    }
                }
            }

            // It is a validation error to copy an automatic environment when another memory already has one.
            if (EnumExtensions.IsAutomaticMemoryEnvironment(memoryEnvironment) && isCopyOperation)
            {
                // An automatic-kind environment may exist only once. Any other memory already
                // automatic blocks the copy, and the destination itself is skipped.
                foreach (var memory in destInstrument.Memories)
                {
                    if (memory.MemoryIndex != destMemoryIndex &&
                        EnumExtensions.IsAutomaticMemoryEnvironment(destInstrument.GetMemory(memory.MemoryIndex).MemoryEnvironment))
                    {
                        throw new CopyMoveMemoryException(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_CopyMovePreventMakingAutoMemoryNotThere));
                    }
                }
            }

            // Prevent overwriting the only star environment with a non-star environment.
            if (isCopyOperation && memoryEnvironment != MemoryEnvironment.Normal &&
                 EnumExtensions.GetMemoryEnvironmentType(memoryEnvironment) != MemoryEnvironmentType.Auto)
            {
                // Counts star memories, meaning Normal or Auto type, and notes whether the
                // destination is one. Overwriting it with a non-star environment is refused when
                // it is the last one.
                int numStarMemories = 0;
                var targetMemoryEnvironmentIsPresent = false;
                foreach (var memory in destInstrument.Memories)
                {
                    if (memory.MemoryEnvironment == MemoryEnvironment.Normal || EnumExtensions.GetMemoryEnvironmentType(memory.MemoryEnvironment) == MemoryEnvironmentType.Auto)
                    {
                        numStarMemories += 1;
                        if (memory.MemoryIndex == destMemoryIndex)
                        {
                            targetMemoryEnvironmentIsPresent = true;
                        }
                    }
                }

                // For example, memories {Normal, Music, Telecoil} with Music copied onto memory 0:
                // count 1, destination included, so the copy throws.
                if (targetMemoryEnvironmentIsPresent && numStarMemories <= 1)
                {
                    throw new CopyMoveMemoryException(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_PreventSettingMemoryEnvironmentToOnlySTARNORMAL));
                }
            }

            // The memory copy operation must not violate the linking rules.
            var isDestMemebrLinked = false;
            // A multi-member link protects its members. Two-way links protect every member;
            // one-way links protect only the star normal memory.
            if (destInstrument.Memories.LinkedMemories.Count > 1 && destInstrument.Memories.LinkedMemories.Any(memory => memory.MemoryIndex == destMemoryIndex))
            {
                if (destInstrument.Memories.LinkedMemories.ActiveMemoryLinkingStyle == MemoryLinkingStyle.TwoWay)
                {
                    isDestMemebrLinked = true;
                }
                else
                {
                    if (destInstrument.Memories.LinkedMemories.ActiveMemoryLinkingStyle == MemoryLinkingStyle.OneWay &&
                        destInstrument.FindStarNormalMemoryIndex() == destMemoryIndex)
                    {
                        isDestMemebrLinked = true;
                    }
                }
            }

            // The same message is used for both link styles.
            if (isDestMemebrLinked)
            {
                throw new CopyMoveMemoryException(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_PreventCopyMoveOntoModifierForMemoriesLinkedOneWay));
            }

            // The final test: the environment must appear in the list the destination memory would
            // currently offer, so every list rule above also applies to copies and moves.
            bool isEnvironmentValid = false;
            var environments = destInstrument.GetMemory(destMemoryIndex).GetEnvironmentList();
            foreach (var environmentItem in environments)
            {
                if (environmentItem.MemoryEnvironment == memoryEnvironment)
                {
                    isEnvironmentValid = true;
                    break;
                }
            }

            if (!isEnvironmentValid)
            {
                throw new CopyMoveMemoryException(string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_InvalidMemoryEnvironment), GetLocalStringForEnvironment(memoryEnvironment), destMemoryIndex + 1));
            }

            // Instruments with ExtendedMemory repeat the membership test against a freshly built
            // list of the destination memory.
            if (destInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.ExtendedMemory))
            {
                isEnvironmentValid = false;
                var environmentsExt = destInstrument.GetMemory(destMemoryIndex).GetEnvironmentList();
                foreach (var environmentItem in environmentsExt)
                {
                    if (environmentItem.MemoryEnvironment == memoryEnvironment)
                    {
                        isEnvironmentValid = true;
                        break;
                    }
                }
                if (!isEnvironmentValid)
                {
                    throw new CopyMoveMemoryException(string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_InvalidMemoryEnvironment), GetLocalStringForEnvironment(memoryEnvironment), destMemoryIndex + 1));
                }
            }
        }

        /// <summary>
        /// SetEnvironment
        /// </summary>
        /// <param name="memoryEnvironment"></param>
        /// <param name="sourceMemoryIndex"></param>
        public void SetEnvironment(MemoryEnvironment memoryEnvironment, int sourceMemoryIndex)
        {
            // Defaults to no target match, no binaural operation and no automatic gain adjustment.
            SetEnvironment(memoryEnvironment, sourceMemoryIndex, false);
        }

        /// <summary>
        /// Subclasses override this to use a command that changes the base steps; the base builds
        /// MemoryBaseSetEnvironmentCommand.
        /// </summary>
        protected virtual IMemorySetEnvironmentCommand CreateSetEnvironmentCommand()
        {
            return MemoryBaseCommandBuilder.BuildCommand<IMemorySetEnvironmentCommand>();
        }

        /// <summary>
        /// Sets the memory environment.
        /// </summary>
        public void SetEnvironment(MemoryEnvironment memoryEnvironment, int sourceMemoryIndex, bool targetMatchInProgress)
        {
            SetEnvironment(memoryEnvironment, sourceMemoryIndex, targetMatchInProgress, false, false);
        }

        /// <summary>
        /// Sets the memory environment with binaural & AGA considerations.
        /// </summary>
        public void SetEnvironment(MemoryEnvironment memoryEnvironment, int sourceMemoryIndex, bool targetMatchInProgress, bool applyAutoGainAdjust)
        {
            SetEnvironment(memoryEnvironment, sourceMemoryIndex, targetMatchInProgress, false, applyAutoGainAdjust);
        }

        /// <summary>
        /// Sets the memory environment with binaural operations considerations.
        /// </summary>
        public void SetEnvironment(MemoryEnvironment memoryEnvironment, int sourceMemoryIndex, bool targetMatchInProgress, bool isBinauralOperation, bool applyAutoGainAdjust)
        {
            // A new command object per call, so commands hold no state between environment
            // changes; shared state lives in _environmentSettings.
            var command = CreateSetEnvironmentCommand();
            command.Execute(this, _environmentSettings, memoryEnvironment, sourceMemoryIndex, targetMatchInProgress, isBinauralOperation, applyAutoGainAdjust);
        }

        /// <summary>
        /// Evaluates whether the target is matched for the given environment.
        /// </summary>
        public bool IsTargetMatchedOnSetEnvironment(MemoryEnvironment targetMemoryEnvironment)
        {
            // The base command always answers false; overriding commands decide this for their
            // products.
            return CreateSetEnvironmentCommand().IsTargetMatchedOnExecute(targetMemoryEnvironment, ParentInstrument);
        }
        #endregion

        /// <summary>
        /// Updates the ear to ear enable adjustments.  Overridden in implementing classes.
        /// </summary>
        /// <param name="inst">the instrument we're working with.</param>
        protected virtual void UpdateEarToEarEnableAdjustments(IAudiologyInstrument inst) { }

        /// <summary>
        /// Determines whether the environment is one of the music environments.
        /// </summary>
        /// <param name="memoryEnvironment"></param>
        /// <returns></returns>
        public bool IsMusicMemoryEnvironment(MemoryEnvironment memoryEnvironment)
        {
            // Depends on the numeric order of the enum: every value from Music1 to Music4
            // inclusive counts, as does Music.
            if (memoryEnvironment == MemoryEnvironment.Music ||
                (memoryEnvironment >= MemoryEnvironment.Music1 && memoryEnvironment <= MemoryEnvironment.Music4))
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Returns only the noise and adaptation adjustments this memory actually has, in the order
        /// of the name array.
        /// </summary>
        public IAdjustment[] GetSupportedAcousticSignatureAdjustments()
        {
            // Each name is looked up twice, once for the null test and once to add it.
            var retList = new List<IAdjustment>();

            // adjustment names that can impact acoustic signature adjustments in our Soundscape visual element
            string[] supportedSoundscapeAdjustmentNames = new string[] {NAME_EXPANSION, NAME_QUIETGAINREDUCTION,
                                                       NAME_WINDNOISEGAINREDUCTION, NAME_MACHINENOISEGAINREDUCTION,
                                                       NAME_OTHERSPEECHGAINREDUCTION, NAME_NOISEMANAGEMENT,
                                                       NAME_NOISEONLYGAINREDUCTION, NAME_SINGLEMICNOISEREDUCTION, NAME_MONAURAL_NOISE_REDUCTION,
                                                       NAME_MUSICADAPTATION };
            // Missing adjustments are skipped silently.
            foreach (string s in supportedSoundscapeAdjustmentNames)
            {
                if (this.Adjustments[s] != null)
                {
                    retList.Add(this.Adjustments[s]);
                }
            }

            // With no matches the caller gets null, not an empty array.
            if (retList.Count > 0)
            {
                return retList.ToArray();
            }
            else
            {
                return null;
            }
        }
        //WARNING! THIS IS A WORKAROUND FOR: MCC-2579. THE ADJUSTMENTS ***SHOULD*** BE ABLE TO BE SYNTHESIZED PROPERLY FOR LOCALIZATION!
        //RE-APPLIED WORKAROUND FOR MCC-4678, MCC-4680, MCC-4648, MCC-4346
        private const string NAME_OTHERSPEECHGAINREDUCTION = "OtherSpeechGainReduction";
        private const string NAME_QUIETGAINREDUCTION = "QuietGainReduction";
        private const string NAME_WINDNOISEGAINREDUCTION = "WindNoiseGainReduction";
        private const string NAME_MACHINENOISEGAINREDUCTION = "MachineNoiseGainReduction";
        private const string NAME_NOISEMANAGEMENT = "NoiseManagement";
        private const string NAME_EXPANSION = "Expansion";
        private const string NAME_NOISEONLYGAINREDUCTION = "NoiseOnlyGainReduction";
        private const string NAME_SINGLEMICNOISEREDUCTION = "SingleMicNoiseReduction";
        private const string NAME_MONAURAL_NOISE_REDUCTION = "MonauralNoiseReduction";
        private const string NAME_MUSICADAPTATION = "MusicAdaptation";
        /// <summary>
        /// Maps an adjustment to its display label by name. Some labels come through
        /// LocalizeFeatureName, some straight from the translator, and one from the instrument's
        /// synonym table.
        /// </summary>
        public static string TranslateAcousticSignatureAdjustment(IAudiologyInstrument instrument, IAdjustment adjustment)
        {
            // A null adjustment gives an empty string, so callers can pass an entry that may be
            // missing.
            if (adjustment == null)
            {
                return String.Empty;
            }

            // OtherSpeechGainReduction and NoiseManagement share the NoiseManagement label, which
            // resolves to the Adaptation synonym.
            switch (adjustment.Name)
            {
                // Names outside these cases fall through to the empty string after the switch.
                case NAME_OTHERSPEECHGAINREDUCTION:
                    return LocalizeFeatureName(EnvironmentType.NoiseManagement, instrument);
                case NAME_QUIETGAINREDUCTION:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_QuietGainReductionText);
                case NAME_WINDNOISEGAINREDUCTION:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_WindNoiseGainReductionText);
                case NAME_MACHINENOISEGAINREDUCTION:
                    return LocalizeFeatureName(EnvironmentType.MachineNoise, instrument);
                case NAME_NOISEMANAGEMENT:
                    return LocalizeFeatureName(EnvironmentType.NoiseManagement, instrument);
                case NAME_EXPANSION:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_ExpansionText);
                case NAME_NOISEONLYGAINREDUCTION:
                    return LocalizeFeatureName(EnvironmentType.NoiseOnly, instrument);
                case NAME_SINGLEMICNOISEREDUCTION:
                    return instrument.GetTranslatedSynonym(Synonyms.SingleMicrophoneNoiseReduction);
                case NAME_MONAURAL_NOISE_REDUCTION:
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_MonauralNoiseReduction);
                case NAME_MUSICADAPTATION:
                    return LocalizeFeatureName(EnvironmentType.Music, instrument);
            }

            return string.Empty;
        }

        /// <summary>
        ///     Localize Feature Name by environment type.
        /// </summary>
        /// <param name="envType">The environment type</param>
        /// <param name="instrument">The Audiology Instrument</param>
        /// <returns></returns>
        private static string LocalizeFeatureName(EnvironmentType envType, IAudiologyInstrument instrument)
        {
            // Environment types without a case return this empty string.
            var retVal = string.Empty;
            // Quiet and Normal share the ShortTerm synonym; MachineNoise uses LongTerm.
            switch (envType)
            {
                case EnvironmentType.Quiet:
                case EnvironmentType.Normal:
                    retVal = instrument.GetTranslatedSynonym(Synonyms.ShortTerm);
                    break;
                case EnvironmentType.TotalWindNoise:
                    retVal = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_TotalWindNoiseGainReductionText);
                    break;
                case EnvironmentType.MachineNoise:
                    retVal = instrument.GetTranslatedSynonym(Synonyms.LongTerm);
                    break;
                case EnvironmentType.NoiseManagement:
                    retVal = instrument.GetTranslatedSynonym(Synonyms.Adaptation);
                    break;
                case EnvironmentType.NoiseOnly:
                    retVal = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_NoiseOnly);
                    break;
                case EnvironmentType.Music:
                    retVal = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_MusicAdaptation);
                    break;
                case EnvironmentType.BinauralNoiseReduction:
                    retVal = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Audiology_BinauralNoiseReduction);
                    break;
            }
            return retVal;
        }
        /// <summary>
        /// True when the memory exposes any kneepoint control. With ThresholdSpectrumType only the
        /// flat threshold adjustments count.
        /// </summary>
        public bool SupportsKneepoint()
        {
            // With ThresholdSpectrumType present, a LowThreshold adjustment on a channel does not
            // count.
            if (this.Adjustments["ThresholdSpectrumType"] != null)
            {
                return this.Adjustments["ThresholdLowFrequencyFlat"] != null || this.Adjustments["ThresholdHighFrequencyFlat"] != null;
            }
            else
            {
                // Without it, either flat threshold adjustment is enough.
                if (this.Adjustments["ThresholdLowFrequencyFlat"] != null || this.Adjustments["ThresholdHighFrequencyFlat"] != null)
                {
                    return true;
                }
                // Otherwise any channel with LowThreshold counts; no channels gives false.
                foreach (IChannel channel in this.Channels)
                {
                    if (channel.Adjustments["LowThreshold"] != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only the Ineffective alert is handled; any other value throws ArgumentException.
        /// </summary>
        public bool MemoryHasAlert(MemoryAlert alert)
        {
            if (alert == MemoryAlert.Ineffective)
            {
                return !MemoryBaseCommandBuilder.BuildCommand<ICalculateMemoryIntentCommand>().Execute(this);
            }
            // The base intent command is used here directly, not through an overridable factory.
            throw new ArgumentException("Unhandled MemoryAlert in MemoryBase.MemoryHasAlert");
        }

        /// <summary>
        /// Gets whether the Music MECO feature is enabled for this memory.
        /// </summary>
        public bool IsMusicMECOMemory()
        {
            // Music MECO counts as on only at position 1 of MusicMECOEnabled; a missing adjustment
            // means off.
            var musicMECOEnabled = Adjustments["MusicMECOEnabled"];
            return musicMECOEnabled != null && musicMECOEnabled.Position == 1;
        }

        /// <summary>
        /// Empty in the base; subclasses refresh Music MECO gain targets.
        /// </summary>
        public virtual void UpdateMusicMECOGainTargets()
        {
        }

        /// <summary>
        /// The target match flag passes through to the new group; subclasses may return a different
        /// group.
        /// </summary>
        public virtual BestFitGroup GetBestFitGroup(bool isTargetMatch)
        {
            return new BestFitGroup(this, isTargetMatch);
        }

        public virtual void ClearDataCache()
        {
        }

        protected virtual void DoMicModeChanged(MicMode micMode)
        {
        }

        /// <summary>
        /// The base reports the default MicMode; subclasses read the real mode.
        /// </summary>
        protected virtual MicMode ReflectMicMode()
        {
            return default(MicMode);
        }

        /// <summary>
        /// Gets or sets the microphone mode.
        /// </summary>
        public MicMode MicMode
        {
            // Read through the hook each time, so no value is cached here.
            get
            {
                MicMode micMode = ReflectMicMode();
                return micMode;
            }
            // The setter only forwards to the hook, and nothing is stored in the base.
            set { DoMicModeChanged(value); }
        }

        /// <summary>
        /// The base reports tinnitus as off.
        /// </summary>
        public virtual bool IsTinnitusEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// The base never reduces feedback through mid-frequency management.
        /// </summary>
        public virtual bool ReduceFeedbackUsingFBCMidFrequencyManagement()
        {
            return false;
        }

        /// <summary>
        /// The (0, 0) range pairs with the false answer above.
        /// </summary>
        public virtual (int, int) GetMidFrequencyManagementFrequencyRange()
        {
            return (0, 0);
        }

        /// <summary>
        /// Refreshes all memory, channel and band adjustments after a matrix change.
        /// </summary>
        public virtual void MatrixChangeRefresh()
        {
            // Refreshes memory adjustments first, then channels, then each band's adjustment.
            foreach (IMemoryAdjustment adjustment in Adjustments)
            {
                adjustment.MatrixChangeRefresh();
            }
            foreach (IChannel channel in Channels)
            {
                channel.MatrixChangeRefresh();
            }
            foreach (Band band in Bands)
            {
                band.Adjustment.MatrixChangeRefresh();
            }
        }

        /// <summary>
        /// This hook and the property after it work as a pair: the command asks the instrument to
        /// configure playback only when the property is true.
        /// </summary>
        public virtual void ConfigureForIndicatorPlayback()
        {
        }

        public virtual bool NeedsToBeConfiguredForIndicatorPlayback
        {
            get { return false; }
        }

        /// <summary>
        /// Decides whether the wearer can reach a memory. MemoryHasAlert reports Ineffective when
        /// this answers false.
        /// </summary>
        protected class CalculateMemoryIntentCommand : ICalculateMemoryIntentCommand
        {
            /// <summary>
            /// Provides a boolean evaluation of whether a memory for a given environment has intent in a specific instrument.
            /// </summary>
            /// <param name="memoryIndex">The memory we're asking about.</param>
            /// <returns>true if the memory has intent, false otherwise.</returns>
            public bool Execute(IMemory memoryIndex)
            {
                return MemoryHasIntent(memoryIndex);
            }

            /// <summary>
            /// Fallback provider that reports no other instrument, so a single device is treated as
            /// one-sided.
            /// </summary>
            private class MonauralService : IOtherInstrumentProvider
            {
                public static MonauralService Default
                {
                    get { return new MonauralService(); }
                }

                public IAudiologyInstrument GetOtherInstrument(IAudiologyInstrument ai)
                {
                    return null;
                }
            }

            /// <summary>
            /// Answers with a chain of early returns, in order: index range, memory 0, enabled
            /// count, Automatic, automatic kind, other-side E2E, memory 3 special controls, E2E
            /// paths, side linking, and finally the volume control's ability to change memories.
            /// </summary>
            public bool MemoryHasIntent(IMemory memory)
            {
                // The threshold for the enabled-memory count below.
                const int MIN_STREAMMODE_MEMORY_INDEX_COUNT = 1;
                IAudiologyInstrument currentInstrument = memory.ParentInstrument;

                // A memory index beyond the base memories has no intent.
                if (memory.MemoryIndex >= currentInstrument.BaseMemories.Count())
                {
                    // Indexes at or beyond the base memory count, such as extra streaming slots,
                    // never have intent.
                    return false;
                }

                // Memory 0 always has intent.
                if (memory.MemoryIndex == 0)
                {
                    return true;
                }

                // Counts enabled base memories. With one or none, no memory other than 0 is
                // reachable.
                uint memoryENabledCount = 0;
                foreach (var baseMemory in currentInstrument.BaseMemories)
                {
                    if (baseMemory.Enabled)
                    {
                        memoryENabledCount += 1;
                    }
                }
                // For example, memory 0 enabled and memories 1 to 3 all Automatic (and so
                // disabled) gives a count of 1, so the answer is false.
                if (memoryENabledCount <= MIN_STREAMMODE_MEMORY_INDEX_COUNT)
                {
                    return false;
                }

                // Plain Automatic gets no intent; other automatic-kind environments return true
                // just below.
                if (memory.MemoryEnvironment == MemoryEnvironment.Automatic)
                {
                    return false;
                }

                // Must stay after the plain Automatic check, which would otherwise be answered
                // here as well.
                if (EnumExtensions.IsAutomaticMemoryEnvironment(memory.MemoryEnvironment))
                {
                    return true;
                }

                // The other side comes from the instrument here. The Either helpers further down
                // get it from an external service provider instead.
                IAudiologyInstrument otherInstrument = currentInstrument.GetOtherSideInstrument();

                if (otherInstrument != null)
                {
                    // The memory at the same index on the other side decides this path.
                    IMemory otherBaseMemory = otherInstrument.GetMemory(memory.MemoryIndex);
                    if (otherBaseMemory != null && EnumExtensions.IsAutomaticMemoryEnvironment(otherBaseMemory.MemoryEnvironment))
                    {
                        // Either side's GMRActiveE2E at position 1 gives intent when the other
                        // side's memory is automatic-kind.
                        IInstrumentAdjustment gmrActiveE2E = currentInstrument.Adjustments["GMRActiveE2E"];
                        if (gmrActiveE2E != null && gmrActiveE2E.Position == 1)
                        {
                            return true;
                        }

                        if (otherInstrument != null &&
                            otherInstrument.Adjustments["GMRActiveE2E"] != null &&
                            otherInstrument.Adjustments["GMRActiveE2E"].Position == 1)
                        {
                            return true;
                        }
                    }
                }

                // Set only for memory 3. It suppresses the favorite-based answers below without
                // returning.
                bool turnOffMem4Favorite = false;
                // Memory 3 can be reached through special controls even when normal switching
                // would not reach it.
                if (memory.MemoryIndex == 3)
                {
                    if (currentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CrosBiCros))
                    {
                        // Position 4 of RemoteControlSpecialFeature together with an accessory
                        // favorite button makes memory 3 reachable.
                        IInstrumentAdjustment remoteControlSpecialFeature = currentInstrument.Adjustments["RemoteControlSpecialFeature"];
                        bool favoritePositionIsConfigured = remoteControlSpecialFeature != null && remoteControlSpecialFeature.Position == 4;

                        if (currentInstrument.DoesAnyAccessorySupportTheFavoriteButton() && favoritePositionIsConfigured)
                        {
                            return true;
                        }
                    }
                    // Both adjustments may be missing, and each test treats a missing one as off.
                    IInstrumentAdjustment includePushMemory = currentInstrument.Adjustments["IncludeLastMemoryInRotation"];
                    IInstrumentAdjustment push4Hold_MemEnable = currentInstrument.Adjustments["PushAndHoldSwitchMemoriesEnabled"];

                    // Push-and-hold memory switching at position 1 makes memory 3 reachable.
                    if (push4Hold_MemEnable != null && push4Hold_MemEnable.Position == 1)
                    {
                        return true;
                    }

                    // Position 0 of IncludeLastMemoryInRotation takes memory 3 out of the
                    // rotation, which the later answers respect.
                    if (includePushMemory != null && includePushMemory.Position == 0)
                    {
                        turnOffMem4Favorite = true;
                    }
                }

                // By precedence: other side with an E2E memory, or CROS/BiCROS xT support, or both
                // E2E-independent and CROS/BiCROS xT-and-E2E.
                if ((otherInstrument != null && otherInstrument.UserControlManager.IsE2EMemoryEnabled) || currentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CrosBiCrosxT) ||
                    currentInstrument.Has(AudiologyFeature.E2E_EnvironmentIsIndependent) && currentInstrument.Has(AudiologyFeature.CrosBiCrosxTandE2E))
                {
                    // Both helpers look at this instrument and the provider's other instrument.
                    bool eitherSideControlsMemory = DetermineIfEitherSideControlsMemory(memory, memory.MemoryIndex);
                    bool memoryBankIsAutomatic = DetermineIfMemoryBankIsAutomatic(memory, memory.MemoryIndex);
                    // An automatic memory at this index on either side gives intent.
                    if (memoryBankIsAutomatic == true)
                    {
                        return true;
                    }

                    // Independent E2E environments give intent here regardless of the memory 3
                    // flag.
                    if (currentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.E2E_EnvironmentIsIndependent))
                    {
                        return true;
                    }

                    // Memory control from either side gives intent unless memory 3 has been taken
                    // out of the rotation.
                    if (eitherSideControlsMemory)
                    {
                        return !turnOffMem4Favorite;
                    }
                }

                // Sides linked for E2E memory control give intent even when memory 3 is out of the
                // rotation.
                if (currentInstrument.UserControlManager.SidesLinkedForE2EMemoryControl)
                {
                    return true;
                }

                // Last resort: this instrument's volume control must be able to change memories,
                // and memory 3 must not be out of the rotation.
                return !turnOffMem4Favorite && currentInstrument.VolumeControlManager.IsThereAMethodToChangeMemories;
            }

            /// <summary>
            /// Determines whether either side has a method to change memories.
            /// </summary>
            /// <param name="memory"></param>
            /// <param name="memoryIndex"></param>
            /// <returns></returns>
            public bool DetermineIfEitherSideControlsMemory(IMemory memory, int memoryIndex)
            {
                // The pair holds this instrument and the provider's other instrument, which may be
                // null.
                var instruments = GetInstruments(memory);
                return instruments.Either((ins, _) => ins != null && ins.VolumeControlManager.IsThereAMethodToChangeMemories);
            }

            /// <summary>
            /// Determines whether the memory at the index is automatic on either side.
            /// </summary>
            /// <param name="memory"></param>
            /// <param name="memoryIndex"></param>
            /// <returns></returns>
            public bool DetermineIfMemoryBankIsAutomatic(IMemory memory, int memoryIndex)
            {
                // The predicate answers false for a missing instrument or a missing memory at the
                // index, so a one-sided pair reduces to this instrument.
                var instruments = GetInstruments(memory);
                return instruments.Either((ins, side) =>
                {
                    if (ins != null)
                    {
                        IMemory otherSystemAutoMemory = ins.GetMemory(memoryIndex);
                        if (otherSystemAutoMemory == null)
                        {
                            return false;
                        }
                        return EnumExtensions.IsAutomaticMemoryEnvironment(otherSystemAutoMemory.MemoryEnvironment);
                    }
                    return false;
                });
            }

            /// <summary>
            /// The first element is always the memory's own instrument.
            /// </summary>
            private GenericPair<IAudiologyInstrument> GetInstruments(IMemory memory)
            {
                IAudiologyInstrument ai = memory.ParentInstrument;

                return new GenericPair<IAudiologyInstrument>(ai, GetOtherInstrumentProvider(ai).GetOtherInstrument(ai));
            }

            /// <summary>
            /// A registered provider wins; without one the monaural fallback gives a null partner.
            /// </summary>
            public IOtherInstrumentProvider GetOtherInstrumentProvider(IAudiologyInstrument instrument)
            {
                // A new fallback instance is created each time.
                return instrument.ExternalServices.GetService<IOtherInstrumentProvider>() ??
                    MonauralService.Default;
            }
        }

        /// <summary>
        /// Maps a command interface to its base implementation by exact type match.
        /// </summary>
        private static class MemoryBaseCommandBuilder
        {
            public static T BuildCommand<T>() where T : IInstrumentCommand
            {
                // Only these two interfaces are known. Subclasses choose other commands through
                // CreateSetEnvironmentCommand, not here.
                if (typeof(T) == typeof(IMemorySetEnvironmentCommand))
                {
                    IInstrumentCommand instrumentCommand = new MemoryBaseSetEnvironmentCommand();
                    return (T)instrumentCommand;
                }
                if (typeof(T) == typeof(ICalculateMemoryIntentCommand))
                {
                    IInstrumentCommand instrumentCommand = new CalculateMemoryIntentCommand() as IInstrumentCommand;
                    return (T)instrumentCommand;
                }
                // Any other interface gets default(T), which is null for these interface types.
                return default(T);
            }
        }

        /// <summary>
        /// The base set-environment command. Its protected virtual steps let subclass commands
        /// replace single stages of Execute.
        /// </summary>
        protected class MemoryBaseSetEnvironmentCommand : IMemorySetEnvironmentCommand
        {
            /// <summary>
            /// Prevents turning the last star memory (Normal or Auto type) into a non-star
            /// environment. It does this with a more specific message for MultiplePrimaryTxModes
            /// products.
            /// </summary>
            protected virtual void EnsureNoOverwriteOfSingleNormalMemory(IMemory targetMemory, MemoryEnvironment nextMemoryEnvironment)
            {
                var destInstrument = targetMemory.ParentInstrument;
                var destMemory = targetMemory;

                MemoryEnvironment currentMemoryEnvironment = targetMemory.MemoryEnvironment;

                // We can't overwrite a star normal memory if it would be the last one.
                if (nextMemoryEnvironment != MemoryEnvironment.Normal &&
                    EnumExtensions.GetMemoryEnvironmentType(nextMemoryEnvironment) != MemoryEnvironmentType.Auto)
                {
                    // We're trying to set a DESTINATION memory (target) AWAY from it's current state!  Make sure we're
                    // not trying to overwrite the only STARNORMAL memory with another type.
                    if (currentMemoryEnvironment == MemoryEnvironment.Normal ||
                        EnumExtensions.GetMemoryEnvironmentType(currentMemoryEnvironment) == MemoryEnvironmentType.Auto)
                    {
                        // The check applies only when the target is one of the base memories;
                        // other memories pass.
                        if (destInstrument.BaseMemories.Any(x => x.MemoryIndex == destMemory.MemoryIndex))
                        {
                            // Counts every base memory that is Normal or Auto type, including the
                            // target.
                            int starMemoryCount = destInstrument.BaseMemories.Count(
                                x =>
                                    x.MemoryEnvironment == MemoryEnvironment.Normal ||
                                    EnumExtensions.GetMemoryEnvironmentType(x.MemoryEnvironment) ==
                                    MemoryEnvironmentType.Auto);
                            // For example, base memories {Normal, Telecoil, Music} with memory 0
                            // set to Crowd: count 1, so the change throws.
                            if (starMemoryCount == 1)
                            {
                                // The message depends only on the product feature; the rule itself
                                // is the same.
                                if (destInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MultiplePrimaryTxModes))
                                {
                                    throw new CopyMoveMemoryException(
                                        AudiologyTranslator.GetString(
                                            InspireStringEnums.AudiologyStringKeys.Audiology_PreventOverwriteOfSingleMemoryOnMultiPrimary));
                                }
                                else
                                {
                                    throw new CopyMoveMemoryException(
                                        AudiologyTranslator.GetString(
                                            InspireStringEnums.AudiologyStringKeys.Audiology_PreventOverwriteOfSingleMemory));
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// A memory can take settings from another memory only if that one is Normal, a
            /// telecoil type, or Auto type. Using itself as source is always allowed.
            /// </summary>
            protected virtual void EnsureSourceMemoryIsNormal(IAudiologyInstrument instrument, int currentMemoryIndex, int sourceMemoryIndex)
            {
                // The source is the memory itself when the indexes match, so no check is needed.
                if (currentMemoryIndex != sourceMemoryIndex)
                {
                    // Normal, Telecoil and TelecoilPlusMic are accepted by name; anything else
                    // must be Auto type.
                    switch (instrument.GetMemory(sourceMemoryIndex).MemoryEnvironment)
                    {
                        case MemoryEnvironment.Normal:
                        case MemoryEnvironment.Telecoil:
                        case MemoryEnvironment.TelecoilPlusMic:
                            // These environments can be sources.
                            break;
                        default:
                            // The message reports the zero-based indexes as stored, not the
                            // one-based numbers shown in the copy messages.
                            if (EnumExtensions.GetMemoryEnvironmentType(instrument.GetMemory(sourceMemoryIndex).MemoryEnvironment) != MemoryEnvironmentType.Auto)
                            {
                                // Other environments CANNOT be sources.
                                throw new AudiologyException(string.Format(CultureInfo.CurrentCulture,
                                                                           "Unable to set Memory:{0} to the selected Memory Environment.  Source Memory: {1} is of ineligible source environment type {2}",
                                                                           currentMemoryIndex, sourceMemoryIndex, instrument.GetMemory(sourceMemoryIndex).MemoryEnvironment));
                            }
                            break;
                    }
                }
            }

            /// <summary>
            /// Only turns a memory on. A memory moving to Automatic is left as it is.
            /// </summary>
            protected virtual void RefreshMemoryEnabledStates(MemoryEnvironment nextMemoryEnvironment, MemoryBase memoryBase)
            {
                bool enabled = nextMemoryEnvironment != MemoryEnvironment.Automatic;
                // Both conditions must hold, so this never disables.
                if (enabled != memoryBase.m_enabled && enabled)
                {
                    memoryBase.SetEnabled(enabled);
                }
            }

            /// <summary>
            /// Beep tones are switched off when leaving Telephone for any other environment, and
            /// whenever the memory is currently Automatic.
            /// </summary>
            protected virtual void CheckAndSetTelephoneBeepToneSettingToOff(MemoryEnvironment nextMemoryEnvironment, MemoryBase memoryBase)
            {
                if ((nextMemoryEnvironment != MemoryEnvironment.Telephone && memoryBase.m_memoryEnvironment == MemoryEnvironment.Telephone) ||
                    memoryBase.m_memoryEnvironment == MemoryEnvironment.Automatic)
                {
                    memoryBase.SetTelephoneBeepToneParametersOnOrOff(false);
                }
            }

            /// <summary>
            /// Returns the current EnableMT position only when moving between coil or loop
            /// environments; -1 marks "nothing to restore".
            /// </summary>
            public virtual int RetrieveEnableMTPositionForTelephoneMemoryIfNecessary(MemoryEnvironment nextMemoryEnvironment, MemoryEnvironment currentMemoryEnvironment, MemoryAdjustments adjustments)
            {
                // All three conditions must hold. A missing adjustment also gives -1.
                if (EnumExtensions.IsCoilOrLoopEnvironment(nextMemoryEnvironment) && EnumExtensions.IsCoilOrLoopEnvironment(currentMemoryEnvironment) && adjustments["EnableMT"] != null)
                {
                    return adjustments["EnableMT"].Position;
                }
                return -1;
            }

            /// <summary>
            /// The same rule for TelecoilMicAttenuation, with the same -1 marker.
            /// </summary>
            public virtual int RetrieveTelecoilMicPositionForTelephoneMemoryIfNecessary(MemoryEnvironment nextMemoryEnvironment, MemoryEnvironment currentMemoryEnvironment, MemoryAdjustments adjustments)
            {
                if (EnumExtensions.IsCoilOrLoopEnvironment(nextMemoryEnvironment) && EnumExtensions.IsCoilOrLoopEnvironment(currentMemoryEnvironment) && adjustments["TelecoilMicAttenuation"] != null)
                {
                    return adjustments["TelecoilMicAttenuation"].Position;
                }
                return -1;
            }

            /// <summary>
            /// Copies Band0, Band1 and so on from the source until the destination has no
            /// adjustment with that name.
            /// </summary>
            public virtual void CopySourceMemoryBandAdjustmentsToDestinationMemory(IMemory sourceMemory, IMemory destinationMemory)
            {
                int i = 0;
                while (true)
                {
                    // The destination decides how many bands are copied. The source is expected to
                    // have each band the destination has.
                    var destinationBand = destinationMemory.Adjustments["Band" + i];
                    if (destinationBand == null)
                    {
                        break;
                    }
                    // The source's position is written directly, with no offset.
                    var sourceBand = sourceMemory.Adjustments["Band" + i];
                    destinationBand.Position = sourceBand.Position;
                    ++i;
                }
            }

            /// <summary>
            /// Sets every band adjustment to its minimum before entering Music under MECO
            /// suppression. Bands.Count sets how many names are tried.
            /// </summary>
            public void MinimizeBandsToPrepareForMusicEnvironmentSet(IMemory destinationMemory)
            {
                // Missing BandN names are skipped here, unlike the copy above, which stops at the
                // first gap.
                for (int i = 0; i < destinationMemory.Bands.Count; i++)
                {
                    var destinationBandAdjustment = destinationMemory.Adjustments["Band" + i];
                    if (destinationBandAdjustment != null)
                    {
                        destinationBandAdjustment.SetToMin();
                    }
                }
            }

            public virtual bool IsTargetMatchedOnExecute(MemoryEnvironment targetMemoryEnvironment, IAudiologyInstrument instrument)
            {
                return false;
            }

            /// <summary>
            /// Channel by channel, stopping at the first destination channel without LowThreshold.
            /// Source channel i feeds destination channel i.
            /// </summary>
            protected virtual void CopyLowThresholdAdjustmentsToDestinationMemory(IMemory sourceMemory, IMemory destinationMemory)
            {
                for (int i = 0; i < destinationMemory.Channels.Count; ++i)
                {
                    // Stops at the first destination channel without the adjustment, so later
                    // channels are left as they are.
                    var destinationLowThresholdAdjustment = destinationMemory.Channels[i].Adjustments["LowThreshold"];
                    if (destinationLowThresholdAdjustment == null)
                    {
                        break;
                    }
                    var sourceLowThresholdAdjustment = sourceMemory.Channels[i].Adjustments["LowThreshold"];
                    destinationLowThresholdAdjustment.Position = sourceLowThresholdAdjustment.Position;
                }
            }

            /// <summary>
            /// Copies GLoud and, when present, GAverage per channel, stopping at the first
            /// destination channel without GLoud.
            /// </summary>
            protected virtual void CopyGAverageAndGLoudAdjustmentsToDestinationMemory(IMemory sourceMemory, IMemory destinationMemory)
            {
                for (int i = 0; i < destinationMemory.Channels.Count; ++i)
                {
                    var destinationGLoudAdjustment = destinationMemory.Channels[i].Adjustments["GLoud"];
                    if (destinationGLoudAdjustment == null)
                    {
                        break;
                    }
                    var sourceGLoudAdjustment = sourceMemory.Channels[i].Adjustments["GLoud"];
                    destinationGLoudAdjustment.Position = sourceGLoudAdjustment.Position;
                    var destinationGAverageAdjustment = destinationMemory.Channels[i].Adjustments["GAverage"];
                    if (destinationGAverageAdjustment != null)
                    {
                        var sourceGAverageAdjustment = sourceMemory.Channels[i].Adjustments["GAverage"];
                        // In case GAverage is dependent on GLoud
                        destinationGAverageAdjustment.Position = sourceGAverageAdjustment.Position;
                        // GLoud and GAverage are written alternately, twice each, so that if
                        // setting one moves the other, the last writes leave both at the source
                        // values.
                        destinationGLoudAdjustment.Position = sourceGLoudAdjustment.Position;
                        destinationGAverageAdjustment.Position = sourceGAverageAdjustment.Position;
                        destinationGLoudAdjustment.Position = sourceGLoudAdjustment.Position;
                    }
                }
            }

            /// <summary>
            /// MaxOutput is copied per channel with the same stop-at-first-gap rule.
            /// </summary>
            protected virtual void CopyMaxOutputAdjustmentsToDestinationMemory(IMemory sourceMemory, IMemory destinationMemory)
            {
                for (int i = 0; i < destinationMemory.Channels.Count; ++i)
                {
                    var destinationMaxOutputAdjustment = destinationMemory.Channels[i].Adjustments["MaxOutput"];
                    if (destinationMaxOutputAdjustment == null)
                    {
                        break;
                    }
                    var sourceMaxOutputAdjustment = sourceMemory.Channels[i].Adjustments["MaxOutput"];
                    destinationMaxOutputAdjustment.Position = sourceMaxOutputAdjustment.Position;
                }
            }

            /// <summary>
            /// Forwards to the memory's own hook, so both a subclass command and a subclass memory
            /// can add final steps.
            /// </summary>
            protected virtual void SetEnviromentFinalActions(MemoryEnvironment nextMemoryEnvironment, int sourceMemoryIndex, MemoryBase memoryBase, bool isTargetMatchInProgress)
            {
                // Perform actions for the given environment that need to occur after
                // the environment adjustments have been changed and the MDA cache updated.
                memoryBase.SetEnviromentFinalActions(nextMemoryEnvironment, sourceMemoryIndex, isTargetMatchInProgress);
            }

            /// <summary>
            /// Telephone, Coil-type and Loop-type environments turn beep tones on. The earlier off
            /// step covers leaving Telephone.
            /// </summary>
            protected virtual void EnableTelephoneBeepToneIfNeeded(MemoryEnvironment nextMemoryEnvironment, MemoryBase memoryBase)
            {
                if (nextMemoryEnvironment == MemoryEnvironment.Telephone ||
                    EnumExtensions.GetMemoryEnvironmentType(nextMemoryEnvironment) == MemoryEnvironmentType.Coil ||
                    EnumExtensions.GetMemoryEnvironmentType(nextMemoryEnvironment) == MemoryEnvironmentType.Loop)
                {
                    memoryBase.SetTelephoneBeepToneParametersOnOrOff(true);
                }
            }

            /// <summary>
            /// Restores a value saved by the matching Retrieve method; the -1 marker and negative
            /// positions are skipped.
            /// </summary>
            protected virtual void RestoreEnableMTPositionIfNeeded(MemoryEnvironment nextMemoryEnvironment, MemoryEnvironment currentMemoryEnvironment, int position, MemoryAdjustments adjustments)
            {
                // A negative position means nothing was saved.
                if (position < 0)
                    return; //out of range

                if (EnumExtensions.IsCoilOrLoopEnvironment(nextMemoryEnvironment) && EnumExtensions.IsCoilOrLoopEnvironment(currentMemoryEnvironment) && adjustments["EnableMT"] != null)
                {
                    adjustments["EnableMT"].Position = position;
                }
            }

            /// <summary>
            /// Same restore rule for TelecoilMicAttenuation.
            /// </summary>
            protected virtual void RestoreTelecoilMicPositionIfNeeded(MemoryEnvironment nextMemoryEnvironment, MemoryEnvironment currentMemoryEnvironment, int position, MemoryAdjustments adjustments)
            {
                if (position < 0)
                    return; //out of range

                if (EnumExtensions.IsCoilOrLoopEnvironment(nextMemoryEnvironment) && EnumExtensions.IsCoilOrLoopEnvironment(currentMemoryEnvironment) && adjustments["TelecoilMicAttenuation"] != null)
                {
                    adjustments["TelecoilMicAttenuation"].Position = position;
                }
            }

            /// <summary>
            /// The MDA write is kept in one overridable step so subclass commands can add
            /// device-specific writes.
            /// </summary>
            protected virtual void UpdateMDA(int memoryIndex, MemoryEnvironment nextMemoryEnvironment, IFittingMdaV1 fittingMDA)
            {
                fittingMDA.SetMemoryEnvironment(memoryIndex, nextMemoryEnvironment);
            }

            /// <summary>
            /// Empty hook that runs while stream boost updates are ignored and the memory is
            /// temporarily unlinked.
            /// </summary>
            protected virtual void DoProcessingBeforeFireEnvironmentChanged(IMemory memory, MemoryEnvironment nextMemoryEnvironment, bool isBinauralOperation) { }

            /// <summary>
            /// Performs one environment change on memoryBase. Checks come first and throw before
            /// any adjustment is touched. The work then runs between BeginMemoryEnvironmentChange
            /// and EndMemoryEnvironmentChange, and Changed is raised after the end call.
            /// </summary>
            public virtual void Execute(MemoryBase memoryBase, MemoryBaseEnvironmentSettingsHelper environmentSettings, MemoryEnvironment nextMemoryEnvironment, int sourceMemoryIndex, bool targetMatchInProgress, bool isBinauralOperation, bool applyAutoGainAdjust)
            {
                // The requested environment is recorded before any check, so it is visible to the
                // steps and hooks below.
                memoryBase.m_TargetMemoryEnvironment = nextMemoryEnvironment;

                // Star-memory protection comes before the general validation so the more specific
                // message is shown.
                EnsureNoOverwriteOfSingleNormalMemory(memoryBase, nextMemoryEnvironment);
                // Uses the copy rules with this memory as destination, so E2E,
                // automatic-uniqueness, link and list checks all apply to a plain set.
                memoryBase.ValidateMemoryCopyOperation(nextMemoryEnvironment, memoryBase.ParentInstrument, memoryBase.MemoryIndex);
                // The source memory is checked last; it supplies bands, thresholds and gains in
                // the default path.
                EnsureSourceMemoryIsNormal(memoryBase.ParentInstrument, memoryBase.MemoryIndex, sourceMemoryIndex);

                // Enabling happens early and disabling late. The late one is needed because
                // Enabled must be false before the MDA receives the environment.
                bool isEnabled = nextMemoryEnvironment != MemoryEnvironment.Automatic;

                AudiologyInstrumentBase instrument = (AudiologyInstrumentBase)memoryBase.ParentInstrument;

                // Paired with EndMemoryEnvironmentChange in the finally block, so the instrument
                // leaves its change state even on error.
                instrument.BeginMemoryEnvironmentChange();
                // The old environment is kept for the events and for the indicator and naming
                // updates.
                var previousMemoryEnvironment = memoryBase.m_memoryEnvironment;
                // Only a real change raises Changing, PartiallyChanged and Changed and updates the
                // memory name.
                bool environmentHasChanged = (previousMemoryEnvironment != nextMemoryEnvironment);

                try
                {
                    // Enabling before the adjustment work lets the following steps run against an
                    // enabled memory.
                    if (nextMemoryEnvironment != MemoryEnvironment.Automatic)
                    {
                        if (!memoryBase.Enabled)
                        {
                            memoryBase.SetEnabled(isEnabled);
                        }
                    }

                    // Beep tones are switched off before the new environment's settings load; they
                    // come back on later if the new environment needs them.
                    CheckAndSetTelephoneBeepToneSettingToOff(nextMemoryEnvironment, memoryBase);

                    // We don't want to use offsetting code to shift these parameters if the environment and
                    // the NEW environment are both Automatic.  They're already where we want them to be.
                    if (memoryBase.m_memoryEnvironment != MemoryEnvironment.Automatic ||
                        nextMemoryEnvironment != MemoryEnvironment.Automatic)
                    {
                        // 1. Load key I/O band paramters
                        environmentSettings.LoadEnvironmentData(nextMemoryEnvironment, memoryBase.ParentInstrument);
                        // Stream boost updates are held off for the whole change, and all
                        // adjustment writes share one transaction.
                        using (memoryBase.ParentInstrument.BeginSuppressUpdatesToStreamBoostMemoryTransaction())
                        {
                            // A single adjustment change transaction covers the offsetting, the
                            // MDA write and the events raised inside it.
                            using (memoryBase.ParentInstrument.BeginAdjustmentChangeTransaction())
                            {
                                // The source index comes from the caller; the MemoryEnvironment
                                // setter passes the star normal memory.
                                var sourceMemory = memoryBase.ParentInstrument.GetMemory(sourceMemoryIndex);

                                // Changing is raised before any adjustment moves, so handlers see
                                // the old settings.
                                if (environmentHasChanged)
                                {
                                    memoryBase.OnMemoryEnvironmentIsChanging(memoryBase, nextMemoryEnvironment, previousMemoryEnvironment);
                                }
                                // Music MECO is reset to position 0 on every change; FBC handling
                                // for Music MECO later reads it again.
                                var musicMECOGainAdjustment = memoryBase.Adjustments["MusicMECOEnabled"];
                                if (musicMECOGainAdjustment != null)
                                {
                                    musicMECOGainAdjustment.Position = 0;
                                }
                                // Thresholds are rebuilt for the new environment before any gains
                                // are copied or offset.
                                memoryBase.UpdateThresholds(nextMemoryEnvironment);
                                // Music MECO suppression only applies to the Music environment.
                                bool supportsMECOSuppression = (nextMemoryEnvironment == MemoryEnvironment.Music) &&
                                                    instrument.Has(AudiologyFeature.MusicMECOSuppression);

                                // There are some special environments where we don't want to reset the memory parameters
                                switch (nextMemoryEnvironment)
                                {
                                    // The DTC response environments set their own responses and
                                    // skip band copying, normalization and offsets.
                                    case MemoryEnvironment.DtcResponseA:
                                        DtcEnvironmentOperations.SetResponseA(memoryBase);
                                        SetStreamingMemoryIfFirstMemory(instrument, memoryBase, DtcEnvironmentOperations.SetResponseA_StreamBoost);
                                        break;
                                    case MemoryEnvironment.DtcResponseB:
                                        DtcEnvironmentOperations.SetResponseB(memoryBase);
                                        SetStreamingMemoryIfFirstMemory(instrument, memoryBase, DtcEnvironmentOperations.SetResponseB_StreamBoost);
                                        break;
                                    case MemoryEnvironment.DtcResponseC:
                                        DtcEnvironmentOperations.SetResponseC(memoryBase);
                                        SetStreamingMemoryIfFirstMemory(instrument, memoryBase, DtcEnvironmentOperations.SetResponseC_StreamBoost);
                                        break;
                                    case MemoryEnvironment.DtcResponseD:
                                        DtcEnvironmentOperations.SetResponseD(memoryBase);
                                        SetStreamingMemoryIfFirstMemory(instrument, memoryBase, DtcEnvironmentOperations.SetResponseD_StreamBoost);
                                        break;
                                    // Every other environment copies from the source memory and
                                    // then applies environment offsets, in a fixed order.
                                    default:
                                        {
                                            // Music with MECO suppression starts from minimized
                                            // bands inside a suppression scope. That scope is
                                            // closed after the MDA write below.
                                            if (supportsMECOSuppression)
                                            {
                                                // The suppressor from the memory must be non-null on
                                                // such products; the base returns null.
                                                memoryBase.GetGainControlConstraintSuppressor().BeginSuppressionScope();

                                                MinimizeBandsToPrepareForMusicEnvironmentSet(memoryBase);
                                            }
                                            else
                                            {
                                                // Otherwise the bands start as copies of the source
                                                // memory's bands.
                                                CopySourceMemoryBandAdjustmentsToDestinationMemory(sourceMemory, memoryBase);
                                            }

                                            // Normalization runs on the copied bands, before
                                            // thresholds and gains are copied, and uses the data
                                            // loaded for the new environment.
                                            environmentSettings.NormalizeDestinationMemory(sourceMemory, memoryBase, targetMatchInProgress);

                                            // Low thresholds, GLoud/GAverage and MaxOutput are
                                            // copied from the source after normalization, in that
                                            // order.
                                            CopyLowThresholdAdjustmentsToDestinationMemory(sourceMemory, memoryBase);
                                            CopyGAverageAndGLoudAdjustmentsToDestinationMemory(sourceMemory, memoryBase);
                                            CopyMaxOutputAdjustmentsToDestinationMemory(sourceMemory, memoryBase);

                                            // Environment offsets go on top of the copied values,
                                            // so they must come after all the copies.
                                            environmentSettings.ApplyEnvironmentOffsets(targetMatchInProgress, sourceMemory, memoryBase);

                                            // Final actions run after the offsets, as the hook's
                                            // contract requires.
                                            SetEnviromentFinalActions(nextMemoryEnvironment, sourceMemoryIndex, memoryBase, targetMatchInProgress);

                                            // Beep tones come back on only for telephone, coil or
                                            // loop environments.
                                            EnableTelephoneBeepToneIfNeeded(nextMemoryEnvironment, memoryBase);

                                            // Slave devices keep their feedback cancellation as it
                                            // is for Music memories.
                                            if (memoryBase.ParentInstrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.Slave)
                                            {
                                                SetFBCAdjustmentForMusicMemory(memoryBase, memoryBase.ParentInstrument, nextMemoryEnvironment);
                                            }

                                            break;
                                        }
                                }
                                // Feedback sensitivity is adjusted only outside target matching,
                                // and only for families before Paris.
                                if (!targetMatchInProgress)
                                {
                                    if (!memoryBase.ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily
                                        .IsParisOrNewer())
                                    {
                                        memoryBase.SetFeedbackCancellationSensitivityAdjustment(nextMemoryEnvironment);
                                    }
                                }

                                // Pediatric environments cap certain noise reduction adjustments
                                // at position 3.
                                SetPositionLimitsForPediatricMemory(memoryBase, nextMemoryEnvironment);

                                // We have to set this here to prevent a chicken and egg problem -- Enabled has to be false before we can update Block 2 with the
                                // memory environment.
                                if (isEnabled != memoryBase.m_enabled && !isEnabled)
                                {
                                    // Disabling happens here, after the adjustments and before the
                                    // MDA write.
                                    memoryBase.SetEnabled(isEnabled);
                                }

                                // Technically this looks a little strange but until we normalize and clean up these little dependencies, it needs to be set here, prior to the setting of the MDA Memory Environment.
                                memoryBase.m_memoryEnvironment = nextMemoryEnvironment;

                                // The MDA write follows the field update, so code reacting to it
                                // sees the new environment.
                                UpdateMDA(memoryBase.MemoryIndex, nextMemoryEnvironment, (IFittingMdaV1)instrument.FittingMDA);

                                // The memory is taken out of its links for the next hook and put
                                // back afterwards only if it is still linkable.
                                bool modifierMemoryUnlinked = false;
                                if (memoryBase.ParentInstrument.Memories.LinkedMemories.Contains(memoryBase))
                                {
                                    memoryBase.ParentInstrument.Memories.LinkedMemories.Remove(memoryBase);
                                    modifierMemoryUnlinked = true;
                                }

                                // Stream boost updates are ignored while the suppression scope
                                // closes and the hook runs.
                                using (memoryBase.ParentInstrument.BeginIgnoreUpdatesToStreamBoostMemoryTransaction())
                                {
                                    // Closes the scope opened for Music with MECO suppression, and
                                    // only for that case.
                                    if (supportsMECOSuppression)
                                    {
                                        memoryBase.GetGainControlConstraintSuppressor().EndSuppressionScope();
                                    }

                                    // Runs while the memory is unlinked, so link propagation does
                                    // not mirror its changes.
                                    DoProcessingBeforeFireEnvironmentChanged(memoryBase, nextMemoryEnvironment, isBinauralOperation);
                                }

                                // A memory that no longer fits the link rules after the change
                                // stays unlinked.
                                if (modifierMemoryUnlinked)
                                {
                                    if (memoryBase.ParentInstrument.Memories.LinkedMemories.MemoryIsLinkable(memoryBase))
                                    {
                                        memoryBase.ParentInstrument.Memories.LinkedMemories.Add(memoryBase);
                                    }
                                }

                                // Only if we've changed environments do we want this to run.
                                if (environmentHasChanged)
                                {
                                    // PartiallyChanged is raised inside the transaction and before
                                    // indicators and controls refresh.
                                    memoryBase.OnMemoryEnvironmentPartiallyChanged(memoryBase, memoryBase.m_memoryEnvironment, previousMemoryEnvironment);

                                    // The naming service is optional; with none registered the
                                    // memory name is left alone.
                                    instrument.ExternalServices.GetService<IMemoryEnvironmentNamingService>()?.UpdateMemoryName(memoryBase);
                                }

                                // E2E enable adjustments are updated only outside target matching
                                // on CROS/BiCROS products.
                                if (!targetMatchInProgress && (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CrosBiCros) || instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CrosBiCrosxT) || instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CrosBiCrosxTandE2E)))
                                {
                                    memoryBase.UpdateEarToEarEnableAdjustments(instrument);
                                }

                                // The indicator hook runs even when the environment did not
                                // change.
                                memoryBase.SetIndicatorOnMemoryEnvironmentChange(memoryBase.m_memoryEnvironment, previousMemoryEnvironment);

                                // Indicators are recalculated on both sides unless target matching
                                // is in progress or the instrument suppresses this.
                                if (!targetMatchInProgress && !instrument.SynchronizeIndicatorsForMemoryChangedSuppressed)
                                {
                                    SynchronizeIndicatorsForMemoryChanged(instrument, previousMemoryEnvironment, nextMemoryEnvironment, memoryBase.MemoryIndex);
                                    // The other side uses the same from/to environments and index,
                                    // since memories correspond by index.
                                    var otherSideInstrument = instrument.GetOtherSideInstrument();
                                    if (otherSideInstrument != null)
                                    {
                                        SynchronizeIndicatorsForMemoryChanged(otherSideInstrument, previousMemoryEnvironment, nextMemoryEnvironment, memoryBase.MemoryIndex);
                                    }
                                }

                                // Volume control availability can depend on which memories are
                                // enabled, so it is refreshed after the enable changes.
                                memoryBase.ParentInstrument.VolumeControlManager.RefreshIsAnyVolumeControlEnabled();

                                // Feature hooks run after indicators and controls are current.
                                PerformFeatureMemoryEnvironmentActions(memoryBase, targetMatchInProgress);

                                // Playback configuration is asked of the instrument only when this
                                // memory reports that it needs it.
                                if (memoryBase.NeedsToBeConfiguredForIndicatorPlayback)
                                {
                                    memoryBase.ParentInstrument.ConfigureForIndicatorPlaybackIfNecessary();
                                }

                                //So no more duplicate logic across 3 Set Environmental Controllers (UI, Fitting, Virtual Instrument) 
                                if (targetMatchInProgress == false & applyAutoGainAdjust == true)
                                {
                                    // Automatic gain adjustment runs last, only outside target
                                    // matching and only when requested. The non-short-circuit &
                                    // evaluates both flags.
                                    memoryBase.AutoAdjustGainIfNecessary();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Automatic to Automatic: adjustments are already where they belong, so
                        // only the MDA is written. No Changing or PartiallyChanged is raised.
                        UpdateMDA(memoryBase.MemoryIndex, nextMemoryEnvironment, (IFittingMdaV1)instrument.FittingMDA);
                    }
                }
                finally
                {
                    // Runs in finally, so the change state ends on every path.
                    instrument.EndMemoryEnvironmentChange(memoryBase.MemoryIndex);
                    if (environmentHasChanged)
                    {
                        // Raised whenever the environment differed, even if a step above threw;
                        // handlers read the stored environment, which may still be the old one.
                        memoryBase.OnMemoryEnvironmentChanged(memoryBase, memoryBase.m_memoryEnvironment, previousMemoryEnvironment);
                    }
                }
            }

            /// <summary>
            /// When memory 0 takes a DTC response, the auto streaming memory also gets the matching
            /// stream boost.
            /// </summary>
            private static void SetStreamingMemoryIfFirstMemory(AudiologyInstrumentBase instrument, MemoryBase memoryBase, Action<IMemory> streamBoostMethod)
            {
                // Other memories do not touch the streaming memory.
                if (memoryBase.MemoryIndex == 0)
                {
                    // The first auto streaming memory found is used; with none, nothing happens.
                    var streamMemory = instrument.Memories.FirstOrDefault(m => m.IsAutoStreamingMemory);
                    if (streamMemory != null)
                    {
                        // A disabled streaming memory is first switched to MarketStreaming through
                        // the full environment setter, which runs its own command.
                        if (!streamMemory.Enabled)
                        {
                            streamMemory.MemoryEnvironment = MemoryEnvironment.MarketStreaming;
                        }
                        // The stream boost is applied after any environment change, so it is not
                        // overwritten by that change's offsets.
                        streamBoostMethod.Invoke(streamMemory);
                    }
                }
            }

            /// <summary>
            /// Recalculates indicator availability after a memory change, for products with
            /// indicator management or multi-level indicators.
            /// </summary>
            private static void SynchronizeIndicatorsForMemoryChanged(IAudiologyInstrument instrument, MemoryEnvironment fromMemoryEnvironment, MemoryEnvironment toMemoryEnvironment, int memoryIndex)
            {
                // Products with neither indicator feature skip all work.
                if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.IndicatorManagement) && !instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MultiLevelIndicators))
                {
                    return;
                }
                // Each indicator recalculates against the current pediatric group from the fitting
                // MDA.
                var currentPediatricGroup = ((IFittingMdaV1)instrument.FittingMDA).PediatricGroup;
                var indicatorDictionary = instrument.IndicatorMgr.Indicators;

                // The telephone indicator is recalculated only when either environment is
                // telephone-compatible.
                if (indicatorDictionary.ContainsKey(IndicatorID.Telephone))
                {
                    // note: we are calling this when original memory enviroment OR new memory enviroment is telephone breaking down the logic to only call when one
                    // or the other is telephone since we dont have the info when this function is called from UpdateInPron
                    if (EnumExtensions.IsTelephoneIndicatorCompatibleEnvironment(fromMemoryEnvironment) || EnumExtensions.IsTelephoneIndicatorCompatibleEnvironment(toMemoryEnvironment))
                    {
                        ((IndicatorBase)indicatorDictionary[IndicatorID.Telephone]).CalculateAvailableStateAndEnabledPosition(currentPediatricGroup);
                    }
                }
                // Memory change and CROS stream start/stop indicators are recalculated on every
                // change.
                if (indicatorDictionary.ContainsKey(IndicatorID.MemChange))
                {
                    ((IndicatorBase)indicatorDictionary[IndicatorID.MemChange]).CalculateAvailableStateAndEnabledPosition(currentPediatricGroup);
                }
                if (indicatorDictionary.ContainsKey(IndicatorID.CrosStreamStart))
                {
                    ((IndicatorBase)indicatorDictionary[IndicatorID.CrosStreamStart]).CalculateAvailableStateAndEnabledPosition(currentPediatricGroup);
                }
                if (indicatorDictionary.ContainsKey(IndicatorID.CrosStreamStop))
                {
                    ((IndicatorBase)indicatorDictionary[IndicatorID.CrosStreamStop]).CalculateAvailableStateAndEnabledPosition(currentPediatricGroup);
                }

                // Memory indexes 4 and above skip the per-memory indicators; all four memory
                // indicators are recalculated for index 0 to 3.
                if (memoryIndex < 4)    // Indicators only support 4 memories
                {
                    IndicatorID[] enumArray = { IndicatorID.Memory1, IndicatorID.Memory2, IndicatorID.Memory3, IndicatorID.Memory4 };
                    foreach (var indicatorID in enumArray)
                    {
                        if (indicatorDictionary.ContainsKey(indicatorID))
                        {
                            // True for memory indicators of Telephone type, despite the variable's
                            // name.
                            bool isTelephoneMemoryIndicatorAndNotTelephoneEnvironment = (indicatorDictionary[indicatorID] is IMemoryIndicator) && ((IMemoryIndicator)indicatorDictionary[indicatorID]).MemoryIndicatorType == MemoryIndicatorType.Telephone;
                            // Non-telephone indicators always recalculate; telephone-type ones
                            // only when either environment is telephone-compatible.
                            if (!isTelephoneMemoryIndicatorAndNotTelephoneEnvironment || EnumExtensions.IsTelephoneIndicatorCompatibleEnvironment(fromMemoryEnvironment) || EnumExtensions.IsTelephoneIndicatorCompatibleEnvironment(toMemoryEnvironment))
                            {
                                ((IndicatorBase)indicatorDictionary[indicatorID]).CalculateAvailableStateAndEnabledPosition(currentPediatricGroup);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Forwards to the memory's protected hook, which the nested command can reach.
            /// </summary>
            private void PerformFeatureMemoryEnvironmentActions(MemoryBase memoryBase, bool isTargetMatch)
            {
                // Some memory sub-types and custom features have more actions that need to happen as the memory is configured.  This method
                // calls a protected virtual pass-through to the MemoryBase to facilitate this.
                memoryBase.PerformFeatureMemoryEnvironmentActions(isTargetMatch);
            }

            /// <summary>
            /// Sets FeedbackCancellation for Music environments. Music MECO takes priority, then
            /// the memory's own feedback state, then the star memory's value.
            /// </summary>
            protected virtual void SetFBCAdjustmentForMusicMemory(MemoryBase memoryBase, IAudiologyInstrument instrument, MemoryEnvironment memoryEnvironment)
            {
                // This makes any environment OTHER than music not apply.
                if (!memoryBase.IsMusicMemoryEnvironment(memoryEnvironment))
                {
                    return;
                }

                // Music MECO supports FBC off.
                if (memoryBase.IsMusicMECOMemory())
                {
                    // Music MECO forces position 1.
                    memoryBase.Adjustments["FeedbackCancellation"].Position = 1;
                    return;
                }

                // If we're a Feedback Eliminating memory, use that setting instead of that of the Star memory.
                if (memoryBase.FeedbackCancellationState == FeedbackCancellationState.Feedback)
                {
                    // A memory in the Feedback state uses position 2 instead of copying from the
                    // star memory.
                    memoryBase.Adjustments["FeedbackCancellation"].Position = 2;
                    return;
                }

                // Otherwise take the setting from the star memory.
                var starMemory = instrument.GetMemory(memoryBase.FindStarNormalMemoryIndex());

                // If this is the star memory, use the next one.
                if (memoryBase.MemoryIndex == starMemory.MemoryIndex)
                {
                    // When this memory is the star one, the next star memory after it is used. If
                    // there is none, FindStarNormalMemoryIndex throws.
                    starMemory = instrument.GetMemory(memoryBase.FindStarNormalMemoryIndex(memoryBase.MemoryIndex + 1));
                }

                // The star memory's position is copied unchanged.
                memoryBase.Adjustments["FeedbackCancellation"].Position = starMemory.Adjustments["FeedbackCancellation"].Position;
            }

            /// <summary>
            /// Caps eight noise and reduction adjustments in the Pediatric environment; other
            /// environments leave them alone.
            /// </summary>
            protected virtual void SetPositionLimitsForPediatricMemory(IMemory memory, MemoryEnvironment memoryEnvironment)
            {
                // For the pediatric memory, limit these positions to 3.
                if (memoryEnvironment == MemoryEnvironment.Pediatric)
                {
                    // Missing adjustments are passed as null and skipped by the limiter.
                    LimitPediatricPosition(memory.Adjustments[NAME_OTHERSPEECHGAINREDUCTION]);
                    LimitPediatricPosition(memory.Adjustments[NAME_NOISEONLYGAINREDUCTION]);
                    LimitPediatricPosition(memory.Adjustments[NAME_WINDNOISEGAINREDUCTION]);
                    LimitPediatricPosition(memory.Adjustments[NAME_MACHINENOISEGAINREDUCTION]);
                    LimitPediatricPosition(memory.Adjustments[NAME_SINGLEMICNOISEREDUCTION]);
                    LimitPediatricPosition(memory.Adjustments[NAME_MONAURAL_NOISE_REDUCTION]);
                    LimitPediatricPosition(memory.Adjustments["BinauralNoiseReductionEnabled"]);
                    LimitPediatricPosition(memory.Adjustments["TransientNoiseReduction"]);
                }
            }

            /// <summary>
            /// Lowers positions above 3 to 3 and leaves 3 or less untouched. For example, position
            /// 5 becomes 3 and position 2 stays 2.
            /// </summary>
            protected virtual void LimitPediatricPosition(IAdjustment adjustment)
            {
                if (adjustment != null && adjustment.Position > 3)
                {
                    adjustment.Position = 3;
                }
            }
        }
    }
}
