/*
 * Drives the measurement for up to two aids in lockstep. Run builds one Tatra2AdvancedREM for each
 * non-null InstrumentCommDef, left first, then passes the list through five Step calls, so each
 * stage finishes on both aids before the next begins. Step records any exception on the aid's
 * InstrumentCommDef, and later steps skip that aid. Run itself throws only when both instruments
 * are null, so callers must check each Exception afterwards. CancelOperation sets the shared
 * ManualResetEvent; Step tests it before every stage, and the completion poll waits on it between
 * tries.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Zenrovio.Hia.Engineering.FirmwareCommunications;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2
{
    /// <summary>
    /// Runs the advanced real ear measurement on one or two Tatra2 instruments through
    /// Tatra2AdvancedREM, in the order its base documents: validate, load extension, read the
    /// object file, download, set parameters and stimulus, start, wait, read and copy.
    /// A failure on one aid is stored in its InstrumentCommDef.Exception and the other continues.
    /// </summary>
    public class Tatra2AdvancedREMOrchestrator : IREMOrchestrator
    {
        /// <summary>
        /// Together these bound the completion wait: 300 checks with up to 99 ms-long waits, 299 of
        /// them, allow roughly 30 seconds before the wait fails.
        /// </summary>
        private const int MeasurementPollInterval = 100;
        private const int MeasurementPollCount = 300;

        /// <summary>
        /// Manual reset, so one CancelOperation stays signalled and stops every remaining step of
        /// every aid until the next Run resets it.
        /// </summary>
        private readonly ManualResetEvent m_CancelEvent = new ManualResetEvent(false);

        public event REMProgressEventHandler ProgressEvent;

        public void CancelOperation()
        {
            m_CancelEvent.Set();
        }

        public void Run(InstrumentCommDef leftInstrument, InstrumentCommDef rightInstrument)
        {
            // All three levels are disabled, so the last step copies only the main measurement
            // data before reading the EEPROM results.
            Run(leftInstrument, rightInstrument, false, false, false, 0.0, 0.0, 0.0);
        }

        public void Run(InstrumentCommDef leftInstrument, InstrumentCommDef rightInstrument,
                        bool softLevelEnable, bool averageLevelEnable, bool loudLevelEnable,
                        double softLevel, double averageLevel, double loudLevel)
        {
            // Clears a cancel left from an earlier run or set before this call, so CancelOperation
            // only takes effect once this line has run.
            m_CancelEvent.Reset();
            var measurements = new List<KeyValuePair<InstrumentCommDef, Tatra2AdvancedREM>>();
            foreach (InstrumentCommDef def in new[] { leftInstrument, rightInstrument })
            {
                if (def != null)
                {
                    measurements.Add(new KeyValuePair<InstrumentCommDef, Tatra2AdvancedREM>(def,
                        new Tatra2AdvancedREM(def.InstrumentHandle, def.FirmwareProtocol, def.FirmwareData)));
                }
            }
            if (measurements.Count == 0)
            {
                throw new REMInputInvalidException("No instruments specified for IREMOrchestrator.Run");
            }

            // If any call in this chain throws, the rest of the chain is skipped and that aid
            // drops out of every later step.
            Step(measurements, REMProgressID.InitializingMeasurement, rem =>
            {
                rem.ValidateInput();
                rem.LoadFirmwareDefinitionExtension();
                rem.ReadCfxObjectFile();
                rem.DownloadModule();
                rem.ReadExtensionParameters();
                rem.SetControlParams(true, false, softLevelEnable, softLevel, averageLevelEnable, averageLevel,
                                     loudLevelEnable, loudLevel, 0.0);
                rem.SetStimulus();
            });
            Step(measurements, REMProgressID.PerformingREM, rem => rem.StartMeasurement());
            // The previous step has already started both aids, so the second aid is started before
            // the first is polled.
            Step(measurements, REMProgressID.PerformingREM, WaitForMeasureComplete);
            Step(measurements, REMProgressID.ReadingData, rem => rem.ReadResultsRAM());
            Step(measurements, REMProgressID.UpdatingInstrument, rem =>
            {
                rem.CopyMeasurementData();
                if (softLevelEnable) { rem.CopySoftMeasurementData(); }
                if (averageLevelEnable) { rem.CopyMediumMeasurementData(); }
                if (loudLevelEnable) { rem.CopyLoudMeasurementData(); }
                rem.ReadResultsEEPROM();
            });
        }

        /// <summary>
        /// Runs one step on every aid that has not failed; a cancel stops the aids that are running.
        /// </summary>
        private void Step(List<KeyValuePair<InstrumentCommDef, Tatra2AdvancedREM>> measurements, REMProgressID progressID,
                          Action<Tatra2AdvancedREM> step)
        {
            foreach (KeyValuePair<InstrumentCommDef, Tatra2AdvancedREM> measurement in measurements)
            {
                // An Exception already on the InstrumentCommDef, even one set before Run was
                // called, keeps the aid out of this and every later step.
                if (measurement.Key.Exception != null)
                {
                    continue;
                }
                try
                {
                    // A zero timeout only tests the signal. The throw lands in the catch below, so
                    // each aid still running has Stop called and gets its own REMCancelException;
                    // if Stop throws, that exception is recorded instead.
                    if (m_CancelEvent.WaitOne(TimeSpan.Zero, false))
                    {
                        measurement.Value.Stop();
                        throw new REMCancelException("IREMOrchestrator.Run was cancelled");
                    }
                    // Raised once per aid before its step. An exception from a handler is caught
                    // below and fails that aid.
                    ProgressEvent?.Invoke(this, new REMProgressEventArgs(progressID, measurement.Key.InstrumentHandle.ProgrammerChannel));
                    step(measurement.Value);
                }
                catch (Exception e)
                {
                    measurement.Key.Exception = e;
                }
            }
        }

        /// <summary>
        /// Tatra2AdvancedREM checks the completion flag once, so it is asked again until the
        /// measurement reports complete or the poll count runs out.
        /// </summary>
        private void WaitForMeasureComplete(Tatra2AdvancedREM rem)
        {
            for (int i = 1; ; i++)
            {
                try
                {
                    // Each REMFailedException is treated as not yet complete and retried; any
                    // other exception type escapes at once.
                    rem.WaitForMeasureComplete(0);
                    return;
                }
                catch (REMFailedException)
                {
                    // This runs on the 300th failed check, or when a cancel arrives during the 100
                    // ms wait. The last REMFailedException is rethrown, so a cancel here is
                    // recorded as that failure, not as a REMCancelException.
                    if (i >= MeasurementPollCount || m_CancelEvent.WaitOne(MeasurementPollInterval, false))
                    {
                        throw;
                    }
                }
            }
        }
    }
}
