using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Feature.Common;

namespace Zenrovio.Hia.Audiology.InternalProviders
{
    public interface IInstrumentTinnitusProvider : IAudiologyProvider
    {
        /// <summary>
        /// Gets the number of bands on the instrument
        /// </summary>
        int BandCount { get; }

        /// <summary>
        /// Gets the list of channels per group
        /// </summary>
        List<int> ChannelsPerGroup { get; }

        /// <summary>
        /// Determines whether any memory is from the tinnitus environment.
        /// 
        /// Both of the tinnitus adjustments have to be checked (stream state and environment id)
        /// because the memory may be checked for the full state tinnitus adjustment. 
        /// In this circumstance the compiled matrix file will cause the memory environment to be azimuth
        /// and the memory page id will be tinnitus.
        /// </summary>
        bool IsAnyMemorySetToTinnitus { get; }

        /// <summary>
        /// Enable and disable act on whether the stimulus plays in a memory; availability, handled
        /// by the Make methods, is kept as a separate state.
        /// </summary>
        void DisableTinnitusStimulus(int memoryIndex);

        void EnableTinnitusStimulus(int memoryIndex);

        bool IsTinnitusStimulusEnabled(int memoryIndex);

        bool IsTinnitusStimulusAvailable(int memoryIndex);

        void MakeTinnitusStimulusAvailable(int memoryIndex);

        void MakeTinnitusStimulusUnavailable(int memoryIndex);

        /// <summary>
        /// Raised with the affected memory index when a memory's stimulus enabled state changes.
        /// </summary>
        event EventHandler<HearingAidMemoryEventArgs> StimulusEnabledChanged;

        void SetTinnitusToDefaultSettings(int memoryIndex);

        void MuteTinnitusStimulus();

        void UnmuteTinnitusStimulus();

        bool IsTinnitusMuted { get; }

        int GetStimulusDisplayFrequency(int memoryIndex, int bandIndex);

        double GetStimulusHighFrequency(int memoryIndex, int bandIndex);

        double GetStimulusLowFrequency(int memoryIndex, int bandIndex);

        /// <summary>
        /// Stepping changes the level of a single band in one memory; check IsStimulusLevelMax and
        /// IsStimulusLevelMin first to find the range limits.
        /// </summary>
        void IncrementStimulusLevel(int memoryIndex, int bandIndex);

        void DecrementStimulusLevel(int memoryIndex, int bandIndex);

        bool IsStimulusLevelMax(int memoryIndex, int bandIndex);

        bool IsStimulusLevelMin(int memoryIndex, int bandIndex);

        /// <summary>
        /// The optional RECD curve is null by default; the level is then worked out without one.
        /// </summary>
        double GetStimulusLevel(int memoryIndex, int bandIndex, Curve recdCurve = null);

        double GetStimulusLevelFromAdjustment(int memoryIndex, int bandIndex, Curve recdCurve = null);

        double GetStimulusLevelAs2cc(int memoryIndex, int bandIndex);

        double GetStimulusLevelAsDigitalValue(int memoryIndex, int bandIndex);

        double GetOverallNoiseLevel(int memoryIndex);

        SortedList<int, double> GetStimulusLevels(int memoryIndex);

        /// <summary>
        /// The fluctuation members take an underscored memory index, but it is the same zero-based
        /// memory index used elsewhere.
        /// </summary>
        bool IsFluctuationEnabled(int _memoryIndex);
        void EnableFluctuationAdjustment(int _memoryIndex);
        void DisableFluctuationAdjustment(int _memoryIndex);
        void TurnOffFluctuation(int memoryIndex);

        /// <summary>
        /// Tells the instrument to respond to adjustment changes to the tinnitus levels
        /// on a per band basis.
        /// </summary>
        /// <param name="_memoryIndex"></param>
        void EnableStimulusLevelAdjustment(int _memoryIndex);
        /// <summary>
        /// Tells the instrument to disregard adjustment changes to the tinnitus levels on 
        /// a per band basis and instead respond
        /// only to changes in the audiogram shape adjustment.  (default)
        /// </summary>
        /// <param name="_memoryIndex"></param>
        void DisableStimulusLevelAdjustment(int _memoryIndex);

        bool IsBandEnabled(int memoryIndex, int bandIndex);
        void EnableBandAdjustments(int memoryIndex);
        void DisableBandAdjustments(int memoryIndex);
        /// <summary>
        /// Unlike the other members, this takes a band frequency rather than a band index, and
        /// applies a dB offset to the given instrument object.
        /// </summary>
        void OffsetTinnitusLevelForSpecificBandInInstrument(int bandFrequency, double dBOffset, int memoryIndex, object instrumentToModify);


