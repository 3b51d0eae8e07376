/*
 * Runs feedback canceller initialization on one or two connected aids and saves the resulting
 * filters, bulk delay and stable gain curves, or resets the aid's parameters when its calculations
 * fail. Run first checks its inputs and fills m_InstrumentHandles with one
 * FBCInitializationInstrumentData per present side; every later step loops over that collection.
 * Run then captures each noise floor, loads the object files and mutes. Each pass downloads and
 * starts the sub program, waits, polls for idle, reads the filter region, splits it into time
 * domain vectors and runs the max stable gain calculations. A failed pass is retried once with the
 * noise floor raised by NoiseLevelIncrement, and a finally block restores the noise floor and mute
 * state whenever capture has completed. Cancellation comes from CancelOperation setting
 * m_CancelEvent; CheckForCancel and WaitForADuration turn it into an FBCInitCancelException, which
 * Run logs and rethrows.
 */
using System;
using System.Globalization;
using System.Reflection;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.IO;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;



namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Roxo
{
    /// <summary>
    ///   Validate the connected aid(s) and their minimum firmware version
    ///   Capture the initial noise level
    ///   Load the FBC Init firmware object file and mute the aid(s)
    ///   Download the FBC Init firmware to the aid(s) and start it
    ///   Wait for the calculations to complete (cancellable) and verify the aid(s) are idle
    ///   Read the calculation results and generate curves, filters and bulk delay on the PC
    ///   If the calculations are valid on all sides save them to the aid(s)
    ///   If not, retry once with the noise level increased by 5dB
    ///   If the retry fails, save the valid sides and reset the parameters of the others
    ///   Finally restore the initial noise level and the mute state
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class FBCInitializationOrchestrator : IFBCInitializationOrchestrator
    {
        #region Local variables
        /// <summary>
        /// One static logger shared by every instance, named after the declaring type found by
        /// reflection when the class is first used.
        /// </summary>
        private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// ValidateInputParms rejects a side whose CompareFWDefVersion against this value is
        /// negative, throwing FBCInitFirmVersionInvalidException before any device is touched.
        /// </summary>
        private const FWDefVersion MinimumFittingBreakingVersion = FWDefVersion.FWDefVersionOrela_1_6_0;
        /// <summary>
        /// Number of times to retry the FBC Initialization if the calculations are not valid
        /// </summary>
        private const int NumberOfRetries = 1;
        /// <summary>
        /// Channel zero in a collection of 1 or more channels
        /// </summary>
        private const int ChannelZero = 0;
        /// <summary>
        /// Index to the time domain omni vector in the collection of time domain vectors
        /// </summary>
        private const int OmniVectorIndex = 0;
        /// <summary>
        /// Index to the time domain directional vector in the collection of time domain vectors
        /// </summary>
        private const int DirectionalVectorIndex = 1;
        /// <summary>
        /// Number of subband channels written to the aid
        /// </summary>
        private const int SubbandChannelMax = 64;
        /// <summary>
        /// Number of FBC Init data sets held at the start of each time domain vector
        /// </summary>
        private const int FBCInitDataSetsPerVector = 4;
        /// <summary>
        /// Progress channel value reported when both aids are processed
        /// </summary>
        private const ulong LeftRightChannels = 2;
        /// <summary>FBCInit are complete indicator value</summary>
        private const double FBCInitializationComplete = 1;  
        /// <summary>FBCInit attempted indicator value</summary>
        private const double FBCInitializationAttempted = 1;   
        /// <summary>Increment Noise Level</summary>
        private const double NoiseLevelIncrement = 5;
        /// <summary>Increment Duration</summary>
        private const double DurationIncrement = 2000;    
        /// <summary>AidType OMNI value 1</summary>
        private const double AidTypeOmni = 1;
        /// <summary>AidType DIRECTIONAL value 2</summary>
        private const double AidTypeDirectional = 2;
        /// <summary>AidType DIRECTIONAL Only value 3</summary>
        private const double AidTypeDirectionalOnly = 3;	    
        /// <summary>Feedback Cancellar Auto Delay Est is Enabled</summary>
        private const double IFBD_Enabled = 1;
        /// <summary>Feedback Cancellar Auto Delay Est is Disabled</summary>
        private const double IFBD_Disabled = 0;

        #endregion

        #region Logging methods


        /// <summary>
        /// Gets the current thread identifier.
        /// </summary>
        /// <returns>Returns the name of the current thread.</returns>
        private string getThreadName()
        {
            // Thread.Name is null for a thread that was never named; the preamble then starts with
            // just " - ", because string concatenation treats null as empty.
            var thread = System.Threading.Thread.CurrentThread;
            return thread.Name;
        }

        /// <summary>
        /// Gets the logging preamble.
        /// </summary>
        /// <returns>Returns the log preamble.</returns>
        private string getPreamble()
        {
            // Every levelled log message below starts with this thread name prefix, so entries
            // from runs on different threads can be matched to their thread.
            string result = getThreadName() + " - ";
            return result;
        }

        /// <summary>Log Info entry</summary>
        /// <param name="message">The message.</param>
        private void LogInfoEntry(string message)
        {
            // The level test comes first so the preamble and message string are not built when
            // Info logging is off.
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message);
            }
        }
        /// <summary> Log Info entry</summary>
        /// <param name="message">The message.</param>
        private void LogInfoEntry(string message, Exception e)
        {
            // Same guard as the overload above; the exception is handed to log4net for it to
            // render with the message.
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message, e);
            }
        }
        
        /// <summary> Log Info entry</summary>
        /// <param name="message">The message.</param>
        private void LogInfoEntryNoPreamble(string message)
        {
            // Has no level test and no preamble; every caller in this class reaches it only from
            // code that has already checked IsInfoEnabled, and the bulk data lines stay free of
            // the thread prefix.
            m_log.Info(message);
        }
        
        /// <summary> Log Debug entry</summary>
        /// <param name="message">The message.</param>
        private void LogDebugEntry(string message)
        {
            // Debug messages are built only when Debug logging is enabled for this logger.
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message);
            }
        }
        
        /// <summary> Log Debug entry</summary>
        /// <param name="message">The message.</param>
        private void LogDebugEntry(string message, Exception e)
        {
            // Debug overload that also passes the exception to log4net.
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message, e);
            }
        }
        
        /// <summary> Log Error entry</summary>
        /// <param name="message">The message.</param>
        private void LogErrorEntry(string message)
        {
            // Error messages are built only when Error logging is enabled.
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message);
            }
        }
        
        /// <summary> Log Error entry</summary>
        /// <param name="message">The message.</param>
        private void LogErrorEntry(string message, Exception e)
        {
            // Used by Run's catch block, so every exception leaving Run, a cancel included, is
            // logged here with its stack trace before it is rethrown.
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message, e);
            }
        }
        #endregion Logging methods


        /// <summary>
        /// < Hi Perf Timer >
        /// </summary>
        private HiPerfTimer m_Timer = new HiPerfTimer();

        /// <summary>
        /// < Time delay for Dir aids >
        /// </summary>
        private TimeSpan DirDeviceDelay = new TimeSpan(0, 0, 0, 10, 000);

        /// <summary>
        /// < Time delay for Omni aids >
        /// </summary>
        private TimeSpan OmniDeviceDelay = new TimeSpan(0, 0, 0, 6, 000);

        /// <summary>
        /// < Additional processing time to verify the aid is not busy after waiting for the above durations for the FBC Init to complete >
        /// </summary>
        private TimeSpan AdditionalProcessingTime = new TimeSpan(0, 0, 0, 5, 000);

        /// <summary>
        /// < Polling Interval to check if the aid is busy >
        /// </summary>
        private TimeSpan PollingInterval = new TimeSpan(0, 0, 0, 0, 500);

        /// <summary>
        /// < Data of the aid(s) being processed >
        /// </summary>
        private FBCInitInstrumentHandles m_InstrumentHandles = new FBCInitInstrumentHandles();

        /// <summary>
        /// < ManualResetEvent to cancel the wait for the program being run >
        /// </summary>
        private System.Threading.ManualResetEvent m_CancelEvent = new System.Threading.ManualResetEvent(false);

        /// <summary>
        /// Set by CheckForCancel and WaitForADuration when a cancel is seen, and read by Run's loop
        /// condition; Run clears it at its start.
        /// </summary>
        private bool m_CancelFlag = false;

        /// <summary>
        /// < Indicates the initial values were captured and must be restored >
        /// </summary>
	    private bool bCaptureInit = false;

        /// <summary>
        /// < Progress event handler >
        /// </summary>
        public event FBCInitProgressEventHandler ProgressEvent;

        /// <summary>
        /// < FBCInitializationOrchestrator >
        /// </summary>
        public FBCInitializationOrchestrator() : base()
        {
        }
      
        /// <summary>
        /// Runs the specified instrument handle.
        /// </summary>
        /// <param name="leftInstrumentHandle">The instrument handle left.</param>
        /// <param name="leftFirmwareDefinition">The firmware definition left.</param>
        /// <param name="rightInstrumentHandle">The instrument handle right.</param>
        /// <param name="rightFirmwareDefinition">The firmware definition right.</param>
        /// <param name="firmwareProtocol">The firmware protocol used for both.</param>
        /// <param name="frontMicResponseOverride">The optional front microphone response override.</param>
        /// <param name="rearMicResponseOverride">The optional rear microphone response override.</param>
        public void Run(
            InstrumentHandle leftInstrumentHandle, IFirmwareData leftFirmwareDefinition,
            InstrumentHandle rightInstrumentHandle, IFirmwareData rightFirmwareDefinition,
            IFirmwareProtocol firmwareProtocol,
            double[] frontMicResponseOverride = null, double[] rearMicResponseOverride = null)
        {
            // Ends the retry loop; it becomes true both when all sides are valid and when retries
            // run out, so at most NumberOfRetries + 1 passes run unless an exception leaves
            // earlier.
            bool bInitSuccess = false;
            // Result of FBCCalculationsValid for the current pass only; it decides between saving
            // every side and retrying or falling back.
            bool bInitComplete = false;
            // Counts retries already made; compared with NumberOfRetries, which is 1, so the
            // second failed pass takes the fallback branch.
            int iFBCInitRetries = 0;
            // Stays false until Initialization has captured the noise floors, so if validation or
            // capture throws, the finally block does not write back values that were never read.
            bCaptureInit = false;
            // Cancel state is reset per run; a CancelOperation call made before Run reaches this
            // point is discarded.
            m_CancelFlag = false;
            m_CancelEvent.Reset();
            // A new collection drops the sides of any earlier run; ValidateInputParms adds the
            // sides for this run.
            m_InstrumentHandles = new FBCInitInstrumentHandles();

            try
            {
                LogInfoEntry("FBCInit::Run - ENTER");

                LogInfoEntry("FBCInit::Run - Validate the input parameters");
                // Throws on a null protocol, on a half-supplied side, or on firmware without
                // support, before any device I/O.
                ValidateInputParms(leftInstrumentHandle, leftFirmwareDefinition, rightInstrumentHandle, rightFirmwareDefinition, firmwareProtocol);

                LogInfoEntry("FBCInit::Run - Perform FBC Initialization on the aid(s)");
                // Captures noise floors, loads the object files and mutes, checking for cancel
                // between each step.
                Initialization();

                // Loops until a pass ends in save or fallback; m_CancelFlag is also tested,
                // although cancels normally leave by exception.
                while (bInitSuccess == false && !m_CancelFlag)
                {
                    LogInfoEntry("FBCInit::Run - Download FBC Init firmware object file to the aid(s)");
                    // The program is downloaded again on every pass, so a retry starts from a
                    // fresh download with the raised noise floor already written.
                    DownloadFBCInitProgram();

                    LogInfoEntry("FBCInit::Run - Start FBC Init process on the aid(s)");
                    // Starts the sub program on every side, then publishes one
                    // PerformingFBCInitialization progress event.
                    StartFBCInitialization();

                    LogInfoEntry("FBCInit::Run - Wait for aid(s) FBC Init process calculations");
                    // Blocks for a fixed time based on aid type; a cancel during the wait aborts
                    // the aids and throws.
                    WaitForCalculations();

                    LogInfoEntry("FBCInit::Run - Verify the aid(s) have completed the processing");
                    // Polls each aid until it reports not busy, allowing AdditionalProcessingTime
                    // at PollingInterval.
                    VerifyAidsAreIdle();

                    LogInfoEntry("FBCInit::Run - Read FBC Init data calculations from the aid(s)");
                    // Reads the RAM_Filters region of each aid and fills its two time domain
                    // vectors.
                    ReadCalculationResults();

                    LogInfoEntry("FBCInit::Run - Post process the FBC Init data calculations on the PC");
                    // Runs the max stable gain calculations on the PC and stores MSGResults on
                    // each side.
                    PerformFBCDataValidation();

                    LogInfoEntry("FBCInit::Run - Determine if FBC Init process was successful");
                    // False when any side's MSGResults.Validity is Invalid; a single invalid side
                    // fails the whole pass.
                    bInitComplete = FBCCalculationsValid();
                    if (bInitComplete == true)
                    {
                        LogInfoEntry("FBCInit::Run - FBC Init process was successful");

                        // write FBC Init results to the aid(s) if valid
                        foreach (FBCInitializationInstrumentData FBCInstHandle in m_InstrumentHandles)
                        {
                            // SaveResults first puts back the captured noise floor, so the raised
                            // value from a retry is not the one committed.
                            SaveResults(FBCInstHandle);
                        }
                        // Success ends the loop; the finally block still restores the noise floor
                        // and mute state.
                        bInitSuccess = true;
                    }
                    else
                    {
                        LogInfoEntry("FBCInit::Run - FBC Init process failed");

                        // With NumberOfRetries set to 1, the first failure retries and the second
                        // reaches the fallback branch.
                        if (iFBCInitRetries < NumberOfRetries)
                        {
                            // Increment the Noise level 
                            iFBCInitRetries++;

                            LogInfoEntry("FBCInit::Run - Incrementing initial values");
                            // Sets each side's noise floor to its captured value plus 5 and writes
                            // global parameters without commit for the next pass.
                            IncrementInitialValues();

                            LogInfoEntry("FBCInit::Run - Retrying FBC Init process");
                        }
                        else
                        {
                            // In the fallback each side is handled on its own: valid sides keep
                            // their results and the others are reset.
                            LogInfoEntry("FBCInit::Run - FBC Init process retries exhausted");

                            // Since the FBC Init process failed 
                            // write FBC Init results to the aid(s) accordingly
                            foreach (FBCInitializationInstrumentData FBCInstHandle in m_InstrumentHandles)
                            {
                                // Only a Validity of Valid saves; any other value logs the failure
                                // details and resets that aid's FBC parameters.
                                if (FBCInstHandle.MSGResults.Validity == MaxStableGainValidity.Valid)
                                {
                                    SaveResults(FBCInstHandle);
                                }
                                else
                                {
                                    if (m_log.IsInfoEnabled)
                                    {
                                        // Logs just the bulk delay, success values and ErledB of
                                        // the failed side.
                                        LogMSGResultsFailure(FBCInstHandle);
                                    }
                                    // Writes defaults to the FBC parameters of this aid and sends
                                    // the reset command to it.
                                    ResetParameters(FBCInstHandle);
                                }
                            }
                            // Marks the loop finished although some sides were reset; Run returns
                            // normally in this case.
                            bInitSuccess = true;
                        }
                    }
                }
                // The finally block below runs after this return as well.
                return;
            }
            catch (Exception e) 
            {
                // Cancel exceptions arrive here too, so a cancelled run is logged at error level.
                LogErrorEntry("The FBC Initialization process has encountered the following exception - ", e);

                // A bare throw keeps the original stack trace; callers see FBCInitCancelException
                // on cancel and the original type otherwise.
                throw;
            }
            finally
            {
                LogInfoEntry("FBCInit::Run - Restoring the initial noise level, duration and mute state");
                // Restores only when capture finished; this runs on success, fallback, cancel and
                // failure alike.
                if (bCaptureInit == true)
                {
			        // Resets the noise floor, commits global parameters and unmutes the aids that
			        // this run muted.
			        RestoreInitialValues();
                }
                LogInfoEntry("FBCInit::Run - EXIT");
            }
        }
      
        /// <summary>
        /// Save results
        /// </summary>
        private void SaveResults(FBCInitializationInstrumentData FBCInstHandle)
        {
            // Full success details, including all four curves, are logged only when Info logging
            // is on.
            if (m_log.IsInfoEnabled)
            {
                LogMSGResultsSuccess(FBCInstHandle);
			}
            // Puts the captured noise floor back into the parameter model, so the following global
            // parameters write holds the original value rather than the value raised for a retry.
            if (bCaptureInit == true)
            {
                // Channel 0 holds this global parameter.
                FBCInstHandle.FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.RAM_GlobalParameters, 
					ParamIdentifier.G_PARAM_FBC_INIT_INSITU_NOISE_FLOOR, ChannelZero, FBCInstHandle.NoiseLevel);
            }
            // Writes filters, bulk delay and flags to the aid and stores the curves in the
            // firmware data.
            SaveFBCInitResults(FBCInstHandle);
        }

        /// <summary>
        /// Cancel FBC Init operation.
        /// </summary>
        public void CancelOperation()
        {
            // This only signals the event. The running Run call sees it at its next CheckForCancel
            // or while waiting in WaitForADuration. The event is reset at the start of each Run.
            m_CancelEvent.Set();
            LogInfoEntry("FBCInit::CancelOperation - FBC Init operation is being cancelled");
        }
      
        /// <summary>
        /// Validate the input parameters
        /// </summary>
        /// <param name="leftInstrumentHandle">Left Instrument Handle</param>
        /// <param name="leftFirmwareDefinition">Left Firmware Data</param>
        /// <param name="rightInstrumentHandle">Right Instrument Handle</param>
        /// <param name="rightFirmwareDefinition">Right Firmware Data</param>
        /// <param name="firmwareProtocol">Firmware Protocol</param>
        private void ValidateInputParms(
            InstrumentHandle leftInstrumentHandle, IFirmwareData leftFirmwareDefinition,
            InstrumentHandle rightInstrumentHandle, IFirmwareData rightFirmwareDefinition,
            IFirmwareProtocol firmwareProtocol)
        {
           // check for any invalid input parameters.
            if (firmwareProtocol == null)
            {
                // The protocol is shared by both sides, so it is checked before either side.
                LogErrorEntry("FBCInit::ValidateInputParms - Invalid IFirmwareProtocol Handle");

                // Stops the run before any side is added to the collection.
                throw new FBCInitInputInvalidException("IFirmwareProtocol Handle is null");
            }

            // A side takes part only when both its handle and its firmware definition are present.
            if (leftInstrumentHandle != null && leftFirmwareDefinition != null)
            {
                // All three must hold: the MSG calculation interface exists, the firmware filename
                // is set, and the version is at least MinimumFittingBreakingVersion.
                if (leftFirmwareDefinition.FirmwareSpecification.MaxStableGainCalculations != null &&
                    leftFirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.FirmwareFilename != null &&
                    leftFirmwareDefinition.FirmwareConfig.CompareFWDefVersion(MinimumFittingBreakingVersion) >= 0)
                {
                    // Side order in the collection is left then right; later loops follow this
                    // order.
                    LogInfoEntry("FBCInit::ValidateInputParms - Add left aid to the collection");
                    // The handle collection is recreated at the start of each Run.
                    m_InstrumentHandles.Add(new FBCInitializationInstrumentData(leftInstrumentHandle, leftFirmwareDefinition, firmwareProtocol));
                }
                else if (leftFirmwareDefinition.FirmwareConfig.CompareFWDefVersion(MinimumFittingBreakingVersion) < 0)
                {
                    // Reached when the version is below the minimum, whatever the other two
                    // conditions are.
                    LogErrorEntry("FBCInit::ValidateInputParms - Left Aid firmware does not support FBC Initialization");

                    throw new FBCInitFirmVersionInvalidException("Left Aid firmware does not support FBC Initialization");
                }
                else
                {
                    // Reached when the version is supported but the MSG calculation interface or
                    // the firmware filename is null.
                    LogErrorEntry("FBCInit::ValidateInputParms - Left Aid firmware config entry does not support FBC Initialization");

                    throw new FBCInitFirmConfigInvalidException("Left Aid firmware config entry does not support FBC Initialization");
                }
            }
            else if ((leftInstrumentHandle == null && leftFirmwareDefinition != null) ||
                (leftInstrumentHandle != null && leftFirmwareDefinition == null))
            {
                // Exactly one of the handle and the definition is null, which is treated as
                // invalid input rather than an absent side.
                LogErrorEntry("FBCInit::ValidateInputParms - Invalid Left Instrument Handle or Firmware Definition Handle");

                throw new FBCInitInputInvalidException("Left InstrumentHandle or FirmwareDefinition Handle is null");
            }
            else
            {
                // Both null means no left aid; the run goes on with the right side alone.
                LogInfoEntry("FBCInit::ValidateInputParms - No left aid");
            }

            // The right side follows the same three-way rule as the left.
            if (rightInstrumentHandle != null && rightFirmwareDefinition != null)
            {
                if (rightFirmwareDefinition.FirmwareSpecification.MaxStableGainCalculations != null &&
                    rightFirmwareDefinition.FirmwareSpecification.FirmwareConfigFileEntry.FirmwareFilename != null &&
                    rightFirmwareDefinition.FirmwareConfig.CompareFWDefVersion(MinimumFittingBreakingVersion) >= 0)
                {
                    LogInfoEntry("FBCInit::ValidateInputParms - Add right aid to the collection");
                    // Shares the same protocol object as the left side.
                    m_InstrumentHandles.Add(new FBCInitializationInstrumentData(rightInstrumentHandle, rightFirmwareDefinition, firmwareProtocol));
                }
                else if (rightFirmwareDefinition.FirmwareConfig.CompareFWDefVersion(MinimumFittingBreakingVersion) < 0)
                {
                    // Right firmware version is below MinimumFittingBreakingVersion.
                    LogErrorEntry("FBCInit::ValidateInputParms - Right Aid firmware does not support FBC Initialization");

                    throw new FBCInitFirmVersionInvalidException("Right Aid firmware does not support FBC Initialization");
                }
                else
                {
                    // Right version is supported but the MSG calculation interface or firmware
                    // filename is missing.
                    LogErrorEntry("FBCInit::ValidateInputParms - Right Aid firmware config entry does not support FBC Initialization");

                    throw new FBCInitFirmConfigInvalidException("Right Aid firmware config entry does not support FBC Initialization");
                }
            }
            else if ((rightInstrumentHandle == null && rightFirmwareDefinition != null) ||
                (rightInstrumentHandle != null && rightFirmwareDefinition == null))
            {
                // Only one of the right handle and definition is null.
                LogErrorEntry("FBCInit::ValidateInputParms - Invalid Right Instrument Handle or Firmware Definition Handle");

                throw new FBCInitInputInvalidException("Right InstrumentHandle or FirmwareDefinition Handle is null");
            }
            else
            {
                // Both right values are null, so only the left side is processed.
                LogInfoEntry("FBCInit::ValidateInputParms - No right aid");
            }
        }
       
        /// <summary>
        /// Initialization
        /// </summary>
        private void Initialization()
        {
            // Capture comes first so the original noise floor is known before any later step
            // changes it.
            LogDebugEntry("FBCInit::Initialization - Capture initial values");
            CaptureInitialValues();
            // Set right after capture so any later failure or cancel still triggers the restore in
            // Run's finally.
            bCaptureInit = true;
            CheckForCancel();

            LogDebugEntry("FBCInit::Initialization - Load FBC Init firmware object file");
            // Object files are loaded from disk once per run; every retry pass reuses them.
            LoadRCoreObjectFile();
            CheckForCancel();

            // Muting happens after loading, and records per side whether the aid was already
            // muted.
            MuteTheAids();
            CheckForCancel();
        }
      
        /// <summary>
        /// Check for cancel.
        /// </summary>
        private void CheckForCancel()
        {
            // Overwritten straight away by the zero-timeout wait below.
            bool bCancel = false;

            // Wait for a cancel signal a duration of zero means just check and return immediately
            bCancel = m_CancelEvent.WaitOne(TimeSpan.Zero, false);
            // True once CancelOperation has set the event; the event stays set, so every later
            // check also sees it.
            if (bCancel == true)
            {
                // No abort command is sent here; only WaitForADuration stops the aid's running sub
                // program.
                LogInfoEntry("FBCInit::CheckForCancel - Detected a cancel indication");

                // Records the cancel for Run's loop test before the exception unwinds to Run.
                m_CancelFlag = true;

                // By raising exception we will go to the end of the initialization function
                throw new FBCInitCancelException("FBC Init process cancelled");
            }
        }
      
        #region Capture, Restore values

        /// <summary>
        /// < Capture initial values >
        /// </summary>
        private void CaptureInitialValues()
        {
            // Only the noise floor is captured; the mute state is recorded later by MuteTheAids.
            ReadNoiseLevel();
        }
      
        /// <summary>
        /// < Restore initial values >
        /// </summary>
        private void RestoreInitialValues()
        {
            // Puts the captured noise floor back into the parameter model of each side before the
            // write below sends it.
            ResetNoiseLevel();
            
            // Commit true, verify false: the restored global parameters are stored as the active
            // setting.
            WriteGlobalParamsRegion(true, false);

            // Unmutes only the aids whose Muted flag shows this run muted them.
            UnMuteTheAids();
        }
      
        /// <summary>
        /// Write to the aid the global parameters
        /// </summary>
        /// <param name="commit">bool to store as an active setting</param>
        /// <param name="verify">bool to verify write with read</param>
        private void WriteGlobalParamsRegion(bool commit, bool verify)
        {
            // Obtained per side inside the loop, since each aid has its own command object.
            IFirmwareCommands Commands;

            // Both the restore path and the retry path write the entire global parameters region
            // of every side.
            foreach (FBCInitializationInstrumentData FBCInstHandle in m_InstrumentHandles)
            {
                LogDebugEntry("FBCInit::WriteInitialValues - Write of Global params memory region");
                ((IRemoteableFirmwareProtocol) FBCInstHandle.FirmwareProtocol).Write(FBCInstHandle.InstrumentHandle, 
                    FBCInstHandle.FirmwareData, MemoryTypeID.RAM_GlobalParameters, commit, verify, false);

                // RefreshActive follows each write, so the aid acts on the new global parameters.
                Commands = (IFirmwareCommands) FBCInstHandle.FirmwareProtocol.GetFirmwareCommands(FBCInstHandle.InstrumentHandle);
                Commands.RefreshActive();
             }
        }
        
        /// <summary>Increment the initial NoiseLevel parameter value</summary>
        private void IncrementInitialValues()
        {
            // Raises each side's noise floor to its captured value plus 5.
            IncrementNoiseLevel(NoiseLevelIncrement);
            // Commit false: the raised value is written for the retry pass but not stored as an
            // active setting.
            WriteGlobalParamsRegion(false, false);
        }

        /// <summary>
        /// Read the initial NoiseLevel parameter value
        /// </summary>
        private void ReadNoiseLevel()
        {
            // Stores each side's noise floor in NoiseLevel, which later restore, retry and save
            // steps start from.
            foreach (FBCInitializationInstrumentData FBCInstHandle in m_InstrumentHandles)
            {
                LogDebugEntry("FBCInit::ReadNoiseLevel - Read the noise level");
                // The noise floor is a single channel 0 value in the global parameters.
                FBCInstHandle.NoiseLevel = FBCInstHandle.FirmwareData.ParameterValues.GetParamValue( 
                    MemoryTypeID.RAM_GlobalParameters, ParamIdentifier.G_PARAM_FBC_INIT_INSITU_NOISE_FLOOR, ChannelZero);
                // One InitializingAid progress event per side, carrying that side's programmer
                // channel.
                PublishProgressEvent(FBCInitProgressIDs.InitializingAid, 
                    FBCInstHandle.InstrumentHandle.ProgrammerChannel);
            }
          }

        /// <summary>Reset the initial NoiseLevel parameter value.</summary>
        private void ResetNoiseLevel()
        {
            // Resets to the value captured at the start of the run, undoing any retry increment.
            foreach (FBCInitializationInstrumentData FBCInstHandle in m_InstrumentHandles)
            {
                LogDebugEntry("FBCInit::ResetNoiseLevel - Reset noise level");
                // Changes only the parameter model; WriteGlobalParamsRegion sends it to the aid.
                FBCInstHandle.FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.RAM_GlobalParameters, 
                    ParamIdentifier.G_PARAM_FBC_INIT_INSITU_NOISE_FLOOR, ChannelZero, FBCInstHandle.NoiseLevel);
            }
        }
        
        /// <summary>Increment the noise level</summary>
        /// <param name="Increment">Value of the increment to use</param>
        private void IncrementNoiseLevel(double Increment)
        {
            // Always adds to the captured value, so repeated calls do not accumulate: captured 40
            // with Increment 5 writes 45 every time.
            foreach (FBCInitializationInstrumentData FBCInstHandle in m_InstrumentHandles)
            {
                LogDebugEntry("FBCInit::IncrementNoiseLevel - Update the noise level");
                // The model is changed here; IncrementInitialValues writes it afterwards.
                FBCInstHandle.FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.RAM_GlobalParameters, 
                    ParamIdentifier.G_PARAM_FBC_INIT_INSITU_NOISE_FLOOR, ChannelZero,
                    FBCInstHandle.NoiseLevel + Increment);
            }
        }
      
        /// <summary>
        /// Read the initial Duration parameter value
        /// </summary>
        private void ReadDuration()
        {
            // Keeps each side's calculation duration in Duration for ResetDuration and
            // IncrementDuration.
            foreach (FBCInitializationInstrumentData FBCInstHandle in m_InstrumentHandles)
            {
                LogDebugEntry("FBCInit::ReadDuration - Read duration");
			    // The duration is read from channel 0 of the global parameters.
			    FBCInstHandle.Duration = FBCInstHandle.FirmwareData.ParameterValues.GetParamValue(
				    MemoryTypeID.RAM_GlobalParameters, ParamIdentifier.G_PARAM_FBC_INSITU_CALC_DUR, ChannelZero);
            }
          }
        
        /// <summary>
        /// Reset the initial Duration parameter value.
        /// </summary>
        private void ResetDuration()
        {
            // Puts the stored Duration back into the parameter model.
            foreach (FBCInitializationInstrumentData FBCInstHandle in m_InstrumentHandles)
            {
                LogDebugEntry("FBCInit::ResetDuration - Reset duration");
                // Only the model changes; no write to the aid takes place in this method.
                FBCInstHandle.FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.RAM_GlobalParameters, 
                    ParamIdentifier.G_PARAM_FBC_INSITU_CALC_DUR, ChannelZero, FBCInstHandle.Duration);
            }
        }
        
        /// <summary>
        /// Increment the duration
        /// </summary>
        /// <param name="Increment">Value of the increment to use</param>
        private void IncrementDuration(double Increment)
        {
            // Adds to the stored Duration, not to the current value: Duration 4000 with Increment
            // 2000 sets 6000 on each call.
            foreach (FBCInitializationInstrumentData FBCInstHandle in m_InstrumentHandles) 
            {
                LogDebugEntry("FBCInit::IncrementDuration - Update duration");
                // Reaches the parameters through side.ParameterValues, while the other duration
                // and noise methods use side.FirmwareData.ParameterValues.
                FBCInstHandle.ParameterValues.SetParamValue(MemoryTypeID.RAM_GlobalParameters, 
                    ParamIdentifier.G_PARAM_FBC_INSITU_CALC_DUR, ChannelZero, 
                    FBCInstHandle.Duration + Increment);
            }
        }


        #endregion



        #region Program [DSP] Functions

        /// <summary>
        /// Load FBC Initialization Firmware Object File into memory/
        /// </summary>
        private void LoadRCoreObjectFile()
        {
            // Checked before the first file is opened as well as after each side.
            CheckForCancel();

            // Each side loads the file named by its own firmware definition, so left and right can
            // differ.
            foreach (FBCInitializationInstrumentData FBCInstHandle in m_InstrumentHandles)
            {
                LogDebugEntry("FBCInit::LoadRCoreObjectFile - Load FBC Init firmware");
                // A cancel after one side's load leaves the run with that side loaded only.
                LoadRCoreObjectFile(FBCInstHandle);
                CheckForCancel();
            }
        }

        /// <summary>
        /// Load FBC Init firmware
        /// </summary>
        private void LoadRCoreObjectFile(FBCInitializationInstrumentData side)
        {
			LogDebugEntry ("FBCInit::LoadRCoreObjectFile - Load this aids FBC Init firmware");
			// Resolves the firmware filename from the firmware specification to a firmware
			// definition file path.
			string fileName = FirmwareConfigLoader.GetFWDefFile (side.FirmwareFilename);
			// Convert.ToString turns a null path into an empty string instead of throwing.
			LogInfoEntry ("FBCInit::LoadRCoreObjectFile - Firmware file -> "+Convert.ToString(fileName));

            // The object file is kept on the side; its ranges feed the download and its entry
            // point feeds ExecuteSubProgram.
            side.ObjectFile = new RCoreObjectFile(fileName);
            // File parsing happens here, once per side per run.
            side.ObjectFile.Load();
            // The caller also checks after this returns.
            CheckForCancel();
        }
        
        /// <summary>
        /// DownloadFBCInitProgram
        /// </summary>
        private void DownloadFBCInitProgram()
        {
            // Called once per pass, so on a retry the program is downloaded to every side again.
            CheckForCancel();

            // Sides are downloaded one after another; each has its own stop, download and start
            // cycle.
            foreach (FBCInitializationInstrumentData FBCInstHandle in m_InstrumentHandles)
            {
                LogDebugEntry("FBCInit::DownloadFBCInitProgram - Download FBC Init firmware");
                DownloadFBCInitProgram(FBCInstHandle);
                // A cancel here can leave one side holding the new program and the other not.
                CheckForCancel();
            }
        }
        
        /// <summary>
        /// Download the FBC Init firmware to the aid(s).
        /// </summary>
        private void DownloadFBCInitProgram(FBCInitializationInstrumentData side)
        {
            LogDebugEntry("FBCInit::DownloadFBCInitProgram - ENTER");

            int i, j;
            uint targetAddressVariable;
            RCoreObjectRange range;
			IMemoryBlockData RAM_Instruction;
			
			// The command object is also used as the protocol, through the cast on the next line,
			// to reach StopDSP and StartDSP.
			IFirmwareCommands Commands = side.FirmwareProtocol.GetFirmwareCommands(side.InstrumentHandle) as IFirmwareCommands;
            IFirmwareProtocol oFirmwareProtocol = Commands as IFirmwareProtocol;

            LogInfoEntry("FBCInit::DownloadFBCInitProgram - Stop the DSP");
            // The DSP stays stopped until every range below has been written to the aid.
            oFirmwareProtocol.StopDSP();

            LogDebugEntry("FBCInit::DownloadFBCInitProgram - Download the code");
            // Each range of the object file becomes one write to the aid.
            for (i = 0; i < side.ObjectFile.RangeCollection.Count; i++)
            {
                range = side.ObjectFile.RangeCollection[i];
                // Finds or creates the memory block of the range's memory type in the firmware
                // data model.
                RAM_Instruction = side.FirmwareData.MemoryBlockCollection.CreateOrFind(range.MemoryTypeID);
                // Words are placed at consecutive addresses from the range start.
                targetAddressVariable = range.StartAddress;

                LogInfoEntry ("FBCInit::DownloadFBCInitProgram - Download Address -> " + Convert.ToString(range.StartAddress) + " Length -> " + Convert.ToString(range.LengthInWords)); 
                // Copies each word into the model: start 256 with length 3 fills addresses 256,
                // 257 and 258.
                for (j = 0; j < range.LengthInWords; j++)
                {
                    // Each data word is widened to ulong for the memory block.
                    RAM_Instruction.Data(targetAddressVariable, (ulong)range.Data[j]);
                    targetAddressVariable++;
                }

                ((IRemoteableFirmwareProtocol)side.FirmwareProtocol).Write(side.InstrumentHandle, side.FirmwareData, range.Range, true);
            }

            LogInfoEntry("FBCInit::DownloadFBCInitProgram - Start the DSP");
            // Restarts the DSP after the last range; StartFBCInitialization then runs the sub
            // program.
            oFirmwareProtocol.StartDSP();
        }

        #region Mute
        /// <summary>
        /// Mutes the output of the aid(s) that are not already muted.
        /// </summary>
        private void MuteTheAids()
        {
            // Sets each side's Muted flag before changing anything, so the restore knows which
            // aids to leave muted.
            foreach (FBCInitializationInstrumentData FBCInstHandle in m_InstrumentHandles)
            {
                // The current mute state is read from the aid's status flags.
                bool muted = FBCInstHandle.FirmwareProtocol.GetFirmwareCommands(FBCInstHandle.InstrumentHandle).ReadStatusFlag(FirmwareStatusFlag.MuteStatus);
                if (muted == false)
                {
                    // Muted false means this run muted the aid, so UnMuteTheAids will unmute it.
                    FBCInstHandle.Muted = false;
                    // mute the aids
                    LogInfoEntry("FBCInit::MuteTheAids - Mute the aid");
                    // Mutes the output for the duration of the run.
                    FBCInstHandle.FirmwareProtocol.GetFirmwareCommands(FBCInstHandle.InstrumentHandle).MuteOutput(true);
                }
				else
                {
                    // An aid that was muted before the run stays muted after it.
                    LogInfoEntry("FBCInit::MuteTheAids - Aid is already muted");
                    // UnMuteTheAids skips aids marked true here.
                    FBCInstHandle.Muted = true;
                }
            }
        }

        /// <summary>
        /// Unmute the aid(s)
        /// </summary>
        private void UnMuteTheAids()
        {
            // Only aids that MuteTheAids found unmuted are touched.
            foreach (FBCInitializationInstrumentData FBCInstHandle in m_InstrumentHandles)
            {
                // A side whose Muted is true was already muted before Run and is left as it was.
                if (FBCInstHandle.Muted == false)
                {
                    LogInfoEntry("FBCInit::UnMuteTheAids - UnMute the aid");
                    // Unmutes the output of an aid that this run muted.
                    FBCInstHandle.FirmwareProtocol.GetFirmwareCommands(FBCInstHandle.InstrumentHandle).MuteOutput(false);
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Start the FBC Initialization firmware.
        /// </summary>
        private void StartFBCInitialization()
        {
            // The command object is cast to the protocol interface in the loop to reach
            // ExecuteSubProgram.
            IFirmwareCommands Commands;
            IFirmwareProtocol oFirmwareProtocol;

            // Sides are started one after another; the wait that follows covers all of them.
            foreach (FBCInitializationInstrumentData FBCInstHandle in m_InstrumentHandles)
            {
                LogInfoEntry("FBCInit::StartFBCInitialization - Start the FBC Init firmware");
                Commands = FBCInstHandle.FirmwareProtocol.GetFirmwareCommands(FBCInstHandle.InstrumentHandle) as IFirmwareCommands;
                oFirmwareProtocol = Commands as IFirmwareProtocol;
                // Runs the FBC Init code at the entry point recorded in the side's object file.
                oFirmwareProtocol.ExecuteSubProgram(FBCInstHandle.ObjectFile.SubProgramEntryPoint);
            }


            // Post progress event
            if (m_InstrumentHandles.Count == 2)
            {
                // With both aids, one event carries LeftRightChannels, 2, in place of a programmer
                // channel.
                PublishProgressEvent(FBCInitProgressIDs.PerformingFBCInitialization, LeftRightChannels);
            }
            else
            {
                // With one aid, the event carries that aid's programmer channel.
                FBCInitializationInstrumentData FBCInstHandle = m_InstrumentHandles.Get(0);
                PublishProgressEvent(FBCInitProgressIDs.PerformingFBCInitialization, FBCInstHandle.InstrumentHandle.ProgrammerChannel);
            }
        }

        /// <summary>
        /// Stop the aid from doing FBC Initialization.
        /// </summary>
        private void StopFBCInitialization()
        {
            // Sends the abort command to every side of the current run.
            foreach (FBCInitializationInstrumentData FBCInstHandle in m_InstrumentHandles)
            {
                LogInfoEntry("FBCInit::StopFBCInitialization - Stop the FBC Init firmware");
                // Stops the FBC Init sub program that StartFBCInitialization ran on the aid.
                FBCInstHandle.FirmwareProtocol.GetFirmwareCommands(FBCInstHandle.InstrumentHandle).AbortFBCInitialization();
            }
        }

        /// <summary>
        /// Wait for Calculations to complete.
        /// </summary>
        private void WaitForCalculations()
        {
            // Per side delay: 10 s for a directional aid and 6 s for any other type.
            TimeSpan oDuration = TimeSpan.Zero;
            // Largest delay found so far; every side shares this one wait.
            TimeSpan oTimeInterval = TimeSpan.Zero;

            LogDebugEntry("FBCInit::WaitForCalculations - ENTER");

            // Calculate the delay depending on the aid type(s)
            foreach (FBCInitializationInstrumentData FBCInstHandle in m_InstrumentHandles)
            {
                // Only an aid type of 2 counts as directional, so directional only aids with type
                // 3 get the 6 s omni delay.
                if (AidTypeIsDirectional(FBCInstHandle) == true)
                {
                    oDuration = DirDeviceDelay;
                }
                else
                {
                    oDuration= OmniDeviceDelay;
                }

                // Keeps the maximum: one omni and one directional aid wait 10 s, two omni aids
                // wait 6 s.
                if (oTimeInterval < oDuration)
                {
                    oTimeInterval = oDuration;
                }
            }

            LogInfoEntry("FBCInit::WaitForCalculations - Wait time -> " + Convert.ToString(oTimeInterval));

            LogInfoEntry("FBCInit::WaitForCalculations - Begin waiting...");
            // Returns after the full time, or throws FBCInitCancelException if a cancel arrives
            // during it.
            WaitForADuration(oTimeInterval);
            LogInfoEntry("FBCInit::WaitForCalculations - Done waiting...");

            LogDebugEntry("FBCInit::WaitForCalculations - EXIT");
        }
      
        /// <summary>
        /// Wait for a certain duration.
        /// </summary>
        /// <param name="timeInterval"></param>
        private void WaitForADuration(TimeSpan timeInterval)
        {
            // The single cancel event is the only handle waited on.
            System.Threading.WaitHandle[] cancelled = new System.Threading.WaitHandle[] { m_CancelEvent };
            // WaitAny returns index 0 when the event is set before the time ends, otherwise
            // WaitTimeout.
            int handler = System.Threading.WaitHandle.WaitAny(cancelled, timeInterval, false);

            // The second test always holds for index 0, as the array has one element.
            if (handler != System.Threading.WaitHandle.WaitTimeout && cancelled[handler] == m_CancelEvent)
            {
                /* operation cancelled */
                m_CancelFlag = true;

                // Stop the aid from doing FBC Initialization
                StopFBCInitialization();

                // StopFBCInitialization has already sent the abort before this is logged.
                LogInfoEntry("FBCInit::WaitForADuration - FBC Init cancelled while waiting");

                // Unwinds to Run, whose finally restores noise floor and mute state.
                throw new FBCInitCancelException("FBC Init process cancelled");
            }
            else
            {
                // Timeout is the normal path; the aids should have finished their calculations by
                // now.
                LogInfoEntry("FBCInit::WaitForADuration - Waited for the entire duration");
            }
        }
      
        /// <summary>
        /// Verify Aids are not busy.
        /// </summary>
		private void VerifyAidsAreIdle()
        {
            // A cancel seen here sends no abort, unlike one seen during the wait.
            CheckForCancel();

            foreach (FBCInitializationInstrumentData FBCInstHandle in m_InstrumentHandles)
            {
                LogDebugEntry("FBCInit::VerifyAidsAreIdle - Verify aid is not busy");
                // Waits up to AdditionalProcessingTime, 5 s, polling every 500 ms, until the aid
                // reports not busy.
                FBCInstHandle.FirmwareProtocol.GetFirmwareCommands(FBCInstHandle.InstrumentHandle).WaitForNotBusy(AdditionalProcessingTime, PollingInterval);
                CheckForCancel();
            }
        }

        #region Check Aid Type

        /// <summary>
        /// Test if AidType == AidTypeDirectional
        /// </summary>
		private bool AidTypeIsDirectional(FBCInitializationInstrumentData side)
        {
			// False for every aid type other than 2.
			bool isDirectional = false; 
			// The initial value is replaced by the read below.
			double AidType = AidTypeDirectionalOnly;

			// The aid type is a single channel 0 global parameter.
			AidType = side.ParameterValues.GetParamValue (MemoryTypeID.RAM_GlobalParameters, ParamIdentifier.G_PARAM_AID_TYPE, ChannelZero);
			// Exact comparison of doubles; the type is expected to hold whole numbers.
			if ( AidType == FBCInitializationOrchestrator.AidTypeDirectional ) 
			{
				LogInfoEntry("FBCInit::AidTypeIsDirectional - Aid type is directional");
				isDirectional = true;
			}			
			return isDirectional;
		}

        /// <summary>
        /// Test if AidType == AidTypeOmni
        /// </summary>
		private bool AidTypeIsOmni(FBCInitializationInstrumentData side)
        {
			// True only for aid type 1.
			bool isOmni = false; 
			// Replaced by the read below.
			double AidType = AidTypeDirectionalOnly;

			// Reads the aid type again; no result is kept between the type checks.
			AidType = side.ParameterValues.GetParamValue (MemoryTypeID.RAM_GlobalParameters, ParamIdentifier.G_PARAM_AID_TYPE, ChannelZero);
			// Compares with AidTypeOmni, 1.
			if ( AidType == FBCInitializationOrchestrator.AidTypeOmni ) 
			{
				LogInfoEntry("FBCInit::AidTypeIsOmni - Aid type is omni");
				isOmni = true;
			}
			
			return isOmni;
		}

        /// <summary>
        /// Test if AidType == AidTypeDirectionalOnly
        /// </summary>
		private bool AidTypeIsDirectionalOnly(FBCInitializationInstrumentData side)
        {
			// True only for aid type 3.
			bool isDirOnly = false; 
			// Replaced by the read below.
			double AidType = AidTypeDirectionalOnly;

			// Same channel 0 aid type parameter as the other two checks.
			AidType = side.ParameterValues.GetParamValue (MemoryTypeID.RAM_GlobalParameters, ParamIdentifier.G_PARAM_AID_TYPE, ChannelZero);
			// Compares with AidTypeDirectionalOnly, 3.
			if ( AidType == FBCInitializationOrchestrator.AidTypeDirectionalOnly ) 
			{
				LogInfoEntry("FBCInit::AidTypeIsDirectionalOnly - Aid type is directional only");
				isDirOnly = true;
			}
			
			return isDirOnly;
		}
        #endregion

        #region Read/Validate and Store Calculation Results

        /// <summary>
        /// Read the Calc Results from the aid(s)
        /// </summary>
		private void ReadCalculationResults()
        {
            // Checked before, during and after reading, so a cancel between reads stops the run.
            CheckForCancel();

            foreach (FBCInitializationInstrumentData FBCInstHandle in m_InstrumentHandles)
            {
                LogDebugEntry("FBCInit::ReadCalculationResults - Read data calculations");
                // One ReadingFBCInitResults event per side before its read.
                PublishProgressEvent(FBCInitProgressIDs.ReadingFBCInitResults, FBCInstHandle.InstrumentHandle.ProgrammerChannel);
                // Reads the filter region from the aid and fills the side's two time domain
                // vectors.
                ReadCalculationResults(FBCInstHandle);
                CheckForCancel();
            }

            // A final check before the PC calculations start.
            CheckForCancel();
        }

        /// <summary>
        /// Read the Calc Results.
        /// </summary>
        private void ReadCalculationResults(FBCInitializationInstrumentData side)
        {
            ((IRemoteableFirmwareProtocol)side.FirmwareProtocol).Read(side.InstrumentHandle, side.FirmwareData, MemoryTypeID.RAM_Filters, false);

            // Split the filter region data into the omni and directional time domain vectors
            double[] oOmniDomain;
            // Both vectors point at the side's existing TimeDomainResults arrays, so the writes
            // below fill those arrays in place.
            double[] oDirDomain;
			// Its definition list tells which parameters and channels the RAM_Filters region
			// holds.
			IParameterCollection ParamCollection = side.FirmwareData.GetParameterCollection(MemoryTypeID.RAM_Filters);
            // Vector 0 holds omni data.
            oOmniDomain = side.TimeDomainResults[OmniVectorIndex];
            // Vector 1 holds directional data.
            oDirDomain = side.TimeDomainResults[DirectionalVectorIndex];
			
			// Every defined parameter of the region is visited; identifiers not named in the
			// switch are ignored.
			foreach (IParamDefinition Param in ParamCollection.ParameterDefinitionList)
			{
				// Value of this parameter and channel from the region just read from the aid.
				double paramValue = side.ParameterValues.GetParamValue(MemoryTypeID.RAM_Filters, Param.ParameterIdentifier, (int) Param.Channel);

				switch(Param.ParameterIdentifier)
				{
					// Eight data sets are split across both vectors: channels 0 to 3 go to omni
					// slots 0 to 3.
					case ParamIdentifier.G_PARAM_FBC_INIT_DATA_SETS:
						if (Param.Channel < FBCInitDataSetsPerVector)
						{
						    // Channel 2, for example, lands in oOmniDomain[2].
						    oOmniDomain[Param.Channel] = paramValue;
						}else{
						    // Channels 4 and up go to directional slots from 0: channel 5 lands in
						    // oDirDomain[1].
						    oDirDomain[Param.Channel - FBCInitDataSetsPerVector] = paramValue;
						}
						break;

					// The final IIR values follow the four data sets in the omni vector.
					case ParamIdentifier.G_PARAM_FBC_INIT_FINAL_IIR:
						// Channel 0 lands in oOmniDomain[4], channel 1 in oOmniDomain[5].
						oOmniDomain[Param.Channel + FBCInitDataSetsPerVector] = paramValue;
						break;

					// The after filter IIR values follow the data sets in the directional vector.
					case ParamIdentifier.G_PARAM_FBC_INIT_FINAL_IIR_AFT:
						// Channel 0 lands in oDirDomain[4].
						oDirDomain[Param.Channel + FBCInitDataSetsPerVector] = paramValue;
						break;
				}
			}
		}
        #endregion

        #region Perform MSG Calculations

        /// <summary>
        /// Perform the PC calculations.
        /// </summary>
		private void PerformFBCDataValidation()
        {
            // Checked once only; a cancel during the per side calculations is seen at the next
            // check in Run's flow.
            CheckForCancel();

            // Each side is calculated on its own, giving one MSGResults per side.
            foreach (FBCInitializationInstrumentData FBCInstHandle in m_InstrumentHandles)
            {
                LogDebugEntry("FBCInit::PerformFBCDataValidation - Performing PC calculations");
                // One GeneratingFBCInitFilter event per side.
                PublishProgressEvent(FBCInitProgressIDs.GeneratingFBCInitFilter, FBCInstHandle.InstrumentHandle.ProgrammerChannel);
                PerformFBCDataValidation(FBCInstHandle);
			}
		}

        /// <summary>
        /// Perform the PC calculations.
        /// </summary>
		private void PerformFBCDataValidation(FBCInitializationInstrumentData side)
        {
            LogDebugEntry("FBCInit::PerformFBCDataValidation - ENTER");

            // Get a handle to the max stable gain calculation interface.
            IMaxStableGainCalculations MSG_Functions = side.FirmwareData.FirmwareSpecification.MaxStableGainCalculations;

            // The input vectors are logged only at Info level, ahead of the calculation.
            if (m_log.IsInfoEnabled)
            {
                // Log Time Domain Results input to the MSG code
                LogTimeDomainResults(side);
			}

            // Run the filter generation algorithm.
            LogDebugEntry("FBCInit::PerformFBCDataValidation - Starting Generate curves, filters and bulk delay");
            // The time domain vectors and the receiver linearity go in; the filters, bulk delay,
            // curves and validity that come back replace any earlier pass's MSGResults.
            side.MSGResults = MSG_Functions.GenerateCurvesFiltersAndBulkDelay(side.TimeDomainResults, side.ReceiverLinearity);
            LogDebugEntry("FBCInit::PerformFBCDataValidation - Completed Generate curves, filters and bulk delay");

            LogDebugEntry("FBCInit::PerformFBCDataValidation - EXIT");
        }
        #endregion

        #region Save calculations to Aid(s)

        /// <summary>
        /// Check if the calculations are valid
        /// </summary>
        private bool FBCCalculationsValid()
        {
			// Starts true, so an empty collection counts as valid.
			bool FBCInitialized = true;

            foreach (FBCInitializationInstrumentData FBCInstHandle in m_InstrumentHandles)
            {
                // Only Invalid fails the pass; the loop stops at the first invalid side.
                if (FBCInstHandle.MSGResults.Validity == MaxStableGainValidity.Invalid)
                {
                    LogInfoEntry("FBCInit::FBCCalculationsValid - PC calculations NOT valid");
				    FBCInitialized = false;
				    break;
                }
            }
			
			// True means Run saves every side.
			return FBCInitialized;
		}
      	
        /// <summary>
        /// Save calculation results to Aid(s).
        /// </summary>
        private void SaveFBCInitResults(FBCInitializationInstrumentData side)
        {
            // Called both on full success and, in the fallback, for valid sides only.
            LogDebugEntry("FBCInit::SaveFBCInitResults - ENTER");
            // Post progress event
            PublishProgressEvent(FBCInitProgressIDs.SavingFBCInitFilter, 
                side.InstrumentHandle.ProgrammerChannel);

            // There is a chance that the FBCInit aborted prior to the aid resetting the FBCInitialCalculationsComplete flag
            // Verify the FBCInitialCalculationsComplete is 0 and if not then reset the flag
            ResetFBCInitCompleteFlag(side);

            // Reading the region first means its other parameters go back to the aid with their
            // device values when the full region is written.
            LogDebugEntry("FBCInit::SaveFBCInitResults - Read the SaveFBCInitResults memory region");
            ((IRemoteableFirmwareProtocol)side.FirmwareProtocol).Read(side.InstrumentHandle, side.FirmwareData, 
                MemoryTypeID.RAM_UserCalibration, false);

            LogDebugEntry("FBCInit::SaveFBCInitResults - Copy data calculated on the PC to the RAM_UserCalibration region");
            // Write calculated data from the PC to the aids.
            side.ParameterValues.SetParamValue(MemoryTypeID.RAM_UserCalibration, 
                ParamIdentifier.G_PARAM_USER_CAL_FBC_BULK_DELAY, ChannelZero, side.MSGResults.BulkDelay);
            // Bulk delay is a single channel 0 value.
            LogInfoEntry("FBCInit::SaveFBCInitResults - RAM_UserCalibration - Bulk Delay - Value - " + side.MSGResults.BulkDelay.ToString(CultureInfo.InvariantCulture));
            // Writes all 64 subband channels of both filter sets, indices 0 to 63.
            for (int i = 0; i < SubbandChannelMax; i++)
            {
                // Omni coefficients come from SubBandFilters[0].
                side.ParameterValues.SetParamValue(MemoryTypeID.RAM_UserCalibration, 
                    ParamIdentifier.G_PARAM_USER_CAL_FBC_OMNI_COEFF, i, side.MSGResults.SubBandFilters[OmniVectorIndex][i]);
                // Directional coefficients come from SubBandFilters[1].
                side.ParameterValues.SetParamValue(MemoryTypeID.RAM_UserCalibration, 
                    ParamIdentifier.G_PARAM_USER_CAL_FBC_DIR_CHANNEL_COEFF, i, side.MSGResults.SubBandFilters[DirectionalVectorIndex][i]);

                // Each coefficient is logged with invariant culture so the decimal separator does
                // not depend on the PC's locale.
                LogInfoEntry("FBCInit::SaveFBCInitResults - RAM_UserCalibration - OmniCoeffSetting - Index - " + Convert.ToString(i, CultureInfo.InvariantCulture) + " - Value - " + side.MSGResults.SubBandFilters[OmniVectorIndex][i].ToString(CultureInfo.InvariantCulture));
                LogInfoEntry("FBCInit::SaveFBCInitResults - RAM_UserCalibration - DirCoeffSetting - Index - " + Convert.ToString(i, CultureInfo.InvariantCulture) + " - Value - " + side.MSGResults.SubBandFilters[DirectionalVectorIndex][i].ToString(CultureInfo.InvariantCulture));
            }

            // Commit true stores the new filters and bulk delay as the active setting.
            LogDebugEntry("FBCInit::SaveFBCInitResults - Write RAM_UserCalibration memory region");
            ((IRemoteableFirmwareProtocol)side.FirmwareProtocol).Write(side.InstrumentHandle, side.FirmwareData, MemoryTypeID.RAM_UserCalibration, true, false, false);

            // The complete flag set here goes to the aid with the global parameters write below.
            LogDebugEntry("FBCInit::SaveFBCInitResults - Set FBCInitializatonComplete parameter in Global Parameters");
            // Sets FBCInitializationComplete, 1.
            side.ParameterValues.SetParamValue(MemoryTypeID.RAM_GlobalParameters, 
                    ParamIdentifier.G_PARAM_FBC_INIT_COMPLETE, ChannelZero, FBCInitializationComplete);
          
            // The auto delay estimation is switched off only when it currently reads exactly 1.
            if (IFBDEstEnabled(side) == true)
            {
                LogDebugEntry("FBCInit::SaveFBCInitResults - Set FeedbackCancellerAutoDelayEnable parameter in Global Parameters");
                // Disable the feedback canceller auto delay estimation
                side.ParameterValues.SetParamValue(MemoryTypeID.RAM_GlobalParameters, 
                        ParamIdentifier.G_PARAM_FEEDBACK_CANCELLER_AUTO_DELAY, ChannelZero, IFBD_Disabled);
            }

            LogDebugEntry("FBCInit::SaveFBCInitResults - Write RAM_GlobalParameters indicating FBC Initialization has been attempted");
            // The change count is set to 1 on channel 0 to record that initialization was
            // attempted.
            side.ParameterValues.SetParamValue(MemoryTypeID.RAM_GlobalParameters, 
                ParamIdentifier.G_PARAM_CL_SETTING_CHANGE_COUNT, 0, FBCInitializationAttempted);

            // One committed write carries the noise floor from SaveResults, the complete flag, the
            // auto delay setting and the change count.
            LogDebugEntry("FBCInit::SaveFBCInitResults - Write RAM_GlobalParameters memory region");
            ((IRemoteableFirmwareProtocol)side.FirmwareProtocol).Write(side.InstrumentHandle, side.FirmwareData, 
                MemoryTypeID.RAM_GlobalParameters, true, false, false);

            // Curves go into FirmwareData.MSGData; no protocol write follows in this method.
            SaveMSGCurvesData(side);

            LogDebugEntry("FBCInit::SaveFBCInitResults - EXIT");
        }

        /// <summary>
        /// Save MaxStableGain Curves data
        /// </summary>
        /// <param name="side">side</param>
        private void SaveMSGCurvesData(FBCInitializationInstrumentData side)
        {
            // Save the MaxStableGain Frequency data
            side.FirmwareData.MSGData.SetDigitalFrequency(side.MSGResults.FrequencyHz);

            // Save the MaxStableGain curves
            if (AidTypeIsOmni (side) == true) 
            {
                // Set omni MSG values
                side.FirmwareData.MSGData.SetOnOmniDigitalMSGCurve(side.MSGResults.FbcOnOmniCurve);
                // Omni aids, type 1, get only the omni curves.
                side.FirmwareData.MSGData.SetOffOmniDigitalMSGCurve(side.MSGResults.FbcOffOmniCurve);
            }
            else if (AidTypeIsDirectionalOnly (side) == true) 
            {
                // Set only directional MSG values
                side.FirmwareData.MSGData.SetOnDirectionalDigitalMSGCurve (side.MSGResults.FbcOnDirectionalCurve);
                // Directional only aids, type 3, get only the directional curves.
                side.FirmwareData.MSGData.SetOffDirectionalDigitalMSGCurve (side.MSGResults.FbcOffDirectionalCurve);
            }
            else if (AidTypeIsDirectional (side) == true) {
                // Set both omni and directional MSG values
                side.FirmwareData.MSGData.SetOnOmniDigitalMSGCurve(side.MSGResults.FbcOnOmniCurve);
                // Directional aids, type 2, get both omni and directional curves.
                side.FirmwareData.MSGData.SetOffOmniDigitalMSGCurve(side.MSGResults.FbcOffOmniCurve);
                side.FirmwareData.MSGData.SetOnDirectionalDigitalMSGCurve (side.MSGResults.FbcOnDirectionalCurve);
                // Any other aid type gets the frequency data but no curves.
                side.FirmwareData.MSGData.SetOffDirectionalDigitalMSGCurve (side.MSGResults.FbcOffDirectionalCurve);
            }
        }

        /// <summary>
        /// Check if IFBD is enabled
        /// </summary>
        private bool IFBDEstEnabled(FBCInitializationInstrumentData side)
        {
            // False unless the parameter equals exactly 1.
            bool Enabled = false;
            // Replaced by the read below.
            double gpIFBD_Enabled = 0;

            // Auto delay estimation setting from channel 0 of the global parameters.
            gpIFBD_Enabled = side.ParameterValues.GetParamValue(MemoryTypeID.RAM_GlobalParameters, 
                ParamIdentifier.G_PARAM_FEEDBACK_CANCELLER_AUTO_DELAY, ChannelZero);
            
            // Exact comparison with IFBD_Enabled, 1; any other value, 0 included, gives false.
            if (gpIFBD_Enabled == IFBD_Enabled) 
            {
                Enabled = true;
            } 

            // True makes SaveFBCInitResults switch the estimation off.
            return Enabled;
        }
        #endregion

        #region Reset to print values
        
        /// <summary>
        /// Reset parameters
        /// </summary>
        private void ResetParameters()
        {
            // Resets every side of the current run, one after another.
            foreach (FBCInitializationInstrumentData FBCInstHandle in m_InstrumentHandles)
            {
                LogDebugEntry("FBCInit::ResetParameters - Reset Parameters");
                // Each side gets the full global, command and calibration reset.
                ResetParameters(FBCInstHandle);
            }                
        }

        /// <summary>
        /// Reset the FBC Init parameters of one aid to their defaults.
        /// </summary>
        private void ResetParameters(FBCInitializationInstrumentData side)
        {
            // One wrapper variable is reused for each parameter set to its default.
            Zenrovio.Hia.Engineering.Firmware.Data.ParameterWrapper oParameterWrapper;

            LogDebugEntry("FBCInit::ResetParameters - Set FeedbackCancellerAutoDelayEnable parameter in Global Parameters");
            // Switches the auto delay estimation back on, 1, the opposite of what a successful
            // save sets.
            side.ParameterValues.SetParamValue(MemoryTypeID.RAM_GlobalParameters, ParamIdentifier.G_PARAM_FEEDBACK_CANCELLER_AUTO_DELAY, ChannelZero, 1);

            LogDebugEntry("FBCInit::ResetParameters - Set FBCInitializationComplete parameter in Global Parameters");
            // The wrapper pairs the current value with its default; assigning Default to Value
            // resets the complete flag.
            oParameterWrapper = Zenrovio.Hia.Engineering.Firmware.Data.ParameterWrapper.Create(side.ParameterValues, MemoryTypeID.RAM_GlobalParameters, ParamIdentifier.G_PARAM_FBC_INIT_COMPLETE, ChannelZero);
            oParameterWrapper.Value = oParameterWrapper.Default;

            LogDebugEntry("FBCInit::ResetParameters - Set FBCInFieldBulkDelayComplete parameter in Global Parameters");
            // The center frequency adaptation complete flag is also set to its default.
            oParameterWrapper = Zenrovio.Hia.Engineering.Firmware.Data.ParameterWrapper.Create(side.ParameterValues, MemoryTypeID.RAM_GlobalParameters, ParamIdentifier.G_PARAM_CENTER_FREQUENCY_ADAPTATION_COMPLETE, ChannelZero);
            oParameterWrapper.Value = oParameterWrapper.Default;

            LogDebugEntry("FBCInit::ResetParameters - Write RAM_GlobalParameters indicating FBC Initialization has been attempted");
            // The change count is still set to 1, as on a successful save.
            side.ParameterValues.SetParamValue(MemoryTypeID.RAM_GlobalParameters, ParamIdentifier.G_PARAM_CL_SETTING_CHANGE_COUNT, 0, FBCInitializationAttempted);

            // One committed write sends the global parameter changes above to the aid.
            LogDebugEntry("FBCInit::ResetParameters - Write RAM_GlobalParameters memory region");
            ((IRemoteableFirmwareProtocol)side.FirmwareProtocol).Write(side.InstrumentHandle, side.FirmwareData, MemoryTypeID.RAM_GlobalParameters, true, false, false);

            LogDebugEntry("FBCInit::ResetParameters - Reset parameters in RAM_UserCalibration using a single command");
            // RAM_UserCalibration is reset on the aid by this command rather than by parameter
            // writes.
            side.FirmwareProtocol.GetFirmwareCommands(side.InstrumentHandle).ResetFBCInitialization();

            LogDebugEntry("FBCInit::ResetParameters - Set CalFBCBulkDelayPrevMean parameter in RAM_UserCalibration2");
            // The four bulk delay statistics in RAM_UserCalibration2 are each set to their
            // default.
            oParameterWrapper = Zenrovio.Hia.Engineering.Firmware.Data.ParameterWrapper.Create(side.ParameterValues, MemoryTypeID.RAM_UserCalibration2, ParamIdentifier.G_PARAM_CAL_FBC_BULK_DELAY_PREV_MEAN, ChannelZero);
            oParameterWrapper.Value = oParameterWrapper.Default;

            LogDebugEntry("FBCInit::ResetParameters - Set CalFBCBulkDelayCurrentMean parameter in RAM_UserCalibration2");
            oParameterWrapper = Zenrovio.Hia.Engineering.Firmware.Data.ParameterWrapper.Create(side.ParameterValues, MemoryTypeID.RAM_UserCalibration2, ParamIdentifier.G_PARAM_CAL_FBC_BULK_DELAY_CURRENT_MEAN, ChannelZero);
            oParameterWrapper.Value = oParameterWrapper.Default;

            LogDebugEntry("FBCInit::ResetParameters - Set CalFBCBulkDelayInFieldCount parameter in RAM_UserCalibration2");
            oParameterWrapper = Zenrovio.Hia.Engineering.Firmware.Data.ParameterWrapper.Create(side.ParameterValues, MemoryTypeID.RAM_UserCalibration2, ParamIdentifier.G_PARAM_CAL_FBC_BULK_DELAY_INFIELD_COUNT, ChannelZero);
            oParameterWrapper.Value = oParameterWrapper.Default;

            LogDebugEntry("FBCInit::ResetParameters - Set CalFBCBulkDelayOverallInFieldCount parameter in RAM_UserCalibration2");
            oParameterWrapper = Zenrovio.Hia.Engineering.Firmware.Data.ParameterWrapper.Create(side.ParameterValues, MemoryTypeID.RAM_UserCalibration2, ParamIdentifier.G_PARAM_CAL_FBC_BULK_DELAY_OVERALL_INFIELD_COUNT, ChannelZero);
            oParameterWrapper.Value = oParameterWrapper.Default;

            // Commits the RAM_UserCalibration2 defaults to the aid.
            LogDebugEntry("FBCInit::ResetParameters - Write RAM_UserCalibration2 memory region");
            ((IRemoteableFirmwareProtocol)side.FirmwareProtocol).Write(side.InstrumentHandle, side.FirmwareData, MemoryTypeID.RAM_UserCalibration2, true, false, false);
        }

        /// <summary>
        /// Reset FBC Init Complete Flag.
        /// </summary>
        private void ResetFBCInitCompleteFlag(FBCInitializationInstrumentData side)
        {
            // Used only when the flag needs resetting.
            IFirmwareCommands Commands;        
            
            // The wrapper exposes the current value and default of the complete flag.
            ParameterWrapper oFBCInitComplete = ParameterWrapper.Create(side.ParameterValues, 
                MemoryTypeID.RAM_GlobalParameters, ParamIdentifier.G_PARAM_FBC_INIT_COMPLETE, ChannelZero);
            // Value as held in the parameter model; no read from the aid takes place here.
            double oValue = oFBCInitComplete.Value;

            // Anything other than the default counts as left over from an earlier completion and
            // is reset.
            if (oValue != oFBCInitComplete.Default)
            {
				// Setting the default here keeps a later save from starting with the flag already
				// set.
				side.ParameterValues.SetParamValue(MemoryTypeID.RAM_GlobalParameters, 
                    ParamIdentifier.G_PARAM_FBC_INIT_COMPLETE, ChannelZero, oFBCInitComplete.Default);
                LogDebugEntry("FBCInit::ResetFBCInitCompleteFlag - Reset FBCInitializationComplete parameter in Global Parameters");	

                ((IRemoteableFirmwareProtocol)side.FirmwareProtocol).Write(side.InstrumentHandle, side.FirmwareData, 
                    MemoryTypeID.RAM_GlobalParameters, true, false, false);

                LogDebugEntry("FBCInit::ResetFBCInitCompleteFlag - Write RAM_GlobalParameters memory region");
                Commands = side.FirmwareProtocol.GetFirmwareCommands(side.InstrumentHandle) as IFirmwareCommands;
                // RefreshActive makes the aid act on the rewritten global parameters.
                Commands.RefreshActive();
            }
            else
            {
                // No write is needed when the flag already holds its default.
                LogDebugEntry("FBCInit::ResetFBCInitCompleteFlag - FBCInitializationComplete parameter is set to its default value");
            }
        }

      #endregion


      #region Logging data

        /// <summary>Log TimeDomainResultsToFile</summary>
        private void LogTimeDomainResults(FBCInitializationInstrumentData side)
        {
            // i picks the vector and j the element within it.
            int i, j;
            string LogPrefix = null;
            
            LogInfoEntryNoPreamble("Time Domain Results provided as input to the MSG code");
            // Runs twice, i equal to 0 for omni and 1 for directional.
            for (i = OmniVectorIndex; i <= DirectionalVectorIndex; i++)
            {
                if (i == OmniVectorIndex)
                {
                    LogPrefix = "OmniVector Data - Index - ";
                }
                else
                {
                    LogPrefix = "DirectionalVector Data - Index - ";
                }
    			
                // Logs every element, data sets first, then the IIR values.
                for (j = 0; j < side.TimeDomainResults[i].Length; j++)
                {  
                    // Invariant culture keeps the number format independent of the PC's locale.
                    LogInfoEntryNoPreamble(LogPrefix + Convert.ToString(j, CultureInfo.InvariantCulture) + " - Value - " + side.TimeDomainResults[i][j].ToString(CultureInfo.InvariantCulture));
                }
            }
		}

        /// <summary>
        /// Log MSG Results to file
        /// </summary>
        private void LogMSGResultsSuccess(FBCInitializationInstrumentData side)
        {
            // Identifies the side by its programmer channel.
            LogInfoEntryNoPreamble("Aid Side via Programmer Channel -> " + side.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture));
            LogInfoEntryNoPreamble("LogMSGResults - Bulk Delay - Value - " + side.MSGResults.BulkDelay.ToString(CultureInfo.InvariantCulture));

            // Log the remaining details in the structure
            LogSuccessValues(side);
            // Also logs all four curves and the frequency points, unlike the failure log.
            LogErledBValues(side);
            LogFrequencyHzValues(side);
            LogFbcOffDirectionalCurveValues(side);
            LogFbcOnDirectionalCurveValues(side);
            LogFbcOffOmniCurveValues(side);
            LogFbcOnOmniCurveValues(side);
        }

        /// <summary>
        /// Log MSG Results to file
        /// </summary>
        private void LogMSGResultsFailure(FBCInitializationInstrumentData side)
        {
            // The failure log stops after the bulk delay, success values and ErledB; no curves are
            // logged.
            LogInfoEntryNoPreamble("Aid Side via Programmer Channel -> " + side.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture));
            LogInfoEntryNoPreamble("LogMSGResults - Bulk Delay - Value - " + side.MSGResults.BulkDelay.ToString(CultureInfo.InvariantCulture));

            // Log the remaining details in the structure
            LogSuccessValues(side);
            LogErledBValues(side);
        }

        /// <summary>Log SuccessValues</summary>
        private void LogSuccessValues(FBCInitializationInstrumentData side)
        {
            // One line per success value.
            LogInfoEntryNoPreamble("LogSuccessValues - SuccessValues...");
		    for (int i = 0; i < side.MSGResults.SuccessValue.Length; i++)
		    {
			    // This value is formatted with the current culture, unlike the other values logged
			    // here.
			    LogInfoEntryNoPreamble("LogSuccessValues - Index - " + Convert.ToString(i, CultureInfo.InvariantCulture) + " - Value - " + side.MSGResults.SuccessValue[i].ToString());
		    }
	    }

        /// <summary>Log ErledB</summary>
        private void LogErledBValues(FBCInitializationInstrumentData side)
        {
            // One line per ErledB value.
            LogInfoEntryNoPreamble("LogErledBValues - ErledB values...");
		    for (int i = 0; i < side.MSGResults.ErledB.Length; i++)
		    {
			    LogInfoEntryNoPreamble("LogErledBValues - Index - " + Convert.ToString(i, CultureInfo.InvariantCulture) + " - Value - " + side.MSGResults.ErledB[i].ToString(CultureInfo.InvariantCulture));
		    }
	    }

        /// <summary>Log FrequencyHz</summary>
        private void LogFrequencyHzValues(FBCInitializationInstrumentData side)
        {
            // Frequency points of the curves, one per line.
            LogInfoEntryNoPreamble("LogFrequencyHzValues - FrequencyHz values...");
			for (int i = 0; i < side.MSGResults.FrequencyHz.Length; i++)
		    {
			    LogInfoEntryNoPreamble("LogFrequencyHzValues - Index - " + Convert.ToString(i, CultureInfo.InvariantCulture) + " - Value - " + side.MSGResults.FrequencyHz[i].ToString(CultureInfo.InvariantCulture));
		    }
	    }

        /// <summary>Log FbcOffDirectionalCurve</summary>
        private void LogFbcOffDirectionalCurveValues(FBCInitializationInstrumentData side)
        {
			// curves data
            LogInfoEntryNoPreamble("LogFbcOffDirectionalCurveValues - FbcOffDirectionalCurve values...");
            // Directional curve with the canceller off.
            for (int i = 0; i < side.MSGResults.FbcOffDirectionalCurve.Length; i++)
            {
                LogInfoEntryNoPreamble("LogFbcOffDirectionalCurveValues - Index - " + Convert.ToString(i, CultureInfo.InvariantCulture) + " - Value - " + side.MSGResults.FbcOffDirectionalCurve[i].ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>Log FbcOnDirectionalCurve</summary>
        private void LogFbcOnDirectionalCurveValues(FBCInitializationInstrumentData side)
        {
            LogInfoEntryNoPreamble("LogFbcOnDirectionalCurveValues - FbcOnDirectionalCurve values...");
            // Directional curve with the canceller on.
            for (int i = 0; i < side.MSGResults.FbcOnDirectionalCurve.Length; i++)
            {
                LogInfoEntryNoPreamble("LogFbcOnDirectionalCurveValues - Index - " + Convert.ToString(i, CultureInfo.InvariantCulture) + " - Value - " + side.MSGResults.FbcOnDirectionalCurve[i].ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>Log FbcOffOmni</summary>
        private void LogFbcOffOmniCurveValues(FBCInitializationInstrumentData side)
        {
            LogInfoEntryNoPreamble("LogFbcOffOmniCurveValues - FbcOffOmniCurve values...");
            // Omni curve with the canceller off.
            for (int i = 0; i < side.MSGResults.FbcOffOmniCurve.Length; i++)
            {
                LogInfoEntryNoPreamble("LogFbcOffOmniCurveValues - Index - " + Convert.ToString(i, CultureInfo.InvariantCulture) + " - Value - " + side.MSGResults.FbcOffOmniCurve[i].ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>Log FbcOnOmni</summary>
        private void LogFbcOnOmniCurveValues(FBCInitializationInstrumentData side)
        {
            LogInfoEntryNoPreamble("LogFbcOnOmniCurveValues - FbcOnOmniCurve values...");
            // Omni curve with the canceller on.
            for (int i = 0; i < side.MSGResults.FbcOnOmniCurve.Length; i++)
            {
                LogInfoEntryNoPreamble("LogFbcOnOmniCurveValues - Index - " + Convert.ToString(i, CultureInfo.InvariantCulture) + " - Value - " + side.MSGResults.FbcOnOmniCurve[i].ToString(CultureInfo.InvariantCulture));
            }
        }
        #endregion

        /// <summary>
        /// Fire progress event.
        /// </summary>
        /// <param name="Id">Enum defining the progress</param>
        /// <param name="ProgrammerChannel">Programmer Channel</param>
        private void PublishProgressEvent(FBCInitProgressIDs Id, System.UInt64 ProgrammerChannel)
        {
            // Events are skipped when nobody has subscribed.
            if (ProgressEvent != null)
            {
                FBCInitProgressEventArgs oEvent = new FBCInitProgressEventArgs(Id, ProgrammerChannel);
                // Handlers run on Run's thread; the next step of the run begins only after they
                // return.
                ProgressEvent(this, oEvent);
            }
        }
    }
}
