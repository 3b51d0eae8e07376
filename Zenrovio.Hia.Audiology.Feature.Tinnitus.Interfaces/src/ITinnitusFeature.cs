using Zenrovio.Hia.Audiology.Feature;
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces
{
    /// <summary>
    /// Raised by the MinimumDetectionLevelChanged and MinimumMaskingLevelChanged events so
    /// listeners can refresh just the one band that changed.
    /// </summary>
    public class TinnitusWizardLevelChangedArgs : EventArgs
    {
        /// <summary>
        /// The frequency band whose detection or masking level changed, in the same band numbering
        /// used by the SetMinimum... methods.
        /// </summary>
        public int BandIndex { get; }

        /// <summary>
        /// The band index is stored as given, with no range check against BandCount.
        /// </summary>
        public TinnitusWizardLevelChangedArgs(int bandIndex)
        {
            BandIndex = bandIndex;
        }
    }

    /// <summary>
    /// Interface to control access to tinnitus feature application logic
    /// </summary>
    public interface ITinnitusFeature : IFeature
    {
        /// <summary>
        /// Each controller is addressed per memory, and the band controller also per band, so
        /// callers must pass indexes valid for the current device.
        /// </summary>
        ITinnitusBandController GetBandController(int memoryIndex, int bandIndex);
        ITinnitusFluctuationController GetFluctuationController(int memoryIndex);
        ITinnitusMemoryController GetMemoryController(int memoryIndex);
        /// <summary>
        /// The user level and on-demand controllers take no memory index, so their settings apply
        /// across all memories.
        /// </summary>
        ITinnitusUserLevelControl GetUserLevelController();
        ITinnitusT2OnDemandControl GetT2OnDemandController();

        /// <summary>
        /// Mutes all memories that have tinnitus enabled on them.
        /// </summary>
        void Mute();

        /// <summary>
        /// Unmutes all memories that have tinnitus enabled on them.
        /// </summary>
        void Unmute();

        /// <summary>
        /// Returns true if the tinnitus feature is in a muted state.
        /// </summary>
        bool IsMuted { get; }

        /// <summary>
        /// Turns tinnitus off for a hearing aid test, kept apart from Mute and Unmute.
        /// </summary>
        void TurnOffForHearingAidTest();
        bool IsAllowedForPediatric { get; }

        /// <summary>
        /// Tinnitus stays disabled until the returned object is disposed, so wrap it in a using
        /// block and the feature is restored on every exit path.
        /// </summary>
        IDisposable CreateDisableForFeedbackCancellerInitTransaction();

        /// <summary>
        /// True while a feedback canceller init transaction is still open and keeping tinnitus
        /// disabled.
        /// </summary>
        bool DisabledPendingFeedbackCancellerInitTransactionComplete { get; }

        /// <summary>
        /// Same pattern as the feedback canceller transaction: disposing the returned object ends
        /// the disable.
        /// </summary>
        IDisposable CreateDisableForAdvancedRealEarTransaction();

        /// <summary>
        /// True while an advanced real-ear transaction is still open and keeping tinnitus disabled.
        /// </summary>
        bool DisabledPendingAdvancedRealEarTransactionComplete { get; }

        /// <summary>
        /// Indexes of memories whose tinnitus settings are linked together.
        /// </summary>
        IEnumerable<int> TinnitusLinkedMemories { get; }

        int BandCount { get; }

        /// <summary>
        /// Channel count for each frequency group, where a group gathers the bands of one centre
        /// frequency.
        /// </summary>
        List<int> ChannelsPerGroup { get; }

        /// <summary>
        /// Gets TRUE if any memory has tinnitus enabled, FALSE if no memories have tinnitus enabled.
        /// </summary>
        bool IsAnyMemorySetToTinnitus { get; }

        /// <summary>
        /// Returns whether the copy took place, so a false result must be handled by the caller.
        /// </summary>
        bool CopyTinnitusSettingsFromMemoryToMemory(int sourceIndex, int destinationIndex);

        /// <summary>
        /// Gets whether the device supports muting the microphones with tinnitus stimulation.
        /// </summary>
        bool IsTinnitusMicMuteSupported { get; }

        ITinnitusStimulusShapeController GetStimulusShapeController(int memoryIndex);


        /// <summary>
        /// Gets a collection of minimum detection levels.
        /// </summary>
        /// <returns>A collection of minimum levels.</returns>
        IEnumerable<double> GetMinimumDetectionLevels();

        /// <summary>
        /// Sets the level of MDL per band index.
        /// </summary>
        /// <param name="bandIndex">The frequency band index to set the MDL on.</param>
        /// <param name="acousticLevelAs2CC">The acoustic level in dB in a 2cc coupler.</param>
        void SetMinimumDetectionLevel(int bandIndex, double acousticLevelAs2CC);

        /// <summary>
        /// Sets the default level of MDL per band index.
        /// </summary>
        /// <param name="bandIndex">The frequency band index to set the MDL on.</param>
        void SetDefaultMinimumDetectionLevel(int bandIndex);

        /// <summary>
        ///  Sets the actual minimum detection level on the firmware.
        /// </summary>
        /// <param name="bandIndex">The band to set the minimum detection level for.</param>
        /// <param name="acousticLevel">The acoustic level in db.</param>
        void SetActualMinimumDetectionLevel(int bandIndex, double acousticLevel);

        /// <summary>
        /// Gets a collection of minimum masking levels.
        /// </summary>
        /// <returns>A collection of minimum levels.</returns>
        IEnumerable<double> GetMinimumMaskingLevels();

        /// <summary>
        /// Sets the level of MML per band index.
        /// </summary>
        /// <param name="bandIndex">The frequency band index to set the MML on.</param>
        /// <param name="acousticLevelAs2CC">The acoustic level in dB in a 2cc coupler.</param>
        void SetMinimumMaskingLevel(int bandIndex, double acousticLevelAs2CC);

        /// <summary>
        ///  Sets the actual minimum masking level on the firmware.
        /// </summary>
        /// <param name="bandIndex">The band to set the minimum masking level for.</param>
        /// <param name="acousticLevel">The acoustic level in db.</param>
        void SetActualMinimumMaskingLevel(int bandIndex, double acousticLevel);

        /// <summary>
        /// Sets whether or not to show the warning in wizard that we were not able to find masking level.
        /// </summary>
        void SetCouldNotTestMaskingLevelForBand(int bandIndex);

        /// <summary>
        /// Gets whether or not to show the warning in wizard that we were not able to find masking level.
        /// </summary>
        IEnumerable<bool> GetCouldNotTestMaskingLevelPerBand();

        /// <summary>
        /// Sets the default level of MML per band index.
        /// </summary>
        void SetDefaultMinimumMaskingLevel(int bandIndex);

        /// <summary>
        /// Event that is triggered when the MDL changes in the tinnitus wizard.
        /// </summary>
        event EventHandler<TinnitusWizardLevelChangedArgs> MinimumDetectionLevelChanged;

        /// <summary>
        /// Event that is triggered when the MML changes in the tinnitus wizard.
        /// </summary>
        event EventHandler<TinnitusWizardLevelChangedArgs> MinimumMaskingLevelChanged;

        /// <summary>
        /// Returns whether the user is a first time wizard user or returning.  Determines if a
        /// message about how to use the tinnitus wizard should be displayed.
        /// </summary>
        bool HasTinnitusWizardBeenRun { get; }

        /// <summary>
        /// Updates all the stimulus shape options.
        /// </summary>
        /// <param name="memoryIndex">Index into the memory file.</param>
        void UpdateStimulusShapeOptions(int memoryIndex);

        /// <summary>
        /// The ForceBandAdjustments methods replace the per-band levels of one memory with a target
        /// shape, so any manual band changes in that memory are overwritten.
        /// </summary>
        void ForceBandAdjustmentsToAudiogramShapedLevels(int memoryIndex, bool applyCorrectionToAudiogramShaped);
        void ForceBandAdjustmentsToCustomShapedLevels(int memoryIndex);
        void ForceBandAdjustmentsToMinimumDetectionLevels(int memoryIndex);

        /// <summary>
        /// Mutes specific frequency band levels for the a given memory.
        /// </summary>
        void MuteSelectedBandAdjustments(int memoryIndex, IEnumerable<int> activeBandIndexes);

        /// <summary>
        /// Callers should check this before choosing the custom shape through
        /// ForceBandAdjustmentsToCustomShapedLevels.
        /// </summary>
        bool CanSetCustomShapedStimulus { get; }

        /// <summary>
        /// Returns a dictionary that links the CF index per group (would be 0-4 for a device with 5 CF's) to the channel index in the memory file
        /// </summary>
        Dictionary<int, List<int>> GetBandIndexesPerGroup();

        /// <summary>
        /// This will return a list of group indexes that have gone through the mask band wizard (which corresponds to the MML gathering) as requested by the device's requirements.
        /// </summary>
        IEnumerable<int> GetFrequencyGroupsWithAcceptableCustomMeasurements();
    }
}
