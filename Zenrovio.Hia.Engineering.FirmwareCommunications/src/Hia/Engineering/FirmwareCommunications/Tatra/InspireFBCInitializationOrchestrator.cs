using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using log4net;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra
{
    /// <summary>
    /// Runs the feedback-canceller (FBC) initialization on one or both instruments through a
    /// FBCInitializationImpl per instrument: the noise level is captured, the FBC init program is
    /// loaded and the aids are muted; then the program is downloaded and started on every aid, the
    /// orchestrator waits for the calculations, reads the results and computes the filters on the
    /// PC. When every aid has valid results they are saved; otherwise the run is repeated once with
    /// a noise level raised by 5 dB, after which valid aids are saved and the others reset to their
    /// defaults. The noise level and the mute state are restored whatever happens. Families
    /// supply their own FBCInitializationImpl and the names of the validation steps it reports.
    /// </summary>
    public class InspireFBCInitializationOrchestrator : IFBCInitializationOrchestrator
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(InspireFBCInitializationOrchestrator));

        private const int NumberOfRetries = 1;
        private const double NoiseLevelIncrement = 5;

        private readonly TimeSpan m_DirectionalDeviceDelay = TimeSpan.FromSeconds(10);
        private readonly TimeSpan m_OmniDeviceDelay = TimeSpan.FromSeconds(6);
        private readonly ManualResetEvent m_CancelEvent = new ManualResetEvent(false);
        private readonly List<FBCInitializationImpl> m_Instruments = new List<FBCInitializationImpl>();

        public event FBCInitProgressEventHandler ProgressEvent;

        /// <summary>
        /// The names of the entries that the validation steps of the family's FBCInitializationImpl
        /// add to MSGInputs.IntermediateSuccessValue, in the order they add them.
        /// </summary>
        protected virtual string[] SuccessFlagNames
        {
            get { return new string[0]; }
        }

        protected virtual FBCInitializationImpl CreateFBCInitializationImpl(InstrumentHandle handle, IFirmwareData firmwareDef)
        {
            return new FBCInitializationImpl(handle, firmwareDef);
        }

        /// <summary>
        /// Runs the FBC initialization on the instruments given (a side without handle and firmware
        /// data is left out). A handle without a firmware protocol of its own uses firmwareProtocol.
        /// The microphone response overrides, when given, replace the front and rear responses that
        /// the aids measure.
        /// </summary>
        public void Run(InstrumentHandle leftInstrumentHandle, IFirmwareData leftFirmwareDefinition,
            InstrumentHandle rightInstrumentHandle, IFirmwareData rightFirmwareDefinition,
            IFirmwareProtocol firmwareProtocol,
            double[] frontMicResponseOverride = null, double[] rearMicResponseOverride = null)
        {
            m_CancelEvent.Reset();
            m_Instruments.Clear();
            bool initialValuesCaptured = false;
            try
            {
                if (firmwareProtocol == null)
                {
                    throw new FBCInitInputInvalidException("IFirmwareProtocol Handle is null");
                }
                AddInstrument("Left", leftInstrumentHandle, leftFirmwareDefinition, firmwareProtocol);
                AddInstrument("Right", rightInstrumentHandle, rightFirmwareDefinition, firmwareProtocol);
                if (m_Instruments.Count == 0)
                {
                    throw new FBCInitInputInvalidException("No instrument given for the FBC initialization");
                }

                foreach (FBCInitializationImpl impl in m_Instruments)
                {
                    PublishProgressEvent(FBCInitProgressIDs.InitializingAid, impl);
                    impl.ReadNoiseLevel();
                }
                initialValuesCaptured = true;
                CheckForCancel();

                foreach (FBCInitializationImpl impl in m_Instruments)
                {
                    impl.LoadFirmwareObjectFile(FirmwareConfigLoader.GetFWDefFile(impl.FirmwareFilename));
                    impl.ModifyRAMActiveMemoryParameters();
                    impl.UpdateFBCInitSecondAttemptFlag(false);
                    impl.WriteGlobalParamsRegion(false, false);
                    impl.MuteTheAid();
                }
                CheckForCancel();

                int retries = 0;
                bool finished = false;
                while (!finished)
                {
                    foreach (FBCInitializationImpl impl in m_Instruments)
                    {
                        PublishProgressEvent(FBCInitProgressIDs.PerformingFBCInitialization, impl);
                        impl.DownloadFBCInitProgram();
                        impl.StartFBCInitialization();
                    }

                    WaitForCalculations();

                    foreach (FBCInitializationImpl impl in m_Instruments)
                    {
                        impl.VerifyAidsAreIdle();
                        CheckForCancel();
                    }

                    foreach (FBCInitializationImpl impl in m_Instruments)
                    {
                        PublishProgressEvent(FBCInitProgressIDs.ReadingFBCInitResults, impl);
                        if (frontMicResponseOverride != null)
                        {
                            impl.MSGInputs.MeasuredFrontDipoleResponse = frontMicResponseOverride;
                        }
                        if (rearMicResponseOverride != null)
                        {
                            impl.MSGInputs.MeasuredRearDipoleResponse = rearMicResponseOverride;
                        }
                        impl.ReadCalculationResult(true);
                    }

                    bool allValid = true;
                    foreach (FBCInitializationImpl impl in m_Instruments)
                    {
                        PublishProgressEvent(FBCInitProgressIDs.GeneratingFBCInitFilter, impl);
                        impl.PerformFBCDataValidation();
                        LogSuccessFlags(impl);
                        allValid &= impl.FBCCalculationsValid();
                    }

                    if (allValid)
                    {
                        m_Instruments.ForEach(SaveResults);
                        finished = true;
                    }
                    else if (retries < NumberOfRetries)
                    {
                        retries++;
                        Log.Info("FBCInit::Run - FBC Init failed, retry " + retries.ToString(CultureInfo.InvariantCulture) + " with a raised noise level");
                        foreach (FBCInitializationImpl impl in m_Instruments)
                        {
                            impl.PrepareForRetry(retries);
                            impl.UpdateFBCInitSecondAttemptFlag(true);
                            impl.IncrementNoiseLevel(NoiseLevelIncrement);
                            impl.WriteGlobalParamsRegion(false, false);
                        }
                    }
                    else
                    {
                        Log.Info("FBCInit::Run - FBC Init retries exhausted");
                        foreach (FBCInitializationImpl impl in m_Instruments)
                        {
                            if (impl.FBCCalculationsValid())
                            {
                                SaveResults(impl);
                            }
                            else
                            {
                                impl.ResetParameters();
                            }
                        }
                        finished = true;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("The FBC Initialization process has encountered the following exception - ", e);
                throw;
            }
            finally
            {
                if (initialValuesCaptured)
                {
                    foreach (FBCInitializationImpl impl in m_Instruments)
                    {
                        impl.ResetNoiseLevel();
                        impl.WriteGlobalParamsRegion(true, false);
                        impl.UnMuteTheAid();
                    }
                }
            }
        }

        /// <summary>
        /// Asks a running Run to stop at its next check or while it waits for the calculations.
        /// </summary>
        public void CancelOperation()
        {
            m_CancelEvent.Set();
            Log.Info("FBCInit::CancelOperation - FBC Init operation is being cancelled");
        }

        private void AddInstrument(string side, InstrumentHandle handle, IFirmwareData firmwareData, IFirmwareProtocol firmwareProtocol)
        {
            if (handle == null && firmwareData == null)
            {
                return;
            }
            if (handle == null || firmwareData == null)
            {
                throw new FBCInitInputInvalidException(side + " InstrumentHandle or FirmwareDefinition Handle is null");
            }
            if (firmwareData.FirmwareSpecification.MaxStableGainCalculations == null ||
                string.IsNullOrEmpty(firmwareData.FirmwareSpecification.FirmwareConfigFileEntry.FirmwareFilename))
            {
                throw new FBCInitFirmConfigInvalidException(side + " Aid firmware config entry does not support FBC Initialization");
            }
            if (handle.FirmwareProtocol == null)
            {
                handle.FirmwareProtocol = firmwareProtocol;
            }
            m_Instruments.Add(CreateFBCInitializationImpl(handle, firmwareData));
        }

        private void SaveResults(FBCInitializationImpl impl)
        {
            PublishProgressEvent(FBCInitProgressIDs.SavingFBCInitFilter, impl);
            impl.SaveMSGInputsResults();
            impl.SaveFBCInitResults();
        }

        /// <summary>
        /// Waits the calculation time of the slowest aid (directional aids take longer).
        /// </summary>
        private void WaitForCalculations()
        {
            TimeSpan wait = TimeSpan.Zero;
            foreach (FBCInitializationImpl impl in m_Instruments)
            {
                TimeSpan delay = impl.AidTypeIsDirectional() ? m_DirectionalDeviceDelay : m_OmniDeviceDelay;
                if (delay > wait)
                {
                    wait = delay;
                }
            }
            if (m_CancelEvent.WaitOne(wait, false))
            {
                m_Instruments.ForEach(impl => impl.StopFBCInitialization());
                throw new FBCInitCancelException("FBC Init process cancelled");
            }
        }

        private void CheckForCancel()
        {
            if (m_CancelEvent.WaitOne(TimeSpan.Zero, false))
            {
                throw new FBCInitCancelException("FBC Init process cancelled");
            }
        }

        private void LogSuccessFlags(FBCInitializationImpl impl)
        {
            List<bool> flags = impl.MSGInputs.IntermediateSuccessValue;
            if (flags == null)
            {
                return;
            }
            string[] names = SuccessFlagNames;
            for (int i = 0; i < flags.Count; i++)
            {
                string name = i < names.Length ? names[i] : "Validation " + i.ToString(CultureInfo.InvariantCulture);
                Log.Info("FBCInit - Channel " + impl.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) +
                         " - " + name + ": " + flags[i].ToString(CultureInfo.InvariantCulture));
            }
        }

        private void PublishProgressEvent(FBCInitProgressIDs progressID, FBCInitializationImpl impl)
        {
            FBCInitProgressEventHandler handler = ProgressEvent;
            if (handler != null)
            {
                handler(this, new FBCInitProgressEventArgs(progressID, impl.InstrumentHandle.ProgrammerChannel));
            }
        }
    }
}