        IEnumerable<AudiologyAdjustmentOption> GetFluctuationOptions(int memoryIndex);
        AudiologyAdjustmentOption GetSelectedFluctuationOption(int _memoryIndex);
        void SetSelectedFluctuationOption(int _memoryIndex, AudiologyAdjustmentOption option);

        /// <summary>
        /// By default the adjustment positions are not forced to refresh, and the correction is
        /// applied to audiogram-shaped levels.
        /// </summary>
        void SetDefaultBandLevels(int memoryIndex, TinnitusStimulusShape tinnitusStimulusShape, bool forceAdjustmentPositionRefresh = false, bool applyCorrectionToAudiogramShaped = true);

        void MuteSelectedBandAdjustments(int memoryIndex, IEnumerable<int> activeBandIndexes);

        int GetCurrentReserveOutputLevel();

        event EventHandler ModelChangedEvent;

        void SyncMemoryAdjustments(int memoryIndex, bool isTrusted);

        /// <summary>
        /// Raised when a reserve output change moves a band level; the args carry the level and the
        /// adjustment position from before and after the change.
        /// </summary>
        event EventHandler<StimulusLevelDeltaEventArgs> StimulusLevelChangedDueToReserveOutputPush;


        /// <summary>
        /// The adjustment position is an integer step, kept apart from the level in dB returned by
        /// GetStimulusLevel.
        /// </summary>
        int GetStimulusLevelPosition(int memoryIndex, int bandIndex);

        void SetStimulusLevelPosition(int memoryIndex, int bandIndex, int value);

        event EventHandler<TinnitusBandEventArgs> TinnitusBandEnabledChanged;

        void SyncMemories(int _memoryIndex);

        void RespondToInstrumentMatrixChange();

        void EnableTinnitusMuteMicAdjustment(int memoryIndex);

        void DisableTinnitusMuteMicAdjustment(int memoryIndex);

        void MuteTinnitusMic(int memoryIndex);

        void UnmuteTinnitusMic(int memoryIndex);

        bool IsTinnitusMicMuted(int memoryIndex);

        bool IsTinnitusMicMuteSupported { get; }

        void UpdateTinnitusIndicators(bool isChangingInstrumentStimulusState);

        bool IsTinnitusStimulusShapeSupported { get; }

        bool IsStimulusShapeEnabled(int memoryIndex);

        IEnumerable<AudiologyAdjustmentOption> GetStimulusShapeOptions(int memoryIndex);

        AudiologyAdjustmentOption GetSelectedStimulusShapeOption(int memoryIndex);

        void SetSelectedStimulusShapeOption(int memoryIndex, AudiologyAdjustmentOption option);

        void EnableStimulusShapeAdjustment(int memoryIndex);

        void DisableStimulusShapeAdjustment(int memoryIndex);

        /// <summary>
        /// Levels are returned one per band; force2cc asks for 2cc values. The setters take 2cc,
        /// while the Actual setters take the raw acoustic level.
        /// </summary>
        IEnumerable<double> GetMinimumDetectionLevels(bool force2cc = false);

        void SetMinimumDetectionLevel(int bandIndex, double acousticLevelAs2cc);

        void SetActualMinimumDetectionLevel(int bandIndex, double acousticLevel);

        void SetDefaultMinimumDetectionLevel(int bandIndex);

        IEnumerable<double> GetMinimumMaskingLevels(bool force2cc = false);

        void SetMinimumMaskingLevel(int bandIndex, double acousticLevelAs2cc);

        void SetDefaultMinimumMaskingLevel(int bandIndex);

        void SetActualMinimumMaskingLevel(int bandIndex, double acousticLevel);

        bool HasTinnitusWizardBeenRun { get; }

        void UpdateStimulusShapeOptions(int memoryIndex);

        bool CanSetCustomShapedStimulus { get; }

        IEnumerable<int> GetFrequencyGroupsWithAcceptableCustomMeasurements();

        IEnumerable<bool> GetCouldNotTestMaskingLevelPerBand();

        void SetCouldNotTestMaskingLevelForBand(int bandIndex);

        /// <summary>
        /// Maps each frequency group to the band indexes it holds, the same grouping that
        /// ChannelsPerGroup counts.
        /// </summary>
        Dictionary<int,List<int>> GetBandIndexesPerGroup();

        void ForceBandAdjustmentsToMinimumDetectionLevels(int memoryIndex);
        
    }
}
