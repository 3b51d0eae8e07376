using System;
using Zenrovio.Framework;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Exposes additional wrappers on top of the base fitting mda that were 
    /// present in V1.
    /// </summary>
	public interface IFittingMdaV1 : IFittingMda, Zenrovio.Hia.IManufacturerDataArea
	{

		/// <summary>
		/// Each audiogram component records its own source, so thresholds, UCL and BCL can come
		/// from different places.
		/// </summary>
		AudiogramSource AudiogramThresholdSource { get; set; }

		AudiogramSource AudiogramUCLSource { get; set; }

		AudiogramSource AudiogramBCLSource { get; set; }

		/// <summary>
		/// Values are stored per memory and per crossover, so both indexes have to be in range for
		/// the device.
		/// </summary>
		int GetMemoryCrossover(int memoryIndex, int crossoverIndex);
		void SetMemoryCrossover(int memoryIndex, int crossoverIndex, int memoryCrossoverValue);

		MemoryEnvironment GetMemoryEnvironment(int memoryIndex);
		void SetMemoryEnvironment(int memoryIndex, MemoryEnvironment value);

		int GetMemoryExpansionMode(int memoryIndex);
		void SetMemoryExpansionMode(int memoryIndex, int value);

		int GetMemoryThresholdSpectrumType(int memoryIndex);
		void SetMemoryThresholdSpectrumType(int memoryIndex, int value);

		/// <summary>
		/// When true, soft and average gains for the memory are adjusted together.
		/// </summary>
		bool GetTieGSoftAndGAvergeTogether(int memoryIndex);
		void SetTieGSoftAndGAvergeTogether(int memoryIndex, bool value);

		/// <summary>
		/// Suspend and resume calls come in pairs, so a batch of changes raises events only once
		/// the batch is done. Each suspend needs a matching resume, or later change events may not
		/// be raised.
		/// </summary>
		void SuspendFittingMDAChangedEvent();
		void ResumeFittingMDAChangedEvent();

        /// <summary>
        /// Same pairing as above, applied to acoustic plumbing change events.
        /// </summary>
        void SuspendAcousticPlumbingItemChanged();
	    void ResumeAcousticPlumbingItemChanged();

		/// <summary>
		/// Same pairing as above, for audiogram change events raised while several values are
		/// written.
		/// </summary>
		void SuspendAudiogramChangedEvent();
		void ResumeAudiogramChangedEvent();

		event EventHandler UseMeasuredRECDChanged;
		event EventHandler UseAdvancedRealEarModelErrorChanged;
		event EventHandler AcousticPlumbingItemChanged;
		event EventHandler TwoStateOutputModeUpdateNeeded;
		/// <summary>
		/// Raised for audiogram edits; suspend it while PutAudiogramIntoMDA or CopyAudiogramFrom
		/// write many values.
		/// </summary>
		event EventHandler<ACAudiogramChangedEventArgs> AudiogramChanged;

		//Properties
		FittingFormula FittingFormula { get; set; }

		/// <summary>
		/// Provides an ACM indicating the time members were fit. It's not in
		/// the MDA serialization. This is to support data logging.
		/// </summary>
		DateTime FitTime { get; set; }

		/// <summary>
		/// Provides an ACM indicating if the time has been set this fitting
		/// session. It's not in the MDA serialization. This is to support 
		/// data logging.
		/// </summary>
		bool FitTimeHasBeenSetThisSession { get; set; }

		/// <summary>
		/// Tells the UI whether to show the experience manager dialog for this fitting.
		/// </summary>
		bool ShouldShowExperienceManagerDialog { get; set; }

        /// <summary>
        /// Provides an ACM indicating if the DataLog has been cleared.
        /// </summary>
        DateTime DataLogClearedTimeInUTC { get; set; }

		/// <summary>
		/// Left or right
		/// </summary>
		Side Side { get; set; }

		/// <summary>
		/// Indicates whether the hearing aid was fit using instruments on both 
		/// ears, as opposed to just one. ACM only.
		/// </summary>
		bool FittedAsBinaural { get; set; }

		/// <summary>
		/// An ACM field (i.e. not part of the Fitting MDA) indicating whether 
		/// the ReserveGainControl setting has been set during the fitting 
		/// session. This is to distinguish between a default setting and one 
		/// that was set by the user in Inspire.
		/// </summary>
		int UIReserveGainControlSetting { get; set; }

		/// <summary>
		/// An ACM field to indicate whether the hearing aid is in test mode.
		/// </summary>
		bool AidInTestMode { get; set; }

        /// <summary>
        /// Is a mode during VC calibration HAF hearing aid will go into test mode. 
        /// This flag will indicate true when the test mode is due to calibration
        /// and false when the hearing aid is really in a user test mode.
        /// </summary>
        bool UserTestMode { get; set; }

		/// <summary>
		/// Indicates that a hearing aid firmware upgrade is in progress.
		/// </summary>
		bool HAFirmwareUpgradeInProgress { get; }

		/// <summary>
		/// Indicates the status of the hearing aid upgrade. Zero = OK; 
		/// -1 = Something went wrong and the HA firmware is back to factory.
		/// </summary>
		HAFirmwareUpgradeState HAFirmwareUpgradeStatus { get; set; }

        /// <summary>
        /// Gets or sets the session identifier.
        /// </summary>
        int SessionID { get; set; }

        /// <summary>
        /// Gets or sets the acoustic plumbing item identifier.
        /// </summary>
		uint AcousticPlumbingItemId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the AFI state is valid.
        /// </summary>
		bool AFIStateIsValid { get; set; }

		/// <summary>
		/// Returns the version of the Best Fit data being used in the current 
		/// instance of the hearing aid.
		/// </summary>
		int BestFitParameterSetVersion { get; set; }

		/// <summary>
		/// Indicates whether to use measured RECD (assuming measured data has 
		/// been collected).
		/// </summary>
		bool UseMeasuredRECD { get; set; }

		/// <summary>
		/// Indicates whether to use contributions of probabilistic errors 
		/// relating to using a real-ear model in the gain calculation.
		/// </summary>
		bool UseAdvancedRealEarModelError { get; set; }

		/// <summary>
		/// Indicates that auto REM has been run.
		/// </summary>
		bool AutoFitHasRun { get; set; }

		/// <summary>
		/// Indicates that the AF-plus path relaxation condition has been 
		/// processed and the vent target has been adjusted accordingly.
		/// </summary>
		bool ProcessedAutoPathCondition { get; set; }

		/// <summary>
		/// Indicates that the receiver change dialog has been shown for the 
		/// latest receiver change.
		/// </summary>
		bool ReceiverChangePromptOccurred { get; set; }

		/// <summary>
		/// Indicates a receiver change is in progress. During this state the
		/// calls to GetEarmoldQB() and GetEarmoldDt() cause the FittingSoftware
		/// to read the focus table for the new receiver.
		/// </summary>
		bool ReceiverChangeInProgress { get; set; }

		/// <summary>
		/// Test box type at side level. True if hearing aid has the L2 chip.
		/// </summary>
		bool IsRealEarCapable { get; set; }
		/// <summary>
		/// Chooses pediatric or standard levels for the REM test tone.
		/// </summary>
		bool IsTestREMToneLevelSetToPediatric { get; set; }
		uint ExperienceManagerLevel  { get; set; }
		int ReminderDateInterval { get; set; }

        /// <summary>
        /// Returns a copy, so changes to it reach the MDA only through PutAudiogramIntoMDA.
        /// performProcessing can be turned off to get the stored values unprocessed.
        /// </summary>
        Audiogram GetAudiogramCopy(bool performProcessing = true);
		/// <summary>
		/// sourceSide is passed in, so the audiogram from one ear can be written into the other
		/// ear's MDA.
		/// </summary>
		void PutAudiogramIntoMDA(Audiogram sourceAudiogram, Side sourceSide);
		void CopyAudiogramFrom(IFittingMdaV1 sourceMda);

		int SoftAREInputLevel { get; set; }
		int AverageAREInputLevel { get; set; }
		/// <summary>
		/// Read only, unlike the soft and average levels, so it cannot be set directly.
		/// </summary>
		int LoudAREInputLevel { get; }
		/// <summary>
		/// Converts an InputLevel value into the matching one of the three ARE input levels.
		/// </summary>
		int GetAREInputLevelFromEnum(InputLevel inputLevel);

		int TatraTelephoneBeepTonesEnabledPosition { get; set; }
		/// <summary>
		/// A level stored as an offset from 60 dB, so a value of 5 means 65 dB.
		/// </summary>
		int TatraTelephoneBeepTonesLevelOffsetFrom60dB { get; set; }
		/// <summary>
		/// Read only, used when an older stored beep tone level position is needed.
		/// </summary>
		int PreEvanstonTatraTelephoneBeepTonesLevelPosition { get; }

		bool TouchMemoryAndVolumeControlConfigurationPromptOccurred { get; set; }
		/// <summary>
		/// Records whether the settings were changed by Best Fit Pro.
		/// </summary>
		bool ChangedByBestFitPro { get; set; }
		PediatricGroup PediatricGroup { get; set; }
		bool SubscriptionEnabled { get; set; }

		/// <summary>
		/// Gets or sets the vent HW ID. Sets the vent HW ID and the extended vent 
		/// HW ID as well.
		/// </summary>
		int VentID { get; set; }
		/// <summary>
		/// Tells whether VentID was set by Inspire or came from the device.
		/// </summary>
		bool VentSetByInspire { get; set; }

		// Implements this SUM software item: #152325
		// Look up software item 122274 for more business rules around this feature.
		// In code search for the methods implementing this feature.
		bool IsTelephoneBeepToneLevelSyncedUp { get; }
		/// <summary>
		/// Call this after syncing the telephone beep tone level, so
		/// IsTelephoneBeepToneLevelSyncedUp reports the synced state.
		/// </summary>
		void TelephoneBeepToneLevelSyncedUp();


		// Implements this SUM software item: #155525
		// Only applies to mem index 7.
		bool IsMusicGenreMemoryEnvOutOfSynch { get; }
		/// <summary>
		/// Call this after syncing the environment of memory index 7, which clears the out-of-sync
		/// flag.
		/// </summary>
		void MusicGenreMemoryEnvSynchedUp();

	    int HaLockCode { get; set; }

	    /// <summary>
	    /// The RIC receiver type stored in the fitting data.
	    /// </summary>
	    Zenrovio.Hia.Audiology.Definition.RICReceiverTypeEnum RICReceiverType { get; set; }

		/// <summary>
		/// Controls whether any Zenrovio Inspire installation may read this device.
		/// </summary>
		bool AllowedToBeReadByAnyZenrovioInspire { get; set; }

		/// <summary>
		/// Records that adaptive expansion has been applied.
		/// </summary>
		bool AdaptiveExpansionApplied { get; set; }
		/// <summary>
		/// When true, the fitting formula is checked for conflicts.
		/// </summary>
		bool CheckForFittingFormulaConflict { get; set; }
	}
}
