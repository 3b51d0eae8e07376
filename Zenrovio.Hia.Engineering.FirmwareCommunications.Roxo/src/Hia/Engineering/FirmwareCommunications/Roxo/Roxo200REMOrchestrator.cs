/*
 * Runs a real ear measurement on one or two hearing instruments by passing both through a fixed
 * chain of steps: validate the inputs, load definition extensions and style data, load and
 * download object code, build and write the stimulus, start the sub-program, wait out the play
 * time, read back the averaged input wave, test the spectrum, calculate RECD and restore the
 * instruments. Most per-instrument failures are caught and stored on that instrument's Exception
 * property, so the loop moves on to the other side, and later steps test IsInstrumentValid for
 * each instrument before touching it. The steps share m_InstrumentList, the m_ObjectCode table
 * keyed by programmer channel, and the cancel state. CancelOperation may be called from another
 * thread: it signals m_CancelEvent, which CheckForCancel polls and latches into m_CancelFlag,
 * while the play-time wait blocks on the event directly. Progress is reported through
 * ProgressEvent, with one notification per instrument per step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using System.Reflection;
using System.Configuration;

using log4net;

using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification;

using Zenrovio.Hia.Engineering.IO;

using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Roxo
{
    /// <summary>
    /// Implementation of the public interface for Real Ear Measurement.
    /// Uses delegates to raise progress events.
    /// </summary>
    [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Roxo200REMOrchestrator : IREMOrchestrator
    {
        /// <summary>
        /// One static logger serves every instance, so the helpers below prefix each entry with the
        /// current thread's name to tell concurrent runs apart.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(Roxo200REMOrchestrator));

        /// <summary>
        /// Log Entry preamble
        /// </summary>
        /// <returns></returns>
        private String getThreadName()
        {
            // An unnamed thread has a null Name, which the caller below concatenates as an empty
            // string.
            Thread thread = Thread.CurrentThread;
            return thread.Name;
        }

        /// <summary>
        /// Log Entry preamble
        /// </summary>
        /// <returns></returns>
        private String getPreamble()
        {
            // For an unnamed thread the preamble is just " - ", because concatenating a null
            // string with a literal gives the literal alone.
            string preamble = getThreadName() + " - ";
            return preamble;
        }

        /// <summary>
        /// Write Information level Log Entry
        /// </summary>
        /// <param name="message"></param>
        private void LogInfoEntry(string message)
        {
            // The level check avoids building the concatenated message when info logging is off.
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message);
            }
        }

        /// <summary>
        /// Write Information level Log Entry
        /// </summary>
        /// <param name="message"></param>
        /// <param name="e"></param>
        private void LogInfoEntry(string message, Exception e)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message, e);
            }
        }

        /// <summary>
        /// Write Information level Log Entry
        /// </summary>
        /// <param name="message"></param>
        private void LogInfoEntryNoPreamble(string message)
        {
            // Unlike the other helpers, this one adds no preamble and has no level guard, so the
            // caller's message string is built even when info logging is disabled.
            m_log.Info(message);
        }

        /// <summary>
        /// Write Debug level Log Entry
        /// </summary>
        /// <param name="message"></param>
        private void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message);
            }
        }

        /// <summary>
        /// Write Debug level Log Entry
        /// </summary>
        /// <param name="message"></param>
        /// <param name="e"></param>
        private void LogDebugEntry(string message, Exception e)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message, e);
            }
        }
        /// <summary>
        /// Write Error level Log Entry
        /// </summary>
        /// <param name="message"></param>
        private void LogErrorEntry(string message)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message);
            }
        }
        /// <summary>
        /// Write Error level Log Entry
        /// </summary>
        /// <param name="message"></param>
        /// <param name="e"></param>
        private void LogErrorEntry(string message, Exception e)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message, e);
            }
        }

        #region Member Variables

        private HiPerfTimer m_Timer = new HiPerfTimer();
        /// <summary>
        /// Manual-reset event, so a cancel request stays signalled until ValidateInputParams resets
        /// it at the start of the next Run; it is set by CancelOperation and observed by
        /// CheckForCancel and WaitForADuration.
        /// </summary>
        private ManualResetEvent m_CancelEvent = new ManualResetEvent(false);
        /// <summary>
        /// Latched copy of the cancel event; once true it stays true for the rest of the Run, and
        /// the initialization steps test it before doing any work.
        /// </summary>
        private bool m_CancelFlag;
        /// <summary>
        /// Rebuilt on every Run, holding only the non-null sides in left-then-right order, so it
        /// may have zero, one or two entries.
        /// </summary>
        private List<InstrumentCommDef> m_InstrumentList;
        /// <summary>
        /// Filled by ReadRCoreObjectFile and read by DownloadModule and Start; entries survive
        /// between Run calls and are overwritten per channel, so two instruments with the same
        /// ProgrammerChannel would share one entry, with the later load replacing the earlier.
        /// </summary>
        private Dictionary<ulong, RCoreObjectFile> m_ObjectCode = new Dictionary<ulong, RCoreObjectFile>();

        #endregion Member Variables

        #region Class Management
        /// <summary>
        /// Public constructor defined with the null, default arguments because checked code is expected
        /// </summary>
        public Roxo200REMOrchestrator()
        {
        }
        #endregion Class Management

        #region Public Implemetation
        /// <summary>
        /// Interface function for canceling the current firmware activity
        /// </summary>
        public void CancelOperation()
        {
            // Setting the event does not interrupt running code; it takes effect at the next
            // CheckForCancel poll, or at once if the orchestrator is blocked in WaitForADuration.
            m_CancelEvent.Set();

            LogInfoEntry("Roxo200REMOrchestrator::CancelOperation - REM operation is being cancelled");
        }

        /// <summary>
        /// Event to raise progress messages.
        /// </summary>
        public event REMProgressEventHandler ProgressEvent;

        /// <summary>
        /// Interface function used to get the aids into REM mode so that an in situ test can be performed.
        /// </summary>
        /// <param name="leftInstrument">The instrument descriptor for the left side aid on which to perform REM</param>
        /// <param name="rightInstrument">The instrument descriptor for the right side aid on which to perform REM</param>
        public void Run(InstrumentCommDef leftInstrument, InstrumentCommDef rightInstrument)
        {
            // Null sides are left out rather than stored, so the later loops need no null checks
            // on the list entries, and the left instrument, when present, is processed first.
            m_InstrumentList = new List<InstrumentCommDef>(2);
            if (leftInstrument != null)
            {
                m_InstrumentList.Add(leftInstrument);
            }
            if (rightInstrument != null)
            {
                m_InstrumentList.Add(rightInstrument);
            }

            // Throws only when both sides are null; any other invalid input is recorded on the
            // instrument, which stays in the list.
            ValidateInputParams();

            // Some exceptions escape the per-instrument catches here, such as a failed object file
            // read or a missing m_ObjectCode entry, and they leave Run before UpdateInstruments
            // can restart the DSPs.
            Initialization();

            // Start needs the object code that Initialization loaded into m_ObjectCode, so the two
            // cannot be swapped.
            Start();

            // Blocks for the computed play time and can throw REMCancelException after calling
            // Stop, which ends Run here.
            WaitForNotBusy();

            // The read must follow the wait, because BackupMemory2 holds the averaged input wave
            // only after the sub-program has finished.
            ReadResults();

            // Sets REMResponseQuality and the test counters, which CalculateRECD reads next.
            VerifyMeasurement();

            CalculateRECD();

            // Last step, because it restarts the DSP that DownloadModule stopped and, unless AAA
            // mode is set, writes the calibration into non-volatile memory.
            UpdateInstruments();
        }

        /// <summary>
        /// Run no level enable
        /// </summary>
        /// <param name="leftInstrument"></param>
        /// <param name="rightInstrument"></param>
        /// <param name="softLevelEnable"></param>
        /// <param name="averageLevelEnable"></param>
        /// <param name="loudLevelEnable"></param>
        /// <param name="softLevel"></param>
        /// <param name="averageLevel"></param>
        /// <param name="loudLevel"></param>
        public void Run(InstrumentCommDef leftInstrument, InstrumentCommDef rightInstrument, bool softLevelEnable, bool averageLevelEnable, bool loudLevelEnable, double softLevel, double averageLevel, double loudLevel)
        {
            // This overload is not supported and throws on every call.
            throw new NotImplementedException("Not supported");
        }
        #endregion Public Implemetation

        #region On Board Implementation

        private bool CheckForCancel()
        {
            bool cancelSet = false;

            // A zero timeout turns WaitOne into a non-blocking poll that reports whether
            // CancelOperation has signalled the event.
            cancelSet = m_CancelEvent.WaitOne(TimeSpan.Zero, false);

            if (cancelSet)
            {
                LogInfoEntry("IREMOrchestrator::CheckForCancel - Detected a cancel indication.");

                // The flag is only set here and in WaitForADuration, and only ValidateInputParams
                // clears it, so one detected cancel skips the remaining initialization steps that
                // test the flag.
                m_CancelFlag = true;
            }
            return cancelSet;
        }

        private void ValidateInputParams()
        {
            //  Reset this event just in case someone left it set.
            m_CancelFlag = false;
            // The flag and the event are cleared together, which also discards a cancel request
            // that arrived before this point in the run.
            m_CancelEvent.Reset();

            // An empty list is the only case here that throws; every other failure is stored on
            // the instrument so the other side can still proceed.
            if (m_InstrumentList != null &&
                m_InstrumentList.Count > 0)
            {
                foreach (InstrumentCommDef def in m_InstrumentList)
                {
                    // The progress event fires before validation, so listeners hear about an
                    // instrument even when it is about to be rejected.
                    FireProgressEvent(REMProgressID.CapturingState, def.InstrumentHandle.ProgrammerChannel);

                    // The checks run in order and the first one that fails decides which exception
                    // type is recorded; the firmware configuration and REMDataManager are only
                    // examined once the instrument itself has passed.
                    if (!def.IsInstrumentValid() ||
                        !def.FirmwareMeasurements.IsMeasurementSupported(FirmwareMeasurement.RealEarMeasurement))
                    {
                        LogErrorEntry("IREMOrchestrator::ValidateInputParms - Invalid instrument specification. Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");

                        def.Exception = new REMInputInvalidException("Invalid instrument specified for IREMOrchestrator.Run",
                                                                     def.InstrumentHandle.ProgrammerChannel);
                    }
                    else if (def.FirmwareData.FirmwareSpecification.FirmwareConfigFileEntry.REMFirmware == null ||
                        def.FirmwareData.FirmwareSpecification.FirmwareConfigFileEntry.REMStimulus == null)
                    {
                        LogErrorEntry("IREMOrchestrator::ValidateInputParms - Invalid firmware configuration information. Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");

                        def.Exception = new REMFirmConfigInvalidException("Invalid firmware configuration information for IREMOrchestrator.Run",
                                                                     def.InstrumentHandle.ProgrammerChannel);
                    }
                    else
                    {
                        //  Verify the IRemData Manager
                        IREMDataManager remData = def.FirmwareData.REMDataManager;
                        // The data manager carries the output wave, timing and test results for
                        // every later step, so a null one stops this instrument here.
                        if (remData == null)
                        {
                            LogErrorEntry("IREMOrchestrator::ValidateInputParms - No REMDataManager Class available. Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");

                            def.Exception = new REMInputInvalidException("No REMDataManager Class available for IREMOrchestrator.Run",
                                                                        def.InstrumentHandle.ProgrammerChannel);
                        }
                        else if (remData.REMTolerance == null)
                        {
                            LogErrorEntry("IREMOrchestrator::ValidateInputParms - No Tolerance data available. Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");

                            def.Exception = new REMInputInvalidException("No Tolerance data available for IREMOrchestrator.Run",
                                                                         def.InstrumentHandle.ProgrammerChannel);
                        }
                        else if (!remData.Reference2ccAvailable)
                        {
                            LogErrorEntry("IREMOrchestrator::ValidateInputParms - No 2cc Reference data available. Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");

                            def.Exception = new REM2ccReferenceDataInvalidException("No 2cc Reference data available for IREMOrchestrator.Run",
                                                                                    def.InstrumentHandle.ProgrammerChannel);
                        }
                        else
                        {
                            LogInfoEntry("IREMOrchestrator::ValidateInputParms - Input parameters on channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ") are valid.");
                        }
                    }
                }
            }
            else
            {
                LogErrorEntry("IREMOrchestrator::ValidateInputParms - No instruments specified.");
                throw new REMInputInvalidException("No instruments specified for IREMOrchestrator.Run");
            }
        }

        private void Initialization()
        {
            // The order below matters: CaptureInitialValues must run before LoadOutputWaveforms,
            // because the StyleCode it captures selects the Style node in the stimulus file, and
            // SetOutputWaveforms copies the OutputWave, Iterations and other values that
            // LoadOutputWaveforms fills in.
            LogInfoEntry("IREMOrchestrator::Initialization - Loading Firmware Definitions");

            LoadFirmwareDefinitionExtensions();
            CaptureInitialValues();

            // This step does not test m_CancelFlag at its start, and its file loads are not
            // wrapped in a per-instrument catch, so a failed load leaves Initialization and Run.
            ReadRCoreObjectFiles();

            // The return value is not used here; the poll matters only through m_CancelFlag, which
            // DownloadModules and the waveform steps test before they start.
            CheckForCancel();

            DownloadModules();

            CheckForCancel();

            LoadOutputWaveforms();
            SetOutputWaveforms();

            CheckForCancel();
            // This last poll lets a cancel raised while the waveforms were being built stop the
            // device write.
            WriteOutputWaveforms();

            LogInfoEntry("IREMOrchestrator::Initialization - Completed");
        }

        private void CalculateRECD()
        {
            // Instruments are handled one after another, and an exception from CalcRECD is not
            // caught, so it leaves Run before UpdateInstruments runs.
            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                if (def.IsInstrumentValid())
                {
                    IREMDataManager remData = def.FirmwareData.REMDataManager;
                    // A quality of 3 is what VerifyMeasurement counts as a pass; any other value
                    // skips the calculation for that instrument.
                    if (remData.REMResponseQuality == 3)
                    {
                        FireProgressEvent(REMProgressID.CalculatingRECD, def.InstrumentHandle.ProgrammerChannel);
                        remData.CalcRECD();
                    }
                }
            }
        }

        private void ReadResults()
        {
            LogInfoEntry("IREMOrchestrator::ReadResults - Reading REM averaged input wave.");

            // The results are read one instrument at a time after the shared wait, so both sides
            // must have finished measuring by the time WaitForNotBusy returns.
            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                if (def.IsInstrumentValid())
                {
                    FireProgressEvent(REMProgressID.ReadingData, def.InstrumentHandle.ProgrammerChannel);

                    LogInfoEntry("IREMOrchestrator::ReadResults - Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");

                    try
                    {
                        ((IRemoteableFirmwareProtocol)def.FirmwareProtocol).Read(def.InstrumentHandle, def.FirmwareData, MemoryTypeID.BackupMemory2, true);
                    }
                    catch (Exception e)
                    {
                        LogDebugEntry("IREMOrchestrator::ReadResults - Exception caught.", e);
                        // A failed read is recorded on the instrument and the loop continues with
                        // the other side.
                        def.Exception = e;
                    }
                }
            }
        }

        private void Start()
        {
            // The poll before the loop means a cancel during the last initialization write
            // prevents any sub-program from starting.
            CheckForCancel();

            LogInfoEntry("IREMOrchestrator::Start - Starting REM measurement on isntruments.");
            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                // The flag is tested per instrument, so a cancel detected after the left side
                // starts keeps the right side from starting, and the started side then runs until
                // the wait.
                if (!m_CancelFlag)
                {
                    if (def.IsInstrumentValid())
                    {
                        FireProgressEvent(REMProgressID.PerformingREM, def.InstrumentHandle.ProgrammerChannel);

                        LogInfoEntry("IREMOrchestrator::Start - Starting channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");

                        // The lookup is outside the try, so a channel with no m_ObjectCode entry
                        // throws KeyNotFoundException out of Run instead of being recorded on the
                        // instrument.
                        uint entryPoint = m_ObjectCode[def.InstrumentHandle.ProgrammerChannel].SubProgramEntryPoint;
                        try
                        {
                            // Starts the downloaded program at its entry point; the measurement
                            // then runs on the device while WaitForNotBusy waits.
                            def.FirmwareProtocol.ExecuteSubProgram(entryPoint);
                        }
                        catch (Exception e)
                        {
                            LogDebugEntry("IREMOrchestrator::Start - Exception caught.", e);
                            def.Exception = e;
                        }
                    }

                    // Polling after each start means a cancel is noticed between the two sides
                    // rather than after both have started.
                    CheckForCancel();
                }
            }
        }

        private void Stop()
        {
            // Called only from the cancel paths in VerifyAidsAreIdle and WaitForADuration, just
            // before they throw REMCancelException.
            LogInfoEntry("IREMOrchestrator::Stop - Stopping REM measurement on all instruments.");
            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                if (def.IsInstrumentValid())
                {
                    FireProgressEvent(REMProgressID.PerformingREM, def.InstrumentHandle.ProgrammerChannel);

                    LogInfoEntry("IREMOrchestrator::Stop - Stopping channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");
                    // Errors are recorded rather than thrown, so a failure on one side does not
                    // keep the other side from being stopped, and the caller's cancel exception is
                    // what leaves Run.
                    try
                    {
                        // stop initialization
                        def.FirmwareCommands.AbortFBCInitialization();

                        // Restarts the DSP that DownloadModule stopped, since UpdateInstruments
                        // does not run once the cancel exception is thrown.
                        def.FirmwareProtocol.StartDSP();
                    }
                    catch (Exception e)
                    {
                        LogDebugEntry("IREMOrchestrator::Start - Exception caught.", e);
                        def.Exception = e;
                    }
                }
            }
        }

        private void UpdateInstruments()
        {
            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                // Valid instruments with a data manager get the full update; invalid ones fall
                // through to the branch below, which only restarts them.
                if (def.IsInstrumentValid())
                {
                    IREMDataManager remData = def.FirmwareData.REMDataManager;
                    if (remData != null)
                    {
                        try
                        {
                            FireProgressEvent(REMProgressID.UpdatingInstrument, def.InstrumentHandle.ProgrammerChannel);

                            // The non-volatile parameter collection is fetched first because
                            // UpdateCalData posts the calibration values into it before the block
                            // is written.
                            IParameterCollection paramCol = def.FirmwareData.GetParameterCollection(MemoryTypeID.NonVolatileMemory);

                            // Check whether the user has enabled the AAA mode from the App.Config file.
                            // If it is a true, then skip the writing of nonvolatile memory during REM case.
                            // If it is a false, then write the nonvolatile memory during REM case.
                            string aaaMode = ConfigurationManager.AppSettings["AAAMode"];

                            // The comparison ignores case, so "True" or "TRUE" also skip the
                            // write; a missing AAAMode key gives null, which does not compare
                            // equal to "true", so the write still happens.
                            if (string.Compare(aaaMode, "true", true, System.Globalization.CultureInfo.InvariantCulture) != 0)
                            { 
                                // Post the calibration values into the NonVolatileMemory block
                                remData.UpdateCalData(paramCol, MemoryTypeID.NonVolatileMemory, def.FirmwareData.ParameterValues);

                                ((IRemoteableFirmwareProtocol)def.FirmwareProtocol).Write(def.InstrumentHandle,
                                                           def.FirmwareData,
                                                           MemoryTypeID.NonVolatileMemory,
                                                           false,
                                                           true,
                                                           false);
                            }

                            // The DSP is restarted whether or not the write ran, so an instrument
                            // stopped by DownloadModule resumes even in AAA mode.
                            def.FirmwareProtocol.StartDSP();
                            def.FirmwareCommands.RefreshActive();
                        }
                        catch (Exception e)
                        {
                            LogDebugEntry("IREMOrchestrator::UpdateInstruments - Exception caught.", e);
                            def.Exception = e;
                        }
                    }
                }
                else if (def.FirmwareProtocol != null)
                {
                    // Any error here is swallowed, since the instrument already carries the
                    // exception that made it invalid.
                    try
                    {
                        def.FirmwareProtocol.StartDSP();
                        def.FirmwareCommands.RefreshActive();
                    }
                    catch (Exception)
                    { 
                        // suppress an exceptions
                    }
                }
            }
        }

        private void VerifyMeasurement()
        {
            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                if (def.IsInstrumentValid())
                {
                    FireProgressEvent(REMProgressID.CalculatingSpectrum, def.InstrumentHandle.ProgrammerChannel);

                    // Get the device instance.
                    IREMDataManager remData = def.FirmwareData.REMDataManager;

                    // Get the parameters that refer to the output memory block.
                    IParameterCollection paramCol = def.FirmwareData.GetParameterCollection(MemoryTypeID.BackupMemory2);
                    // With no data manager or no BackupMemory2 parameter set, the instrument is
                    // skipped without touching any test counter.
                    if (remData != null && paramCol != null)
                    {
                        // The total is counted before the spectrum work, so an exception from
                        // CalcSpectrum or TestSpectrum leaves it one higher than the sum of passes
                        // and fails.
                        remData.TotalTestCount++;

                        // Update the Input wave at the end, this is because pane the emission, reference and error can lag
                        foreach (IParamDefinition definition in paramCol.ParameterDefinitionList)
                        {
                            // Each InputWave definition's Channel is used both as the parameter
                            // channel and as the index into remData.InputWave, so that array must
                            // be long enough for the highest channel defined.
                            if (definition.ParameterIdentifier == ParamIdentifier.InputWave)
                            {
                                remData.InputWave[definition.Channel] = def.FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.BackupMemory2,
                                                                                                                    ParamIdentifier.InputWave,
                                                                                                                    (Int32)definition.Channel);
                            }
                        }

                        // The spectrum is computed from the input wave that was just copied in, so
                        // the copy loop must come first.
                        remData.CalcSpectrum();

                        // call to try to get a pop up. 
                        FireProgressEvent(REMProgressID.TestingSpectrum, def.InstrumentHandle.ProgrammerChannel);

                        // REMResponseQuality is read right after this call; a value of 3 counts as
                        // a pass.
                        remData.TestSpectrum();

                        // Count Pass or Fail
                        if (remData.REMResponseQuality == 3)
                        {
                            remData.PassedTestCount++;
                        }
                        else
                        {
                            // Any quality other than 3 counts as a failure here.
                            remData.FailedTestCount++;
                        }

                    } //if (remData != null && paramCol != null)
                }
            }
        }

        private void DownloadModules()
        {
            // The whole download is skipped once a cancel has been latched, so no DSP is stopped
            // after cancellation.
            if (!m_CancelFlag)
            {
                LogInfoEntry("IREMOrchestrator::Initialization - Downloading Firmware");
                foreach (InstrumentCommDef def in m_InstrumentList)
                {
                    // Unlike most steps, this progress event fires before the validity check, so
                    // invalid instruments still report InitializingMeasurement.
                    FireProgressEvent(REMProgressID.InitializingMeasurement, def.InstrumentHandle.ProgrammerChannel);
                    if (def.IsInstrumentValid())
                    {
                        try
                        {
                            DownloadModule(def);
                        }
                        catch (Exception e)
                        {
                            // A failed download is recorded on the instrument; its DSP may already
                            // have been stopped, and UpdateInstruments restarts it later.
                            LogErrorEntry("IREMOrchestrator::Initialization - Exception caught downloading. Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");
                            def.Exception = e;
                        }
                    }
                }
            }
        }

        private void DownloadModule(InstrumentCommDef def)
        {
            LogDebugEntry("IREMOrchestrator::DownloadModule - ENTER");

            // Get the firmware stuff
            IFirmwareCommands commands = def.FirmwareCommands;
            IFirmwareProtocol protocol = def.FirmwareProtocol;
            // Requires ReadRCoreObjectFile to have loaded this channel earlier; otherwise the
            // lookup throws, and DownloadModules records that on the instrument.
            RCoreObjectFile objectFile = m_ObjectCode[def.InstrumentHandle.ProgrammerChannel];

            // stop the DSP
            LogInfoEntry("IREMOrchestrator::DownloadModule - Stop the DSP");
            // The DSP is stopped before any range is written, and nothing in this method restarts
            // it; Start, Stop or UpdateInstruments bring it back.
            protocol.StopDSP();

            // download the program
            UInt32 downloadAddress;
            IMemoryBlockData block;

            LogDebugEntry("IREMOrchestrator::DownloadModule - Download the code");
            // Each range is copied into the local memory image and then written to the device
            // before the next range begins, so a failure partway leaves the earlier ranges already
            // written.
            for (int rangeIndex = 0; rangeIndex < objectFile.RangeCollection.Count; rangeIndex++)
            {
                RCoreObjectRange range = objectFile.RangeCollection[rangeIndex];

                // regardless of where the destinations memory starts, be a bit lazy and copy the memory from here
                block = def.FirmwareData.MemoryBlockCollection.CreateOrFind(range.MemoryTypeID);

                // Words are placed at consecutive addresses from the start address; with
                // StartAddress 256 and LengthInWords 3, Data[0], Data[1] and Data[2] go to 256,
                // 257 and 258.
                downloadAddress = range.StartAddress;

                LogInfoEntry("IREMOrchestrator::DownloadModule - Download Address -> " + range.StartAddress + " Length -> " + range.LengthInWords);
                
                // post the data
                for (int dataIndex = 0; dataIndex < (Int64)range.LengthInWords; dataIndex++)
                {
                    // range.Data must hold at least LengthInWords entries, or this index runs past
                    // its end.
                    block.Data(downloadAddress, range.Data[dataIndex]);
                    downloadAddress++;
                }

                //  Write the data to the device
                ((IRemoteableFirmwareProtocol)protocol).Write(def.InstrumentHandle,
                               def.FirmwareData,
                               range.Range,
                               true);
            }

            LogInfoEntry("IREMOrchestrator::DownloadFBCInitProgram - Succeeded.");
        }

        private void FireProgressEvent(REMProgressID id, UInt64 channel)
        {
            // Handlers run synchronously on the orchestrating thread, so a slow handler delays the
            // measurement steps and an exception from a handler escapes the current step.
            if (this.ProgressEvent != null)
            {
                this.ProgressEvent(this, new REMProgressEventArgs(id, channel));
            }
        }
        private void LoadFirmwareDefinitionExtensions()
        {
            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                // This progress event fires for every listed instrument, even when the cancel flag
                // stops the load below.
                FireProgressEvent(REMProgressID.InitializingMeasurement, def.InstrumentHandle.ProgrammerChannel);

                if (!m_CancelFlag)
                {
                    try
                    {
                        // A failure is stored on the instrument, and the loop then polls for
                        // cancel so it can return without loading the other side.
                        LoadFirmwareDefinitionExtension(def);
                    }
                    catch (Exception e)
                    {
                        LogDebugEntry("IREMOrchestrator::LoadFirmwareDefinitionExtensions - Exception caught.", e);
                        def.Exception = e;
                    }

                    if (CheckForCancel())
                    {
                        return;
                    }
                }
            }
        }

        private void LoadFirmwareDefinitionExtension(InstrumentCommDef def)
        {
            LogInfoEntry("Loading channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");

            if (def.IsInstrumentValid())
            {
                // Load the firmware definition information to the instruments firmware definition.
                IFirmwareData firmwareData = def.FirmwareData;
                // For a FirmwareDefinition the extension is appended only when the block lookup
                // returns null; any other IFirmwareData has it appended unconditionally.
                if (firmwareData is FirmwareDefinition)
                {
                    IMemoryBlockData block = firmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM_SpecialPurpose1);

                    // if this is the same file, you do not want to do this
                    if (block == null)
                    {
                        try
                        {
                            // Appends the REM firmware definition file named in the configuration
                            // to this instrument's definition, which adds the memory blocks
                            // verified below.
                            FirmwareDataBuilder.AppendToFirmwareDefinition(firmwareData,
                                                                firmwareData.FirmwareSpecification.FirmwareConfigFileEntry.REMFirmwareDefinition,
                                                                null);
                        }
                        catch (Exception e)
                        {
                            LogErrorEntry("IREMOrchestrator::Initialization - REM FirmwareDefinition Extension load exception.", e);

                            throw new REMErrorException("An exception occurred loading the REM firmware definition extension.",
                                                        def.InstrumentHandle.ProgrammerChannel,
                                                        e);
                        }
                    }
                }
                else
                {
                    try
                    {
                        FirmwareDataBuilder.AppendToFirmwareDefinition(firmwareData,
                                                                firmwareData.FirmwareSpecification.FirmwareConfigFileEntry.REMFirmwareDefinition,
                                                                null);
                    }
                    catch (Exception e)
                    {
                        LogErrorEntry("IREMOrchestrator::Initialization - REM FirmwareDefinition Extension load exception.", e);

                        throw new REMErrorException("An exception occurred loading the REM firmware definition extension.",
                                                    def.InstrumentHandle.ProgrammerChannel,
                                                    e);
                    }
                }


                // Verify the load
                if (def.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM_SpecialPurpose1) == null ||
                   def.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.BackupMemory2) == null)
                {
                    LogErrorEntry("IREMOrchestrator::Initialization - FirmwareDefinition Extension load failed.");
                    throw new REMErrorException("Required MemoryBlocks are not available.",
                                                def.InstrumentHandle.ProgrammerChannel);
                }

                // Read in the Special Purpose blocks
                try
                {
                    ((IRemoteableFirmwareProtocol)def.FirmwareProtocol).Read(def.InstrumentHandle, def.FirmwareData, MemoryTypeID.RAM_SpecialPurpose1, false);
                    ((IRemoteableFirmwareProtocol)def.FirmwareProtocol).Read(def.InstrumentHandle, def.FirmwareData, MemoryTypeID.BackupMemory2, false);
                }
                catch (NoAcknowledgementException e)
                {
                    // A missing acknowledgement is rethrown as it is rather than wrapped, so the
                    // caller records the communication error type unchanged.
                    throw e;
                }
                catch (Exception e)
                {
                    LogErrorEntry("IREMOrchestrator::Initialization - REM Special Purpose block read exception.", e);

                    // Other read failures are wrapped with the channel number so the recorded
                    // exception identifies the side.
                    throw new REMErrorException("An exception occurred reading the REM special purpose blocks.",
                                                 def.InstrumentHandle.ProgrammerChannel,
                                                 e);
                }

                LogInfoEntry("IREMOrchestrator::Initialization - FirmwareDefinition Extension Load Successful");
            }
        }

        private void CaptureInitialValues()
        {

            // Skipped entirely once a cancel has been latched.
            if (!m_CancelFlag)
            {
                LogInfoEntry("IREMOrchestrator::Initialization - Capturing Initial Values");

                foreach (InstrumentCommDef def in m_InstrumentList)
                {
                    if (def.IsInstrumentValid())
                    {
                        try
                        {
                            CaptureInitialValue(def);
                        }
                        catch (Exception e)
                        {
                            LogDebugEntry("IREMOrchestrator::CaptureInitialValues - Exception caught.", e);
                            def.Exception = e;
                        }

                        // After each valid instrument a detected cancel ends the loop, so the
                        // second side's style is not captured.
                        if (CheckForCancel())
                        {
                            return;
                        }
                    }
                }
            }
        }

        private void CaptureInitialValue(InstrumentCommDef def)
        {
            LogInfoEntry("Capturing channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");

            try
            {
                // Convert.ToInt32 rounds the parameter value to the nearest integer, with halves
                // going to the even neighbour, so 12.4 becomes 12 and 12.5 also becomes 12.
                def.FirmwareData.REMDataManager.StyleCode = Convert.ToInt32(def.FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.ManufacturingMemory,
                                                                                                                           ParamIdentifier.StyleCode,
                                                                                                                           0));
            }
            catch (Exception e)
            {
                LogErrorEntry("IREMOrchestrator::Initialization - REM Capturing Initial Values exception.", e);

                // Wrapping in REMErrorException attaches the channel; CaptureInitialValues then
                // stores it on the instrument.
                throw new REMErrorException("An exception occurred capturing the REM initial values.",
                                            def.InstrumentHandle.ProgrammerChannel,
                                            e);
            }

            LogInfoEntry("IREMOrchestrator::Initialization - Capture Initial Value Successful");
        }

        void LoadOutputWaveform(InstrumentCommDef def)
        {

            // The stimulus file is resolved from the configuration's REMStimulus entry, which
            // ValidateInputParams has checked is not null.
            string fwDefFile = FirmwareConfigLoader.GetFWDefFile(def.FirmwareData.FirmwareSpecification.FirmwareConfigFileEntry.REMStimulus);

            if (File.Exists(fwDefFile)) // verify
            {
                // get the place for the waveform to go
                double[] levels = def.FirmwareData.REMDataManager.OutputWave;

                // The using block disposes the reader once the document is loaded and parsed.
                using (XmlTextReader sourceFile = new XmlTextReader(fwDefFile))
                {
                    XmlDocument docSource = new XmlDocument();
                    docSource.Load(sourceFile);

                    // get the style
                    StringBuilder sb = new StringBuilder();
                    // With StyleCode 7 this builds //./Root_Element/Style[@aidstyle="7"], so the
                    // captured StyleCode must match the attribute text exactly.
                    sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "//./Root_Element/Style[@aidstyle=\"{0}\"]", def.FirmwareData.REMDataManager.StyleCode);
                    string stylePath = sb.ToString();
                    // When no Style node matches, stimulusName keeps "Version01" and Stimulus,
                    // OutputLevel and Iterations are not changed by the style branch.
                    XmlNode styleNode = docSource.SelectSingleNode(stylePath);

                    // get the data
                    string stimulusName = "Version01";

                    if (styleNode != null)
                    {
                        // Get the configuration from the aid
                        double directionalMicConfig = def.FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.ManufacturingMemory,
                                                                                                     ParamIdentifier.MicrophoneConfig,
                                                                                                     0);

                        // AID includes Directional bit
                        bool bDirectional = (directionalMicConfig == 2);

                        // get the stimulus - the version in the aid
                        try
                        {
                            // A MicrophoneConfig value of 2 selects the StimulusDirectional
                            // attribute; any other value selects Stimulus.
                            if (directionalMicConfig == 2)
                            {
                                stimulusName = styleNode.Attributes["StimulusDirectional"].Value;
                            }
                            else
                            {
                                // A missing attribute gives a null node, and reading its Value
                                // throws a NullReferenceException, which is wrapped below as a
                                // version-not-found error.
                                stimulusName = styleNode.Attributes["Stimulus"].Value;
                            }
                            def.FirmwareData.REMDataManager.Stimulus = stimulusName;
                        }
                        catch (Exception e)
                        {
                            LogErrorEntry("IREMOrchestrator::LoadOutputWaveform - Stimulus Wave version not found.");
                            throw new REMErrorException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Stimulus Wave version not found. AidStyle={0}, Dir={1}",
                                                                                        def.FirmwareData.REMDataManager.StyleCode, bDirectional),
                                                                                        def.InstrumentHandle.ProgrammerChannel,
                                                                                        e);
                        }

                        // get the level. try to get an older
                        if (def.FirmwareData.FirmwareConfig.CompareFWDefVersion(FWDefVersion.FWDefVersionOrela_2_2_0) <= 0)
                        {
                            try
                            {
                                // XmlConvert.ToInt32 accepts only an integer literal, so a level
                                // attribute such as "12.5" throws and is reported as level not
                                // found.
                                def.FirmwareData.REMDataManager.OutputLevel = Convert.ToInt32(System.Xml.XmlConvert.ToInt32(styleNode.Attributes["level"].Value));
                            }
                            catch (Exception e)
                            {
                                LogErrorEntry("IREMOrchestrator::LoadOutputWaveform - Stimulus Wave level not found.");
                                throw new REMErrorException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Stimulus Wave level data not found. AidStyle={0}, Dir={1}",
                                                                                        def.FirmwareData.REMDataManager.StyleCode, bDirectional),
                                                                                        def.InstrumentHandle.ProgrammerChannel,
                                                                                        e);
                            }
                        }
                        else
                        {
                            try
                            {
                                // From the lookup table
                                def.FirmwareData.REMDataManager.OutputLevel = def.FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.ManufacturingMemory,
                                                                                                                         ParamIdentifier.LookupValue,
                                                                                                                         0);
                            }
                            catch (Exception e)
                            {
                                LogErrorEntry("IREMOrchestrator::LoadOutputWaveform - Stimulus Wave level not read.", e);
                                throw new REMErrorException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Stimulus Wave level not read. AidStyle={0}, Dir={1}",
                                                                                        def.FirmwareData.REMDataManager.StyleCode, bDirectional),
                                                                                        def.InstrumentHandle.ProgrammerChannel,
                                                                                        e);
                            }

                        }

                    }


                    // get the data
                    sb.Length = 0;
                    sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "//./Root_Element/Stimulus[@name=\"{0}\"]", stimulusName);

                    String stimulusPath = sb.ToString();

                    double level = 0;
                    XmlNode stimulusNode = docSource.SelectSingleNode(stimulusPath);
                    if (stimulusNode != null)
                    {
                        // The same version test as for the level decides whether Iterations comes
                        // from the duration attribute or from the RemIterations parameter.
                        if (def.FirmwareData.FirmwareConfig.CompareFWDefVersion(FWDefVersion.FWDefVersionOrela_2_2_0) <= 0)
                        {
                            try
                            {
                                def.FirmwareData.REMDataManager.Iterations = Convert.ToInt32(XmlConvert.ToInt32(stimulusNode.Attributes["duration"].Value));
                            }
                            catch (Exception e)
                            {
                                LogErrorEntry("IREMOrchestrator::LoadOutputWaveform - Stimulus Wave duration not found.");
                                throw new REMErrorException("Stimulus Wave duration data not found.",
                                                                                        def.InstrumentHandle.ProgrammerChannel,
                                                                                        e);
                            }

                        }
                        else
                        {
                            try
                            {
                                // Iterations sets both the RemSettings value written to the aid
                                // and the play time computed in WaitForNotBusy.
                                def.FirmwareData.REMDataManager.Iterations = Convert.ToInt32(def.FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.ManufacturingMemory,
                                                                                                                                            ParamIdentifier.RemIterations,
                                                                                                                                            0));
                            }
                            catch (Exception e)
                            {
                                LogErrorEntry("IREMOrchestrator::LoadOutputWaveform - Stimulus Wave duration not read.", e);
                                throw new REMErrorException("Stimulus Wave duration not read.",
                                                                                        def.InstrumentHandle.ProgrammerChannel,
                                                                                        e);
                            }
                        }

                        // foreach data sample
                        IEnumerator chlist = stimulusNode.ChildNodes.GetEnumerator();
                        // The enumerator is reset before the first MoveNext, and each child that
                        // is not an element, such as a comment or whitespace, is skipped.
                        chlist.Reset();
                        while (chlist.MoveNext())
                        {
                            XmlElement elem = chlist.Current as XmlElement;
                            if (elem != null)
                            {
                                // sampleNumber is parsed outside the try below, so a missing or
                                // non-numeric attribute throws an unwrapped exception, which
                                // LoadOutputWaveforms records.
                                int sampleIndex = Convert.ToInt32(elem.Attributes["sampleNumber"].Value, System.Globalization.CultureInfo.InvariantCulture);

                                string sampleValue = elem.InnerText;

                                try
                                {
                                    // Values are parsed with the invariant culture, so "0.25" is
                                    // read the same way whatever the machine's locale.
                                    level = Convert.ToDouble(sampleValue, System.Globalization.CultureInfo.InvariantCulture);
                                }
                                catch (SystemException ex)
                                {
                                    LogErrorEntry("IREMOrchestrator::LoadOutputWaveform - Could not parse - " + sampleValue + " - ", ex);
                                    level = 0;
                                    throw new REMErrorException("Can not parse Stimulus Wave data.",
                                                                                            def.InstrumentHandle.ProgrammerChannel, ex);
                                }

                                // set a value
                                levels[sampleIndex - 1] = level;
                            }
                        }
                    }
                    else
                    {
                        LogErrorEntry("IREMOrchestrator::LoadOutputWaveform - Stimulus Wave section not found.");
                        // A style can name a stimulus that the file lacks, including the
                        // "Version01" fallback, and that case fails here.
                        throw new REMErrorException("Can not find Stimulus Wave data.",
                                                    def.InstrumentHandle.ProgrammerChannel);
                    }
                }
            }
            else
            {
                LogErrorEntry("IREMOrchestrator::LoadOutputWaveform - File not found. " + fwDefFile);
                throw new REMErrorException("Can not find " + fwDefFile,
                                            def.InstrumentHandle.ProgrammerChannel);
            }
        }

        void LoadOutputWaveforms()
        {
            // Skipped once a cancel has been latched; no cancel poll runs between the two
            // instruments here.
            if (!m_CancelFlag)
            {
                LogInfoEntry("IREMOrchestrator::Initialization - Loading Stimulus Waveforms");
                foreach (InstrumentCommDef def in m_InstrumentList)
                {
                    if (def.IsInstrumentValid())
                    {
                        FireProgressEvent(REMProgressID.InitializingMeasurement, def.InstrumentHandle.ProgrammerChannel);

                        try
                        {
                            LoadOutputWaveform(def);
                        }
                        catch (Exception e)
                        {
                            LogErrorEntry("IREMOrchestrator::Initialization - Exception caught loading stimulus waveform. Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");
                            // The exception is stored on the instrument, and WriteOutputWaveforms
                            // later marks its response quality as -2 because of it.
                            def.Exception = e;
                        }
                    }
                }
            }
        }

        private void ReadRCoreObjectFiles()
        {
            LogInfoEntry("IREMOrchestrator::Initialization - Loading Downloadable Firmware");
            // Loads the object file for each valid instrument before any device is touched, so a
            // missing file fails before any DSP is stopped.
            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                LogInfoEntry("Loading channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");
                if (def.IsInstrumentValid())
                {
                    FireProgressEvent(REMProgressID.InitializingMeasurement, def.InstrumentHandle.ProgrammerChannel);

                    // Not wrapped in a try, so a file error here leaves Run through Initialization
                    // instead of being recorded on the instrument.
                    ReadRCoreObjectFile(def);

                    if (CheckForCancel())
                    {
                        LogInfoEntry("Cancel Detected on channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");
                        // Breaking out leaves later channels without an m_ObjectCode entry; the
                        // latched flag then makes DownloadModules and Start skip, so those missing
                        // entries are not looked up.
                        break;
                    }
                }
            }
            LogInfoEntry("IREMOrchestrator::Initialization - Loading Completed");
        }

        private void ReadRCoreObjectFile(InstrumentCommDef def)
        {
            LogDebugEntry("IREMOrchestrator::ReadRCoreObjectFile - Read this aids REM firmware");

            // The file name comes from def.REMFirmware and is resolved through GetFWDefFile, the
            // same resolver used for the stimulus file.
            string objectFilename = FirmwareConfigLoader.GetFWDefFile(def.REMFirmware);
            LogInfoEntry("IREMOrchestrator::ReadRCoreObjectFile - Firmware file -> " + objectFilename.ToString());

            // The entry is stored before Load runs, so if Load throws, an unloaded object file
            // stays in the table for this channel.
            m_ObjectCode[def.InstrumentHandle.ProgrammerChannel] = new RCoreObjectFile(objectFilename);
            m_ObjectCode[def.InstrumentHandle.ProgrammerChannel].Load();

        }

        private void SetOutputWaveforms()
        {
            // Skipped once a cancel has been latched; only the values in FirmwareData change here,
            // and the write to the aid happens in WriteOutputWaveforms.
            if (!m_CancelFlag)
            {
                LogInfoEntry("IREMOrchestrator::Initialization - Setting Stimulus Parameters");
                foreach (InstrumentCommDef def in m_InstrumentList)
                {
                    if (def.IsInstrumentValid())
                    {
                        FireProgressEvent(REMProgressID.InitializingMeasurement, def.InstrumentHandle.ProgrammerChannel);

                        try
                        {
                            // Must run after LoadOutputWaveform, since it copies the OutputWave
                            // samples, Iterations and other settings prepared there.
                            SetOutputWaveform(def);
                        }
                        catch (Exception e)
                        {
                            LogErrorEntry("IREMOrchestrator::Initialization - Exception caught setting stimulus parameters. Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");
                            def.Exception = e;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This setups the waveform object with the waveform to use for REM and the output level. This is called as part of initialization.
        /// </summary>
        /// <param name="def"></param>
        private void SetOutputWaveform(InstrumentCommDef def)
        {
            // levels and paramCol are assigned only inside the validity check, so an invalid
            // instrument returns without any change.
            double[] levels;
            IParameterCollection paramCol;

            if (def.IsInstrumentValid())
            {
                // get the current values out of the aid
                ((IRemoteableFirmwareProtocol)def.FirmwareProtocol).Read(def.InstrumentHandle,
                                          def.FirmwareData,
                                          MemoryTypeID.RAM_SpecialPurpose1,
                                          true // Ignores the exception for data received when reading backup mode 2
                                          );

                // get the place for the waveform to go
                levels = def.FirmwareData.REMDataManager.OutputWave;

                LogDebugEntry("IREMOrchestrator::Initialization - Using Stimulis " + def.FirmwareData.REMDataManager.Stimulus);

                // get the output memory blocks parameter set
                paramCol = def.FirmwareData.GetParameterCollection((MemoryTypeID.RAM_SpecialPurpose1));


                // Set the Wave Buffer
                double waveValue = 0;

                // get an waveBuffer if it is there
                if (paramCol != null &&
                    levels != null)
                {
                    // Only WaveBuffer and RemSettings definitions are changed; any other parameter
                    // in the block keeps the value just read from the aid.
                    foreach (IParamDefinition definition in paramCol.ParameterDefinitionList)
                    {
                        if (definition.ParameterIdentifier == ParamIdentifier.WaveBuffer)
                        {
                            // channel is not applicable. it is just the index that is part of the ID
                            ParamDefinitionHelper.IsValidValue(definition, levels[definition.Channel], out waveValue);
                            def.FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.RAM_SpecialPurpose1,
                                                                            definition.ParameterIdentifier,
                                                                            (int)(definition.Channel),
                                                                            waveValue);
                        }
                        else if (definition.ParameterIdentifier == ParamIdentifier.RemSettings)
                        {
                            // RemSettings channels 0 to 3 carry waveform length, iteration count,
                            // scale factor and the firmware flag, in that order; any other channel
                            // is left as read.
                            if (definition.Channel == 0)
                            {
                                def.FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.RAM_SpecialPurpose1,
                                                                                definition.ParameterIdentifier,
                                                                                (int)(definition.Channel),
                                                                                (double)def.FirmwareData.REMDataManager.WaveformLength);
                                LogDebugEntry("IREMOrchestrator::Initialization - Setting WaveformLength to " + def.FirmwareData.REMDataManager.WaveformLength.ToString("F0", System.Globalization.CultureInfo.InvariantCulture));
                            }
                            else if (definition.Channel == 1)
                            {
                                def.FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.RAM_SpecialPurpose1,
                                                                                definition.ParameterIdentifier,
                                                                                (int)(definition.Channel),
                                                                                (double)def.FirmwareData.REMDataManager.Iterations);
                                LogDebugEntry("IREMOrchestrator::Initialization - Setting IterationCount to " + def.FirmwareData.REMDataManager.Iterations.ToString("F0", System.Globalization.CultureInfo.InvariantCulture));
                            }
                            else if (definition.Channel == 2)
                            {
                                def.FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.RAM_SpecialPurpose1,
                                                                                definition.ParameterIdentifier,
                                                                                (int)(definition.Channel),
                                                                                def.FirmwareData.REMDataManager.ScaleFactor);
                                LogDebugEntry("IREMOrchestrator::Initialization - Setting ScaleFactor to " + def.FirmwareData.REMDataManager.ScaleFactor.ToString("g6", System.Globalization.CultureInfo.InvariantCulture));
                            }
                            else if (definition.Channel == 3)
                            {
                                // any Pipeline product is FW2.0. and beyond. this is a boolean used by Assembly
                                double fwIDFlag = (def.FirmwareData.FirmwareConfig.FirmwareID == (UInt32)1) ? 1 : 0;
                                def.FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.RAM_SpecialPurpose1,
                                                                                definition.ParameterIdentifier,
                                                                                (int)(definition.Channel),
                                                                                fwIDFlag);
                                LogDebugEntry("IREMOrchestrator::Initialization - Setting Firmware Version Flag to " + fwIDFlag.ToString("F0", System.Globalization.CultureInfo.InvariantCulture));
                            }

                        } // test parameters
                    } // for each def
                }
                else
                {
                    // A missing parameter set or a null OutputWave ends here, and
                    // SetOutputWaveforms records the error on the instrument.
                    LogErrorEntry("IREMOrchestrator::SetOutputWaveform - Parameter Set not found: MemoryTypeID.RAM_SpecialPurpose1");
                    throw new REMErrorException("Parameter Set not found for MemoryTypeID.RAM_SpecialPurpose1",
                                                 def.InstrumentHandle.ProgrammerChannel);
                }
            }
        }

        private void VerifyAidsAreIdle()
        {
            // The return value is not used here; a cancel is acted on by the polls inside the
            // loop.
            CheckForCancel();

            // Wait for no busy state. Except this is being checked in .5, no parallel.
            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                if (def.IsInstrumentValid())
                {
                    LogDebugEntry("IREMOrchestrator::VerifyAidsAreIdle - Verify aid is not busy");

                    // we want this to block for an idle with a very large timeout, just in case
                    TimeSpan spanTime = new TimeSpan(0, 0, 0, 5);
                    TimeSpan throttle = new TimeSpan(0, 0, 0, 0, 500);

                    try
                    {
                        def.FirmwareCommands.WaitForNotBusy(spanTime, throttle);
                    }
                    catch (Exception exception)
                    {
                        LogErrorEntry("IREMOrchestrator::VerifyAidsAreIdle - Exception caught waiting for Idle on channel " + def.InstrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture));

                        // A failed wait is recorded but does not end the loop, and the second pass
                        // below still checks the other aids.
                        def.Exception = exception;
                    }

                    // A cancel detected between aids stops both through Stop and ends the run with
                    // REMCancelException.
                    if (CheckForCancel())
                    {
                        Stop();
                        throw new REMCancelException("IREMOrchestrator::VerifyAidsAreIdle cancelled.");
                    }
                }
            }

            // The second pass asks each aid directly for its busy status, so an aid whose wait
            // ended without an error but is still busy is still marked as failed.
            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                if (def.IsInstrumentValid())
                {
                    // I wish there was a bit I could check that told me things didn't go well
                    try
                    {
                        // A busy aid is marked with REMFailedException, which keeps it out of the
                        // reading and verification steps that test validity.
                        if (def.FirmwareProtocol.GetStatus(def.InstrumentHandle.ProgrammerChannel, InstrumentStatus.BusyStatus))
                        {
                            def.Exception = new REMFailedException("Instrument Timeout waiting for ready.");
                            LogDebugEntry("IREMOrchestrator::VerifyAidsAreIdle - Aid Timeout on channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");
                        }
                    }
                    catch (Exception exception)
                    {
                        LogErrorEntry("IREMOrchestrator::VerifyAidsAreIdle - Exception caught checking status on channel " + def.InstrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture));

                        def.Exception = exception;
                    }
                }
            }
        }



        private void WaitForADuration(TimeSpan timeInterval)
        {
            // The only handle is the cancel event, so WaitAny returns either WaitTimeout once the
            // full interval has passed or index 0 as soon as a cancel is signalled.
            ManualResetEvent[] resetEvents = new ManualResetEvent[] { m_CancelEvent };

            int index = WaitHandle.WaitAny(resetEvents, timeInterval, false);

            // With one handle the second test always holds when the first does; together they
            // separate a cancel from a normal timeout.
            if ((index != WaitHandle.WaitTimeout) &&
                (resetEvents[index] == m_CancelEvent))
            {
                // The flag is set directly because this path bypasses CheckForCancel, so the event
                // stays set until the next Run resets it.
                m_CancelFlag = true;

                // Both aids are stopped and their DSPs restarted before the exception leaves Run,
                // since UpdateInstruments will not run.
                Stop();

                LogInfoEntry("IREMOrchestrator::WaitForADuration - REM cancelled while waiting");
                throw new REMCancelException("IREMOrchestrator::WaitForADuration cancelled.");
            }

            // A normal return means the full play time passed, for example 25600 ms with the
            // values in WaitForNotBusy, and the aids are then checked for idle.
            LogInfoEntry("IREMOrchestrator::WaitForADuration - Waited for the entire duration");
        }

        private void WaitForNotBusy()
        {
            LogInfoEntry("IREMOrchestrator::WaitForNotBusy - Waiting for REM measurement to complete.");

            IREMDataManager remData = null;

            // need a reference
            foreach (InstrumentCommDef def in m_InstrumentList)
            {
                // Only the first valid instrument supplies the data manager, so in the loop the
                // left side is preferred when both are valid.
                if (def.IsInstrumentValid())
                {
                    remData = def.FirmwareData.REMDataManager;
                    break;
                }
            }

            // If no instrument is valid, there is nothing to wait for. Each aid keeps its recorded
            // exception, and UpdateInstruments restarts it.
            if (remData == null)
            {
                LogErrorEntry("IREMOrchestrator::WaitForNotBusy - No valid instruments to wait for.");
                return;
            }

            // Waits for the play time of the stimulus, derived from the first valid instrument
            // only. With WaveformLength 4096, Iterations 100 and SampleFrequency 16000, this gives
            // 409600 / 16 = 25600 ms. Every term is integer arithmetic, so a SampleFrequency below
            // 1000 divides by zero.
            Int64 calc = ((remData.WaveformLength * remData.Iterations) / (remData.SampleFrequency / 1000)) * TimeSpan.TicksPerMillisecond;

            // The tick count converts directly, so 25600 ms becomes 256,000,000 ticks at 10,000
            // ticks per millisecond.
            TimeSpan timeInterval = new TimeSpan(calc);

            WaitForADuration(timeInterval);

            // The idle check runs after the wait, so an aid still busy once the play time is over
            // is marked as failed.
            VerifyAidsAreIdle();
        }

        private void WriteOutputWaveforms()
        {
            // Skipped once a cancel has been latched, which leaves the prepared values only in
            // FirmwareData and not on the aid.
            if (!m_CancelFlag)
            {
                LogInfoEntry("IREMOrchestrator::Initialization - Writing Stimulus Parameters");

                foreach (InstrumentCommDef def in m_InstrumentList)
                {
                    if (def.IsInstrumentValid())
                    {
                        FireProgressEvent(REMProgressID.InitializingMeasurement, def.InstrumentHandle.ProgrammerChannel);

                        try
                        {
                            WriteOutputWaveform(def);
                        }
                        catch (Exception e)
                        {
                            LogErrorEntry("IREMOrchestrator::Initialization - Exception caught writing stimulus parameters. Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");
                            def.Exception = e;
                        }

                        // Communication is not working for some reason. Other routines 
                        // in this assembly check for this status so this needs to happen here.
                        if (def.Exception != null)
                        {
                            // A quality of -2 is not the passing value 3, so CalculateRECD skips
                            // this instrument, and VerifyMeasurement would count it as failed if
                            // it reached the test.
                            def.FirmwareData.REMDataManager.REMResponseQuality = -2;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the RAM_SpecialPurpose1 block that SetOutputWaveform filled, so the aid receives
        /// the stimulus samples and RemSettings before Start runs the sub-program.
        /// </summary>
        private void WriteOutputWaveform(InstrumentCommDef def)
        {
            ((IRemoteableFirmwareProtocol)def.FirmwareProtocol).Write(def.InstrumentHandle, def.FirmwareData, MemoryTypeID.RAM_SpecialPurpose1, false, true, false);
        }
        #endregion BoardImplemetation
    }
}
