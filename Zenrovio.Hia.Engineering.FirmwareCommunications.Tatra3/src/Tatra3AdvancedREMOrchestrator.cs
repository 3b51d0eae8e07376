/*
 * Runs a real-ear measurement on one or two instruments, left and right, by pairing each with a
 * Tatra3AdvancedREM module object. Run steps both through one fixed sequence: input checks, an
 * attempt-counter bump, five setup steps, start, a timed wait and a completion check, then
 * reading, logging and verifying results, and a final write of the REM calibration memory. Each
 * step loops over the shared instrument list and skips an instrument when IsInstrumentValid is
 * false or it has no module object. A per-device failure is stored on that instrument's Exception,
 * so the other device carries on. CancelOperation sets a shared event that is polled between setup
 * steps and waited on during the measurement; either path bumps the aborted counter, writes the
 * devices and throws REMCancelException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Configuration;
using System.Threading;
using System.Reflection;

using log4net;

using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra3
{
	[Obfuscation(ApplyToMembers=false,Exclude=true)]
	public class Tatra3AdvancedREMOrchestrator : IREMOrchestrator
    {
        #region Data

        /// <summary>
        /// A single static logger for the class. The helpers below prefix each entry with the name
        /// of the thread running the step.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(Tatra3AdvancedREMOrchestrator));

        HiPerfTimer m_Timer = new HiPerfTimer();

        /// <summary>
        /// Manual-reset, so once CancelOperation sets it the event stays signalled. Every later
        /// poll or wait then sees it until Run resets it at the start of the next run.
        /// </summary>
        ManualResetEvent m_CancelEvent = new ManualResetEvent(false);

        /// <summary>
        /// Ordered list of the instruments for the current run, left first when both are given, and
        /// every per-step loop walks it in that order. It is null until the first Run, and each Run
        /// replaces it.
        /// </summary>
        List<InstrumentCommDef> m_InstrumentList;
        /// <summary>
        /// Maps each instrument passed to Run to the module object built for it in
        /// CreateInstrumentList. A failed lookup makes every per-device step skip that instrument.
        /// </summary>
        Dictionary<InstrumentCommDef, Tatra3AdvancedREM> m_AdvancedREMList;

        /// <summary>
        /// Set only through the RealEarMeasurementEnable and MaximumPowerOutputEnable setters,
        /// never by Run, so they keep their last value (false by default) across runs. Both are
        /// passed unchanged to SetControlParams.
        /// </summary>
        bool m_RealEarMeasurementEnable = false;
        bool m_MaximumPowerOutputEnable = false;
        /// <summary>
        /// Level enable flags, overwritten on every Run. An enabled level adds time to the
        /// measurement wait and is logged by LogResultsFromAid. After a passing check its response
        /// is retrieved from the module instead of zero-filled.
        /// </summary>
        bool m_SoftLevelEnable = false;
        bool m_MediumLevelEnable = false;
        bool m_LoudLevelEnable = false;
        /// <summary>
        /// Levels in the module's scale, already offset by Run. These initial values hold only
        /// until the first Run overwrites all three; the loud level starts at 0.
        /// </summary>
        double m_SoftLevel = -30;
        double m_MediumLevel = -15;
        double m_LoudLevel;
        /// <summary>
        /// Stimulus duration in seconds, used both by SetControlParams and by the wait calculation
        /// in WaitForMeasurmentComplete. It holds this default, the config value read in the
        /// constructor or the WaitTime setter's value, whichever was applied last; Run leaves it
        /// alone.
        /// </summary>
        double m_WaitTime = 1.0;

        #endregion


        #region Logging Stuff

        /// <summary>
        /// Returns the name of the thread running the step, which is null for an unnamed thread.
        /// </summary>
        private string getThreadName()
        {
            return Thread.CurrentThread.Name;
        }

        /// <summary>
        /// Builds the log prefix as the thread name followed by " - ". For an unnamed thread the
        /// null name concatenates as an empty string, giving just " - ".
        /// </summary>
        private string getPreamble()
        {
            return getThreadName() + " - ";
        }

        /// <summary>
        /// The info-level helpers check IsInfoEnabled first, so the prefixed string is only built
        /// when the entry will be written.
        /// </summary>
        private void LogInfoEntry(string message)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message);
            }
        }

        private void LogInfoEntry(string message, Exception e)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message, e);
            }
        }

        /// <summary>
        /// Writes the message with no thread prefix and without checking IsInfoEnabled itself,
        /// leaving the level check to log4net.
        /// </summary>
        private void LogInfoEntryNoPreamble(string message)
        {
            m_log.Info(message);
        }

        /// <summary>
        /// Several per-device loops log the exception they store on an instrument at this level, so
        /// those entries appear only when debug logging is on.
        /// </summary>
        private void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message);
            }
        }

        private void LogDebugEntry(string message, Exception e)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message, e);
            }
        }

        /// <summary>
        /// Most steps use the error helpers when a device fails. The overload taking an exception
        /// passes it to log4net, which records its details with the message.
        /// </summary>
        private void LogErrorEntry(string message)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message);
            }
        }

        private void LogErrorEntry(string message, Exception e)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message, e);
            }
        }

        /// <summary>
        /// Logs a labelled array one element per line, each with its index, between start and end
        /// markers, all formatted with the invariant culture. The array must not be null, and an
        /// empty one logs a single placeholder line instead of elements. Unlike the other helpers
        /// it adds no thread prefix. Example: {1.5, -2} gives one line for index 0 with value 1.5
        /// and one for index 1 with value -2.
        /// </summary>
        private void LogInfoData(string message, double[] data)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info("LogInfoData - Start: " + message);
                if (data.Length >= 1)
                {
                    for (int index = 0; index<data.Length; index++)
                    {
                        m_log.Info("LogInfoData - Index - " + index.ToString(CultureInfo.InvariantCulture) + " - Value - " + data[index].ToString(CultureInfo.InvariantCulture));
                    }
                }
                else
                {
                    m_log.Info("LogInfoData - No data available to log");
                }
                m_log.Info("LogInfoData - End: " + message);
            }
        }

        #endregion


        #region Constructor
        /// <summary>
        /// Creates an orchestrator with an unsignalled cancel event and the default levels. The
        /// stimulus duration is the only setting taken from configuration.
        /// </summary>
        public Tatra3AdvancedREMOrchestrator()
        {
            // A newly created event is already unset, so this Reset has no effect on behaviour.
            m_CancelEvent.Reset();
            double waitTime;
            // AREStimulusDuration is read in seconds with the invariant culture, for example
            // "1.5". A missing or unparsable value keeps the 1.0 s default.
            if (Double.TryParse(ConfigurationManager.AppSettings["AREStimulusDuration"], NumberStyles.Any, CultureInfo.InvariantCulture, out waitTime))
            {
                m_WaitTime = waitTime;
            }
        }
        #endregion

        #region IREMOrchestrator Interface

        /// <summary>
        /// May be called from another thread while Run is in progress. During setup the run notices
        /// it at the next CheckForCancel, and during the measurement wait at once. A cancel issued
        /// before Run starts is discarded because Run resets the event. Once the wait has ended,
        /// nothing further checks the event in that run.
        /// </summary>
        public void CancelOperation()
        {
            m_CancelEvent.Set();
            LogInfoEntry("Tatra3AdvancedREMOrchestrator::CancelOperation - REM operation is being cancelled");
        }

        /// <summary>
        /// Raised synchronously on the thread running Run, once per instrument for most steps,
        /// carrying the step ID and the instrument's programmer channel.
        /// </summary>
        public event REMProgressEventHandler ProgressEvent;

        /// <summary>
        /// The only working entry point. Counters, responses and results land on each instrument's
        /// FirmwareData and advanced REM data manager rather than in a return value, and per-device
        /// failures land on each instrument's Exception. An empty input and a cancel are reported
        /// by throwing.
        /// </summary>
        public void Run(InstrumentCommDef leftInstrument,
                        InstrumentCommDef rightInstrument,
                        bool softLevelEnable,
                        bool averageLevelEnable,
                        bool loudLevelEnable,
                        double softLevel,
                        double averageLevel,
                        double loudLevel)
        {
            // Clears any cancel left over from an earlier run or issued before this call, so only
            // a CancelOperation during this run aborts it.
            m_CancelEvent.Reset();
            // Run overwrites the level flags and levels on every call, so their setters have no
            // effect on it. The real-ear and maximum-output flags and the wait time are the only
            // settings carried in from outside.
            SoftLevelEnable = softLevelEnable;
            MediumLevelEnable = averageLevelEnable;
            LoudLevelEnable = loudLevelEnable;

            // The caller passes levels in an absolute scale and the module expects them 80 below
            // it; for example, a soft level of 50 becomes -30, which equals the field's default.
            // The loud level is offset the same way.
            SoftLevel = softLevel - 80.0;
            MediumLevel = averageLevel - 80.0;
            LoudLevel = loudLevel - 80.0;
  
            // The order of steps matters: the list must exist before validation, counters are
            // bumped before any device work so every run is counted, and results are read only
            // after the wait has confirmed completion. Per-device failures are stored on each
            // instrument's Exception and the run carries on with the other device.
            CreateInstrumentList(leftInstrument, rightInstrument);
            // Throws only when neither instrument was given; other validation failures are
            // recorded on the instrument, and later steps then skip it through IsInstrumentValid.
            ValidateInputParams();
            IncrementTotalNumberOfAttemptsCounter();
            // The attempt counter is already raised in memory here, so a cancel detected during
            // setup writes both an attempt and an aborted count to the devices.
            Initialization();
            StartMeasurements();
            // Blocks for the computed duration. A cancel during this wait stops, mutes and updates
            // the devices, then throws from here.
            WaitForMeasurmentComplete();
            ReadResults();
            // Runs before VerifyMeasurement, so the module results are logged whatever the
            // verification outcome.
            LogResultsFromAids();
            VerifyMeasurement();
            // Writes the calibration memory back even when verification failed, so the attempt and
            // failure counters reach the device.
            UpdateInstruments();
        }

        /// <summary>
        /// Always throws NotImplementedException, so callers must use the eight-argument overload
        /// with explicit levels.
        /// </summary>
        public void Run(InstrumentCommDef leftInstrument,
            InstrumentCommDef rightInstrument)
        {
            throw new NotImplementedException("Not supported.");
        }

        // Data Accessors
        public bool RealEarMeasurementEnable { set { m_RealEarMeasurementEnable = value; } }
        /// <summary>
        /// Write-only setters whose values take effect on the next Run through
        /// SetControlParameters.
        /// </summary>
        public bool MaximumPowerOutputEnable { set { m_MaximumPowerOutputEnable = value; } }
        public bool SoftLevelEnable { set { m_SoftLevelEnable = value; } }

        public bool MediumLevelEnable { set { m_MediumLevelEnable = value; } }
        public bool LoudLevelEnable { set { m_LoudLevelEnable = value; } }

        /// <summary>
        /// Run assigns all three levels from its arguments after the 80 offset, so values set here
        /// before Run are replaced.
        /// </summary>
        public double SoftLevel { set { m_SoftLevel = value; } }
        public double MediumLevel { set { m_MediumLevel = value; } }
        public double LoudLevel { set { m_LoudLevel = value; } }
        /// <summary>
        /// In seconds. Overrides the configured duration for later runs and changes both the value
        /// sent to the module and the computed wait.
        /// </summary>
        public double WaitTime { set { m_WaitTime = value; } }

        public int[] Frequencies
        {
            get
            {
                int[] frequencies = null;
                Tatra3AdvancedREM remProcess = null;
                // Only the first instrument's frequencies are returned, which is the left one when
                // both are present. Returns null before Run has built the list or when no module
                // object exists for it.
                if (m_InstrumentList.Count >= 1)
                {
                    InstrumentCommDef instDef = m_InstrumentList[0];
                    if (m_AdvancedREMList.TryGetValue(instDef, out remProcess) == true)
                    {
                        frequencies = remProcess.Frequencies;
                    }
                }
                return frequencies;
            }
        }

        #endregion

        #region Core Methods

        /// <summary>
        /// Called only between the setup steps, before any device has been started. Unlike the
        /// cancel path in WaitForADuration, it neither stops nor mutes the modules.
        /// </summary>
        private void CheckForCancel()
        {
            // Zero timeout polls the event without blocking. The event is reset at the start of
            // each run, so a cancel applies only to the run in progress.
            if (m_CancelEvent.WaitOne(TimeSpan.Zero, false))
            {
                LogInfoEntry("IREMOrchestrator::CheckForCancel - Detected a cancel indication.");
                // On cancel the aborted counter is bumped and written to the devices before
                // throwing, so the abort is kept on the device.
                IncrementTotalNumberOfAbortedAttemptsCounter();
                UpdateInstruments();
                throw new REMCancelException("IREMOrchestrator::CheckForCancel cancelled.");
            }
        }

        /// <summary>
        /// Pairs each given instrument with a new module object built from its handle, protocol and
        /// firmware data. A null side is left out, so a one-sided run has a single entry. If both
        /// sides are null the list is empty, and ValidateInputParams rejects it.
        /// </summary>
        private void CreateInstrumentList(InstrumentCommDef leftInstrument, InstrumentCommDef rightInstrument)
        {
            Tatra3AdvancedREM remProcess = null;

            // The list and map are rebuilt on every Run, so state from a previous run on this
            // object is dropped. The instrument objects serve as the map keys, so the lookups
            // depend on the same instances being used throughout the run.
            m_InstrumentList = new List<InstrumentCommDef>(2);
            m_AdvancedREMList = new Dictionary<InstrumentCommDef, Tatra3AdvancedREM>(2);

            if (leftInstrument != null)
            {
                // Add the left instrument.
                m_InstrumentList.Add(leftInstrument);
                LogInfoEntry("IREMOrchestrator::CreateInstrumentList - Added left instrument to the collection.");
                remProcess = new Tatra3AdvancedREM(leftInstrument.InstrumentHandle, leftInstrument.FirmwareProtocol, leftInstrument.FirmwareData);
                // Dictionary.Add throws if the same object is passed as both left and right.
                m_AdvancedREMList.Add(leftInstrument, remProcess);
                LogInfoEntry("IREMOrchestrator::CreateInstrumentList - Added REM process object to the collection for the left instrument.");
            }

            if (rightInstrument != null)
            {
                // Add the right instrument.
                m_InstrumentList.Add(rightInstrument);
                LogInfoEntry("IREMOrchestrator::CreateInstrumentList - Added right instrument to the collection.");
                remProcess = new Tatra3AdvancedREM(rightInstrument.InstrumentHandle, rightInstrument.FirmwareProtocol, rightInstrument.FirmwareData);
                m_AdvancedREMList.Add(rightInstrument, remProcess);
                LogInfoEntry("IREMOrchestrator::CreateInstrumentList - Added REM process object to the collection for the right instrument.");
            }
        }

        /// <summary>
        /// Checks each instrument in two stages: the instrument and module check inside the try,
        /// then the firmware configuration and data manager checks. Failures are recorded on the
        /// instrument rather than thrown, so one bad side does not stop the other.
        /// </summary>
        private void ValidateInputParams()
        {
            Tatra3AdvancedREM remProcess = null;

            // CreateInstrumentList always builds a list before this runs, so the empty case here
            // means both sides were null.
            if ((m_InstrumentList != null) && (m_InstrumentList.Count > 0))
            {
                foreach(InstrumentCommDef def in m_InstrumentList)
                {
                    remProcess = null;

                    // Fired before the try, so each instrument reports progress even when its
                    // validation then fails.
                    FireProgressEvent(REMProgressID.CapturingState, def.InstrumentHandle.ProgrammerChannel);
                    try
                    {
                        // An exception thrown here, including one from IsInstrumentValid, marks
                        // the instrument invalid with REMInputInvalidException and skips the
                        // firmware configuration checks below.
                        if ((def.IsInstrumentValid() == true) && (m_AdvancedREMList.TryGetValue(def, out remProcess) == true))
                        {
                            // Module-level input check, reached only for a valid instrument that
                            // has a module object.
                            remProcess.ValidateInput();
                        }
                    }
                    catch (Exception e)
                    {
                        LogErrorEntry("IREMOrchestrator::ValidateInputParms - Invalid instrument specification. Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                        // The caught exception is kept as the inner exception. The continue below
                        // skips the firmware checks, so this REMInputInvalidException is what
                        // stays on the instrument.
                        def.Exception = new REMInputInvalidException("Invalid instrument specified for IREMOrchestrator.Run", def.InstrumentHandle.ProgrammerChannel, e);
                        
                        continue;
                    }

                    // These checks run even when IsInstrumentValid returned false without
                    // throwing, and they may overwrite an exception already stored on the
                    // instrument.
                    if (def.FirmwareData.FirmwareSpecification.FirmwareConfigFileEntry.AdvancedREMFirmware == null)
                    {
                        LogErrorEntry("IREMOrchestrator::ValidateInputParms - Invalid firmware configuration information. Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                        def.Exception = new REMFirmConfigInvalidException("Invalid firmware configuration information for IREMOrchestrator.Run", def.InstrumentHandle.ProgrammerChannel);
                    }
                    else if (def.FirmwareData.AdvancedREMDataManager == null)
                    {
                        LogErrorEntry("IREMOrchestrator::ValidateInputParms - No AdvancedREMDataManager Class available. Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                        def.Exception = new REMInputInvalidException("No AdvancedREMDataManager Available", def.InstrumentHandle.ProgrammerChannel);
                    }
                    else
                    {
                        // Reached only when both the firmware entry and the data manager exist; it
                        // logs success without changing the instrument's Exception.
                        LogInfoEntry("IREMOrchestrator::ValidateInputParms - " + def.FirmwareData.FirmwareSpecification.FirmwareConfigFileEntry.Description + " on channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ") is valid.");
                    }
                }
            }
            else
            {
                LogErrorEntry("IREMOrchestrator::ValidateInputParms - No instruments specified.");
                throw new REMInputInvalidException("No instruments specified for IREMOrchestrator.Run");
            }
        }

        /// <summary>
        /// Runs the five setup steps in a fixed order: the firmware definition extension and its
        /// parameters, the object file, its download, the stimulus and last the control parameters.
        /// Each step loops over all instruments and records failures per instrument. A device that
        /// fails early is still offered to the later steps, which act on it only if
        /// IsInstrumentValid allows.
        /// </summary>
        private void Initialization()
        {
            LogInfoEntry("IREMOrchestrator::Initialization - ENTERED");
            // Checked before each step, so a cancel takes effect between steps, never inside one.
            // No check follows the last step; the next chance is the measurement wait.
            CheckForCancel();
            LoadFirmwareDefinitionExtensions();
            LogInfoEntry("IREMOrchestrator::Initialization - Loaded Firmware Definitions");
            CheckForCancel();
            ReadObjectFiles();
            LogInfoEntry("IREMOrchestrator::Initialization - Loaded Object Files");
            CheckForCancel();
            DownloadModules();
            LogInfoEntry("IREMOrchestrator::Initialization - Downloaded Object Files");
            CheckForCancel();
            SetStimulus();
            LogInfoEntry("IREMOrchestrator::Initialization - Set the stimulus");
            CheckForCancel();
            SetControlParameters();
            LogInfoEntry("IREMOrchestrator::Initialization - Set the control parameters");
            LogInfoEntry("IREMOrchestrator::Initialization - EXITED");
        }

        /// <summary>
        /// Reads each device's results after the wait and the completion check. Failures,
        /// communication faults included, are stored on that instrument.
        /// </summary>
        private void ReadResults()
        {
            LogInfoEntry("IREMOrchestrator::ReadResults - Reading REM averaged input wave.");

            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                FireProgressEvent(REMProgressID.ReadingData, def.InstrumentHandle.ProgrammerChannel);
                try
                {
                    ReadResult(def);
                }
                catch (Exception e)
                {
                    LogDebugEntry("IREMOrchestrator::ReadResults - Exception caught.", e);
                    def.Exception = e;
                }
            }
        }

        /// <summary>
        /// Loads the module's results RAM through the module object. LogResultsFromAid and
        /// VerifyMeasurement later read the responses through the same object.
        /// </summary>
        private void ReadResult(InstrumentCommDef def)
        {
            Tatra3AdvancedREM remProcess = null;

            // Each per-device step does nothing for an instrument that is invalid or has no module
            // object, so the earlier validation failures silently drop that device from the rest
            // of the run.
            if ((def.IsInstrumentValid() == true) && (m_AdvancedREMList.TryGetValue(def, out remProcess) == true))
            {
                LogInfoEntry("IREMOrchestrator::ReadResult - Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                try
                {
                    remProcess.ReadResultsRAM();
                }
                catch (NoAcknowledgementException)
                {
                    throw;
                }
                catch (ProtocolException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    LogDebugEntry("IREMOrchestrator::ReadResult - Exception caught.", e);
                    throw new REMErrorException("An exception occurred reading REM results.", def.InstrumentHandle.ProgrammerChannel, e);
                }

                LogInfoEntry("IREMOrchestrator::ReadResult - Read REM Results Successful");
            }
        }
        
        /// <summary>
        /// Starts the measurement on each device in list order, left first, without waiting between
        /// them. The timed wait begins only after both have been started.
        /// </summary>
        private void StartMeasurements()
        {
            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                FireProgressEvent(REMProgressID.PerformingREM, def.InstrumentHandle.ProgrammerChannel);
                try
                {
                    StartMeasurement(def);
                }
                catch (Exception e)
                {
                    LogErrorEntry("IREMOrchestrator::StartMeasurements - Exception caught setting starting REM. Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                    def.Exception = e;
                }
            }
        }

        /// <summary>
        /// Once started, the module runs on its own. The orchestrator only checks completion once,
        /// after the computed wait.
        /// </summary>
        private void StartMeasurement(InstrumentCommDef def)
        {
            Tatra3AdvancedREM remProcess = null;

            LogInfoEntry("IREMOrchestrator::StartMeasurement - Loading channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
            if ((def.IsInstrumentValid() == true) && (m_AdvancedREMList.TryGetValue(def, out remProcess) == true))
            {
                try
                {
                    remProcess.StartMeasurement();
                }
                catch (NoAcknowledgementException)
                {
                    throw;
                }
                catch (ProtocolException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    LogErrorEntry("IREMOrchestrator::StartMeasurement - Start exception.", e);
                    throw new REMErrorException("An exception occurred starting REM.", def.InstrumentHandle.ProgrammerChannel, e);
                }

                LogInfoEntry("IREMOrchestrator::StartMeasurement - Start Successful");
            }
        }

        /// <summary>
        /// Used only on the cancel path of WaitForADuration, to halt measurements already running.
        /// Failures are stored per instrument, so the mute and counter update that follow still
        /// run.
        /// </summary>
        private void StopREMProcess()
        {
            LogInfoEntry("IREMOrchestrator::StopREMProcess - Stopping REM measurement on all instruments.");

            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                // Reuses the wait-measurement progress ID while stopping.
                FireProgressEvent(REMProgressID.PerformingREM, def.InstrumentHandle.ProgrammerChannel);
                try
                {
                    StopREMProcess(def);
                }
                catch (Exception e)
                {
                    LogDebugEntry("IREMOrchestrator::StopREMProcess - Exception caught.", e);
                    def.Exception = e;
                }
            }
        }

        /// <summary>
        /// Asks the module to stop, with the same pass-through of communication faults and wrapping
        /// of other failures as the other per-device steps.
        /// </summary>
        private void StopREMProcess(InstrumentCommDef def)
        {
            Tatra3AdvancedREM remProcess = null;

            LogInfoEntry("IREMOrchestrator::StopREMProcess - Stopping channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
            if ((def.IsInstrumentValid() == true) && (m_AdvancedREMList.TryGetValue(def, out remProcess) == true))
            {
                try
                {
                    remProcess.Stop();
                }
                catch (NoAcknowledgementException)
                {
                    throw;
                }
                catch (ProtocolException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    LogDebugEntry("IREMOrchestrator::StopREMProcess - Exception caught.", e);
                    throw new REMErrorException("An exception occurred while trying to stop the REM process.", def.InstrumentHandle.ProgrammerChannel, e);
                }

                LogInfoEntry("IREMOrchestrator::StopREMProcess - Stop REM Process Successful");
            }
        }

        /// <summary>
        /// Called at the end of every Run and on both cancel paths, so the counters raised in
        /// memory reach the devices whether the run passed, failed or was cancelled. Failures are
        /// stored on the instrument; on the cancel paths they are visible only there, since those
        /// paths then throw REMCancelException.
        /// </summary>
        private void UpdateInstruments()
        {
            LogInfoEntry("IREMOrchestrator::UpdateInstruments - Updating data on all instruments.");

            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                FireProgressEvent(REMProgressID.UpdatingInstrument, def.InstrumentHandle.ProgrammerChannel);
                try
                {
                    UpdateInstrument(def);
                }
                catch (Exception e)
                {
                    LogDebugEntry("IREMOrchestrator::UpdateInstruments - Exception caught.", e);
                    def.Exception = e;
                }
            }
        }

        /// <summary>
        /// Writes the REM user calibration EEPROM area from the in-memory firmware data, which
        /// holds the updated counters, then refreshes the active state through the firmware
        /// commands.
        /// </summary>
        private void UpdateInstrument(InstrumentCommDef def)
        {
            Tatra3AdvancedREM remProcess = null;

            LogInfoEntry("IREMOrchestrator::UpdateInstrument - Updating instrument on channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
            if ((def.IsInstrumentValid() == true) && (m_AdvancedREMList.TryGetValue(def, out remProcess) == true))
            {
                // The protocol is cast to IRemoteableFirmwareProtocol inside the try. A protocol
                // that does not implement it throws InvalidCastException, which is wrapped as
                // REMErrorException below.
                try
                {
                    ((IRemoteableFirmwareProtocol)def.FirmwareProtocol).Write(def.InstrumentHandle, def.FirmwareData, MemoryTypeID.EEPROM_UserCalibration_REM, false, true, false);
                    // Skipped when the write throws, so the refresh follows only a completed
                    // write.
                    def.FirmwareProtocol.GetFirmwareCommands(def.InstrumentHandle).RefreshActive();
                }
                catch (NoAcknowledgementException)
                {
                    throw;
                }
                catch (ProtocolException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    LogDebugEntry("IREMOrchestrator::UpdateInstrument - Exception caught.", e);
                    throw new REMErrorException("An exception occurred updating the instrument after the REM process.", def.InstrumentHandle.ProgrammerChannel, e);
                }

                LogInfoEntry("IREMOrchestrator::UpdateInstrument - Update Instrument Process Successful");
            }
        }

        /// <summary>
        /// Runs after LogResultsFromAids and before the final update, so any failed-attempt count
        /// it adds is included in that write.
        /// </summary>
        private void VerifyMeasurement()
        {
            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                FireProgressEvent(REMProgressID.CalculatingSpectrum, def.InstrumentHandle.ProgrammerChannel);

                try
                {
                    VerifyMeasurement(def);
                }
                catch (Exception e)
                {
                    LogErrorEntry("IREMOrchestrator::VerifyMeasurement - Exception caught verifying REM measurements. Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                    def.Exception = e;
                }
            }
        }

        /// <summary>
        /// Copies the module's real-ear response into the instrument's data manager and has the
        /// manager test it. On a quality of 3 it also copies in each level's response. An
        /// instrument without a data manager is passed over with no counter change.
        /// </summary>
        private void VerifyMeasurement(InstrumentCommDef def)
        {
            Tatra3AdvancedREM remProcess = null;

            LogInfoEntry("IREMOrchestrator::VerifyMeasurement - Verify Measurement channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
            if ((def.IsInstrumentValid() == true) && (m_AdvancedREMList.TryGetValue(def, out remProcess) == true))
            {
                try
                {
                    IAdvancedREMDataManager advancedREMDataManager = def.FirmwareData.AdvancedREMDataManager;

                    if (advancedREMDataManager != null)
                    {
                        // Assigned before TestResults and the quality read that follows, so both
                        // run after this run's response is in place.
                        advancedREMDataManager.RealEarResponse_Aid = remProcess.RetreiveRealEarResponseFromRAM();
                        // Logs the manager's RealEarResponse property, a different member from the
                        // RealEarResponse_Aid just assigned.
                        LogInfoData("Real Ear Response Display Data", advancedREMDataManager.RealEarResponse);
                        advancedREMDataManager.TestResults();

                        LogInfoEntry("IREMOrchestrator::VerifyMeasurement - Advanced REM Response Quality -> " + advancedREMDataManager.AdvancedREMResponseQuality.ToString(CultureInfo.InvariantCulture));

						// Only a quality value of 3 counts as a passing measurement; any other
						// value bumps the failed-attempt counter, and
						// AdvancedREMResponseDataAvailable is not set here.
						if (advancedREMDataManager.AdvancedREMResponseQuality == 3)
                        {
                            // On a pass, all three levels get both a flag and an array, so no
                            // level keeps data from a previous run.
                            if(m_SoftLevelEnable == true)
                            {
                                advancedREMDataManager.MeasuredResponse_SoftLevel_Aid = remProcess.RetreiveSoftResponseFromRAM();
                                advancedREMDataManager.SoftLevelAvailableFlag = true;
                                LogInfoEntry("IREMOrchestrator::VerifyMeasurement - Retrieved the soft measured response");
                            }
                            else
                            {
                                advancedREMDataManager.SoftLevelAvailableFlag = false;
                                // A disabled level gets a zeroed array with one entry per
                                // frequency and a false flag, so the arrays keep the same length
                                // as the frequency list.
                                advancedREMDataManager.MeasuredResponse_SoftLevel_Aid = new double[remProcess.Frequencies.Length];
                                LogInfoEntry("IREMOrchestrator::VerifyMeasurement - Cleared the soft measured response");
                            }

                            if (m_MediumLevelEnable == true)
                            {
                                advancedREMDataManager.MeasuredResponse_MediumLevel_Aid = remProcess.RetreiveMediumResponseFromRAM();
                                advancedREMDataManager.MediumLevelAvailableFlag = true;
                                LogInfoEntry("IREMOrchestrator::VerifyMeasurement - Retrieved the average/medium measured response");
                            }
                            else
                            {
                                advancedREMDataManager.MediumLevelAvailableFlag = false;
                                advancedREMDataManager.MeasuredResponse_MediumLevel_Aid = new double[remProcess.Frequencies.Length];
                                LogInfoEntry("IREMOrchestrator::VerifyMeasurement - Cleared the average/medium measured response");
                            }

                            if (m_LoudLevelEnable == true)
                            {
                                advancedREMDataManager.MeasuredResponse_LoudLevel_Aid = remProcess.RetreiveLoudResponseFromRAM();
                                advancedREMDataManager.LoudLevelAvailableFlag = true;
                                LogInfoEntry("IREMOrchestrator::VerifyMeasurement - Retrieved the loud measured response");
                            }
                            else
                            {
                                advancedREMDataManager.LoudLevelAvailableFlag = false;
                                advancedREMDataManager.MeasuredResponse_LoudLevel_Aid = new double[remProcess.Frequencies.Length];
                                LogInfoEntry("IREMOrchestrator::VerifyMeasurement - Cleared the loud measured response");
                            }

                            // Set only on a passing quality. A failed measurement leaves this flag
                            // and the level arrays as they were before the call.
                            advancedREMDataManager.AdvancedREMResponseDataAvailable = true;
                            LogInfoEntry("IREMOrchestrator::VerifyMeasurement - Set the REM response data available to TRUE");
                        }
                        else
                        {
                            // Only bumps the count in the in-memory parameters. The value reaches
                            // the device through the later UpdateInstruments write.
                            IncrementTotalNumberOfFailedAttemptsCounter(def);
                        }
                    }
                }
                catch (NoAcknowledgementException)
                {
                    throw;
                }
                catch (ProtocolException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    // A REMErrorException thrown by IncrementTotalNumberOfFailedAttemptsCounter is
                    // caught here too and wrapped a second time.
                    LogErrorEntry("IREMOrchestrator::VerifyMeasurement - REM Verify Measurements exception.", e);
                    throw new REMErrorException("An exception occurred while verifying the REM measurments.", def.InstrumentHandle.ProgrammerChannel, e);
                }

                LogInfoEntry("IREMOrchestrator::VerifyMeasurement - Verify Measurements Successful");
            }
        }

        /// <summary>
        /// Sends the module to each device, after the object file has been read and before the
        /// stimulus is set. It fires the same CapturingState ID as the other setup steps.
        /// </summary>
        private void DownloadModules()
        {
            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                FireProgressEvent(REMProgressID.CapturingState, def.InstrumentHandle.ProgrammerChannel);
                try
                {
                    DownloadModule(def);
                }
                catch (Exception e)
                {
                    LogErrorEntry("IREMOrchestrator::DownloadModules - Exception caught downloading. Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                    def.Exception = e;
                }
            }
        }

        private void DownloadModule(InstrumentCommDef def)
        {
            Tatra3AdvancedREM remProcess = null;

            LogInfoEntry("IREMOrchestrator::DownloadModule - Downloading channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
            if ((def.IsInstrumentValid() == true) && (m_AdvancedREMList.TryGetValue(def, out remProcess) == true))
            {
                // Runs after the object file has been read in ReadObjectFiles; that ordering is
                // fixed by Initialization.
                try
                {
                    remProcess.DownloadModule();
                }
                catch (NoAcknowledgementException)
                {
                    throw;
                }
                catch (ProtocolException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    LogErrorEntry("IREMOrchestrator::DownloadModule - REM Firmware Download exception.", e);
                    throw new REMErrorException("An exception occurred downloading the REM firmware.", def.InstrumentHandle.ProgrammerChannel, e);
                }

                LogInfoEntry("IREMOrchestrator::DownloadModule - Firmware Download Successful");
            }
        }

        /// <summary>
        /// Fired outside each loop's try, so an exception from a handler leaves the current step
        /// and Run directly, skipping the remaining steps and the final update.
        /// </summary>
        private void FireProgressEvent(REMProgressID id, ulong channel)
        {
            if (ProgressEvent != null)
            {
                ProgressEvent(this, new REMProgressEventArgs(id, channel));
            }
        }

        /// <summary>
        /// First setup step, ahead of the object file read and the download.
        /// </summary>
        private void LoadFirmwareDefinitionExtensions()
        {
            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                FireProgressEvent(REMProgressID.CapturingState, def.InstrumentHandle.ProgrammerChannel);
                try
                {
                    LoadFirmwareDefinitionExtension(def);
                }
                catch (Exception e)
                {
                    LogErrorEntry("IREMOrchestrator::LoadFirmwareDefinitionExtensions - Exception caught.", e);
                    def.Exception = e;
                }
            }
        }

        /// <summary>
        /// Loads the firmware definition extension into the module, then reads the extension
        /// parameters. The read is skipped when the load throws.
        /// </summary>
        private void LoadFirmwareDefinitionExtension(InstrumentCommDef def)
        {
            Tatra3AdvancedREM remProcess = null;

            LogInfoEntry("IREMOrchestrator::LoadFirmwareDefinitionExtension - Loading channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
            if ((def.IsInstrumentValid() == true) && (m_AdvancedREMList.TryGetValue(def, out remProcess) == true))
            {
                // Failures while loading the extension are always wrapped, communication faults
                // included, because this step is not handled as device I/O. The parameter read
                // that follows does rethrow communication faults unwrapped.
                try
                {
                    remProcess.LoadFirmwareDefinitionExtension();
                }
                catch (Exception e)
                {
                    LogErrorEntry("IREMOrchestrator::LoadFirmwareDefinitionExtension - REM FirmwareDefinition Extension load exception.", e);
                    throw new REMErrorException("An exception occurred loading the REM firmware definition extension.", def.InstrumentHandle.ProgrammerChannel, e);
                }

                try
                {
                     remProcess.ReadExtensionParameters();
                }
                catch (NoAcknowledgementException)
                {
                    throw;
                }
                catch (ProtocolException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    LogErrorEntry("IREMOrchestrator::LoadFirmwareDefinitionExtension - REM Special Purpose block read exception.", e);
                    throw new REMErrorException("An exception occurred reading the REM special purpose blocks.", def.InstrumentHandle.ProgrammerChannel, e);
                }

                LogInfoEntry("IREMOrchestrator::LoadFirmwareDefinitionExtension - FirmwareDefinition Extension Load Successful");
            }
        }

        /// <summary>
        /// Reads the downloadable module's object file for each instrument before DownloadModules
        /// sends it.
        /// </summary>
        private void ReadObjectFiles()
        {
            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                FireProgressEvent(REMProgressID.CapturingState, def.InstrumentHandle.ProgrammerChannel);
                try
                {
                    ReadObjectFile(def);
                }
                catch (Exception e)
                {
                    LogErrorEntry("IREMOrchestrator::ReadObjectFiles - Exception caught.", e);
                    def.Exception = e;
                }
            }
        }

        private void ReadObjectFile(InstrumentCommDef def)
        {
            Tatra3AdvancedREM remProcess = null;

            LogInfoEntry("IREMOrchestrator::ReadObjectFile - Loading channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
            if ((def.IsInstrumentValid() == true) && (m_AdvancedREMList.TryGetValue(def, out remProcess) == true))
            {
                try
                {
                    // A read failure here is always wrapped, including communication exceptions.
                    remProcess.ReadCfxObjectFile();
                }
                catch (Exception e)
                {
                    LogErrorEntry("IREMOrchestrator::ReadObjectFile - REM downloadable module object file load exception.", e);
                    throw new REMErrorException("An exception occurred loading the REM downloadable module object file.", def.InstrumentHandle.ProgrammerChannel, e);
                }

                LogInfoEntry("IREMOrchestrator::ReadObjectFile - Read Object File Successful");
            }
        }
        
        /// <summary>
        /// Sets the stimulus on each device after the download and before the control parameters.
        /// </summary>
        private void SetStimulus()
        {
            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                FireProgressEvent(REMProgressID.CapturingState, def.InstrumentHandle.ProgrammerChannel);
                try
                {
                    SetStimulus(def);
                }
                catch (Exception e)
                {
                    LogErrorEntry("IREMOrchestrator::SetStimulus - Exception caught setting stimulus. Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                    def.Exception = e;
                }
            }
        }

        /// <summary>
        /// Same validity check and exception handling as the other per-device setup steps.
        /// </summary>
        private void SetStimulus(InstrumentCommDef def)
        {
            Tatra3AdvancedREM remProcess = null;

            LogInfoEntry("IREMOrchestrator::SetStimulus - Loading channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
            if ((def.IsInstrumentValid() == true) && (m_AdvancedREMList.TryGetValue(def, out remProcess) == true))
            {
                try
                {
                    remProcess.SetStimulus();
                }
                catch (NoAcknowledgementException)
                {
                    throw;
                }
                catch (ProtocolException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    LogErrorEntry("IREMOrchestrator::SetStimulus - REM set stimulus exception.", e);
                    throw new REMErrorException("An exception occurred setting the stimulus.", def.InstrumentHandle.ProgrammerChannel, e);
                }

                LogInfoEntry("IREMOrchestrator::SetStimulus - Set Stimulus Successful");
            }
        }

        /// <summary>
        /// Runs once, right after the timed wait, firing PerformingREM for each device. Failures
        /// are stored per instrument before ReadResults runs.
        /// </summary>
        private void VerifyAidsAreComplete()
        {
            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                FireProgressEvent(REMProgressID.PerformingREM, def.InstrumentHandle.ProgrammerChannel);

                try
                {
                    VerifyAidsAreComplete(def);
                }
                catch (Exception e)
                {
                    LogErrorEntry("IREMOrchestrator::VerifyAidsAreComplete - Exception caught verifying aid is complete. Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                    def.Exception = e;
                }
            }
        }

        private void VerifyAidsAreComplete(InstrumentCommDef def)
        {
            Tatra3AdvancedREM remProcess = null;

            LogInfoEntry("IREMOrchestrator::VerifyAidsAreComplete - Verify aid is complete on channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
            if ((def.IsInstrumentValid() == true) && (m_AdvancedREMList.TryGetValue(def, out remProcess) == true))
            {
                LogDebugEntry("IREMOrchestrator::VerifyAidsAreComplete - Verify the aid has completed the REM measurment");
                try
                {
                    // Zero passed as the timeout so the device is checked once for completion
                    // after the fixed wait, with no further waiting.
                    remProcess.WaitForMeasureComplete(0);
                }
                catch (NoAcknowledgementException)
                {
                    throw;
                }
                catch (ProtocolException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    LogErrorEntry("IREMOrchestrator::VerifyAidsAreComplete - Exception caught checking if REM process complete on channel " + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture), e);
                    throw new REMErrorException("An exception occurred verifying aid is complete.", def.InstrumentHandle.ProgrammerChannel, e);
                }

                LogInfoEntry("IREMOrchestrator::VerifyAidsAreComplete - Verify aid is complete was successful");
            }
        }

        /// <summary>
        /// Blocks on the cancel event alone for the given interval. With a single handle, WaitAny
        /// returns 0 when the event is signalled and WaitTimeout when the interval ends first.
        /// </summary>
        private void WaitForADuration(TimeSpan timeInterval)
        {
            WaitHandle[] waitEvents = new WaitHandle[] { m_CancelEvent };

            // Blocks until the duration passes or CancelOperation sets the event, so a cancel
            // stops the wait early.
            int index = WaitHandle.WaitAny(waitEvents, timeInterval, false);
            if (index != WaitHandle.WaitTimeout)
            {
                if(waitEvents[index] == m_CancelEvent)
                {
                    // Stops and mutes the aids first, then records and writes the aborted attempt,
                    // so the devices stop the stimulus before the final update.
                    StopREMProcess();
                    LogInfoEntry("IREMOrchestrator::WaitForADuration - REM cancelled while waiting");
                    MuteInstruments();
                    IncrementTotalNumberOfAbortedAttemptsCounter();
                    UpdateInstruments();
                    // The throw leaves Run without reading, logging or verifying results.
                    throw new REMCancelException("IREMOrchestrator::WaitForADuration cancelled.");
                }
            }
            else
            {
                // Waited for the entire duration
                LogInfoEntry("IREMOrchestrator::WaitForADuration - Waited for the entire duration");
            }
        }

        /// <summary>
        /// Waits for a time scaled to the number of enabled levels, then checks each device once
        /// for completion. With one level and a 1.5 s duration, the wait is 1000 + (1500 + 250) =
        /// 2750 ms. With no level enabled, it is the 1000 ms base alone.
        /// </summary>
        private void WaitForMeasurmentComplete()
        {
            // Wait time is a base of 1000 ms plus the stimulus duration and 250 ms for each
            // enabled level. For example, with a 1.0 s duration and all three levels enabled, the
            // total is 1000 + 3 × 1250 = 4250 ms.
            int time = 1000; //1 s
            
            LogInfoEntry("IREMOrchestrator::WaitForMeasurmentComplete - Waiting for REM measurement to complete.");

			if (m_SoftLevelEnable == true)
            {
                // The double result is cast to int in milliseconds, so a very large
                // AREStimulusDuration would overflow the cast.
                time += (int)((m_WaitTime * 1000) + 250);
            }
			if(m_MediumLevelEnable == true)
            {
                time += (int)((m_WaitTime * 1000) + 250);
            }
			if(m_LoudLevelEnable == true)
            {
                time += (int)((m_WaitTime * 1000) + 250);
            }

            // Days, hours, minutes and seconds are all zero, so the interval is exactly the
            // computed number of milliseconds.
            TimeSpan timeInterval = new TimeSpan(0, 0, 0, 0, time);
            WaitForADuration(timeInterval);
            // Completion is checked only after the full wait, so a device that finishes early
            // still waits out the interval.
            VerifyAidsAreComplete();
        }

        /// <summary>
        /// Sends the control parameters last in setup, after the stimulus.
        /// </summary>
        private void SetControlParameters()
        {
            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                FireProgressEvent(REMProgressID.CapturingState, def.InstrumentHandle.ProgrammerChannel);
                try
                {
                    SetControlParameters(def);
                }
                catch (Exception e)
                {
                    LogErrorEntry("IREMOrchestrator::SetControlParameters - Exception caught setting REM control parameters. Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                    def.Exception = e;
                }
            }
        }

        /// <summary>
        /// Forwards every setting in one call: the two setter-only flags, each level's enable flag
        /// with its offset level, and the stimulus duration in seconds. Example: Run called with
        /// soft 50, medium 65 and loud 80 sends -30, -15 and 0.
        /// </summary>
        private void SetControlParameters(InstrumentCommDef def)
        {
            Tatra3AdvancedREM remProcess = null;

            LogInfoEntry("IREMOrchestrator::SetControlParameters - Loading channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
            if ((def.IsInstrumentValid() == true) && (m_AdvancedREMList.TryGetValue(def, out remProcess) == true))
            {
                try
                {
                    remProcess.SetControlParams(m_RealEarMeasurementEnable,
                                                m_MaximumPowerOutputEnable,
                                                m_SoftLevelEnable,
                                                m_SoftLevel,
                                                m_MediumLevelEnable,
                                                m_MediumLevel,
                                                m_LoudLevelEnable,
                                                m_LoudLevel,
                                                m_WaitTime);
                }
                catch (NoAcknowledgementException)
                {
                    throw;
                }
                catch (ProtocolException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    LogErrorEntry("IREMOrchestrator::SetControlParameters - Setting the REM control parameters exception.", e);
                    throw new REMErrorException("An exception occurred setting the REM control parameters.", def.InstrumentHandle.ProgrammerChannel, e);
                }

                LogInfoEntry("IREMOrchestrator::SetControlParameters - Set REM Control Parameters Successful");
            }
        }

        /// <summary>
        /// Logs results for each device after ReadResults and before VerifyMeasurement.
        /// </summary>
        private void LogResultsFromAids()
        {
            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                try
                {
                    LogResultsFromAid(def);
                }
                catch (Exception e)
                {
                    // Logging failures are only logged and are not stored on the instrument, so
                    // they never fail the run.
                    LogErrorEntry("IREMOrchestrator::LogResultsFromAids - Exception caught log aid results. Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")", e);
                }
            }
        }

        /// <summary>
        /// Logs the real-ear response for every valid instrument, and each level's results only
        /// when that level is enabled.
        /// </summary>
        private void LogResultsFromAid(InstrumentCommDef def)
        {
            Tatra3AdvancedREM remProcess = null;

            LogInfoEntry("IREMOrchestrator::LogResultsFromAid - Logging channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
            if ((def.IsInstrumentValid() == true) && (m_AdvancedREMList.TryGetValue(def, out remProcess) == true))
            {
                try
                {
                    remProcess.LogRealEarResponseResults();

					if(m_SoftLevelEnable == true)
                    {
                        remProcess.LogSoftResults();
                    }
					if(m_MediumLevelEnable == true)
                    {
                        remProcess.LogMediumResults();
                    }
					if(m_LoudLevelEnable == true)
                    {
                        remProcess.LogLoudResults();
                    }
                }
                catch (NoAcknowledgementException)
                {
                    throw;
                }
                catch (ProtocolException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    LogErrorEntry("IREMOrchestrator::LogResultsFromAid - Logging results exception.", e);
                    throw new REMErrorException("An exception occurred logging the REM results.", def.InstrumentHandle.ProgrammerChannel, e);
                }

                LogInfoEntry("IREMOrchestrator::LogResultsFromAid - Log REM Results Successful");
            }
        }

        /// <summary>
        /// Raises the attempt counter once per run for each valid instrument, before any setup. The
        /// new value is then in memory for every later UpdateInstruments call, including those on
        /// the cancel paths.
        /// </summary>
        private void IncrementTotalNumberOfAttemptsCounter()
        {
            LogInfoEntry("IREMOrchestrator::IncrementTotalNumberOfAttemptsCounter - Incrementing total number of attempts counter.");

            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                try
                {
                    IncrementTotalNumberOfAttemptsCounter(def);
                }
                catch (Exception e)
                {
                    LogDebugEntry("IREMOrchestrator::IncrementTotalNumberOfAttemptsCounter - Exception caught.", e);
                    def.Exception = e;
                }
            }
        }

        /// <summary>
        /// Updates two counts: the RemTotalAttemptCntr parameter in the REM user calibration
        /// memory, which UpdateInstrument later writes, and the data manager's TotalTestCount.
        /// </summary>
        private void IncrementTotalNumberOfAttemptsCounter(InstrumentCommDef def)
        {
            Tatra3AdvancedREM remProcess = null;

            // An instrument that failed validation or has no module gets no count, and
            // UpdateInstrument skips it too, so nothing is written to it.
            if ((def.IsInstrumentValid() == true) && (m_AdvancedREMList.TryGetValue(def, out remProcess) == true))
            {
                LogInfoEntry("IREMOrchestrator::IncrementTotalNumberOfAttemptsCounter - Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");

                try
                {
                    IParamDefinition param = def.FirmwareData.GetParamDefinition(MemoryTypeID.EEPROM_UserCalibration_REM, ParamIdentifier.RemTotalAttemptCntr, 0);
                    double value = def.FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.EEPROM_UserCalibration_REM, ParamIdentifier.RemTotalAttemptCntr, 0);
                    // The counter stops at the parameter's maximum and never wraps. The in-memory
                    // test count is capped by the same maximum.
                    if(value < param.MaxValue)
                    {
                        // Pre-increment, so the logged value is the new count when it was raised
                        // and the unchanged value when it was already at the cap.
                        def.FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.EEPROM_UserCalibration_REM, ParamIdentifier.RemTotalAttemptCntr, 0, ++value);
                    }

                    // With a maximum of 10, a stored 9 becomes 10 and is logged as 10, while a
                    // stored 10 is left alone and also logged as 10.
                    LogInfoEntry("IREMOrchestrator::IncrementTotalNumberOfAttemptsCounter - EEPROM_UserCalibrationREM - RemTotalAttemptCntr - Value - " + value.ToString(CultureInfo.InvariantCulture));

                    IAdvancedREMDataManager advancedREMDataManager = def.FirmwareData.AdvancedREMDataManager;

                    // Throws, and is wrapped, if the instrument has no AdvancedREMDataManager.
                    if (advancedREMDataManager.TotalTestCount < param.MaxValue)
                    {
                        // Capped separately from the parameter, so the two counts stay different
                        // if they started different.
                        advancedREMDataManager.TotalTestCount = advancedREMDataManager.TotalTestCount + 1;
                    }
                }
                catch (NoAcknowledgementException)
                {
                    throw;
                }
                catch (ProtocolException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    LogDebugEntry("IREMOrchestrator::IncrementTotalNumberOfAttemptsCounter - Exception caught.", e);
                    throw new REMErrorException("An exception occurred incrementing total number of REM attempts.", def.InstrumentHandle.ProgrammerChannel, e);
                }

                LogInfoEntry("IREMOrchestrator::IncrementTotalNumberOfAttemptsCounter - Increment total number of attempts counter successful");
            }
        }

        private void IncrementTotalNumberOfFailedAttemptsCounter()
        {
            LogInfoEntry("IREMOrchestrator::IncrementTotalNumberOfFailedAttemptsCounter - Incrementing total number of failed attempts counter.");

            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                try
                {
                    IncrementTotalNumberOfFailedAttemptsCounter(def);
                }
                catch (Exception e)
                {
                    LogDebugEntry("IREMOrchestrator::IncrementTotalNumberOfFailedAttemptsCounter - Exception caught.", e);
                    def.Exception = e;
                }
            }
        }

        /// <summary>
        /// Called from VerifyMeasurement for one instrument when its quality is not 3. Raises
        /// RemTotalAttemptFailedCntr and FailedTestCount, each capped at the parameter's maximum,
        /// in memory only.
        /// </summary>
        private void IncrementTotalNumberOfFailedAttemptsCounter(InstrumentCommDef def)
        {
            Tatra3AdvancedREM remProcess = null;

            if ((def.IsInstrumentValid() == true) && (m_AdvancedREMList.TryGetValue(def, out remProcess) == true))
            {
                LogInfoEntry("IREMOrchestrator::IncrementTotalNumberOfFailedAttemptsCounter - Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");

                try
                {
                    IParamDefinition param = def.FirmwareData.GetParamDefinition(MemoryTypeID.EEPROM_UserCalibration_REM, ParamIdentifier.RemTotalAttemptFailedCntr, 0);
                    double value = def.FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.EEPROM_UserCalibration_REM, ParamIdentifier.RemTotalAttemptFailedCntr, 0);
                    if (value < param.MaxValue)
                    {
                        def.FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.EEPROM_UserCalibration_REM, ParamIdentifier.RemTotalAttemptFailedCntr, 0, ++value);
                    }

                    LogInfoEntry("IREMOrchestrator::IncrementTotalNumberOfAttemptsCounter - EEPROM_UserCalibrationREM - RemTotalAttemptCntr - Value - " + value.ToString(CultureInfo.InvariantCulture));

                    IAdvancedREMDataManager advancedREMDataManager = def.FirmwareData.AdvancedREMDataManager;

                    if (advancedREMDataManager.FailedTestCount < param.MaxValue)
                    {
                        advancedREMDataManager.FailedTestCount = advancedREMDataManager.FailedTestCount + 1;
                    }
                }
                catch (NoAcknowledgementException)
                {
                    throw;
                }
                catch (ProtocolException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    LogDebugEntry("IREMOrchestrator::IncrementTotalNumberOfFailedAttemptsCounter - Exception caught.", e);
                    throw new REMErrorException("An exception occurred incrementing total number of failed REM attempts.", def.InstrumentHandle.ProgrammerChannel, e);
                }

                LogInfoEntry("IREMOrchestrator::IncrementTotalNumberOfFailedAttemptsCounter - Increment total number of failed attempts counter successful");
            }
        }

        /// <summary>
        /// Called from both cancel paths, before UpdateInstruments writes the counts out.
        /// </summary>
        private void IncrementTotalNumberOfAbortedAttemptsCounter()
        {
            LogInfoEntry("IREMOrchestrator::IncrementTotalNumberOfAbortedAttemptsCounter - Incrementing total number of aborted attempts counter.");

            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                try
                {
                    IncrementTotalNumberOfAbortedAttemptsCounter(def);
                }
                catch (Exception e)
                {
                    LogDebugEntry("IREMOrchestrator::IncrementTotalNumberOfAbortedAttemptsCounter - Exception caught.", e);
                    def.Exception = e;
                }
            }
        }

        /// <summary>
        /// Same capped pattern for RemTotalAttemptAbortedCntr and AbortedTestCount. Because it runs
        /// after IncrementTotalNumberOfAttemptsCounter, a cancelled run raises both the attempt and
        /// the aborted counts by one, unless either is already at its cap.
        /// </summary>
        private void IncrementTotalNumberOfAbortedAttemptsCounter(InstrumentCommDef def)
        {
            Tatra3AdvancedREM remProcess = null;

            if ((def.IsInstrumentValid() == true) && (m_AdvancedREMList.TryGetValue(def, out remProcess) == true))
            {
                LogInfoEntry("IREMOrchestrator::IncrementTotalNumberOfAbortedAttemptsCounter - Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");

                try
                {
                    IParamDefinition param = def.FirmwareData.GetParamDefinition(MemoryTypeID.EEPROM_UserCalibration_REM, ParamIdentifier.RemTotalAttemptAbortedCntr, 0);
                    double value = def.FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.EEPROM_UserCalibration_REM, ParamIdentifier.RemTotalAttemptAbortedCntr, 0);
                    if (value < param.MaxValue)
                    {
                        def.FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.EEPROM_UserCalibration_REM, ParamIdentifier.RemTotalAttemptAbortedCntr, 0, ++value);
                    }

                    LogInfoEntry("IREMOrchestrator::IncrementTotalNumberOfAttemptsCounter - EEPROM_UserCalibrationREM - RemTotalAttemptCntr - Value - " + value.ToString(CultureInfo.InvariantCulture));

                    IAdvancedREMDataManager advancedREMDataManager = def.FirmwareData.AdvancedREMDataManager;

                    if (advancedREMDataManager.AbortedTestCount < param.MaxValue)
                    {                        
                        advancedREMDataManager.AbortedTestCount = advancedREMDataManager.AbortedTestCount + 1;
                    }
                }
                catch (NoAcknowledgementException)
                {
                    throw;
                }
                catch (ProtocolException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    LogDebugEntry("IREMOrchestrator::IncrementTotalNumberOfAbortedAttemptsCounter - Exception caught.", e);
                    throw new REMErrorException("An exception occurred incrementing total number of aborted REM attempts.", def.InstrumentHandle.ProgrammerChannel, e);
                }

                LogInfoEntry("IREMOrchestrator::IncrementTotalNumberOfAbortedAttemptsCounter - Increment total number of aborted attempts counter successful");
            }
        }

        /// <summary>
        /// Mutes each device after a cancel during the wait. Unlike the other loops, it fires no
        /// progress event.
        /// </summary>
        private void MuteInstruments()
        {
            LogInfoEntry("IREMOrchestrator::MuteInstruments - Muting all instruments.");

            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                try
                {
                    MuteInstrument(def);
                }
                catch (Exception e)
                {
                    LogDebugEntry("IREMOrchestrator::MuteInstruments - Exception caught.", e);
                    def.Exception = e;
                }
            }
        }

        private void MuteInstrument(InstrumentCommDef def)
        {
            Tatra3AdvancedREM remProcess = null;

            LogInfoEntry("IREMOrchestrator::MuteInstrument - Muting instrument on channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
            if ((def.IsInstrumentValid() == true) && (m_AdvancedREMList.TryGetValue(def, out remProcess) == true))
            {
                try
                {
                    // Mutes the output only after a cancel during the wait, so no stimulus keeps
                    // playing once the measurement has been stopped.
                    def.FirmwareProtocol.GetFirmwareCommands(def.InstrumentHandle).MuteOutput(true);
                }
                catch (NoAcknowledgementException)
                {
                    throw;
                }
                catch (ProtocolException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    LogDebugEntry("IREMOrchestrator::MuteInstrument - Exception caught.", e);
                    throw new REMErrorException("An exception occurred muting the instrument after the REM process.", def.InstrumentHandle.ProgrammerChannel, e);
                }

                LogInfoEntry("IREMOrchestrator::MuteInstrument - Mute Instrument Process Successful");
            }
        }

        #endregion
    }
}
