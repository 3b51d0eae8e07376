/*
 * Drives one real-ear measurement over up to two instruments, each addressed by its programmer
 * channel. Run checks the inputs first. Initialization then appends the REM definition extension,
 * captures the fitting ID, reads one RCore object file per channel into m_ObjectCode, downloads
 * it, and builds and writes the stimulus waveform. Start runs the downloaded sub-program, and a
 * timed wait covers the playback; results are then read, spectrum-tested, turned into an RECD and
 * written back as calibration data. Most per-channel failures are stored on the instrument's
 * Exception instead of being thrown, so one bad channel leaves the other running. Cancellation is
 * signalled through m_CancelEvent and latched into m_CancelFlag, which later stages test.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using log4net;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.IO;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra1
{
   [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
   public class Tatra1REMOrchestrator : IREMOrchestrator
   {
      /// <summary>
      /// One logger serves the whole class, and every helper below writes through it. Most helpers
      /// check the level first, so the thread preamble is only built when the entry will actually
      /// be written.
      /// </summary>
      private static readonly ILog m_log = LogManager.GetLogger(typeof(Tatra1REMOrchestrator));

      /// <summary>
      /// Latched cancel state. CheckForCancel and WaitForADuration set it when they see
      /// m_CancelEvent signalled, and only ValidateInputParams clears it at the start of Run. The
      /// download, capture and waveform stages test it and skip all their work once it is set.
      /// </summary>
      private bool m_CancelFlag;
      /// <summary>
      /// Holds the instruments for the current Run, left first and then right. Run rebuilds it on
      /// every call, and every stage iterates it in the same order, so progress events and log
      /// lines always come in that channel order.
      /// </summary>
      private List<InstrumentCommDef> m_InstrumentList;
      private string getThreadName()
      {
         Thread currentThread = Thread.CurrentThread;
         return currentThread.Name;
      }
      /// <summary>
      /// Gives prefixed entries the form "&lt;thread name&gt; - message"; a thread named Left gives
      /// "Left - message". An unnamed thread has a null Name, which concatenates as empty and
      /// leaves just " - ".
      /// </summary>
      private string getPreamble()
      {
         string preambleString = getThreadName() + " - ";
         return preambleString;
      }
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
      /// Unlike the other helpers, this one adds no thread preamble and does no level check before
      /// calling Info.
      /// </summary>
      private void LogInfoEntryNoPreamble(string message)
      {
         m_log.Info(message);
      }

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

      private HiPerfTimer m_Timer = new HiPerfTimer();
      /// <summary>
      /// Manual-reset, so once CancelOperation sets it, every later poll sees it until
      /// ValidateInputParams resets it. Because Run blocks inside WaitForADuration, a cancel has to
      /// be set from another thread to wake that wait early.
      /// </summary>
      private ManualResetEvent m_CancelEvent = new ManualResetEvent(false);
      /// <summary>
      /// Maps each programmer channel to its loaded RCore object file. ReadRCoreObjectFile fills
      /// it, and DownloadModule and Start read it through the indexer, which throws
      /// KeyNotFoundException for a channel that was never read. Entries stay from earlier Runs and
      /// are replaced only for the channels read again.
      /// </summary>
      private Dictionary<ulong, RCoreObjectFile> m_ObjectCode = new Dictionary<ulong, RCoreObjectFile>();

      public Tatra1REMOrchestrator()
      {
      }

      /// <summary>
      /// Only signals the event. The running stages notice it at their next CheckForCancel, or at
      /// once if WaitForADuration is blocking. A device call already in progress on a channel
      /// completes first.
      /// </summary>
      public void CancelOperation()
      {
         m_CancelEvent.Set();
         LogInfoEntry("Roxo200REMOrchestrator::CancelOperation - REM operation is being cancelled");
      }

      /// <summary>
      /// Raised synchronously on the thread running Run, through FireProgressEvent. Each event
      /// carries a stage ID and the programmer channel it concerns.
      /// </summary>
      public event REMProgressEventHandler ProgressEvent;

      /// <summary>
      /// Runs the stages in a fixed order, because each stage reads what the previous one left on
      /// the instrument definitions or in m_ObjectCode. Run itself throws for an empty instrument
      /// list, for a cancel detected while waiting (REMCancelException), or for any exception a
      /// stage lets through. Otherwise failures are left on each InstrumentCommDef.Exception for
      /// the caller to inspect.
      /// </summary>
      public void Run(InstrumentCommDef leftInstrument, InstrumentCommDef rightInstrument)
      {
         // Left comes first when both are given. The wait-time calculation uses the first valid
         // entry as the reference.
         m_InstrumentList = new List<InstrumentCommDef>(2);

         // A null side is skipped. With only a right instrument, the list holds one entry, and
         // that entry becomes the wait-time reference.
         if (leftInstrument != null)
         {
            m_InstrumentList.Add(leftInstrument);
         }

         if (rightInstrument != null)
         {
            m_InstrumentList.Add(rightInstrument);
         }

         // Besides checking the inputs, this clears the cancel state. A cancel requested before
         // Run starts is therefore discarded, so this must stay ahead of every stage that polls
         // the event.
         ValidateInputParams();

         // Time Intensive
         Initialization();

         // Runs even when initialization has marked every channel as failed; each stage filters
         // instruments with IsInstrumentValid itself.
         Start();

         // Block until the measurement is complete.
         // Time Intensive
         WaitForNotBusy();

         // Must come before VerifyMeasurement, which takes the averaged input wave from the
         // RAM_FittingParameter values this read fills.
         ReadResults();

         VerifyMeasurement();

         // Depends on the REMResponseQuality that TestSpectrum set during VerifyMeasurement; only
         // Valid instruments are calculated.
         CalculateRECD();

         // Also restarts the DSP on instruments that failed, so a device stopped by DownloadModule
         // is restarted even when its measurement did not succeed.
         UpdateInstruments();
      }

      /// <summary>
      /// This orchestrator has no level-specific measurement; every call to this overload throws
      /// NotSupportedException before touching the instruments.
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
         throw new NotSupportedException("Not supported");
      }

      /// <summary>
      /// Polls the event with a zero timeout, so it never blocks. A signal latches m_CancelFlag,
      /// which nothing here clears again. The return value lets a loop break at once, while later
      /// stages rely on the latched flag.
      /// </summary>
      private bool CheckForCancel()
      {
         bool doCancel = false;

         // Look for a cancel indication
         doCancel = m_CancelEvent.WaitOne(TimeSpan.Zero, false);

         if (doCancel)
         {
            LogInfoEntry("IREMOrchestrator::CheckForCancel - Detected a cancel indication.");
            m_CancelFlag = true;
         }

         return doCancel;
      }
      /// <summary>
      /// For each instrument, fires CapturingState and then checks, in order: validity plus REM
      /// support, the REMFirmware and REMStimulus config entries, the REM data manager, its
      /// tolerance data, and its 2cc reference data. The first failing check sets the instrument's
      /// Exception and skips the rest, so validation adds at most one exception per instrument. A
      /// bad instrument is not thrown out, so a good second instrument still runs.
      /// </summary>
      private void ValidateInputParams()
      {
         // Clear cancel flags
         m_CancelFlag = false;
         m_CancelEvent.Reset();

         if (m_InstrumentList != null &&
            m_InstrumentList.Count > 0)
         {
            foreach (InstrumentCommDef def in m_InstrumentList)
            {
               // Fired before any check, so listeners see every channel, including the ones about
               // to be rejected.
               FireProgressEvent(REMProgressID.CapturingState, def.InstrumentHandle.ProgrammerChannel);

               // Check if valid
               if (!def.IsInstrumentValid() ||
                  !def.FirmwareMeasurements.IsMeasurementSupported(FirmwareMeasurement.RealEarMeasurement))
               {
                  LogErrorEntry("IREMOrchestrator::ValidateInputParms - Invalid instrument specification. Channel (" +
                     def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                  def.Exception = new REMInputInvalidException("Invalid instrument specified for IREMOrchestrator.Run", def.InstrumentHandle.ProgrammerChannel);
               }
               else if (def.FirmwareData.FirmwareSpecification.FirmwareConfigFileEntry.REMFirmware == null ||
                  def.FirmwareData.FirmwareSpecification.FirmwareConfigFileEntry.REMStimulus == null)
               {
                  LogErrorEntry("IREMOrchestrator::ValidateInputParms - Invalid firmware configuration information. Channel (" +
                     def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                  def.Exception = new REMFirmConfigInvalidException("Invalid firmware configuration information for IREMOrchestrator.Run", def.InstrumentHandle.ProgrammerChannel);
               }
               else
               {
                  // REM Data needs to be valid 
                  var remDataManager = def.FirmwareData.REMDataManager;

                  // These three checks run only after the config entries have passed, and they
                  // stop at the first gap.
                  if (remDataManager == null)
                  {
                     LogErrorEntry("IREMOrchestrator::ValidateInputParms - No REMDataManager Class available. Channel (" +
                        def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                     def.Exception = new REMInputInvalidException("No REMDataManager Class available for IREMOrchestrator.Run", def.InstrumentHandle.ProgrammerChannel);
                  }
                  else if (remDataManager.REMTolerance == null)
                  {
                     LogErrorEntry("IREMOrchestrator::ValidateInputParms - No Tolerance data available. Channel (" +
                        def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                     def.Exception = new REMInputInvalidException("No Tolerance data available for IREMOrchestrator.Run", def.InstrumentHandle.ProgrammerChannel);
                  }
                  else if (remDataManager.Reference2ccAvailable == false)
                  {
                     LogErrorEntry("IREMOrchestrator::ValidateInputParms - No 2cc Reference data available. Channel (" +
                        def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                     def.Exception = new REM2ccReferenceDataInvalidException("No 2cc Reference data available for IREMOrchestrator.Run", def.InstrumentHandle.ProgrammerChannel);
                  }
                  else
                  {
                     LogInfoEntry("IREMOrchestrator::ValidateInputParms - " + def.FirmwareData.FirmwareSpecification.FirmwareConfigFileEntry.Description
                        + " on channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ") is valid.");
                  }
               }
            }
         }
         else
         {
            LogErrorEntry("IREMOrchestrator::ValidateInputParms - No instruments specified.");
            // A missing or empty list is the only validation fault that aborts Run instead of
            // being recorded on a channel.
            throw new REMInputInvalidException("No instruments specified for IREMOrchestrator.Run");
         }
      }
      /// <summary>
      /// The order matters for three reasons. CaptureInitialValues stores StyleCode, which
      /// LoadOutputWaveform uses to pick the stimulus style. ReadRCoreObjectFiles fills
      /// m_ObjectCode before DownloadModule and Start look it up. LoadOutputWaveforms fills
      /// OutputWave, SetOutputWaveforms copies it into the INPUT_WAVE parameter values, and
      /// WriteOutputWaveforms sends them. Each CheckForCancel between stages latches the flag that
      /// makes the following guarded stages skip their work.
      /// </summary>
      private void Initialization()
      {
         LogInfoEntry("IREMOrchestrator::Initialization - Loading Firmware Definitions");
         // Load the various firmware definitions for the active instrument set being processed.
         LoadFirmwareDefinitionExtensions();

         // Grab any of the initial firmware values.
         // Specifically Fitting ID
         CaptureInitialValues();

         // Unlike the other stages, this one neither catches exceptions nor tests m_CancelFlag
         // first. An object-file load failure therefore leaves Run as an exception.
         ReadRCoreObjectFiles();
         CheckForCancel();

         DownloadModules();
         CheckForCancel();

         LoadOutputWaveforms();
         // No poll separates loading from setting. SetOutputWaveforms sees the same latched flag
         // as LoadOutputWaveforms, so a loaded waveform is always copied into the parameter values
         // in the same pass.
         SetOutputWaveforms();
         CheckForCancel();

         WriteOutputWaveforms();

         LogInfoEntry("IREMOrchestrator::Initialization - Completed");
      }
      /// <summary>
      /// Calculates only for instruments that are still valid and whose spectrum test left
      /// REMResponseQuality at Valid. Any other quality, such as ExceptionOccurred from
      /// WriteOutputWaveforms, skips the calculation and its progress event.
      /// </summary>
      private void CalculateRECD()
      {
         foreach (InstrumentCommDef inst in m_InstrumentList)
         {
            // Only good probes get calculated
            if (inst.IsInstrumentValid())
            {
               IREMDataManager remDataManager = inst.FirmwareData.REMDataManager;

               // Only attempt to calculate REM is the probe is properly seated and the DSP is functional
               if (remDataManager.REMResponseQuality == (int)REMResponseQuality.Valid)
               {
                  FireProgressEvent(REMProgressID.CalculatingRECD, inst.InstrumentHandle.ProgrammerChannel);
                  remDataManager.CalcRECD();
               }
            }
         }
      }

      // Read things back from the hardware and capture the overall
      // result.
      private void ReadResults()
      {
         // Reads RAM_FittingParameter back from each valid instrument after the wait. A read
         // failure is stored on that instrument, and the remaining channels are still read.
         LogInfoEntry("IREMOrchestrator::ReadResults - Reading REM averaged input wave.");
         foreach (InstrumentCommDef inst in m_InstrumentList)
         {
            if (inst.IsInstrumentValid())
            {
               FireProgressEvent(REMProgressID.ReadingData, inst.InstrumentHandle.ProgrammerChannel);
               LogInfoEntry("IREMOrchestrator::ReadResults - Channel (" + inst.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
               try
               {
                  ((IRemoteableFirmwareProtocol)inst.FirmwareProtocol).Read(inst.InstrumentHandle, inst.FirmwareData, MemoryTypeID.RAM_FittingParameter, true);
               }
               catch (Exception ex)
               {
                  LogDebugEntry("IREMOrchestrator::ReadResults - Exception caught.", ex);
                  inst.Exception = ex;
               }
            }
         }
      }

      /// <summary>
      /// Polls once before the loop, so a cancel signalled during initialization starts no channel.
      /// Each valid channel runs the sub-program at its object file's entry point, which begins the
      /// measurement on the device. WaitForNotBusy then waits out the measurement time.
      /// </summary>
      private void Start()
      {
         CheckForCancel();
         // Tell the instruments to start their measurement.
         // Should return in less than 100 mS.
         LogInfoEntry("IREMOrchestrator::Start - Starting REM measurement on isntruments.");
         foreach (InstrumentCommDef inst in m_InstrumentList)
         {
            // After a cancel is latched, the remaining instruments are passed over without being
            // started, though the loop still runs to its end.
            if (!m_CancelFlag)
            {
               if (inst.IsInstrumentValid())
               {
                  FireProgressEvent(REMProgressID.PerformingREM, inst.InstrumentHandle.ProgrammerChannel);
                  LogInfoEntry("IREMOrchestrator::Start - Starting channel (" +
                     inst.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                  // The entry point is looked up outside the try. A channel with no m_ObjectCode
                  // entry therefore throws out of Run instead of being stored on the instrument.
                  uint address = m_ObjectCode[inst.InstrumentHandle.ProgrammerChannel].SubProgramEntryPoint;
                  try
                  {
                     inst.FirmwareProtocol.ExecuteSubProgram(address);
                  }
                  catch (Exception ex)
                  {
                     LogDebugEntry("IREMOrchestrator::Start - Exception caught.", ex);
                     inst.Exception = ex;
                  }
               }
               CheckForCancel();
            }
         }
      }

      // We only expect this to be called in error cases.
      // During successful run conditions the instruments
      // should be Idle.
      private void Stop()
      {
         // Reached from the cancel paths in VerifyAidsAreIdle and WaitForADuration just before
         // they throw REMCancelException. For each valid instrument it aborts FBC initialization
         // and then starts the DSP, which DownloadModule had stopped. Errors are stored per
         // channel, so every channel gets its attempt.
         LogInfoEntry("IREMOrchestrator::Stop - Stopping REM measurement on all instruments.");
         foreach (InstrumentCommDef inst in m_InstrumentList)
         {
            if (inst.IsInstrumentValid())
            {
               FireProgressEvent(REMProgressID.PerformingREM, inst.InstrumentHandle.ProgrammerChannel);
               LogInfoEntry("IREMOrchestrator::Stop - Stopping channel (" +
                  inst.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
               try
               {
                  inst.FirmwareCommands.AbortFBCInitialization();
                  inst.FirmwareProtocol.StartDSP();
               }
               catch (Exception ex)
               {
                  LogDebugEntry("IREMOrchestrator::Start - Exception caught.", ex);
                  inst.Exception = ex;
               }
            }
         }
      }

      /// <summary>
      /// Valid instruments that have a data manager get the calibration update, a DSP start and a
      /// refresh. All other instruments with a protocol get only the DSP start and refresh. For
      /// those, exceptions are discarded, and any Exception stored earlier is kept as it is.
      /// </summary>
      private void UpdateInstruments()
      {
         // We only need the calibration parameters and these need
         // to be set by all good instruments regardless of the
         // response quality.
         foreach (InstrumentCommDef inst in m_InstrumentList)
         {
            if (inst.IsInstrumentValid())
            {
               IREMDataManager remDM = inst.FirmwareData.REMDataManager;

               if (remDM != null)
               {
                  try
                  {
                     FireProgressEvent(REMProgressID.UpdatingInstrument, inst.InstrumentHandle.ProgrammerChannel);

                     IParameterCollection paramCollection = inst.FirmwareData.GetParameterCollection(MemoryTypeID.EEPROM_CalibrationParam);

                     // don't write the EEPROM in AAA mode - this prevents changes to the fitting in a quality control scenario
                     string strAAA = ConfigurationManager.AppSettings["AAAMode"];
                     // String.Compare with ignoreCase true, so "True" or "TRUE" also enables AAA
                     // mode and skips both the calibration update and the EEPROM write. A missing
                     // setting is null, compares unequal to "true", and the write goes ahead.
                     if (String.Compare(strAAA, "true", true, CultureInfo.InvariantCulture) != 0)
                     {
                        // UpdateCalData places the new calibration values into the parameter
                        // values first. The Write that follows then sends the
                        // EEPROM_CalibrationParam block to the device.
                        remDM.UpdateCalData(paramCollection, MemoryTypeID.EEPROM_CalibrationParam, inst.FirmwareData.ParameterValues);
                        ((IRemoteableFirmwareProtocol)inst.FirmwareProtocol).Write(inst.InstrumentHandle, inst.FirmwareData, MemoryTypeID.EEPROM_CalibrationParam, false, true, false);
                     }

                     // Start the DSP again; this fixes LiID 19106 (low RECD after measuring RECD with flattube only)
                     // For some reason this fails if done before the EEPROM_CalibrationParam write.
                     inst.FirmwareProtocol.StartDSP();

                     // Refresh Active needs to get called because the fitting changed
                     inst.FirmwareCommands.RefreshActive();
                  }
                  catch (Exception ex)
                  {
                     LogDebugEntry("IREMOrchestrator::UpdateInstruments - Exception caught.", ex);
                     inst.Exception = ex;
                  }
               }
            }
            else
            {
               // Always start the DSP afterward
               if (inst.FirmwareProtocol != null)
               {
                  // With the protocol present but FirmwareCommands failing, the DSP has still been
                  // started before the exception is dropped.
                  try
                  {
                     inst.FirmwareProtocol.StartDSP();
                     inst.FirmwareCommands.RefreshActive();
                  }
                  catch (Exception)
                  {
                  }

               }
            }
         }
      }

      /// <summary>
      /// For each valid instrument, counts one test, then copies every InputWave channel from the
      /// RAM_FittingParameter values into REMDataManager.InputWave. It then computes and tests the
      /// spectrum and counts a pass or a fail from REMResponseQuality. An instrument lacking a
      /// manager or the parameter collection is skipped silently and is not counted.
      /// </summary>
      private void VerifyMeasurement()
      {
         foreach (InstrumentCommDef inst in m_InstrumentList)
         {
            // Only good probes get calculated
            if (inst.IsInstrumentValid())
            {
               FireProgressEvent(REMProgressID.CalculatingSpectrum, inst.InstrumentHandle.ProgrammerChannel);

               IREMDataManager remDataManager = inst.FirmwareData.REMDataManager;

               IParameterCollection paramCollection = inst.FirmwareData.GetParameterCollection(MemoryTypeID.RAM_FittingParameter);

               if (remDataManager != null &&
                  paramCollection != null)
               {
                  // Incremented before the spectrum work. After each completed verification,
                  // TotalTestCount equals PassedTestCount plus FailedTestCount, unless
                  // CalcSpectrum or TestSpectrum throws in between.
                  remDataManager.TotalTestCount = remDataManager.TotalTestCount + 1;

                  // Pull back the average input wave
                  foreach (var paramDef in paramCollection.ParameterDefinitionList)
                  {
                     if (paramDef.ParameterIdentifier == ParamIdentifier.InputWave)
                     {
                        // The parameter's Channel serves as the sample index, so the definition
                        // with channel 5 fills InputWave[5].
                        remDataManager.InputWave[(int)paramDef.Channel] =
                           inst.FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.RAM_FittingParameter, ParamIdentifier.InputWave, (int)paramDef.Channel);
                     }
                  }

                  // Calculate the spectrum
                  remDataManager.CalcSpectrum();

                  FireProgressEvent(REMProgressID.TestingSpectrum, inst.InstrumentHandle.ProgrammerChannel);

                  // Look to see if we passed
                  remDataManager.TestSpectrum();

                  if (remDataManager.REMResponseQuality == (int)REMResponseQuality.Valid)
                  {
                     remDataManager.PassedTestCount = remDataManager.PassedTestCount + 1;
                  }
                  else
                  {
                     remDataManager.FailedTestCount = remDataManager.FailedTestCount + 1;
                  }
               }
            }
         }
      }

      /// <summary>
      /// Skipped entirely when a cancel is latched, and not polled between channels. Progress is
      /// fired for every instrument, including invalid ones, before the validity check. A download
      /// failure is logged without the exception and then stored on the instrument.
      /// </summary>
      private void DownloadModules()
      {
         if (!m_CancelFlag)
         {
            LogInfoEntry("IREMOrchestrator::Initialization - Downloading Firmware");
            foreach (InstrumentCommDef inst in m_InstrumentList)
            {
               FireProgressEvent(REMProgressID.InitializingMeasurement, inst.InstrumentHandle.ProgrammerChannel);
               if (inst.IsInstrumentValid())
               {
                  try
                  {
                     DownloadModule(inst);
                  }
                  catch (Exception ex)
                  {
                     LogErrorEntry("IREMOrchestrator::Initialization - Exception caught downloading. Channel (" +
                        inst.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                     inst.Exception = ex;
                  }
               }
            }
         }
      }

      /// <summary>
      /// Stops the DSP, then handles each range of the channel's object file. It copies
      /// LengthInWords words into the memory block for the range's memory type, at consecutive
      /// addresses from StartAddress, and writes that range to the device. A range starting at
      /// 0x100 with three words fills 0x100, 0x101 and 0x102. The DSP stays stopped afterwards;
      /// Start runs the sub-program, and UpdateInstruments or Stop starts the DSP again.
      /// </summary>
      private void DownloadModule(InstrumentCommDef def)
      {
         LogDebugEntry("IREMOrchestrator::DownloadModule - ENTER");
         IFirmwareCommands firmCmds = def.FirmwareCommands;
         IFirmwareProtocol firmProtocol = def.FirmwareProtocol;
         RCoreObjectFile objectFile = m_ObjectCode[def.InstrumentHandle.ProgrammerChannel];

         LogInfoEntry("IREMOrchestrator::DownloadModule - Stop the DSP");
         firmProtocol.StopDSP();

         LogDebugEntry("IREMOrchestrator::DownloadModule - Download the code");
         for (int objectFileIndex = 0; objectFileIndex < objectFile.RangeCollection.Count; objectFileIndex++)
         {
            RCoreObjectRange objectFileRange = objectFile.RangeCollection[objectFileIndex];
            IMemoryBlockData memBlockData = def.FirmwareData.MemoryBlockCollection.CreateOrFind(objectFileRange.MemoryTypeID);
            uint nAddress = objectFileRange.StartAddress;

            LogInfoEntry("IREMOrchestrator::DownloadModule - Download Address -> " + objectFileRange.StartAddress + " Length -> " + objectFileRange.LengthInWords);

            for (int singleIndex = 0; singleIndex < objectFileRange.LengthInWords; singleIndex++)
            {
               // The address advances by one per word, so StartAddress and LengthInWords count
               // words, not bytes.
               memBlockData.Data(nAddress, objectFileRange.Data[singleIndex]);
               nAddress++;
            }
            ((IRemoteableFirmwareProtocol)firmProtocol).Write(def.InstrumentHandle, def.FirmwareData, objectFileRange.Range, true);
         }
         LogInfoEntry("IREMOrchestrator::DownloadFBCInitProgram - Succeeded.");
      }

      /// <summary>
      /// Calls handlers on the current thread and does nothing when there are no subscribers. An
      /// exception thrown by a handler propagates into whichever stage raised the event.
      /// </summary>
      private void FireProgressEvent(REMProgressID id, ulong channel)
      {
         if (ProgressEvent != null)
         {
            ProgressEvent(this, new REMProgressEventArgs(id, channel));
         }
      }

      /// <summary>
      /// Fires progress for each instrument before the cancel test, but loads only while no cancel
      /// is latched. A poll after each load stops the loop once a cancel is seen. Load failures are
      /// stored on the instrument rather than thrown.
      /// </summary>
      private void LoadFirmwareDefinitionExtensions()
      {
         foreach (InstrumentCommDef def in m_InstrumentList)
         {
            FireProgressEvent(REMProgressID.InitializingMeasurement, def.InstrumentHandle.ProgrammerChannel);
            if (!m_CancelFlag)
            {
               try
               {
                  LoadFirmwareDefinitionExtension(def);
               }
               catch (Exception ex)
               {
                  LogDebugEntry("IREMOrchestrator::LoadFirmwareDefinitionExtensions - Exception caught.", ex);
                  def.Exception = ex;
               }

               if (CheckForCancel())
               {
                  break;
               }
            }
         }
      }

      /// <summary>
      /// When the data is a FirmwareDefinition, the REM extension is appended only if no INPUT_WAVE
      /// block can be found yet, so repeated Runs do not append it twice. Any other firmware data
      /// type always gets it appended. Both the INPUT_WAVE and RAM_FittingParameter blocks must
      /// then exist, and both are read from the device. Errors become REMErrorException carrying
      /// the channel, except NoAcknowledgementException; the caller stores either on the
      /// instrument.
      /// </summary>
      private void LoadFirmwareDefinitionExtension(InstrumentCommDef def)
      {
         LogInfoEntry("Loading channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
         if (def.IsInstrumentValid())
         {
            IFirmwareData firmwareData = def.FirmwareData;          

            // Avoid reloading if the INPUT_WAVE MemoryBlock is already attached to the FirmwareDefinition previously.
            if (firmwareData is FirmwareDefinition)
            {
               // A null result here means the extension has not been appended to this definition
               // yet.
               var memBlock = firmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.INPUT_WAVE);
               if (memBlock == null)
               {
                  // There can only be one loaded for our version.
                  try
                  {
                     FirmwareDataBuilder.AppendToFirmwareDefinition(def.FirmwareDefinition,
                        def.FirmwareData.FirmwareSpecification.FirmwareConfigFileEntry.REMFirmwareDefinition,
                        null);
                  }
                  catch (System.Exception ex)
                  {
                     LogErrorEntry("IREMOrchestrator::Initialization - REM FirmwareDefinition Extension load exception.", ex);
                     throw new REMErrorException("An exception occurred loading the REM firmware definition extension.", def.InstrumentHandle.ProgrammerChannel, ex);
                  }
               }
            }
            else
            {
               try
               {
                  FirmwareDataBuilder.AppendToFirmwareDefinition(def.FirmwareDefinition,
                     firmwareData.FirmwareSpecification.FirmwareConfigFileEntry.REMFirmwareDefinition,
                     null);
               }
               catch (System.Exception ex)
               {
                  LogErrorEntry("IREMOrchestrator::Initialization - REM FirmwareDefinition Extension load exception.", ex);
                  throw new REMErrorException("An exception occurred loading the REM firmware definition extension.", def.InstrumentHandle.ProgrammerChannel, ex);
               }

            }

            // Verify that we have the blocks we expect
            if (def.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.INPUT_WAVE) == null ||
                def.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM_FittingParameter) == null)
            {
               LogErrorEntry("IREMOrchestrator::Initialization - FirmwareDefinition Extension load failed.");
               throw new REMErrorException("Required MemoryBlocks are not available.", def.InstrumentHandle.ProgrammerChannel);
            }

            try
            {
               // Going to just read the whole REM block vs. the sub blocks now that we moved to Wave2
               ((IRemoteableFirmwareProtocol)def.FirmwareProtocol).Read(def.InstrumentHandle, def.FirmwareData, MemoryTypeID.INPUT_WAVE, false);
               ((IRemoteableFirmwareProtocol)def.FirmwareProtocol).Read(def.InstrumentHandle, def.FirmwareData, MemoryTypeID.RAM_FittingParameter, false);
            }
            catch (NoAcknowledgementException nex)
            {
               // A missing device acknowledgement is rethrown unwrapped, so the caller sees the
               // communication failure type itself rather than REMErrorException.
               throw nex;
            }
            catch (System.Exception ex)
            {
               LogErrorEntry("IREMOrchestrator::Initialization - REM Special Purpose block read exception.", ex);
               throw new REMErrorException("An exception occurred reading the REM special purpose blocks.", def.InstrumentHandle.ProgrammerChannel, ex);
            }
            LogInfoEntry("IREMOrchestrator::Initialization - FirmwareDefinition Extension Load Successful");
         }
      }

      /// <summary>
      /// Guarded by the cancel flag, with a poll after each valid instrument. Its StyleCode must be
      /// set before LoadOutputWaveform, which picks the stimulus style by it.
      /// </summary>
      private void CaptureInitialValues()
      {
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
                  catch (Exception ex)
                  {
                     LogDebugEntry("IREMOrchestrator::CaptureInitialValues - Exception caught.", ex);
                     def.Exception = ex;
                  }
                  if (CheckForCancel())
                  {
                     break;
                  }
               }
            }
         }
      }

      /// <summary>
      /// Takes FittingID from EEPROM_GeneralSetting channel 0. Convert.ToInt32 rounds a fractional
      /// double to the nearest integer with ties to even, so 2.5 becomes 2 and 3.5 becomes 4. Any
      /// failure, including a missing data manager, becomes REMErrorException with the channel.
      /// </summary>
      private void CaptureInitialValue(InstrumentCommDef def)
      {
         LogInfoEntry("Capturing channel (" +
            def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
         try
         {
            def.FirmwareData.REMDataManager.StyleCode =
               Convert.ToInt32(def.FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.EEPROM_GeneralSetting,
                   ParamIdentifier.FittingID, 0));

         }
         catch (System.Exception ex)
         {
            LogErrorEntry("IREMOrchestrator::Initialization - REM Capturing Initial Values exception.", ex);
            throw new REMErrorException("An exception occurred capturing the REM initial values.", def.InstrumentHandle.ProgrammerChannel, ex);
         }
         LogInfoEntry("IREMOrchestrator::Initialization - Capture Initial Value Successful");
      }
      /// <summary>
      /// Reads the stimulus XML named by the instrument's REMStimulus entry. A Style whose aidstyle
      /// matches StyleCode picks the stimulus name and, on the older branch, the output level.
      /// Without a match, the name stays Version01 and the level is left unchanged. The Stimulus
      /// element with that name then gives the iteration count and the samples. A missing file, a
      /// missing Stimulus element, or an unparsable value throws for the caller to store.
      /// </summary>
      private void LoadOutputWaveform(InstrumentCommDef def)
      {
         // Load the stimulus file. See RD20-010 for details.
         string stimulusFilePath =
            FirmwareConfigLoader.GetFWDefFile(def.FirmwareData.FirmwareSpecification.FirmwareConfigFileEntry.REMStimulus);

         // In the case for Rboa/Wave2
         // 1) where Wave/Rboa is operating in REM side by side - nothing gets loaded here anyway because
         //    the FirmwareConfig is invalid
         // 2) where Wave/Rboa is operating in REM-Master/Slave mode
         //    the user generated stimulus file gets loaded to the instrument. SInce the length of the stimulus is limited to 4096
         //    (same as the non Adaptive REM), the system resources (target counts) will also scale down for the TD navigator to operate smoothly.
         if (File.Exists(stimulusFilePath))
         {
            double[] outputWaveform = def.FirmwareData.REMDataManager.OutputWave;

            using (XmlTextReader reader = new XmlTextReader(stimulusFilePath))
            {
               // With null resolvers on both the reader and the document, external entities and
               // DTDs referenced by the stimulus file are not fetched while it loads.
               reader.XmlResolver = null;
               XmlDocument doc = new XmlDocument();
               doc.XmlResolver = null;
               doc.Load(reader);

               StringBuilder xpath = new StringBuilder();
               // For StyleCode 42, the query becomes //./Root_Element/Style[@aidstyle="42"].
               // Invariant formatting keeps the number free of culture-specific characters.
               xpath.AppendFormat(CultureInfo.InvariantCulture, "//./Root_Element/Style[@aidstyle=\"{0}\"]", def.FirmwareData.REMDataManager.StyleCode);
               XmlNode styleNode = doc.SelectSingleNode(xpath.ToString());
               // Used as-is when no Style matches StyleCode; in that case Stimulus and OutputLevel
               // on the data manager are left untouched.
               string stimulusName = "Version01";
               if (styleNode != null)
               {
                  try
                  {
                    double enableDirectional = def.FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.EEPROM_GeneralSetting, ParamIdentifier.DSP_Enable_Directional_Processing, 0); // SPCsupport use parameter rather than FPGenType
                    // An exact comparison with 2; any other value, including 1, selects the normal
                    // Stimulus attribute.
                    if (enableDirectional == 2)
                    {
                       // If the attribute is absent, the indexer yields null and reading Value
                       // throws, which the catch wraps as "version not found".
                       stimulusName = styleNode.Attributes["StimulusDirectional"].Value; // SPCsupport directional
                    }
                    else 
                    {
                       stimulusName = styleNode.Attributes["Stimulus"].Value; // normal
                    }
                    def.FirmwareData.REMDataManager.Stimulus = stimulusName;
                  }
                  catch (System.Exception ex)
                  {
                     LogErrorEntry("IREMOrchestrator::LoadOutputWaveform - Stimulus Wave version not found.");
                     throw new REMErrorException("Stimulus Wave version not found.", def.InstrumentHandle.ProgrammerChannel, ex);
                  }

                  // Adaptive REM has to use the parameters since there are different level and duration for different tasks
                  if (def.FirmwareData.FirmwareConfig.CompareFWDefVersion(FWDefVersion.FWDefVersionOrela_2_2_0) <= 0)
                  {

                     // When CompareFWDefVersion against FWDefVersionOrela_2_2_0 returns zero or
                     // less, the level comes from the style's level attribute. Otherwise it is
                     // read from the REM_Stimulus_Level parameter.
                     try
                     {
                        def.FirmwareData.REMDataManager.OutputLevel = XmlConvert.ToInt32(styleNode.Attributes["level"].Value);
                     }
                     catch (System.Exception ex)
                     {
                        LogErrorEntry("IREMOrchestrator::LoadOutputWaveform - Stimulus Wave level not found.");
                        throw new REMErrorException("Stimulus Wave level data not found.", def.InstrumentHandle.ProgrammerChannel, ex);
                     }
                  }
                  else
                  {
                     try
                     {
                        def.FirmwareData.REMDataManager.OutputLevel = def.FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.EEPROM_GeneralSetting, ParamIdentifier.REM_Stimulus_Level, 0);
                     }
                     catch (System.Exception ex)
                     {
                        LogErrorEntry("IREMOrchestrator::LoadOutputWaveform - Stimulus Wave level not read.", ex);
                        throw new REMErrorException("Stimulus Wave level not read.", def.InstrumentHandle.ProgrammerChannel, ex);
                     }
                  }

               }
               // Clearing Length reuses the builder. With the fallback name, the second query is
               // //./Root_Element/Stimulus[@name="Version01"].
               xpath.Length = 0;
               xpath.AppendFormat(CultureInfo.InvariantCulture, "//./Root_Element/Stimulus[@name=\"{0}\"]", stimulusName);
               double sample = 0;

               XmlNode stimulusNode = doc.SelectSingleNode(xpath.ToString());
               if (stimulusNode != null)
               {
                  // Adaptive REM has to use the parameters since there are different level and duration for different tasks
                  if (def.FirmwareData.FirmwareConfig.CompareFWDefVersion(FWDefVersion.FWDefVersionOrela_2_2_0) <= 0)
                  {
                     // Uses the same version split as the level: the duration attribute on one
                     // side, and the REM_Stimulus_Time parameter, rounded by Convert.ToInt32, on
                     // the other.
                     try
                     {
                        def.FirmwareData.REMDataManager.Iterations = XmlConvert.ToInt32(stimulusNode.Attributes["duration"].Value);
                     }
                     catch (System.Exception ex)
                     {
                        LogErrorEntry("IREMOrchestrator::LoadOutputWaveform - Stimulus Wave duration not found.");
                        throw new REMErrorException("Stimulus Wave duration data not found.", def.InstrumentHandle.ProgrammerChannel, ex);
                     }
                  }
                  else
                  {
                     try
                     {
                        def.FirmwareData.REMDataManager.Iterations = Convert.ToInt32(def.FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.EEPROM_GeneralSetting, ParamIdentifier.REM_Stimulus_Time, 0));
                     }
                     catch (System.Exception ex)
                     {
                        LogErrorEntry("IREMOrchestrator::LoadOutputWaveform - Stimulus Wave duration not read.", ex);
                        throw new REMErrorException("Stimulus Wave duration not read.", def.InstrumentHandle.ProgrammerChannel, ex);
                     }
                  }


                  // Only element children are used; text and comment nodes are passed over.
                  // Samples may appear in any order, and array slots no element names keep their
                  // previous values.
                  var nodeEnumerator = stimulusNode.ChildNodes.GetEnumerator();
                  nodeEnumerator.Reset();

                  while (nodeEnumerator.MoveNext())
                  {
                     if (nodeEnumerator.Current is System.Xml.XmlElement)
                     {
                        var element = nodeEnumerator.Current as System.Xml.XmlElement;
                        // sampleNumber is 1-based and is parsed outside the try below. A missing
                        // or non-numeric attribute reaches LoadOutputWaveforms unwrapped.
                        int index = Convert.ToInt32(element.Attributes["sampleNumber"].Value, CultureInfo.InvariantCulture);
                        string sampleString = element.InnerText;
                        try
                        {
                           // Parsed with the invariant culture, so the file must use a dot as the
                           // decimal separator, for example 0.25.
                           sample = Convert.ToDouble(sampleString, CultureInfo.InvariantCulture);
                        }
                        catch (SystemException ex)
                        {
                           LogErrorEntry("IREMOrchestrator::LoadOutputWaveform - Could not parse - " + sampleString + " - ", ex);
                           sample = 0;
                           throw new REMErrorException("Can not parse Stimulus Wave data.", def.InstrumentHandle.ProgrammerChannel, ex);
                        }
                        // sampleNumber 1 fills index 0. A sampleNumber of 0, or one past the array
                        // length, throws IndexOutOfRangeException, which LoadOutputWaveforms
                        // stores on the instrument.
                        outputWaveform[index - 1] = sample;
                     }
                  }
                  // The only path that ends without an exception; every other branch of this
                  // method throws.
                  return;
               }
               else
               {
                  LogErrorEntry("IREMOrchestrator::LoadOutputWaveform - Stimulus Wave section not found.");
                  throw new REMErrorException("Can not find Stimulus Wave data.", def.InstrumentHandle.ProgrammerChannel);
               }
            }
         }
         else
         {
            LogErrorEntry("IREMOrchestrator::LoadOutputWaveform - File not found. " + stimulusFilePath);
            throw new REMErrorException("Can not find " + stimulusFilePath, def.InstrumentHandle.ProgrammerChannel);
         }
      }

      /// <summary>
      /// Guarded by the cancel flag but not polled per channel. Any exception from
      /// LoadOutputWaveform, wrapped or not, goes to the instrument's Exception, and the next
      /// channel is still loaded.
      /// </summary>
      private void LoadOutputWaveforms()
      {
         if (!m_CancelFlag)
         {
            LogInfoEntry("IREMOrchestrator::Initialization - Loading Stimulus Waveforms");
            foreach (var def in m_InstrumentList)
            {
               if (def.IsInstrumentValid())
               {
                  FireProgressEvent(REMProgressID.InitializingMeasurement, def.InstrumentHandle.ProgrammerChannel);
                  try
                  {
                     LoadOutputWaveform(def);
                  }
                  catch (Exception ex)
                  {
                     LogErrorEntry("IREMOrchestrator::Initialization - Exception caught loading stimulus waveform. Channel (" +
                        def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                     def.Exception = ex;
                  }
               }
            }
         }
      }

      /// <summary>
      /// Reads object files for valid instruments in list order. It breaks at the first cancel
      /// seen, so later channels get no fresh m_ObjectCode entry in this Run.
      /// </summary>
      private void ReadRCoreObjectFiles()
      {
         LogInfoEntry("IREMOrchestrator::Initialization - Loading Downloadable Firmware");

         foreach (InstrumentCommDef def in m_InstrumentList)
         {
            LogInfoEntry("Loading channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
            if (def.IsInstrumentValid())
            {
               FireProgressEvent(REMProgressID.InitializingMeasurement, def.InstrumentHandle.ProgrammerChannel);
               ReadRCoreObjectFile(def);
               if (CheckForCancel())
               {
                  LogInfoEntry("Cancel Detected on channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                  break;
               }
            }
         }
         LogInfoEntry("IREMOrchestrator::Initialization - Loading Completed");
      }

      /// <summary>
      /// The file comes from def.REMFirmware, resolved through FirmwareConfigLoader. The object is
      /// stored before Load runs, so a failing Load leaves an unloaded entry for the channel in
      /// m_ObjectCode.
      /// </summary>
      private void ReadRCoreObjectFile(InstrumentCommDef def)
      {
         LogDebugEntry("IREMOrchestrator::ReadRCoreObjectFile - Read this aids REM firmware");
         string fileName = FirmwareConfigLoader.GetFWDefFile(def.REMFirmware);
         LogInfoEntry("IREMOrchestrator::ReadRCoreObjectFile - Firmware file -> " + fileName.ToString());
         m_ObjectCode[def.InstrumentHandle.ProgrammerChannel] = new RCoreObjectFile(fileName);
         m_ObjectCode[def.InstrumentHandle.ProgrammerChannel].Load();
      }

      private void SetOutputWaveforms()
      {
         // Like the other waveform stages, this is guarded by the latched flag. Failures are
         // stored per instrument and the loop continues.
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
                     SetOutputWaveform(def);
                  }
                  catch (Exception ex)
                  {
                     LogErrorEntry("IREMOrchestrator::Initialization - Exception caught setting stimulus parameters. Channel (" +
                        def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                     def.Exception = ex;
                  }
               }
            }
         }
      }

      /// <summary>
      /// Reads the INPUT_WAVE block from the device before anything is set here. It then writes
      /// each OutputWave sample into the parameter values, and the four OptionBits slots with
      /// waveform length, iteration count, scale factor and a firmware flag. A missing INPUT_WAVE
      /// collection or a null OutputWave throws REMErrorException for the caller to store.
      /// </summary>
      private void SetOutputWaveform(InstrumentCommDef def)
      {
         // Read in the parameters of interest from the DSP.
         if (def.IsInstrumentValid())
         {
            IParameterCollection paramCollection = def.FirmwareData.GetParameterCollection(MemoryTypeID.INPUT_WAVE);

            //Wave2 - There is an additional param added @INPUT_WAVE,STIMULUS_TYPE (not for Rboa/Wave1).
            // The StimulusType is set on the DSP by the DeviceInitWave2 program
            ((IRemoteableFirmwareProtocol)def.FirmwareProtocol).Read(def.InstrumentHandle, def.FirmwareData, MemoryTypeID.INPUT_WAVE, true);

            // Set the output waveform in memory
            double[] outputWaveform = def.FirmwareData.REMDataManager.OutputWave;
            LogDebugEntry("IREMOrchestrator::Initialization - Using Stimulis " + def.FirmwareData.REMDataManager.Stimulus);
            if (paramCollection != null &&
               outputWaveform != null)
            {
               // Set the stimulus waveform, duration, and scale factor parameters
               foreach (var paramDef in paramCollection.ParameterDefinitionList)
               {
                  if (paramDef.ParameterIdentifier == ParamIdentifier.OutputWave)
                  {
                     // The parameter's Channel is used as the sample index, so channel 0 takes
                     // outputWaveform[0] and channel 10 takes outputWaveform[10].
                     def.FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.INPUT_WAVE, ParamIdentifier.OutputWave,
                        (int)paramDef.Channel, outputWaveform[(int)paramDef.Channel]);
                  }
                  else if (paramDef.ParameterIdentifier == ParamIdentifier.OptionBits)
                  {
                     // OptionBits is a 16 bit piece of information used in REM
                     switch (paramDef.Channel)
                     {
                        // OptionBits channels above 3 match no case and keep the values read from
                        // the device.
                        case 0: // Length of the wave in samples
                           def.FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.INPUT_WAVE, ParamIdentifier.OptionBits,
                              (int)paramDef.Channel, def.FirmwareData.REMDataManager.WaveformLength);
                           LogDebugEntry("IREMOrchestrator::Initialization - Setting WaveformLength to " + def.FirmwareData.REMDataManager.WaveformLength.ToString("F0", CultureInfo.InvariantCulture));
                           break;
                        case 1: // Count of how many times to iterate the stimulus waveform
                           def.FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.INPUT_WAVE, ParamIdentifier.OptionBits,
                              (int)paramDef.Channel, def.FirmwareData.REMDataManager.Iterations);
                           LogDebugEntry("IREMOrchestrator::Initialization - Setting IterationCount to " + def.FirmwareData.REMDataManager.Iterations.ToString("F0", CultureInfo.InvariantCulture));
                           break;
                        case 2: // Scale factor for the analog output
                           def.FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.INPUT_WAVE, ParamIdentifier.OptionBits,
                              (int)paramDef.Channel, def.FirmwareData.REMDataManager.ScaleFactor);
                           LogDebugEntry("IREMOrchestrator::Initialization - Setting ScaleFactor to " + def.FirmwareData.REMDataManager.ScaleFactor.ToString("g6", CultureInfo.InvariantCulture));
                           break;
                        case 3: // Firmware Version - break for Rboa/Wave1 which use the Swap Wave program.
                           // This does not apply to Wave2 since it uses DeviceInitWave2 program
                           double fwversionValue = def.FirmwareData.FirmwareConfig.FirmwareID == 1 ? 1 : 0;
                           // FirmwareID 1 gives a flag of 1; any other ID gives 0.
                           def.FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.INPUT_WAVE, ParamIdentifier.OptionBits,
                              (int)paramDef.Channel, fwversionValue);
                           LogDebugEntry("IREMOrchestrator::Initialization - Setting Firmware Version Flag to " + fwversionValue.ToString("F0", CultureInfo.InvariantCulture));
                           break;
                     }
                  }
               }

            }
            else
            {
               LogErrorEntry("IREMOrchestrator::SetOutputWaveform - Parameter Set not found: MemoryTypeID.RAM_SpecialPurpose2");
               throw new REMErrorException("Parameter Set not found for MemoryTypeID.RAM_SpecialPurpose2", def.InstrumentHandle.ProgrammerChannel);
            }
         }
      }

      // Verify that the instruments are idle and get any "failure" statuses
      private void VerifyAidsAreIdle()
      {
         // Works in two passes. First, each valid instrument gets WaitForNotBusy with a 5 s
         // timeout and a 500 ms delay; a cancel seen afterwards stops all instruments and throws
         // REMCancelException. Second, BusyStatus is read again for every valid instrument, and
         // one still busy gets REMFailedException. Errors in either pass are stored per channel.
         CheckForCancel();
         foreach (InstrumentCommDef def in m_InstrumentList)
         {
            if (def.IsInstrumentValid())
            {
               LogDebugEntry("IREMOrchestrator::VerifyAidsAreIdle - Verify aid is not busy");
               // It shouldn't be a Busy condition, but we ensure it
               // is not
               TimeSpan timeOut = new TimeSpan(0, 0, 0, 5);
               TimeSpan delay = new TimeSpan(0, 0, 0, 0, 500);

               try
               {
                  // For (Rboa/Wave)2
                  // The way the DSP waits for the EEPROM write before sending the Busy OFF , REM completes BEFORE the EEPROM write.
                  // A fix was made that causes REM to wait for the EEPROM write to complete before continuing.  (From 1/2/2014)

                  /* Rboa/Wave1
                   * In this scenario, UpdateAidsActive is POSSIBLY NOT completed 
                   * so after Busy goes Off, the EEPROM write may still be in progress.
                   * There is a chance that after Busy goes Off
                   * the EEPROM is not updated and the EEPROM settings are not current.
                   */
                  def.FirmwareCommands.WaitForNotBusy(timeOut, delay);
               }
               catch (Exception ex)
               {
                  LogErrorEntry("IREMOrchestrator::VerifyAidsAreIdle - Exception caught waiting for Idle on channel " +
                     def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture));
                  def.Exception = ex;
               }

               if (CheckForCancel())
               {
                  Stop();
                  throw new REMCancelException("IREMOrchestrator::VerifyAidsAreIdle cancelled.");
               }
            }
         }

         // Runs only after every channel has had its wait, so each status is read once all waits
         // are over.
         foreach (InstrumentCommDef def in m_InstrumentList)
         {
            // Now we get the status bits and verify the instruments are still idle
            if (def.IsInstrumentValid())
            {
               try
               {
                  if (def.FirmwareProtocol.GetStatus(def.InstrumentHandle.ProgrammerChannel, InstrumentStatus.BusyStatus) == true)
                  {
                     // Overwrites any Exception that the first pass stored for this instrument.
                     def.Exception = new REMFailedException("Instrument Timeout waiting for ready.");
                     LogDebugEntry("IREMOrchestrator::VerifyAidsAreIdle - Aid Timeout on channel (" +
                        def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                  }
               }
               catch (Exception ex)
               {
                  LogErrorEntry("IREMOrchestrator::VerifyAidsAreIdle - Exception caught checking status on channel " +
                     def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture));
                  def.Exception = ex;
               }
            }
         }
      }
      /// <summary>
      /// Blocks for the given interval unless m_CancelEvent is signalled first. Because that event
      /// is the only handle, WaitAny then returns index 0: the cancel is latched, all instruments
      /// are stopped, and REMCancelException is thrown. A full timeout returns WaitTimeout and only
      /// logs.
      /// </summary>
      private void WaitForADuration(TimeSpan timeInterval)
      {
         WaitHandle[] waitHandles = { m_CancelEvent };

         int eventIndex = WaitHandle.WaitAny(waitHandles, timeInterval, false);

         if ((eventIndex != WaitHandle.WaitTimeout) && (waitHandles[eventIndex] == m_CancelEvent))
         {
            m_CancelFlag = true;
            Stop();

            LogInfoEntry("IREMOrchestrator::WaitForADuration - REM cancelled while waiting");
            throw new REMCancelException("IREMOrchestrator::WaitForADuration cancelled.");
         }

         LogInfoEntry("IREMOrchestrator::WaitForADuration - Waited for the entire duration");
      }

      private void WaitForNotBusy()
      {
         LogInfoEntry("IREMOrchestrator::WaitForNotBusy - Waiting for REM measurement to complete.");
         // Inputs are always 120 Hz but we'll look it up to be safe
         IREMDataManager remDataManager = null;
         // Takes the first instrument that is valid and has a data manager. With none, the timed
         // wait is skipped and only the idle check runs.
         foreach (InstrumentCommDef inst in m_InstrumentList)
         {
            if (inst.IsInstrumentValid() && inst.FirmwareData.REMDataManager != null)
            {
               remDataManager = inst.FirmwareData.REMDataManager;
               break;
            }
         }
         // Wait length in ms is samples × iterations ÷ samples-per-ms; e.g. 4096 samples × 10
         // iterations at 24000 Hz gives 40960 ÷ 24 = 1706 ms, then scaled to ticks. This is
         // integer arithmetic, so a SampleFrequency below 1000 divides by zero and one not a
         // multiple of 1000 is truncated first. Only the first valid instrument's settings set the
         // wait for both devices.
         if (remDataManager != null)
         {
            long tickCountTotal = remDataManager.WaveformLength * remDataManager.Iterations /
               (remDataManager.SampleFrequency / 1000) * TimeSpan.TicksPerMillisecond;

            // TimeSpan counts 100 ns ticks, with 10000 per millisecond, so the 1706 ms example
            // becomes 17,060,000 ticks.
            TimeSpan totalWaitTime = new TimeSpan(tickCountTotal);

            this.WaitForADuration(totalWaitTime);
         }

         // After the wait is complete go verify everything was idle
         this.VerifyAidsAreIdle();
      }
      /// <summary>
      /// Guarded by the latched flag. After each write attempt, an instrument that carries any
      /// Exception, whether from this write or an earlier stage, has its REMResponseQuality set to
      /// ExceptionOccurred. That keeps CalculateRECD from treating it as Valid, unless
      /// VerifyMeasurement's spectrum test sets the quality again.
      /// </summary>
      private void WriteOutputWaveforms()
      {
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
                  catch (Exception ex)
                  {
                     LogErrorEntry("IREMOrchestrator::Initialization - Exception caught writing stimulus parameters. Channel (" +
                        def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                     def.Exception = ex;
                  }

                  if (def.Exception != null)
                  {
                     // Wasn't able to properly initialize
                     def.FirmwareData.REMDataManager.REMResponseQuality = (int)REMResponseQuality.ExceptionOccurred;
                  }
               }
            }
         }
      }

      /// <summary>
      /// Sends the INPUT_WAVE parameter values that SetOutputWaveform prepared down to the device.
      /// </summary>
      private void WriteOutputWaveform(InstrumentCommDef def)
      {
         ((IRemoteableFirmwareProtocol)def.FirmwareProtocol).Write(def.InstrumentHandle, def.FirmwareData, MemoryTypeID.INPUT_WAVE, false, true, false);
      }
   }
}
