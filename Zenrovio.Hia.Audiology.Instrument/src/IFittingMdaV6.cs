namespace Zenrovio.Hia.Audiology.Instrument
{
	/// <summary>
	/// Adds receiver, CROS, earpiece, tinnitus, cloud and auto-REM fields.
	/// </summary>
	public interface IFittingMdaV6 : IFittingMdaV5, IFittingMdaV2, IFittingMdaV1, IFittingMda
    {
		/// <summary>
		/// The receiver model identifier stored in the fitting data.
		/// </summary>
		uint ReceiverModelId { get; set; }
		/// <summary>
		/// The experience level used by the second-generation tech toolbox.
		/// </summary>
		int ExperienceLevelGeneration2TechToolbox { get; set; }
		/// <summary>
		/// Marks a custom receiver that includes a heart rate sensor.
		/// </summary>
		bool IsCustomHeartRateReceiver { get; set; }

		/// <summary>
        /// For LP I6, this field tells if the CROS/BiCROS device in use is HiPro or Striemer.
		/// </summary>
		Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType CrosBiCrosDeviceType { get; set; }

		/// <summary>
		/// Works like the music genre sync flag: call ReceiveSignalMemoryEnvSyncedUp after syncing,
		/// which clears it.
		/// </summary>
		bool IsReceiveSignalMemoryEnvOutOfSync { get; }
		void ReceiveSignalMemoryEnvSyncedUp();

		/// <summary>
		/// Lorenzo I6 uses this to determine if	the earbud is a skeleton or normal.
		/// </summary>
		EarpieceType EarpieceType { get; set; }
		/// <summary>
		/// The earbud type, stored next to EarpieceType.
		/// </summary>
		EarbudType EarbudType { get; set; }

		/// <summary>
		/// The ACM which is used to create complete growth curves for a multi-aid patient.
		/// Only used in I6 LP! (Redmond).
		/// </summary>
		ExperienceLevelGeneration2 ExperienceLevelGeneration2 { get; set; }
		/// <summary>
		/// The experience level recorded at the initial fit.
		/// </summary>
		InitialFitExperienceLevel InitialFitExperienceLevel { get; set; }

		/// <summary>
		/// This Acm is a flag that is shared across memories indicating whether Tinnitus is enabled in a memory
		/// </summary>
		bool IsTinnitusEnabledInAnyMemory { get; set; }
		/// <summary>
		/// Set while a settings reset is running.
		/// </summary>
		bool IsResetSettingsInProgress { get; set; }
		/// <summary>
		/// Marks the device as a demo unit.
		/// </summary>
		bool IsDemoUnit { get; set; }

		/// <summary>
		/// True if the active push button media control is configured to control TLVC.
		/// Cleared if the active media control is configured for VC.
		/// </summary>
		bool FunctionsLikeDigitalRotaryTinnitus { get; set; }

		/// <summary>
		/// Currently for I6 this flag tells if E2E is supported on accessory streaming gestures
		/// </summary>
        bool E2EAccessoryStreamEnabled { get; set; }

        /// <summary>
        /// Flag to indicate if CloudRemote control is enabled
        /// </summary>
        bool CloudRemoteProgrammingEnabled { get; set; }

		/// <summary>
		/// Set while a suite firmware download is running.
		/// </summary>
		bool IsSuiteFirmwareDownloadInProgress { get; set; }

		/// <summary>
		/// The catalog used on the most recent read.
		/// </summary>
		Definition.Catalog LastCatalogRead { get; set; }

		/// <summary>
        /// Stores the measured REUG values that come from the I6 hearing instrument.  These 
        /// are in EscProtocol form.
        /// </summary>
        int[] MeasuredREUG { get; set; }

        /// <summary>
        /// Stores the measured model error values that come from the I6 hearing instrument.  
        /// These are in EscProtocol form.
        /// </summary>
        int[] MeasuredModelError { get; set; }

        /// <summary>
        /// Indicates whether to use the model error from the I6 instrument during the auto REM
        /// measurements.
        /// </summary>
        bool UseAutoREMModelError { get; set; }

        /// <summary>
        /// Event that is fired when the UseAutoREMModelError value changes.
        /// </summary>
        event System.EventHandler UseAutoREMModelErrorChanged;

		/// <summary>
		/// Values are stored per memory; the index has to be a valid memory index.
		/// </summary>
		TinnitusStimulusShape GetTinnitusStimulusShape(int memoryIndex);
		void SetTinnitusStimulusShape(int memoryIndex, TinnitusStimulusShape value);

		/// <summary>
		/// Set while a memory environment change is running.
		/// </summary>
		bool IsEnvironmentChangeInProgress { get; set; }

		/// <summary>
		/// I6: back end sets this to true whenever the hearing instrument is read whether it is inspire or truePlus.
		/// truePlus now reads a hearing instrument twice but packaged with a point of care and it therefore needs to know
		/// if a subsequent read is from inspire or truePlus.
		/// </summary>
		bool ReadByInspire { get; set; }

		/// <summary>
		/// This acm needed change based on SUM item #214004 - digital settings &lt; premium - Why are switch spec../translate Inspire strings
		/// </summary>
		bool HasBinauralNoiseReductionBeenModifiedInAFittingSession { get; set; }
    }
}
