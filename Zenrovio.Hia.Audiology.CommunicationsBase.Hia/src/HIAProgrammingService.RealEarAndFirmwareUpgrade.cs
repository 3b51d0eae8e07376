/*
 * Sets up and runs real-ear measurements (REM) on one or both hearing instruments, and picks and
 * drives the per-platform firmware field upgrade and tier update workers for this programming
 * service. Both REM entry points build an InstrumentCommDef for each side, subscribe to the shared
 * _REMOrchestrator's progress, run it, turn per-side engineering errors into audiology exceptions,
 * then unsubscribe and clear the orchestrator in a finally block. The clearing means each
 * orchestrator serves a single run. Firmware work goes through the shared
 * _hearingAidFirmwareUpgrade field, chosen from the instrument's platform ID or, without one, from
 * a firmware version. The tail holds helpers that report device content types and set DTMF/BLE and
 * volume-control parameters.
 */
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    using System;
    using System.Globalization;

    using log4net;

    using Zenrovio.Hia.Audiology.BestFit;
    using Zenrovio.Hia.Audiology.Data;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Engineering.InstrumentCommunications;
    using System.IO;
    using System.Linq;

    public partial class HIAProgrammingService : IProgrammingService, IDisposable, IHearingAidFirmwareUpgradeProgress
    {
        /// <summary>
        /// Runs a standard REM on the sides that have both an instrument and a handle. It first
        /// loads tolerance, correction and 2cc calibration data into each side's REM data manager,
        /// then runs the orchestrator. After the run it loads the measured RECD curve for each side
        /// whose response quality is Valid. Failures on either side are collected and thrown
        /// together as one DualRealEarMeasurementException, so one bad side does not hide the
        /// other's result.
        /// </summary>
        public void RunRealEarMeasurementOperation(Side side, 
            Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument leftAudiologyInstrument, IAudiologyInstrumentHandle leftAudiologyInstrumentHandle, 
            Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument rightAudiologyInstrument, IAudiologyInstrumentHandle rightAudiologyInstrumentHandle)
        {
            try
            {
                // A null comm def marks a side as absent for the rest of the method: it is left
                // out of the run and checked again when results are gathered.
                Engineering.FirmwareCommunications.InstrumentCommDef leftInstrumentCommDef = null;
                Engineering.FirmwareCommunications.InstrumentCommDef rightInstrumentCommDef = null;

                // The orchestrator must be assigned before each call, because the finally block
                // clears it; without one the method throws at the end.
                if (_REMOrchestrator != null)
                {
                    // Configure the left and right IREMDataManager classes prior to starting the orchestrator
                    // to configure corrections and tolerance information for this measurement
                    if ((leftAudiologyInstrument != null) && (leftAudiologyInstrumentHandle != null))
                    {
                        // Can still return null if the handle has no engineering handle, protocol
                        // or firmware data; that side is then treated as absent.
                        leftInstrumentCommDef = CreateInstrumentCommDefObject(leftAudiologyInstrumentHandle);

                        // The instrument must be an HIAInstrument that converts to an
                        // EngineeringInstrument; any other implementation fails the cast with
                        // InvalidCastException.
                        Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument leftEngineeringInstrument = (Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument)((Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument)leftAudiologyInstrument);
                        IREMDataManager leftREMDataManager = leftEngineeringInstrument.FirmwareData.REMDataManager;

                        //Load New Tolerance for Engineering
                        leftREMDataManager.REMTolerance = HIAFirmwareDefinitionSupport.LoadREMToleranceValues(leftAudiologyInstrument, "RoxoREMTolerance_");

                        //Load any REM Corrections that may be available
                        // Earhooks
                        REMCorrection correction = this.LoadREMEarhookCorrectionIfApplicable(leftAudiologyInstrument);
                        // Earhook correction is applied first. The gain correction loaded next
                        // overwrites both REMCorrection and REMCorrectionType when present, so
                        // with both files available the gain correction wins.
                        if (correction != null)
                        {
                            leftREMDataManager.REMCorrection = correction;
                            leftREMDataManager.REMCorrectionType = REMCorrectionType.EarHook;
                        }
                        correction = null;

                        // Gain Correction
                        correction = this.LoadREMGainCorrectionIfApplicable(leftAudiologyInstrument, "REMGainCorrection.xml");
                        // Loaded after the earhook step on purpose: a non-null gain correction
                        // replaces any earhook correction, because the data manager holds a single
                        // correction and type.
                        if (correction != null)
                        {
                            leftREMDataManager.REMCorrection = correction;
                            leftREMDataManager.REMCorrectionType = REMCorrectionType.GainCorrection;
                        }

                        // 2cc Cal Override
                        double[] rem2ccCalOverride = HIAFirmwareDefinitionSupport.LoadREM2ccCalOverrideIfApplicable(leftAudiologyInstrument, "REM2ccCalOverride.xml");
                        // The 2cc calibration override is separate from REMCorrection, so it is
                        // kept whichever correction was chosen. A null result leaves the manager's
                        // existing value alone.
                        if (rem2ccCalOverride != null)
                        {
                            leftREMDataManager.CalOverride2cc = rem2ccCalOverride;
                        }
                    }

                    // The right side is set up exactly like the left, from its own instrument and
                    // data manager.
                    if ((rightAudiologyInstrument != null) && (rightAudiologyInstrumentHandle != null))
                    {
                        rightInstrumentCommDef = CreateInstrumentCommDefObject(rightAudiologyInstrumentHandle);

                        Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument rightEngineeringInstrument = (Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument)((Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument)rightAudiologyInstrument);
                        IREMDataManager rightREMDataManager = rightEngineeringInstrument.FirmwareData.REMDataManager;

                        // Load New Tolerance for Engineering
                        rightREMDataManager.REMTolerance = HIAFirmwareDefinitionSupport.LoadREMToleranceValues(rightAudiologyInstrument, "RoxoREMTolerance_");

                        // Load any REM Corrections that we may have available

                        // Earhooks
                        REMCorrection correction = this.LoadREMEarhookCorrectionIfApplicable(rightAudiologyInstrument);
                        if (correction != null)
                        {
                            rightREMDataManager.REMCorrection = correction;
                            rightREMDataManager.REMCorrectionType = REMCorrectionType.EarHook;
                        }

                        // Gain Correction
                        correction = this.LoadREMGainCorrectionIfApplicable(rightAudiologyInstrument, "REMGainCorrection.xml");
                        if (correction != null)
                        {
                            rightREMDataManager.REMCorrection = correction;
                            rightREMDataManager.REMCorrectionType = REMCorrectionType.GainCorrection;
                        }

                        // 2cc Cal Override
                        double[] rem2ccCalOverride = HIAFirmwareDefinitionSupport.LoadREM2ccCalOverrideIfApplicable(rightAudiologyInstrument, "REM2ccCalOverride.xml");
                        if (rem2ccCalOverride != null)
                        {
                            rightREMDataManager.CalOverride2cc = rem2ccCalOverride;
                        }
                    }

                    // Subscribed before Run so that progress raised during the measurement is
                    // forwarded as audiology progress events. The finally block removes it, so
                    // handlers do not pile up over repeated calls.
                    _REMOrchestrator.ProgressEvent += this.OnREMProgressEvent;

                    // The run is skipped when neither side has a comm def. The result checks below
                    // then report a ProgrammerException for each requested side.
                    if ((leftInstrumentCommDef != null) || (rightInstrumentCommDef != null))
                    {
                        _REMOrchestrator.Run(leftInstrumentCommDef, rightInstrumentCommDef);
                    }

                    // Each side's failure is kept separately, so a binaural run can report one
                    // side, the other, or both.
                    AudiologyException leftException = null;
                    AudiologyException rightException = null;

                    // Results are read only for a side that took part in the run. A side that has
                    // a comm def but lacks the RealEarMeasurement feature gets no curve and no
                    // error.
                    if (leftAudiologyInstrument != null && leftInstrumentCommDef != null)
                    {
                        if (leftAudiologyInstrument.Has(AudiologyFeature.RealEarMeasurement))
                        {
                            if (leftInstrumentCommDef.Exception != null)
                            {
                                try
                                {
                                    // The mapper throws the audiology form of the stored
                                    // engineering exception. Catching it here turns the throw into
                                    // a stored value instead of leaving the method.
                                    ExceptionMapper.MapAndThrowEngineeringException((Engineering.EngineeringException)leftInstrumentCommDef.Exception);
                                }
                                catch (AudiologyException exception)
                                {
                                    // The mapped exception may carry the wrong or a default side,
                                    // so a CommunicationsException is retagged Left to match the
                                    // channel it came from.
                                    if (exception is Zenrovio.Hia.Audiology.Communications.CommunicationsException && ((exception as Zenrovio.Hia.Audiology.Communications.CommunicationsException).Side != Side.Left))
                                    {
                                        (exception as Zenrovio.Hia.Audiology.Communications.CommunicationsException).Side = Side.Left;
                                    }
                                    leftException = exception;
                                }
                            }
                            else
                            {
                                Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument leftEngineeringInstrument = (Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument)((Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument)leftAudiologyInstrument);
                                IREMDataManager leftREMDataManager = leftEngineeringInstrument.FirmwareData.REMDataManager;

                                m_log.Info("RunRealEarMeasurementOperation - Left REMResponseQuality = " + leftREMDataManager.REMResponseQuality.ToString(CultureInfo.InvariantCulture));

                                // Only a Valid response quality loads the measured RECD curve into
                                // the audiology model. Any other quality value becomes a
                                // REMResponseQualityException for that side.
                                if (leftREMDataManager.REMResponseQuality == (int)REMResponseQuality.Valid)
                                {
                                    leftAudiologyInstrument.Model.LoadRECDMeasuredCurveFromEngineering();
                                }
                                else
                                {
                                    leftException = new REMResponseQualityException(Side.Left);
                                }
                            }
                        }
                    }
                    else if ((Side.Binaural == side) || (Side.Left == side))
                    {
                        // A missing side counts as an error only if the caller asked for it. For
                        // example, side Left with no left instrument fails, while side Right
                        // ignores the missing left.
                        leftException = new ProgrammerException(Side.Left, "No left instrument found to run REM");
                    }

                    // The right side's results are handled like the left's, with mapped errors
                    // retagged Right.
                    if (rightAudiologyInstrument != null && rightInstrumentCommDef != null)
                    {
                        if (rightAudiologyInstrument.Has(AudiologyFeature.RealEarMeasurement))
                        {
                            if (rightInstrumentCommDef.Exception != null)
                            {
                                try
                                {
                                    ExceptionMapper.MapAndThrowEngineeringException((Engineering.EngineeringException)rightInstrumentCommDef.Exception);
                                }
                                catch (AudiologyException exception)
                                {
                                    if (exception is Zenrovio.Hia.Audiology.Communications.CommunicationsException && ((exception as Zenrovio.Hia.Audiology.Communications.CommunicationsException).Side != Side.Right))
                                    {
                                        (exception as Zenrovio.Hia.Audiology.Communications.CommunicationsException).Side = Side.Right;
                                    }
                                    rightException = exception;
                                }
                            }
                            else
                            {
                                Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument rightEngineeringInstrument = (Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument)((Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument)rightAudiologyInstrument);
                                IREMDataManager rightREMDataManager = rightEngineeringInstrument.FirmwareData.REMDataManager;
                                m_log.Info("RunRealEarMeasurementOperation - Right REMResponseQuality = " + rightREMDataManager.REMResponseQuality.ToString(CultureInfo.InvariantCulture));

                                if (rightREMDataManager.REMResponseQuality == (int)REMResponseQuality.Valid)
                                {
                                    rightAudiologyInstrument.Model.LoadRECDMeasuredCurveFromEngineering();
                                }
                                else
                                {
                                    rightException = new REMResponseQualityException(Side.Right);
                                }
                            }
                        }
                    }
                    else if ((Side.Binaural == side) || (Side.Right == side))
                    {
                        rightException = new ProgrammerException(Side.Right, "No right instrument found to run REM");
                    }

                    // Thrown whenever either side failed. The side that succeeded is passed as
                    // null and has already had its curve loaded.
                    if ((null != leftException) || (null != rightException))
                    {
                        DualRealEarMeasurementException exception = new DualRealEarMeasurementException("Real Ear Measurement failed on one or both sides", leftException, rightException);
                        throw exception;
                    }
                }
                else
                {
                    // Raised inside the try, so the finally block still runs, though there is no
                    // orchestrator to unsubscribe.
                    throw new NullReferenceException("Invalid IREMOrchestrator handle for RunRealEarMeasurementOperation");
                }
            }
            catch (Engineering.EngineeringException exception)
            {
                // Engineering exceptions from setup or Run are turned into their audiology
                // equivalents by the mapper, which throws them onward.
                ExceptionMapper.MapAndThrowEngineeringException(exception);
            }
            finally
            {
                // Cleanup runs on success and on every failure. Setting the field to null makes
                // ValidREMOrchestrator report false until a new orchestrator is assigned.
                if (_REMOrchestrator != null)
                {
                    _REMOrchestrator.ProgressEvent -= this.OnREMProgressEvent;
                }
                _REMOrchestrator = null;
            }
        }
        /// <summary>
        /// Advanced REM run with per-level enables and levels passed straight to the orchestrator.
        /// Unlike the standard run it loads no tolerance or corrections, does not check the REM
        /// feature or response quality, and loads no curve. Per-side failures are returned as a
        /// pair instead of thrown; a null entry means that side had no error.
        /// </summary>
        public GenericPair<AudiologyException> RunAdvancedRealEarMeasurementOperation(Side side, IAudiologyInstrumentHandle leftAudiologyInstrumentHandle, IAudiologyInstrumentHandle rightAudiologyInstrumentHandle,
                bool softLevelEnable, bool averageLevelEnable, bool loudLevelEnable, double softLevel, double averageLevel, double loudLevel)
        {
            try
            {
                Engineering.FirmwareCommunications.InstrumentCommDef leftInstrumentCommDef = null;
                Engineering.FirmwareCommunications.InstrumentCommDef rightInstrumentCommDef = null;

                if (_REMOrchestrator != null)
                {
                    if (leftAudiologyInstrumentHandle != null)
                    {
                        leftInstrumentCommDef = CreateInstrumentCommDefObject(leftAudiologyInstrumentHandle);
                    }

                    if (rightAudiologyInstrumentHandle != null)
                    {
                        rightInstrumentCommDef = CreateInstrumentCommDefObject(rightAudiologyInstrumentHandle);
                    }
                    // Same subscribe-before-run and unsubscribe-in-finally order as the standard
                    // REM run.
                    _REMOrchestrator.ProgressEvent += OnREMProgressEvent;

                    // If no side has a comm def, Run is skipped and only the requested-side checks
                    // below add errors.
                    if ((leftInstrumentCommDef != null) || (rightInstrumentCommDef != null))
                    {
                        _REMOrchestrator.Run(leftInstrumentCommDef, rightInstrumentCommDef,
                            softLevelEnable, averageLevelEnable, loudLevelEnable, softLevel, averageLevel, loudLevel);
                    }

                    // Both entries start null, so a side that is neither present nor requested
                    // stays null in the result.
                    GenericPair<AudiologyException> exception = new GenericPair<AudiologyException>(null, null);

                    if (leftInstrumentCommDef != null)
                    {
                        if (leftInstrumentCommDef.Exception != null)
                        {
                            try
                            {
                                ExceptionMapper.MapAndThrowEngineeringException((Engineering.EngineeringException)leftInstrumentCommDef.Exception);
                            }
                            catch (AudiologyException e)
                            {
                                if ((e is Zenrovio.Hia.Audiology.Communications.CommunicationsException) && ((e as Zenrovio.Hia.Audiology.Communications.CommunicationsException).Side != Side.Left))
                                {
                                    (e as Zenrovio.Hia.Audiology.Communications.CommunicationsException).Side = Side.Left;
                                }
                                // The mapped exception is stored under the left side of the pair,
                                // after its Side is corrected, instead of escaping the method.
                                exception.SetValue(Side.Left, e);
                            }
                        }
                    }
                    else if ((Side.Binaural == side) || (Side.Left == side))
                    {
                        // Example: side Binaural with only a right handle gives a pair whose left
                        // entry is this ProgrammerException.
                        exception.SetValue(Side.Left, new ProgrammerException(Side.Left, "No left instrument found to run Advanced REM"));
                    }

                    if (rightInstrumentCommDef != null)
                    {
                        if (rightInstrumentCommDef.Exception != null)
                        {
                            try
                            {
                                ExceptionMapper.MapAndThrowEngineeringException((Engineering.EngineeringException)rightInstrumentCommDef.Exception);
                            }
                            catch (AudiologyException e)
                            {
                                if ((e is Zenrovio.Hia.Audiology.Communications.CommunicationsException) && ((e as Zenrovio.Hia.Audiology.Communications.CommunicationsException).Side != Side.Right))
                                {
                                    (e as Zenrovio.Hia.Audiology.Communications.CommunicationsException).Side = Side.Right;
                                }
                                exception.SetValue(Side.Right, e);
                            }
                        }
                    }
                    else if ((Side.Binaural == side) || (Side.Right == side))
                    {
                        exception.SetValue(Side.Right, new ProgrammerException(Side.Right, "No right instrument found to run Advanced REM"));
                    }
                    // Returned whether or not errors were recorded; callers must check both
                    // entries.
                    return exception;
                }
                else
                {
                    throw new NullReferenceException("Invalid IREMOrchestrator handle for RunAdvancedRealEarMeasurementOperation");
                }
            }
            catch (Engineering.EngineeringException e)
            {
                ExceptionMapper.MapAndThrowEngineeringException(e);
                // Ends the catch path, which must not fall through because the method returns a
                // value on every path. It is reached only if the mapping call returns without
                // throwing.
                throw new Exception();
            }
            finally
            {
                if (_REMOrchestrator != null)
                {
                    _REMOrchestrator.ProgressEvent -= OnREMProgressEvent;
                }
                // Clearing the orchestrator here means the next advanced or standard run needs a
                // new orchestrator assigned first.
                _REMOrchestrator = null;
            }
        }

        /// <summary>
        /// Builds the engineering comm def for one instrument from its engineering handle, the
        /// programmer's firmware protocol for that handle and the handle's firmware data. It
        /// returns null when the audiology handle is null or any of the three pieces is missing. A
        /// non-null handle must be a HiaAudiologyInstrumentHandle, or the cast throws.
        /// </summary>
        public Engineering.FirmwareCommunications.InstrumentCommDef CreateInstrumentCommDefObject(IAudiologyInstrumentHandle audiologyInstrumentHandle)
        {
            Engineering.FirmwareCommunications.InstrumentCommDef instrumentCommDef = null;

            if (audiologyInstrumentHandle != null)
            {
                HiaAudiologyInstrumentHandle HiaAudiologyInstrumentHandle = (HiaAudiologyInstrumentHandle)audiologyInstrumentHandle;

                Engineering.FirmwareCommunications.InstrumentHandle instrumentHandle = HiaAudiologyInstrumentHandle.EngineeringHandle;
                // The protocol is looked up in the programmer's protocol table keyed by the
                // engineering handle.
                Engineering.FirmwareCommunications.IFirmwareProtocol firmwareProtocol = _instrumentProgrammer.FirmwareProtocols[instrumentHandle];
                Engineering.Firmware.Interfaces.IFirmwareData engineeringFirmwareData = HiaAudiologyInstrumentHandle.FirmwareData;

                // Casting null to InstrumentHandle keeps both operands of the comparison typed as
                // InstrumentHandle, so the check uses that type's inequality operator.
                if ((((Engineering.FirmwareCommunications.InstrumentHandle)(null)) != instrumentHandle) &&
                        (null != firmwareProtocol) &&
                        (null != engineeringFirmwareData))
                {
                    instrumentCommDef = new Engineering.FirmwareCommunications.InstrumentCommDef(
                        instrumentHandle, firmwareProtocol, engineeringFirmwareData);
                }
            }
            return instrumentCommDef;
        }

        /// <summary>
        /// Turns an engineering REM progress event into an audiology one and raises it through
        /// FireREMProgressEvent. The programmer channel picks the side.
        /// </summary>
        public void OnREMProgressEvent(object sender, Engineering.FirmwareCommunications.REMProgressEventArgs e)
        {
            Zenrovio.Hia.Audiology.Communications.REMProgressID progressID;

            Zenrovio.Hia.Audiology.Communications.REMProgressEventArgs rem;

            Side currentSide;
            // Channel 0 is Left and 1 is Right. Any other value, for example 2, is reported as
            // Binaural.
            if (e.ProgrammerChannel == 0)
            {
                currentSide = Side.Left;
            }
            else if (e.ProgrammerChannel == 1)
            {
                currentSide = Side.Right;
            }
            else
            {
                currentSide = Side.Binaural;
            }

            // The progress ID is converted by numeric value, so the engineering and audiology
            // REMProgressID values must line up.
            progressID = ((Zenrovio.Hia.Audiology.Communications.REMProgressID)(e.ProgressID));
            rem = new Zenrovio.Hia.Audiology.Communications.REMProgressEventArgs(progressID, currentSide);

            FireREMProgressEvent(rem);
        }

        /// <summary>
        /// True only between assignment of an orchestrator and the end of the next REM run, because
        /// both run methods clear the field in their finally blocks.
        /// </summary>
        public bool ValidREMOrchestrator()
        {
            bool status = false;

            if (_REMOrchestrator != null)
            {
                status = true;
            }

            return status;
        }

        /// <summary>
        /// Does nothing when no orchestrator is set, for example after a run has finished and
        /// cleared it.
        /// </summary>
        public void CancelREMOrchestrator()
        {
            if (_REMOrchestrator != null)
            {
                _REMOrchestrator.CancelOperation();
            }
        }

        /// <summary>
        /// Writes each byte on its own info line with its index. An array of 3 bytes gives start,
        /// three index/value lines and end. A null array throws on the Length check.
        /// </summary>
        private void LogData(byte[] data)
        {
            m_log.Info("LogData - Start of the data");
            // An empty array logs a single no-data line between the start and end markers.
            if (data.Length >= 1)
            {
                for (int i = 0; i < data.Length; ++i)
                {
                    m_log.Info("LogData - Index - " + i.ToString(CultureInfo.InvariantCulture) + " - Value - " + data[i].ToString(CultureInfo.InvariantCulture));
                }
            }
            else {
                m_log.Info("LogData - No data available to log");
            }
            m_log.Info("LogData - End of the data");
        }

        /// <summary>
        /// Forwards firmware upgrade progress to HAFirmwareUpgradeProgressEvent subscribers,
        /// converting the numeric ID to HAFirmwareUpgradeProgressIDs. Nothing is logged or raised
        /// when there are no subscribers.
        /// </summary>
        public void UpdateFFUProgress(int Id, double percentComplete, Side currentSide)
        {
            Zenrovio.Hia.Audiology.Communications.HAFirmwareUpgradeProgressIDs progressId = (Zenrovio.Hia.Audiology.Communications.HAFirmwareUpgradeProgressIDs)Id;

            // The delegate is copied to a local first, so a subscriber removing itself between the
            // null check and the call cannot cause a null invocation.
            Zenrovio.Hia.Audiology.Communications.HAFirmwareUpgradeProgressEventHandler handler = this.HAFirmwareUpgradeProgressEvent;
            if (handler != null)
            {
                Zenrovio.Hia.Audiology.Communications.HAFirmwareUpgradeProgressEventArgs args = new Zenrovio.Hia.Audiology.Communications.HAFirmwareUpgradeProgressEventArgs(progressId, percentComplete, currentSide);
                // Percent is logged as a truncated whole number of a fraction: 0.456 is logged as
                // 45%.
                m_log.Info(string.Format(CultureInfo.InvariantCulture, "FFU Progress-{2}: {0}% complete, status={1}", (int)(args.PercentComplete * 100), args.ProgressID, currentSide.ToString()));

                handler(this, args);
            }
        }

        /// <summary>
        /// Selects the firmware upgrade worker for this instrument, stores it in
        /// _hearingAidFirmwareUpgrade and asks it for field upgrade info. Because the field is
        /// replaced on every call, the worker chosen here is the one a later
        /// RunHAFirmwareUpgradeOperation or RunHATierUpdateOperation reuses.
        /// </summary>
        public Zenrovio.Hia.Audiology.Instrument.HAFirmwareFieldUpgradeInfo GetHAFirmwareFieldUpgradeInfo(Zenrovio.Hia.Audiology.Communications.IAudiologyInstrumentHandle aiHandle, IFittingMda fittingMda, Zenrovio.Hia.Audiology.Definition.AudiologyInstrumentConfig instrumentConfig, System.Version instrumentVersion, bool isDemoUnit, CrosBiCrosDeviceType crosType)
        {
            HiaAudiologyInstrumentHandle HiaAudiologyInstrument = (HiaAudiologyInstrumentHandle)aiHandle;
            // A null handle, as passed by the wireless discovery path, yields no memory-mirror
            // config. Selection then falls back to the version overload.
            Zenrovio.Hia.Engineering.Firmware.FirmwareConfig instrumentConfigFromMemoryMirror = HiaAudiologyInstrument == null ? null : HiaAudiologyInstrument.EngineeringHandle.FirmwareConfig;
            
            // The platform ID from the instrument's own config is preferred over the version
            // passed in.
            if (instrumentConfigFromMemoryMirror != null)
            {
                _hearingAidFirmwareUpgrade = CreateHearingAidFirmwareUpgrade(instrumentConfigFromMemoryMirror);
            }
            else
            {
                _hearingAidFirmwareUpgrade = CreateHearingAidFirmwareUpgrade(instrumentVersion);
            }

            // All arguments, including a possibly null handle and fitting MDA, are passed through
            // unchanged to the selected worker.
            return _hearingAidFirmwareUpgrade.GetHAFirmwareFieldUpgradeInfo(aiHandle, fittingMda, instrumentConfig, instrumentVersion, isDemoUnit, crosType);
        }

        /// <summary>
        /// Maps the firmware platform ID to a named factory and creates the worker with the
        /// instrument programmer. The worker is stored in the shared field and also returned.
        /// </summary>
        private IHearingAidFirmwareUpgrade CreateHearingAidFirmwareUpgrade(Engineering.Firmware.FirmwareConfig config)
        {
            // The discovery object is created on first use and reused for all later factory
            // lookups by either overload.
            if (_hearingAidFirmwareUpgradeDiscovery == null)
            {
                _hearingAidFirmwareUpgradeDiscovery = 
                    new HearingAidFirmwareUpgradeDiscovery(null);
            }

            HearingAidFirmwareUpgradeFactory factory = null;

            // Each supported platform ID has its own factory name, for example TATRA3 maps to
            // Tatra3.
            if (config != null)
            {
                switch (config.PlatformID)
                {
                    case Engineering.Firmware.FirmwarePlatformID.ROXO:
                        factory = _hearingAidFirmwareUpgradeDiscovery.CreateFactory("Roxo");
                        _hearingAidFirmwareUpgrade = factory.Create(_instrumentProgrammer);
                        break;
                    case Engineering.Firmware.FirmwarePlatformID.TATRA1:
                        factory = _hearingAidFirmwareUpgradeDiscovery.CreateFactory("Tatra1");
                        _hearingAidFirmwareUpgrade = factory.Create(_instrumentProgrammer);
                        break;
                    case Engineering.Firmware.FirmwarePlatformID.TATRA2:
                        factory = _hearingAidFirmwareUpgradeDiscovery.CreateFactory("Tatra2");
                        _hearingAidFirmwareUpgrade = factory.Create(_instrumentProgrammer);
                        break;
                    case Engineering.Firmware.FirmwarePlatformID.TATRA3:
                        factory = _hearingAidFirmwareUpgradeDiscovery.CreateFactory("Tatra3");
                        _hearingAidFirmwareUpgrade = factory.Create(_instrumentProgrammer);
                        break;
                    case Engineering.Firmware.FirmwarePlatformID.TATRA4:
                        factory = _hearingAidFirmwareUpgradeDiscovery.CreateFactory("Tatra4");
                        _hearingAidFirmwareUpgrade = factory.Create(_instrumentProgrammer);
                        break;
                    case Engineering.Firmware.FirmwarePlatformID.TATRA5:
                        factory = _hearingAidFirmwareUpgradeDiscovery.CreateFactory("Tatra5");
                        _hearingAidFirmwareUpgrade = factory.Create(_instrumentProgrammer);
                        break;
                    case Engineering.Firmware.FirmwarePlatformID.FARADAY1:
                        factory = _hearingAidFirmwareUpgradeDiscovery.CreateFactory("Faraday1");
                        _hearingAidFirmwareUpgrade = factory.Create(_instrumentProgrammer);
                        break;
                    case Engineering.Firmware.FirmwarePlatformID.HOPPER1:
                        factory = _hearingAidFirmwareUpgradeDiscovery.CreateFactory("Hopper1");
                        _hearingAidFirmwareUpgrade = factory.Create(_instrumentProgrammer);
                        break;
                    // An unknown platform clears the shared worker before throwing, so the
                    // validity check reports false afterwards.
                    default:
                        _hearingAidFirmwareUpgrade = null;
                        throw new AudiologyException("Unsupported platform in CreateHearingAidFirmwareUpgrade");
                }
            }
            else
            {
                // A null config defaults to the Tatra1 factory.
                factory = _hearingAidFirmwareUpgradeDiscovery.CreateFactory("Tatra1");
                _hearingAidFirmwareUpgrade = factory.Create(_instrumentProgrammer);
            }
            return _hearingAidFirmwareUpgrade;
        }

        /// <summary>
        /// Chooses the worker from a firmware version when no platform config is available. Major
        /// versions 1 to 7 map to specific factories, and a null version defaults to Tatra1.
        /// </summary>
        private IHearingAidFirmwareUpgrade CreateHearingAidFirmwareUpgrade(System.Version version)
        {
            if (_hearingAidFirmwareUpgradeDiscovery == null)
            {
                _hearingAidFirmwareUpgradeDiscovery =
                    new HearingAidFirmwareUpgradeDiscovery(null);
            }

            HearingAidFirmwareUpgradeFactory factory = null;

            if (version != null)
            {
                if ((version.Major == 1 && version.Build == 0 && version.Revision == 0) || (version.Major == 2 && version.Build == 0 && version.Revision == 0))
                {
                    factory = _hearingAidFirmwareUpgradeDiscovery.CreateFactory("Roxo");
                    _hearingAidFirmwareUpgrade = factory.Create(_instrumentProgrammer);
                }
                else if (version.Major == 1)
                {
                    factory = _hearingAidFirmwareUpgradeDiscovery.CreateFactory("Tatra1");
                    _hearingAidFirmwareUpgrade = factory.Create(_instrumentProgrammer);
                }
                else if (version.Major == 2)
                {
                    factory = _hearingAidFirmwareUpgradeDiscovery.CreateFactory("Tatra2");
                    _hearingAidFirmwareUpgrade = factory.Create(_instrumentProgrammer);
                }
                else if (version.Major == 3)
                {
                    factory = _hearingAidFirmwareUpgradeDiscovery.CreateFactory("Tatra3");
                    _hearingAidFirmwareUpgrade = factory.Create(_instrumentProgrammer);
                }
                else if (version.Major == 4)
                {
                    factory = _hearingAidFirmwareUpgradeDiscovery.CreateFactory("Tatra4");
                    _hearingAidFirmwareUpgrade = factory.Create(_instrumentProgrammer);
                }
                else if (version.Major == 5)
                {
                    factory = _hearingAidFirmwareUpgradeDiscovery.CreateFactory("Tatra5");
                    _hearingAidFirmwareUpgrade = factory.Create(_instrumentProgrammer);
                }
                else if (version.Major == 6)
                {
                    factory = _hearingAidFirmwareUpgradeDiscovery.CreateFactory("Faraday1");
                    _hearingAidFirmwareUpgrade = factory.Create(_instrumentProgrammer);
                }
                else if (version.Major == 7)
                {
                    factory = _hearingAidFirmwareUpgradeDiscovery.CreateFactory("Hopper1");
                    _hearingAidFirmwareUpgrade = factory.Create(_instrumentProgrammer);
                }
                else
                {
                    // Majors 0 and 8 or above are rejected. Unlike the config overload, this path
                    // leaves the shared worker as it was.
                    throw new AudiologyException("Unsupported version in CreateHearingAidFirmwareUpgrade");
                }
            }
            else
            {
                // A null version defaults to the Tatra1 factory, as a null config does.
                factory = _hearingAidFirmwareUpgradeDiscovery.CreateFactory("Tatra1");
                _hearingAidFirmwareUpgrade = factory.Create(_instrumentProgrammer);
            }
            return _hearingAidFirmwareUpgrade;
        }

        /// <summary>
        /// Gets upgrade info for an instrument found over wireless discovery, before any handle
        /// exists. Selection is therefore based on the version alone, and the caller's
        /// unsecured-connection flag is added to the result.
        /// </summary>
        public Zenrovio.Hia.Audiology.Instrument.HAFirmwareFieldUpgradeInfo GetWirelessDiscoveryFFUInfo(Version versionInfo, Zenrovio.Hia.Audiology.Definition.AudiologyInstrumentConfig instrumentConfig, bool mustConnectUnsecured, bool isDemoUnit, CrosBiCrosDeviceType crosType)
        {
            // Passing a null handle and a null fitting MDA forces the version-based worker
            // selection.
            Zenrovio.Hia.Audiology.Instrument.HAFirmwareFieldUpgradeInfo wirelessDiscoveryFFUInfo =
                GetHAFirmwareFieldUpgradeInfo(null, null, instrumentConfig, versionInfo, isDemoUnit, crosType);
            // The flag is set after the worker returns, so it overrides whatever the worker put in
            // the info.
            wirelessDiscoveryFFUInfo.MustConnectUnsecured = mustConnectUnsecured;

            return wirelessDiscoveryFFUInfo;
        }

        /// <summary>
        /// Runs a firmware field upgrade through the current worker. The instrument's
        /// AudiologyInstrument must be an HIAInstrument convertible to an EngineeringInstrument.
        /// </summary>
        public Zenrovio.Hia.Audiology.Instrument.PostFirmwareUpgradeAidInfo RunHAFirmwareUpgradeOperation(Side side, Zenrovio.Hia.Audiology.Instrument.HAFirmwareFieldUpgradeInfo upgradeInfo, Zenrovio.Hia.Audiology.Communications.Instrument instrument, int? sourceFirmwareWirelessAppId,
            uint productUpgradeRequest, object BestFitPrefs, string partnerDeviceSerialNumber) 
        {
            Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument EngineeringInstrument = (Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument)(Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument)(instrument.AudiologyInstrument);

            // An existing worker, for example one chosen by GetHAFirmwareFieldUpgradeInfo, is
            // reused. A new one is created from the instrument's platform config only when none
            // exists.
            if (_hearingAidFirmwareUpgrade == null)
            {
                _hearingAidFirmwareUpgrade = CreateHearingAidFirmwareUpgrade(EngineeringInstrument.Firmware.FirmwareConfig);
            }

            // Passes this service, which implements IHearingAidFirmwareUpgradeProgress, so the
            // worker can report progress back to it.
            return _hearingAidFirmwareUpgrade.RunHAFirmwareUpgradeOperation(this, side, upgradeInfo, instrument, sourceFirmwareWirelessAppId, productUpgradeRequest, BestFitPrefs, partnerDeviceSerialNumber);
        }

        /// <summary>
        /// Runs a tier update with the same worker selection and reuse rules as the firmware
        /// upgrade.
        /// </summary>
        public Zenrovio.Hia.Audiology.Instrument.PostFirmwareUpgradeAidInfo RunHATierUpdateOperation(Side side, Zenrovio.Hia.Audiology.Instrument.HAFirmwareFieldUpgradeInfo upgradeInfo, Zenrovio.Hia.Audiology.Communications.Instrument instrument, int? sourceFirmwareWirelessAppId,
            uint TierUpdateRequest)
        {
            Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument EngineeringInstrument = (Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument)(Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument)(instrument.AudiologyInstrument);

            if (_hearingAidFirmwareUpgrade == null)
            {
                _hearingAidFirmwareUpgrade = CreateHearingAidFirmwareUpgrade(EngineeringInstrument.Firmware.FirmwareConfig);
            }

            return _hearingAidFirmwareUpgrade.RunHATierUpdateOperation(this, side, upgradeInfo, instrument, sourceFirmwareWirelessAppId, TierUpdateRequest);
        }

        /// <summary>
        /// Stays true once a worker is created; only the unsupported-platform path clears the
        /// field.
        /// </summary>
        public bool ValidHAFirmwareUpgradeOrchestrator()
        {
            return (_hearingAidFirmwareUpgrade != null);
        }

        /// <summary>
        /// Does nothing when no worker has been created yet.
        /// </summary>
        public void CancelHAFirmwareUpgradeOrchestrator()
        {
            if (_hearingAidFirmwareUpgrade != null)
            {
                _hearingAidFirmwareUpgrade.CancelOperation();
            }
        }

        public InstrumentContentTypes InstrumentContentTypesTopazWriteOnly(HIAInstrument ai)
        {
            InstrumentContentTypes contentTypes = InstrumentContentTypes.None;

            var firmwareConfig = ai.Definition.AudiologyInstrumentConfig.Firmware;

            return contentTypes;
        }

        /// <summary>
        /// Builds content-type flags from the memory types the instrument's firmware data exposes.
        /// Each supported feature adds one flag, and None is returned when neither applies.
        /// </summary>
        public InstrumentContentTypes InstrumentContentTypes512KInstrumentWriteOnly(EngineeringInstrument engineeringInstrument)
        {
            InstrumentContentTypes contentTypes = InstrumentContentTypes.None;

            // Config VT7 Support
            if (engineeringInstrument.FirmwareData.GetMemoryTypes().Contains(MemoryTypeID.VT7SUPPORT) && ConfigAtMinForADRSSupport(engineeringInstrument.FirmwareData.FirmwareConfig))
            {
                // Requires both the VT7 support memory type and a firmware config that passes
                // ConfigAtMinForADRSSupport; the memory type alone is not enough.
                contentTypes |= InstrumentContentTypes.AcousticDamperResponseShaping;
            }

            // FFU Support
            if (engineeringInstrument.FirmwareData.GetMemoryTypes().Contains(MemoryTypeID.ProductRepository))
            {
                // Field update support depends only on a ProductRepository memory type being
                // present.
                contentTypes |= InstrumentContentTypes.FirmwareFieldUpdate;
            }

            // Example: with both memory types and a qualifying config the result is
            // AcousticDamperResponseShaping combined with FirmwareFieldUpdate.
            return contentTypes;
        }

        /// <summary>
        /// Enables the two BLE DTMF parameters where the instrument defines them, then adjusts the
        /// volume-control type.
        /// </summary>
        internal void ApplyDTMFLockIndicatorFix(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument)
        {
            // The instrument must be an HIAInstrument; any other type gives null here and fails on
            // the first parameter lookup.
            Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument inst = instrument as Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument;

            EnableSystemParameterIfExists(inst, Engineering.Firmware.ParamIdentifier.BLE_DTMF_CLARITY_AID);
            EnableSystemParameterIfExists(inst, Engineering.Firmware.ParamIdentifier.BLE_DTMF_LOCKINDICATION_BLEEN);
            // Runs after the DTMF enables, and depends only on the instrument's
            // VOLUMECONTROLTYPE_ENABLE value.
            SetVolumeControlTypeTo1IfT2Enabled(inst);
        }

        /// <summary>
        /// Sets VOLUMECONTROLTYPE index 0 to 1.0 only when the enable parameter is defined and
        /// currently reads 1. Any other value leaves the type unchanged.
        /// </summary>
        internal void SetVolumeControlTypeTo1IfT2Enabled(Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument inst)
        {
            if (this.ParameterExists(inst, ParamIdentifier.VOLUMECONTROLTYPE_ENABLE))
            {
                // Existence is checked first, so instruments without the parameter are never read
                // or written.
                if (inst.GetParamValue(MemoryTypeID.DEVICEPARAMETERS, ParamIdentifier.VOLUMECONTROLTYPE_ENABLE) == 1)
                {
                    inst.SetParamValue(MemoryTypeID.DEVICEPARAMETERS, ParamIdentifier.VOLUMECONTROLTYPE, 0, 1.0, false);
                }
            }
        }

        /// <summary>
        /// Tells whether the instrument defines the parameter by looking up its definition in
        /// system-parameter memory at index 0. A null definition means it does not exist.
        /// </summary>
        internal bool ParameterExists(Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument inst, ParamIdentifier paramID)
        {
            IParamDefinition paramDef = inst.GetParamDefinition(MemoryTypeID.SYSTEMPARAMETERS, paramID, 0);

            return (paramDef != null);
        }

        /// <summary>
        /// Writes 1 to the parameter in device-parameter memory only when its definition was found,
        /// so instruments without it are left untouched.
        /// </summary>
        private void EnableSystemParameterIfExists(Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument inst, ParamIdentifier paramID)
        {
            if (ParameterExists(inst, paramID))
            {
                inst.SetParamValue(MemoryTypeID.DEVICEPARAMETERS, paramID, 1);
            }
        }
    }
}
