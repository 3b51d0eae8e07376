using System;
using System.Collections.Generic;
using System.Reflection;

using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Members stay hidden unless marked one by one, which is why each event below carries its own
    /// attribute.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public interface IMemory
    {
        /// <summary>
        /// This event will get triggered whenever the enabled property gets changed.
        /// </summary>
        [Obfuscation(Exclude = true)]
        event EventHandler EnabledChanged;

        /// <summary>
        /// This event will get triggered when environment is being changing.
        /// </summary>
        [Obfuscation(Exclude = true)]
        event MemoryEnvironmentChangeEventHandler MemoryEnvironmentChanging;

        /// <summary>
        /// This event will get triggered when at least one matching memory environment change has occurred. The new signature may be only partially adjusted to address the memory environment.
        /// </summary>
        [Obfuscation(Exclude = true)]
        event MemoryEnvironmentChangeEventHandler MemoryEnvironmentPartiallyChanged;

        /// <summary>
        /// This event will get triggered when environment has been changed.
        /// </summary>
        [Obfuscation(Exclude = true)]
        event MemoryEnvironmentChangeEventHandler MemoryEnvironmentChanged;

        /// <summary>
        /// This event will get triggered when Feedback Cancellation State changed.
        /// </summary>
        [Obfuscation(Exclude = true)]
        event EventHandler FeedbackCancellationStateChanged;

        /// <summary>
        /// This event will get triggered when the directivity indexes have changed.
        /// </summary>
        [Obfuscation(Exclude = true)]
        event EventHandler DirectivityIndexesChanged;

        /// <summary>
        /// this property should indicate if the memory is enabled or not
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// this property should indicate if the memory is visible or now
        /// </summary>
        bool Visible { get; }

        /// <summary>
        /// return the index of this memory, indicating its position in memory storage
        /// </summary>
        int MemoryIndex { get; }

        /// <summary>
        /// Gets or Sets the memory environment.
        /// </summary>
        MemoryEnvironment MemoryEnvironment { get; set; }

        /// <summary>
        /// Gets the memory environment type.
        /// </summary>
        MemoryEnvironmentType MemoryEnvironmentType { get; }

        /// <summary>
        /// This property, on setting,  allows different memories to be target matched to a given memory environment.  The current memory environment will not be overwritten.  This
        /// property, on getting, returns the Target memory environment to be applied when the memory is next set visible.  For some memories, this target memory environment will
        /// not be applied if the memory's environment portion is set by the binaural operation code in the model.  Memory 1 is the only memory which has dual behavior.  For Memory 1,
        /// the target environment can be set at any time, because the memories are not binaural matched to/with each other.
        /// </summary>
        MemoryEnvironment TargetMemoryEnvironment { get; set; }

        /// <summary>
        /// The purpose of this function is to create a memory environment set with all false flags
        /// </summary>
        void CreateInitialMemoryEnvironmentState();

        /// <summary>
        /// EnsureValid related methods make sure a requested environmental change is valid for the memory
        /// in question.
        /// </summary>
        /// <param name="environment"></param>
        /// <returns></returns>
        MemoryEnvironment EnsureValidMemoryEnvironment(MemoryEnvironment environment);

        /// <summary>
        /// Gets the directivity index for this memory.
        /// </summary>
        double DirectivityIndexKeymar { get; }

        /// <summary>
        /// Gets the directivity index of the free field for this memory.
        /// </summary>
        double DirectivityIndexFreefield { get; }

        /// <summary>
        /// The audiology instrument that this memory belongs to.
        /// </summary>
        IAudiologyInstrument ParentInstrument { get; }

        /// <summary>
        /// Gets the channels of this memory.
        /// </summary>
        Channels Channels { get; }

        /// <summary>
        /// Collection of Memory adjustments for this memory
        /// </summary>
        MemoryAdjustments Adjustments { get; }

        /// <summary>
        /// Collection of MultiAdjustments (MEPC adjustments) for this memory.
        /// </summary>
        MultiAdjustments MultiAdjustments { get; }

        /// <summary>
        /// The Bands collection that contains the bands used to build this memory's response curve.
        /// Gets the collection of bands for this memory.
        /// </summary>
        /// <returns>The collection of Bands for this memory.</returns>
        Bands Bands { get; }

        /// <summary>
        /// The frequency translation settings that apply to this memory.
        /// </summary>
        IFrequencyTranslation FrequencyTranslation { get; }

        /// <summary>
        /// Reserve gain kept above the programmed level for the virtual volume control of this
        /// memory.
        /// </summary>
        float VirtualVolumeControlReserveGain { get; }

        /// <summary>
        /// Text form of the memory's current settings.
        /// </summary>
        string CurrentSettings { get; }


        /// <summary>
        /// If DFC is enabled on the device, this returns the state of DFC,
        /// otherwise NA. Correct FeedbackCancellationState state is restored after 
        /// static program or in case of exception. For that reason, this property 
        /// can not be set to NA. 
        /// </summary>
        FeedbackCancellationState FeedbackCancellationState { get; }

        /// <summary>
        /// Copies this memory into the memory at the given index on the same instrument.
        /// </summary>
        void CopyTo(int destMemory);
        /// <summary>
        /// Copies parameters into the memory at the given index. The extra parameter states are
        /// carried along with the copied ones.
        /// </summary>
        void CopyParametersTo(int destMemory, IEnumerable<ParameterState> additionalParameters);
        /// <summary>
        /// Non-acoustic and acoustic parameters come in separate sets. A null music or tinnitus
        /// shape position means no position is given.
        /// </summary>
        void LoadParameters(IEnumerable<ParameterState> nonAcousticParametersToLoad, IEnumerable<ParameterState> acousticParametersToLoad, int? musicPosition, int? tinnitusShapePosition);
        /// <summary>
        /// The shorter overloads give the same operation with fewer options stated by the caller.
        /// </summary>
        void SetEnvironment(MemoryEnvironment memoryEnvironment, int sourceMemoryIndex);
        /// <summary>
        /// When targetMatch is true, the environment is set as a target match rather than a direct
        /// change.
        /// </summary>
        void SetEnvironment(MemoryEnvironment memoryEnvironment, int sourceMemoryIndex, bool targetMatch);
        /// <summary>
        /// isBinauralOperation marks a change driven by the paired instrument.
        /// </summary>
        void SetEnvironment(MemoryEnvironment memoryEnvironment, int sourceMemoryIndex, bool targetMatch, bool isBinauralOperation);
        /// <summary>
        /// applyAutoGainAdjust decides whether gain is auto-adjusted as part of the environment
        /// change.
        /// </summary>
        void SetEnvironment(MemoryEnvironment memoryEnvironment, int sourceMemoryIndex, bool targetMatch, bool isBinauralOperation, bool applyAutoGainAdjust);
        /// <summary>
        /// Tests the given environment, which need not be the current one.
        /// </summary>
        bool IsMusicMemoryEnvironment(MemoryEnvironment memoryEnvironment);
        /// <summary>
        /// Moves this memory to the memory at the given index.
        /// </summary>
        void MoveTo(int destMemory);
        /// <summary>
        /// The destination memory belongs to a different instrument.
        /// </summary>
        void CopyToExternalInstrument(IMemory destMemory);

        /// <summary>
        /// Retrieves the current memory environment name.
        /// </summary>
        string CurrentEnvironmentName { get; }

        /// <summary>
        /// this function should return the environment list, including the defeat position. The provided string
        /// should just be the environment name and not be tha actual env list output
        /// </summary>
        /// <returns></returns>
        EnvironmentItem[] GetEnvironmentList();

        /// <summary>
        /// This function gets the list of adjustments that may be applied to the EasyAS digital model.
        /// </summary>
        /// <returns></returns>
        IAdjustment[] GetSupportedAcousticSignatureAdjustments();
        /// <summary>
        /// True when this memory exposes a kneepoint adjustment.
        /// </summary>
        bool SupportsKneepoint();

        /// <summary>
        /// Retrieves the SelfLearning object for this memory, if SelfLearning is supported.
        /// Setting this property allows you to override the default object.
        /// </summary>
        ISelfLearning SelfLearning { get; set; }

        /// <summary>
        /// Thresholds are taken from the given environment, which need not be the current one.
        /// </summary>
        void UpdateThresholds(MemoryEnvironment memoryEnvironment);
        /// <summary>
        /// Brings the thresholds back in line with the memory's current state.
        /// </summary>
        void CorrectThresholds();

        /// <summary>
        /// this function should return whether an alert is active on the memory it is executed on.
        /// </summary>
        /// <param name="alert">the alert to determine state of</param>
        /// <returns>whether the specified alert is active</returns>
        bool MemoryHasAlert(MemoryAlert alert);

        /// <summary>
        /// Determines if the memory is a Custom memory
        /// Custom memories are created by taking an existing memory 
        /// and changing one of the adjustments in the "Snapshot".
        /// </summary>
        bool IsCustomMemory { get; }

        /// <summary>
        /// Determines if a custom memory has been loaded with user settings.  This can also be 
        /// understood as loaded with user changes applied.
        /// </summary>
        bool IsCustomMemoryLoadedWithUserSettings { get; set; }

        /// <summary>
        /// Determines if the memory is configured for AutoStreaming.
        /// Auto Streaming memories are Wireless memories that are configured with
        /// a memory level control applied, to only route the AutoStreaming transmitter.
        /// </summary>
        bool IsAutoStreamingMemory { get; }

        /// <summary>
        /// Checks if this memory is a music Minimize E2E Capture (MEPC/MECO) memory.
        /// </summary>
        /// <returns>True if this is a music MEPC/MECO memory.  False otherwise</returns>
        bool IsMusicMECOMemory();

        /// <summary>
        /// Check if the memory is set to one of the steamer configurations
        /// </summary>
        /// <returns>True if the memory is configured to receive E2E Audio phone stream.  False otherwise</returns>
        bool IsSetToE2EPhoneStreamingConfiguration();

        /// <summary>
        /// Gets a Suppressor that will release the GainControlConstraint when it is disposed.
        /// </summary>
        /// <returns></returns>
        IGainControlConstraintSuppressor GetGainControlConstraintSuppressor();

        /// <summary>
        /// Property to use for entities that use IGainControlConstraintSuppressor.
        /// DoGainTargetsNeedUpdate becomes true when a GainControlVisistor has been scheduled to apply its updates to MECO gain targets.  
        /// Candidates for updates are dependent on your use case and could include:
        ///     The Auto Streaming Minimize E2E Capture adjustment
        ///     The Music Minimize E2E Capture adjustment
        ///     The Spice Minimize E2E Capture adjustment.
        /// The presence of the Gain Control Constraint can affect the accuracy of the result of sending the memory to the firmware.
        /// Since gain targets are a heavy-weight operation, it is desirable to prevent operations that are guaranteed to be overwritten.
        /// </summary>
        bool DoGainTargetsNeedUpdate { get; set; }

        /// <summary>
        /// Synchronous update method that forces internal dependency(ies) to update.  
        /// Generally, IGainControlConstraintSuppressors should gate against guaranteed-to-be-immutable updates.
        /// </summary>
        void UpdateMusicMECOGainTargets();

        /// <summary>
        /// Gets the memory's best fit group, or null if there isn't one.
        /// </summary>
        /// <param name="isTargetMatch">True if the memory's target memory environment should be used, false to use the current memory environment.</param>
        /// <returns>The memory's best fit group.</returns>
        BestFitGroup GetBestFitGroup(bool isTargetMatch);

        /// <summary>
        /// Applies the adjacent channel constraint to each adjustment in the memory
        /// without changing the buffer.
        /// 
        /// This method is to be used when creating a new memory
        /// or when transitioning between single and dual MECO memories
        /// to expose the user preferred state of other applicable adjustments
        /// defined by the regulator and constrained to the [intentionally] limited,
        /// reliable, and recommended state of Music Minimize E2E Capture.
        /// 
        /// This method is intended to remain unrecorded as an adjustment will be recorded in the user intent.
        /// </summary>
        void ApplyAdjacentChannelConstraint();

        /// <summary>
        /// Determines if target matching has completed on this memory.
        /// </summary>
        /// <param name="targetMemoryEnvironment">The target environment to compare against.</param>
        /// <returns>True if the current memory position is the same as the position for the given memory environment</returns>
        bool IsTargetMatchedOnSetEnvironment(MemoryEnvironment targetMemoryEnvironment);

        /// <summary>
        /// External, synchronous forced update of the Gain Control and FBC constraints in the memory if a matrix change is targeted.
        /// This is a workaround to update gain targets on adjustments that are not listening for environment changes.
        /// </summary>
        void MatrixChangeRefresh();

        /// <summary>
        /// Clears the cached data of this memory.
        /// </summary>
        void ClearDataCache();

        /// <summary>
        /// Gets or sets the mic mode of this memory.
        /// </summary>
        MicMode MicMode { get; set; }

        /// <summary>
        /// Indicates whether or not tinnitus is enabled for this memory.
        /// </summary>
        /// <returns>Whether or not tinnitus is enabled for this memory</returns>
        bool IsTinnitusEnabled { get; }

        /// <summary>
        /// Gets the directionality manager.
        /// </summary>
        IDirectionalityManager DirectionalityManager { get; }

        /// <summary>
        /// Configures the Memory for Indicator Playback
        /// </summary>
        void ConfigureForIndicatorPlayback();

        /// <summary>
        /// Memory Property to determine if the memory needs to be configured for Indicator Playback
        /// </summary>
        bool NeedsToBeConfiguredForIndicatorPlayback { get; }

        /// <summary>
        /// Auto-adjusts gain to account for incoming audio streaming. Does nothing if not applicable.
        /// </summary>
        void AutoAdjustGainIfNecessary();

        /// <summary>
        /// Reduce feedback using FBC mid-frequency management
        /// </summary>
        /// <returns>false if FBC mid-frequency management can not be applied</returns>
        bool ReduceFeedbackUsingFBCMidFrequencyManagement();

        /// <summary>
        /// Get a tuple where Item1 is the lowest frequency of FBC mid frequency management and Item2 is the upper.
        /// </summary>
        /// <returns></returns>
        (int, int) GetMidFrequencyManagementFrequencyRange();
    }
}
