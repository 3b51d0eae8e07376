/*
 * Runs a feedback-canceller initialization on a connected instrument and turns the measurements
 * into stored filters and stable-gain curves. The public methods cover the steps of a run. A
 * caller loads an object file and downloads it with the DSP stopped, mutes output, starts the
 * loaded sub-program and waits for the instrument to go idle. ReadCalculationResult then gathers
 * live RAM and calibration values into MSGInputs, PerformFBCDataValidation hands them to the
 * firmware specification's calculator to fill MSGResults, and SaveFBCInitResults writes filters,
 * flags and curves back to the instrument. Every step shares m_FirmwareData as the local image of
 * instrument memory: reads refresh it, parameter wrappers edit it and writes push named regions
 * back. ResetParameters puts a previous initialization back to defaults.
 */
namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra
{
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Data;
    using Zenrovio.Hia.Engineering.Firmware.Interfaces;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
    using Zenrovio.Hia.HardwareProgrammer;
    using Zenrovio.Hia.Engineering.IO;

    /// <summary>
    /// Holds one initialization session for one instrument handle and one firmware data object. The
    /// methods share the loaded object file, the saved noise level, the mute state and the MSG
    /// inputs and results kept in fields. MSGInputs is filled in place, so fields one call does not
    /// assign keep values from an earlier call on the same instance.
    /// </summary>
    [System.Reflection.ObfuscationAttribute(ApplyToMembers = false, Exclude = true)]
    public class FBCInitializationImpl
    {
        public const bool Write_Debug_Files = false;

        /// <summary>
        /// Only presizes the sample lists; they grow past 320 if live RAM defines more entries.
        /// </summary>
        private const int c_NumberOfSamples = 320;
        /// <summary>
        /// Sizes the calibration arrays and the gain vector; a calibration parameter with a channel
        /// of 16 or more would index past them.
        /// </summary>
        private const int c_NumberOfChannels = 16;
        /// <summary>
        /// Row indexes into MSGResults.SubBandFilters: row 0 feeds the FBCS1I filter and row 1 the
        /// FBCBV2 filter.
        /// </summary>
        private const int c_OmniVectorIndex = 0;
        private const int c_DirectionalVectorIndex = 1;
        /// <summary>
        /// Number of sub-band channels SaveStaticFilters tries, 0 through 95; channels whose
        /// wrapper comes back null are skipped.
        /// </summary>
        private const int c_SubbandChannelMax = 96;
        private const double c_FBCInitializationComplete = 1.0;
        private const double c_FBCInitializationAttempted = 1.0;
        /// <summary>
        /// The three aid types are compared with ADPUseDirectionality by exact equality, so any
        /// other value, such as 0, matches none of them.
        /// </summary>
        private const double c_AidTypeOmni = 1.0;
        private const double c_AidTypeDirectional = 2.0;
        private const double c_AidTypeDirectionalOnly = 3.0;
        /// <summary>
        /// Values for ADPEnableIFBD; IFBDEstEnabled treats only exactly 1.0 as on.
        /// </summary>
        private const double c_IFBD_Enabled = 1.0;
        private const double c_IFBD_Disabled = 0.0;

        /// <summary>
        /// Baseline captured by ReadNoiseLevel; IncrementNoiseLevel and ResetNoiseLevel both work
        /// from it, not from the parameter's current value.
        /// </summary>
        private double m_NoiseLevel;
        /// <summary>
        /// Extra wait and poll period that VerifyAidsAreIdle passes to WaitForNotBusy.
        /// </summary>
        private TimeSpan m_AdditionalProcessingTime = TimeSpan.FromSeconds(5);
        private TimeSpan m_PollingInterval = new TimeSpan(0, 0, 0, 0, 500); // 500 ms
        /// <summary>
        /// Set by LoadFirmwareObjectFile; DownloadFBCInitProgram and StartFBCInitialization
        /// dereference it, so loading must come first.
        /// </summary>
        private CFXObjectFile m_ObjectFile;
        /// <summary>
        /// True when output was already muted before MuteTheAid ran, so UnMuteTheAid leaves a mute
        /// it did not cause in place.
        /// </summary>
        private bool m_Muted;
        private InstrumentHandle m_InstrumentHandle;
        /// <summary>
        /// Copied into MSGInputs.nBulkDelay by the read methods; a caller sets it through
        /// BulkDelay.
        /// </summary>
        private uint m_BulkDelay;
        protected IFirmwareData m_FirmwareData;
        private MaxStableGainResults m_MSGResults;
        private MaxStableGainInputs m_MSGInputs;
        private List<int> m_MSGFrequencies;
        /// <summary>
        /// Handed to the calculator in PerformFBCDataValidation and later stored in MSGData by
        /// SaveMSGCurvesData.
        /// </summary>
        private FBCDiagnosticData diagnosticsData;

        /// <summary>
        /// Sentinel value: while TapToUpdate equals 100, the read methods derive nTapToUpdate from
        /// firmware data instead, so a caller cannot request a literal 100.
        /// </summary>
        private const uint DEFAULT_TapToUpdate = 100;

        private uint m_TapToUpdate = DEFAULT_TapToUpdate;

        #region Constructors

        /// <summary>
        /// MSGInputs starts as an empty object that each read call fills in place, while MSGResults
        /// stays null until PerformFBCDataValidation assigns it.
        /// </summary>
        public FBCInitializationImpl(InstrumentHandle instrumentHandle, IFirmwareData firmwareDefinition)
        {
            m_InstrumentHandle = instrumentHandle;
            m_FirmwareData = firmwareDefinition;
            m_MSGResults = null;
            m_MSGInputs = new MaxStableGainInputs();

            diagnosticsData = new FBCDiagnosticData();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Starts the DSP only when the programmer channel reports it as not enabled. It is the
        /// counterpart of DownloadFBCInitProgram, which stops the DSP before writing program
        /// memory.
        /// </summary>
        public void RestartDSP()
        {
            bool dspRunning = FirmwareProtocol.GetStatus(InstrumentHandle.ProgrammerChannel, InstrumentStatus.DSPEnabled);
            if (dspRunning == false)
            {
                FirmwareProtocol.StartDSP();
            }
        }

        /// <summary>
        /// Pushes the local acoustic parameter block to the instrument with the caller's commit and
        /// verify choices, then calls RefreshActive after the write.
        /// </summary>
        public void WriteGlobalParamsRegion(bool commit, bool verify)
        {
            FirmwareProtocol.Write(InstrumentHandle, m_FirmwareData, MemoryTypeID.AcousticParametersRAM, commit, verify, false);
            FirmwareCommands.RefreshActive();
        }

        /// <summary>
        /// Snapshots the noise level for later restore; when the parameter is missing, the previous
        /// snapshot (initially 0) is kept.
        /// </summary>
        public void ReadNoiseLevel()
        {
            if (NoiseLevelSetting != null)
            {
                m_NoiseLevel = NoiseLevelSetting.Value;
            }
        }

        public void ResetNoiseLevel()
        {
            if (NoiseLevelSetting != null)
            {
                NoiseLevelSetting.Value = m_NoiseLevel;
            }
        }

        /// <summary>
        /// Sets the parameter to the saved baseline plus the increment while that sum is below 0,
        /// and to the parameter's maximum otherwise. Example: a baseline of -30 with an increment
        /// of 6 gives -24, while -4 with 6 gives the maximum. Repeated calls do not accumulate,
        /// because each one starts from m_NoiseLevel.
        /// </summary>
        public void IncrementNoiseLevel(double increment)
        {
            if (NoiseLevelSetting != null)
            {
                if ((m_NoiseLevel + increment) < 0)
                {
                    NoiseLevelSetting.Value = m_NoiseLevel + increment;
                }
                else
                {
                    NoiseLevelSetting.Value = NoiseLevelSetting.MaxValue;
                }
            }
        }

        /// <summary>
        /// Parses the object file; its range collection and sub-program entry point are used by the
        /// download and start steps.
        /// </summary>
        public void LoadFirmwareObjectFile(string path)
        {
            m_ObjectFile = new CFXObjectFile(path);
            m_ObjectFile.Load();
        }

        /// <summary>
        /// Stops the DSP, then for each object-file range copies the words into the local memory
        /// block of that memory type and writes just that range to the instrument. It is virtual,
        /// so a subclass can replace the download.
        /// </summary>
        public virtual void DownloadFBCInitProgram()
        {
            FirmwareProtocol.StopDSP();
            for (int idx = 0; idx < m_ObjectFile.RangeCollection.Count; ++idx)
            {
                ObjectFileRange objFileRange = m_ObjectFile.RangeCollection[idx];
                IMemoryBlockData memBlockData = this.m_FirmwareData.MemoryBlockCollection.CreateOrFind(objFileRange.MemoryTypeID);
                // Object-file addresses are instrument addresses, and subtracting the block's base
                // gives the offset into the local block: a start of 0x1240 with a base of 0x1000
                // gives offset 0x240.
                uint address = objFileRange.StartAddress - memBlockData.MemoryBlockSpecification.BaseInstrumentAddress;

                MemoryRange memRange = new MemoryRange();
                memRange.MemoryTypeID = objFileRange.Range.MemoryTypeID;
                memRange.Length       = objFileRange.Range.Length;
                // StartAddress takes the offset before the word loop advances address, so the
                // written range begins at its first word.
                memRange.StartAddress = address;

                for (int wordIdx = 0; wordIdx < objFileRange.LengthInWords; ++wordIdx)
                {
                    memBlockData.Data(address++, objFileRange.Data[wordIdx]);
                }
                // Sends this range only after its words are in the local copy, because the write
                // takes its data from m_FirmwareData.
                FirmwareProtocol.Write(this.InstrumentHandle, m_FirmwareData, memRange, true);
            }
        }

        /// <summary>
        /// Reads the mute flag first and sends a mute only when output is not already muted,
        /// recording which case applied in m_Muted.
        /// </summary>
        public void MuteTheAid()
        {
            if (!FirmwareCommands.ReadStatusFlag(FirmwareStatusFlag.MuteStatus))
            {
                m_Muted = false;
                FirmwareCommands.MuteOutput(true);
            }
            else
            {
                m_Muted = true;
            }
        }

        /// <summary>
        /// Unmutes only if MuteTheAid found the output unmuted. m_Muted starts false, so calling
        /// this without MuteTheAid sends an unmute. RefreshActive runs in both cases.
        /// </summary>
        public void UnMuteTheAid()
        {
            if (m_Muted == false)
            {
                FirmwareCommands.MuteOutput(false);
            }
            FirmwareCommands.RefreshActive();
        }

        /// <summary>
        /// Runs the sub-program from the entry point of the loaded object file.
        /// </summary>
        public void StartFBCInitialization()
        {
            FirmwareProtocol.ExecuteSubProgram(m_ObjectFile.SubProgramEntryPoint);
        }

        public void StopFBCInitialization()
        {
            FirmwareCommands.AbortFBCInitialization();
        }

        /// <summary>
        /// Blocks until the instrument reports not busy, allowing 5 seconds extra and polling every
        /// 500 ms.
        /// </summary>
        public void VerifyAidsAreIdle()
        {
            FirmwareCommands.WaitForNotBusy(m_AdditionalProcessingTime, m_PollingInterval);
        }

        /// <summary>
        /// True only when the local ADPUseDirectionality value equals 2; it reads m_FirmwareData as
        /// it stands, with no instrument read.
        /// </summary>
        public bool AidTypeIsDirectional()
        {
            bool bAidTypeIsDirectional = false;

            double paramValue = 1.0;

            paramValue = m_FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.AcousticParametersRAM, ParamIdentifier.ADPUseDirectionality, 0);

            if (paramValue == c_AidTypeDirectional)
            {
                bAidTypeIsDirectional = true;
            }

            return bAidTypeIsDirectional;
        }

        /// <summary>
        /// True only when the local ADPUseDirectionality value equals 1.
        /// </summary>
        public bool AidTypeIsOmni()
        {
            bool bAidTypeIsOmni = false;

            double paramValue = 2.0;

            paramValue = m_FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.AcousticParametersRAM, ParamIdentifier.ADPUseDirectionality, 0);

            if (paramValue == c_AidTypeOmni)
            {
                bAidTypeIsOmni = true;
            }

            return bAidTypeIsOmni;
        }

        /// <summary>
        /// True only when the local ADPUseDirectionality value equals 3, so this and the two tests
        /// above can never all be true at once.
        /// </summary>
        public bool AidTypeIsDirectionalOnly()
        {
            bool bAidTypeIsDirectionalOnly = false;

            double paramValue = 1.0;

            paramValue = m_FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.AcousticParametersRAM, ParamIdentifier.ADPUseDirectionality, 0);

            if (paramValue == c_AidTypeDirectionalOnly)
            {
                bAidTypeIsDirectionalOnly = true;
            }

            return bAidTypeIsDirectionalOnly;
        }

        /// <summary>
        /// Decides from whether the directional region defines ADPUseHFDirectionality, not from its
        /// value, so it can be true together with any of the three type tests.
        /// </summary>
        public bool AidTypeIsHighFrequencyDirectional()
        {
            // Applies only to Element2018
            return m_FirmwareData.GetParamDefinition(MemoryTypeID.DirectionalParametersRAM, ParamIdentifier.ADPUseHFDirectionality, 0) != null;
        }

        /// <summary>
        /// Delegates entirely to the time-domain builder, so GTF settings 1 and 0 produce identical
        /// inputs.
        /// </summary>
        private void ReadCalculationResult_AAD(bool bReadRcvMicCalData)
        {
            ReadCalculationResult_TD_Dir(bReadRcvMicCalData);
        }

        /// <summary>
        /// Builds MSGInputs for the omni and directional microphone path. It refreshes live model
        /// RAM, sorts its values into stimulus, omni and directional lists, reads beamformer data
        /// when that region is defined, scales the responses by their normalization exponents, and
        /// adds calibration, bulk delay and tap settings.
        /// </summary>
        private void ReadCalculationResult_TD_Dir(bool bReadRcvMicCalData)
        {
            List<double> OmniMics   = new List<double>(c_NumberOfSamples);
            List<double> DirMics    = new List<double>(c_NumberOfSamples);
            List<double> Stimulus   = new List<double>(c_NumberOfSamples);
            // MaxValue marks a normalization that was not found; Math.Pow(2, -MaxValue) underflows
            // to 0, so responses without a normalization entry scale to zero.
            double OmniMicQ         = double.MaxValue;
            double DirMicQ          = double.MaxValue;

            double[] OutputCalib    = new double[c_NumberOfChannels];
            double[] MicFrqResp     = new double[c_NumberOfChannels];

            double[] SteeringVector = new double[32];
            double[] GainCompVector = new double[c_NumberOfChannels];
            double   fltBetaInit    = 0.0;
            double   fltSampleShift = 0.0;

            FirmwareProtocol.Read(this.InstrumentHandle, m_FirmwareData, MemoryTypeID.ModelIOLiveRAM, false);
            IParameterCollection collection = m_FirmwareData.GetParameterCollection(MemoryTypeID.ModelIOLiveRAM);
            // Values are appended in ParameterDefinitionList order, so the sample order in each
            // array follows the definition order; each case pair maps either of two identifiers to
            // the same list.
            foreach (IParamDefinition paramDef in collection.ParameterDefinitionList)
            {
                double value = m_FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.ModelIOLiveRAM, paramDef.ParameterIdentifier, (int)paramDef.Channel);
                switch (paramDef.ParameterIdentifier)
                {
                    case ParamIdentifier.BiquadInput:
                        Stimulus.Add(value);
                        break;
                    case ParamIdentifier.BiquadOutput:
                    case ParamIdentifier.MicFbPredictionOutput:
                        OmniMics.Add(value);
                        break;
                    case ParamIdentifier.MicFb1Output:
                    case ParamIdentifier.MicFb2PredictionOutput:
                        DirMics.Add(value);
                        break;
                    case ParamIdentifier.Normalization:
                    case ParamIdentifier.MicFbPredictionNormalization:
                        OmniMicQ = value;
                        break;
                    case ParamIdentifier.Normalization2:
                    case ParamIdentifier.MicFb2PredictionNormalization:
                        DirMicQ = value;
                        break;
                }
            }

            collection = m_FirmwareData.GetParameterCollection(MemoryTypeID.BeamFormerParameters);

            // Without a beamformer region both vectors become null and the steering, gain and beta
            // fields of MSGInputs are not assigned, so they keep whatever an earlier call stored.
            if (collection == null)
            {
                SteeringVector = null;
                GainCompVector = null;
            }
            else
            {
                FirmwareProtocol.Read(this.InstrumentHandle, m_FirmwareData, MemoryTypeID.BeamFormerParameters, false);
                // If the region exists but lacks BFIBetaVector, the zero-filled vectors and a beta
                // of 0 are still assigned further down.
                if (m_FirmwareData.ParamExists(MemoryTypeID.BeamFormerParameters, ParamIdentifier.BFIBetaVector, 0))
                {
                    for (int i = 0; i < 32; i++)
                    {
                        SteeringVector[i] = m_FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.BeamFormerParameters, ParamIdentifier.BFIBetaVector, i);
                    }
                    for (int i = 0; i < c_NumberOfChannels; i++)
                    {
                        GainCompVector[i] = m_FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.BeamFormerParameters, ParamIdentifier.BFIAGC_POSTATT, i);
                    }
                    fltSampleShift = m_FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.BeamFormerParameters, ParamIdentifier.BFI_DL, 0);
                    // Each sample of delay adds 6.02 dB, a factor of two in amplitude: a BFI_DL of
                    // 2 raises every gain entry by 12.04 dB.
                    for (int i = 0; i < GainCompVector.Length; i++)
                        GainCompVector[i] = GainCompVector[i] + 6.02 * fltSampleShift;
                    fltBetaInit = m_FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.BeamFormerParameters, ParamIdentifier.BFI_betaInit, 0);
                }
            }

            // Turns the fixed-point exponent into a scale factor: an exponent of 3 gives 2^-3 =
            // 0.125, so a raw sample of 800 becomes 100.
            double omnimicQ = Math.Pow(2.0, -OmniMicQ);
            for (int i=0; i<OmniMics.Count; i++)
                OmniMics[i] *= omnimicQ;

            double dirmicQ = Math.Pow(2.0, -DirMicQ);
            for (int i = 0; i < DirMics.Count; i++)
                DirMics[i] *= dirmicQ;

            // Fills both calibration arrays by channel; entries with no matching parameter stay 0.
            ReadReceiverAndMicrophoneCalibrationData(bReadRcvMicCalData, ref OutputCalib, ref MicFrqResp);

            // NoiseLevelSetting is used without a null check here, so the acoustic noise-level
            // parameter must be defined for this path.
            MSGInputs.StimulusLeveldBFS                       = NoiseLevelSetting.Value;
            MSGInputs.OutputCalibrationdB                     = OutputCalib;
            MSGInputs.MicrophoneFrequencyResponseCalibrationdB = MicFrqResp;
            MSGInputs.nBulkDelay                              = BulkDelay;
            // A TapToUpdate still at the sentinel takes 2 or 3 from GetTapToUpdateValue; any other
            // value is passed through unchanged.
            if(TapToUpdate == DEFAULT_TapToUpdate)
            {
                MSGInputs.nTapToUpdate                        = this.GetTapToUpdateValue();
            }
            else
            {
                MSGInputs.nTapToUpdate                        = TapToUpdate;
            }
            MSGInputs.MeasuredOmniResponse                    = OmniMics.ToArray();
            MSGInputs.MeasuredDirResponse                     = DirMics.ToArray();
            MSGInputs.Stimulus                                = Stimulus.ToArray();

            if (SteeringVector != null)
            {
                MSGInputs.SteeringVector = SteeringVector;
                MSGInputs.GainCompVector = GainCompVector;
                MSGInputs.BetaInit       = fltBetaInit;
            }
        }


        /// <summary>
        /// Extract Live RAM values from the instrument to build input set for jmaCalcCurvesFilterBD
        /// </summary>
        private void ReadCalculationResult_JMA(bool bReadRcvMicCalData)
        {
            // Follows the same flow as the time-domain builder, but with three microphone lists
            // (omni, front dipole and rear dipole) plus downsampler weights scaled by a
            // power-of-two shift. No beamformer data is read, and the weight region comes from
            // local data with no instrument read.
            IParameterCollection collection = null;

            List<double> OmniMics = new List<double>(c_NumberOfSamples);
            List<double> FrontDipoleMics = new List<double>(c_NumberOfSamples);
            List<double> RearDipoleMics = new List<double>(c_NumberOfSamples);
            List<double> Stimulus = new List<double>(c_NumberOfSamples);

            List<double> JMA_Omni_Weights = new List<double>(c_NumberOfChannels);
            List<double> JMA_Front_Dipole_Weights = new List<double>(32);
            List<double> JMA_Rear_Dipole_Weights = new List<double>(32);

            double OmniMicQ = double.MaxValue;
            double FrontDipoleMicQ = double.MaxValue;
            double RearDipoleMicQ = double.MaxValue;
            double[] OutputCalib = new double[c_NumberOfChannels];
            double[] MicFrqResp = new double[c_NumberOfChannels];

            collection = m_FirmwareData.GetParameterCollection(MemoryTypeID.ModelIOLiveRAM);
            FirmwareProtocol.Read(this.InstrumentHandle, m_FirmwareData, MemoryTypeID.ModelIOLiveRAM, false);
            foreach (IParamDefinition paramDef in collection.ParameterDefinitionList)
            {
                double value = m_FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.ModelIOLiveRAM, paramDef.ParameterIdentifier, (int)paramDef.Channel);
                switch (paramDef.ParameterIdentifier)
                {
                    case ParamIdentifier.BiquadInput:
                        Stimulus.Add(value);
                        break;
                    case ParamIdentifier.BiquadOutput:
                    case ParamIdentifier.MicFbPredictionOutput:
                        OmniMics.Add(value);
                        break;
                    case ParamIdentifier.OmniMicDownsampledOutput:
                    case ParamIdentifier.MicFb2PredictionOutput:
                        FrontDipoleMics.Add(value);
                        break;
                    case ParamIdentifier.RearMicDownsampledOutput:
                    case ParamIdentifier.MicFb3PredictionOutput:
                        RearDipoleMics.Add(value);
                        break;
                    case ParamIdentifier.Normalization:
                    case ParamIdentifier.MicFbPredictionNormalization:
                        {
                            OmniMicQ = value;
                        }
                        break;
                    case ParamIdentifier.OmniMicDownsampledNorm:
                    case ParamIdentifier.MicFb2PredictionNormalization:
                        FrontDipoleMicQ = value;
                        break;
                    case ParamIdentifier.RearMicDownsampledNorm:
                    case ParamIdentifier.MicFb3PredictionNormalization:
                        RearDipoleMicQ = value;
                        break;
                }
            }

            // Uses the same exponent scaling as the time-domain path; a missing normalization
            // leaves MaxValue, which scales the list to 0.
            double QBits = Math.Pow(2.0, -OmniMicQ);

            for (int i = 0; i < OmniMics.Count; i++)
                OmniMics[i] *= QBits;

            double FrontMicQBits = Math.Pow(2.0, -FrontDipoleMicQ);
            double RearMicQBits = Math.Pow(2.0, -RearDipoleMicQ);

            // Scales front and rear lists in one loop bounded by the front count, so both must
            // hold the same number of samples.
            for (int i = 0; i < FrontDipoleMics.Count; i++)
            {
                FrontDipoleMics[i] *= FrontMicQBits;
                RearDipoleMics[i] *= RearMicQBits;
            }

            ReadReceiverAndMicrophoneCalibrationData(bReadRcvMicCalData, ref OutputCalib, ref MicFrqResp);

            MSGInputs.StimulusLeveldBFS = NoiseLevelSetting.Value;
            MSGInputs.OutputCalibrationdB = OutputCalib;
            MSGInputs.MicrophoneFrequencyResponseCalibrationdB = MicFrqResp;
            MSGInputs.nBulkDelay = BulkDelay;
            if(TapToUpdate == DEFAULT_TapToUpdate)
            {
                MSGInputs.nTapToUpdate = this.GetTapToUpdateValue();
            }
            else
            {
                MSGInputs.nTapToUpdate = TapToUpdate;
            }

            // The downsampler weight region must be defined; its values are taken from
            // m_FirmwareData as they stand.
            collection = m_FirmwareData.GetParameterCollection(MemoryTypeID.DownsamplerWeightings);

            // Stays 1 when no ADPDataShift entry exists, leaving the weights unscaled.
            double adpDataShift = 1.0;
            foreach (IParamDefinition paramDef in collection.ParameterDefinitionList)
            {
                double value = m_FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.DownsamplerWeightings, paramDef.ParameterIdentifier, (int)paramDef.Channel);
                switch (paramDef.ParameterIdentifier)
                {
                    case ParamIdentifier.JMA_Omni_Weigths:
                        JMA_Omni_Weights.Add(value);
                        break;
                    case ParamIdentifier.JMA_Force_Omni_Weigths:
                        JMA_Front_Dipole_Weights.Add(value);
                        break;
                    case ParamIdentifier.JMA_Force_Dipole_Weigths:
                        JMA_Rear_Dipole_Weights.Add(value);
                        break;
                    case ParamIdentifier.ADPDataShift:
                        // Converts a dB shift into whole powers of two: 13 / 6.02 = 2.16, floored
                        // to 2, gives a factor of 4, while -3 gives -0.50, floored to -1, a factor
                        // of 0.5.
                        adpDataShift = value;
                        adpDataShift /= 6.02;
                        adpDataShift = Math.Floor(adpDataShift);
                        adpDataShift = Math.Pow(2.0, adpDataShift);
                        break;

                }
            }

            MSGInputs.MeasuredOmniResponse = OmniMics.ToArray();
            MSGInputs.MeasuredFrontDipoleResponse = FrontDipoleMics.ToArray();
            MSGInputs.MeasuredRearDipoleResponse = RearDipoleMics.ToArray();
            MSGInputs.Stimulus = Stimulus.ToArray();
            MSGInputs.JMA_Omni_Weights = JMA_Omni_Weights.ToArray();
            MSGInputs.JMA_Front_Dipole_Weights = JMA_Front_Dipole_Weights.ToArray();
            MSGInputs.JMA_Rear_Dipole_Weights = JMA_Rear_Dipole_Weights.ToArray();

            // Scales the first 32 entries of each weight array in place, so each array must hold
            // at least 32 values.
            for (int i = 0; i < 32; i++)
            {
                MSGInputs.JMA_Omni_Weights[i] *= adpDataShift;
                MSGInputs.JMA_Front_Dipole_Weights[i] *= adpDataShift;
                MSGInputs.JMA_Rear_Dipole_Weights[i] *= adpDataShift;
            }
        }


        /// <summary>
        /// Chooses the input builder from the translation-element region. No region gives 0; a
        /// region without a GTFPostFilterOnOFF definition gives 1; otherwise the value read from
        /// the instrument decides. Then 1 takes the AAD path, 2 the JMA path, and 0 or any other
        /// value the time-domain path, so a GTFPostFilterOnOFF of 2 selects
        /// ReadCalculationResult_JMA.
        /// </summary>
        public virtual void ReadCalculationResult(bool bReadRcvMicCalData)
        {
            int useGTF = 0;
            IParameterCollection collection = null;

            useGTF = 0;

            collection = m_FirmwareData.GetParameterCollection(MemoryTypeID.TranslationElementFbcRAM);
            if (collection != null)
            {
                useGTF = 1;
                FirmwareProtocol.Read(this.InstrumentHandle, m_FirmwareData, MemoryTypeID.TranslationElementFbcRAM, false);
                IParamDefinition paramDef = m_FirmwareData.GetParamDefinition(MemoryTypeID.TranslationElementFbcRAM, ParamIdentifier.GTFPostFilterOnOFF, 0);
                if (paramDef != null)
                {
                    // The cast truncates toward zero, so a stored 2.7 would count as 2.
                    useGTF = (int)m_FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.TranslationElementFbcRAM, ParamIdentifier.GTFPostFilterOnOFF, 0);
                }
            }

            switch (useGTF)
            {
                case 1:
                    ReadCalculationResult_AAD(bReadRcvMicCalData);
                    break;
                case 2:
                    ReadCalculationResult_JMA(bReadRcvMicCalData);
                    break;
                case 0:
                default:
                    ReadCalculationResult_TD_Dir(bReadRcvMicCalData);
                    break;
            }
        }

        /// <summary>
        /// Apply MSG FBC data validation and calculation.
        /// Valid calculations will be downloaded on to the instrument.
        /// </summary>
        public void PerformFBCDataValidation()
        {
            // Needs a calculator that implements IFBCInitAndMSGCalculation; without one an
            // FBCInitErrorException is thrown before MSGResults changes.
            IFBCInitAndMSGCalculation fbcInitAndMSGCalc = m_FirmwareData.FirmwareSpecification.MaxStableGainCalculations as IFBCInitAndMSGCalculation;
            if (fbcInitAndMSGCalc == null)
            {
                throw new FBCInitErrorException("FBCInit::PerformFBCDataValidation - MaxStableGainCalculations not available.");
            }

            // Replaces MSGResults with a new result computed from the current MSGInputs, so a read
            // method must have filled the inputs first.
            MSGResults = fbcInitAndMSGCalc.GenerateCurvesFiltersAndBulkDelay(MSGInputs, diagnosticsData);
            
            double Q_Output = 1.0;

            // The curves are shifted only when both the region and its LiveOutputNormalizationExp
            // definition exist; otherwise they stay as calculated.
            IParameterCollection parameterCollection = m_FirmwareData.GetParameterCollection(MemoryTypeID.FunctionalAdjustmentsOnOffRAM);
            if (parameterCollection != null)
            {
                IParamDefinition paramDef = m_FirmwareData.GetParamDefinition(MemoryTypeID.FunctionalAdjustmentsOnOffRAM, ParamIdentifier.LiveOutputNormalizationExp, 0);
                if (paramDef != null)
                {
                    Q_Output = m_FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.FunctionalAdjustmentsOnOffRAM, ParamIdentifier.LiveOutputNormalizationExp, 0);
                    // The measured MSG Sweep (MSG.OffOmni, MSG.OnOmni, etc.) need to be adjusted to match what will be output from the device
                    for (int i = 0; i < MSGResults.FbcOffOmniCurve.Length; i++)
                    {
                        // Subtracts the exponent from every point, so a point of 40 with an
                        // exponent of 3 becomes 37. The On curve is indexed by the Off curve's
                        // length, so the two must have equal length.
                        MSGResults.FbcOffOmniCurve[i] -= Q_Output;
                        MSGResults.FbcOnOmniCurve[i] -= Q_Output;
                    }
                    for (int i = 0; i < MSGResults.FbcOffDirectionalCurve.Length; i++)
                    {
                        MSGResults.FbcOffDirectionalCurve[i] -= Q_Output;
                        MSGResults.FbcOnDirectionalCurve[i] -= Q_Output;
                    }
                    // Only the Off HF curve is null-checked, so the On HF curve must be present
                    // whenever the Off curve is.
                    if (MSGResults.FbcOffHFDirectionalCurve != null)
                    {
                        for (int i = 0; i < MSGResults.FbcOffHFDirectionalCurve.Length; i++)
                        {
                            MSGResults.FbcOffHFDirectionalCurve[i] -= Q_Output;
                            MSGResults.FbcOnHFDirectionalCurve[i] -= Q_Output;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks calculations to make sure they are valid and within given parameters.
        /// </summary>
        /// <returns>
        /// True if each value is a usable, false if any submitted value is not within parameter.  
        /// False values will consist of: Invalid Frequency, Minimum Threshold, Maximum Gain
        /// </returns>
        public bool FBCCalculationsValid()
        {
            // Only Invalid fails the check; any other validity value passes.
            if (MSGResults.Validity == MaxStableGainValidity.Invalid)
                return false;

            return true;
        }

        /// <summary>
        /// Save the MSG Inputs and Results to the FirmwareData.MSGData which will get to Session 
        /// </summary>
        public void SaveMSGInputsResults()
        {
            m_FirmwareData.MSGData.MaxStableGainResults = MSGResults;
            m_FirmwareData.MSGData.MaxStableGainInputs = MSGInputs;
        }

        /// <summary>
        /// Save the results for FBC Init to the aid
        /// </summary>
        public void SaveFBCInitResults()
        {
            // Clears the completion flag on the instrument before the filters are written and sets
            // it again only in SaveInitializationFlags, so a failure in between leaves the flag at
            // its default.
            ResetFBCInitCompleteFlag();

            SaveStaticFilters();

            SaveInitializationFlags();

            SaveMSGCurvesData();

            SaveMsgDataToEEPROM();
        }

        private void SaveMsgDataToEEPROM()
        {
            // Runs only when CreateOrFind yields a block for FBCParameters. The full calculated
            // curves are reduced to the MSGFrequencies points before being written.
            if (m_FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.FBCParameters) != null)
            {
                int i;
                List<int> index = new List<int>();
                
                // Frequencies are truncated to int before matching, so 1000.0 matches 1000. index
                // keeps FrequencyHz order, so slot i receives the i-th matching frequency as it
                // appears in the results. If fewer points match than MSGFrequencies holds,
                // index[i] goes out of range.
                for (i = 0; i < MSGResults.FrequencyHz.Length; i++)
                {
                    if (MSGFrequencies.Contains((int)MSGResults.FrequencyHz[i]))
                        index.Add(i);
                }

                for (i = 0; i < MSGFrequencies.Count; i++)
                {
                    m_FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FBCParameters, ParamIdentifier.MSGOffOmniCurve, i, MSGResults.FbcOffOmniCurve[index[i]]);
                    m_FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FBCParameters, ParamIdentifier.MSGOnOmniCurve, i, MSGResults.FbcOnOmniCurve[index[i]]);
                    m_FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FBCParameters, ParamIdentifier.MSGOffDirectionalCurve, i, MSGResults.FbcOffDirectionalCurve[index[i]]);
                    m_FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FBCParameters, ParamIdentifier.MSGOnDirectionalCurve, i, MSGResults.FbcOnDirectionalCurve[index[i]]);
                    // HF curves are written only when the results contain them and the region
                    // defines the parameter.
                    if (MSGResults.FbcOffHFDirectionalCurve != null && (m_FirmwareData.GetParamDefinition(MemoryTypeID.FBCParameters, ParamIdentifier.MSGOffHighFrequencyDirectionalCurve, 0) != null))
                    {
                        m_FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FBCParameters, ParamIdentifier.MSGOffHighFrequencyDirectionalCurve, i, MSGResults.FbcOffHFDirectionalCurve[index[i]]);
                    }
                    if (MSGResults.FbcOnHFDirectionalCurve != null && (m_FirmwareData.GetParamDefinition(MemoryTypeID.FBCParameters, ParamIdentifier.MSGOnHighFrequencyDirectionalCurve, 0) != null))
                    {
                        m_FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FBCParameters, ParamIdentifier.MSGOnHighFrequencyDirectionalCurve, i, MSGResults.FbcOnHFDirectionalCurve[index[i]]);
                    }
                }

                // Write updated MSG curves to the instrument
                if (FirmwareCommands.IsCommandSupported(FirmwareCommand.ReadWriteBlockVersion3))
                {
                    // With block-version-3 support the write passes false, true for its first two
                    // flags and BurnRAMBlock follows; without it the flags are true, false and no
                    // burn command is sent.
                    FirmwareProtocol.Write(InstrumentHandle, m_FirmwareData.MemoryBlockCollection, InstrumentHandle.GetLiveInstrumentMemoryBlocks(m_FirmwareData), MemoryTypeID.FBCParameters, m_FirmwareData.FirmwareSpecification.RamEepromSpecification, false, true, true);
                    FirmwareCommands.BurnRAMBlock(MemoryTypeID.FBCParameters);
                }
                else
                {
                    FirmwareProtocol.Write(InstrumentHandle, m_FirmwareData.MemoryBlockCollection, InstrumentHandle.GetLiveInstrumentMemoryBlocks(m_FirmwareData), MemoryTypeID.FBCParameters, m_FirmwareData.FirmwareSpecification.RamEepromSpecification, true, false, true);
                }
            }
        }

        private void SaveInitializationFlags()
        {
            // Marks initialization complete in local data; parameters the firmware lacks are
            // skipped.
            ParameterWrapper param = ParameterWrapper.Create(m_FirmwareData.ParameterValues, MemoryTypeID.AcousticParametersRAM, ParamIdentifier.ADPFBCOnOFF, 0);
            if (param != null)
            {
                param.Value = c_FBCInitializationComplete;
            }

            // IFBD is switched off only when it is currently on at exactly 1.0.
            if (IFBDEstEnabled())
            {
                param = ParameterWrapper.Create(m_FirmwareData.ParameterValues, MemoryTypeID.AcousticParametersRAM, ParamIdentifier.ADPEnableIFBD, 0);
                if (param != null)
                {
                    param.Value = c_IFBD_Disabled;
                }
            }

            param = ParameterWrapper.Create(m_FirmwareData.ParameterValues, MemoryTypeID.AcousticParametersRAM, ParamIdentifier.ADPFBCInitSecondAttemptFlag, 0);
            if (param != null)
            {
                param.Value = c_FBCInitializationAttempted;
            }

            // When BurnRAMBlock is available, the write passes false for the position
            // WriteGlobalParamsRegion uses as commit, and the explicit burn follows; otherwise the
            // write itself commits.
            if (FirmwareCommands.IsCommandSupported(FirmwareCommand.BurnRAMBlock))
            {
                FirmwareProtocol.Write(InstrumentHandle, m_FirmwareData, MemoryTypeID.AcousticParametersRAM, false, true, false);
                FirmwareCommands.BurnRAMBlock(MemoryTypeID.AcousticParametersRAM);
            }
            else
            {
                FirmwareProtocol.Write(InstrumentHandle, m_FirmwareData, MemoryTypeID.AcousticParametersRAM, true, true, false);
            }
        }

        /// <summary>
        /// Clamps and stores the bulk delay and both sub-band filter sets into the static filter
        /// region, then writes the region and burns or commits it.
        /// </summary>
        private void SaveStaticFilters()
        {
            MemoryTypeID memoryTypeId = MemoryTypeID.FbcStaticFiltersRam;

            ParamIdentifier paramIdentifier = ParamIdentifier.FBCFixedDelay;
            ParameterWrapper param = ParameterWrapper.Create(m_FirmwareData.ParameterValues, memoryTypeId, paramIdentifier, 0);
            if (param != null)
            {
                double min = m_FirmwareData.GetMinValue(memoryTypeId, paramIdentifier, 0);
                double max = m_FirmwareData.GetMaxValue(memoryTypeId, paramIdentifier, 0);

                // Clamps into the parameter's range: a bulk delay of 50 with min 0 and max 40
                // stores 40.
                param.Value = Math.Min(Math.Max(min, MSGResults.BulkDelay), max);
            }

            bool paramExists;
            double paramMin;
            double paramMax;
            paramIdentifier = ParamIdentifier.FBCS1I;
            paramExists = m_FirmwareData.ParamExists(memoryTypeId, paramIdentifier, 0);
            // The FBCS1I range bounds both filter sets; if FBCS1I is absent the bounds span the
            // whole double range, so nothing is clamped.
            paramMin = paramExists ? m_FirmwareData.GetMinValue(memoryTypeId, paramIdentifier, 0) : double.MinValue;
            paramMax = paramExists ? m_FirmwareData.GetMaxValue(memoryTypeId, paramIdentifier, 0) : double.MaxValue;

            // For each existing channel, row 0 of SubBandFilters goes to FBCS1I and row 1 to
            // FBCBV2, so both rows must hold as many entries as there are existing channels.
            for (int channel = 0; channel < c_SubbandChannelMax; channel++)
            {
                param = ParameterWrapper.Create(m_FirmwareData.ParameterValues, memoryTypeId, paramIdentifier, channel);
                if (param != null)
                {
                    // Update Static Filter
                    param.Value = Math.Max(Math.Min(MSGResults.SubBandFilters[c_OmniVectorIndex][channel], paramMax), paramMin);
                }

                // Update Gain Adjust Filter
                param = ParameterWrapper.Create(m_FirmwareData.ParameterValues, memoryTypeId, ParamIdentifier.FBCBV2, channel);
                if (param != null)
                {
                    param.Value = Math.Max(Math.Min(MSGResults.SubBandFilters[c_DirectionalVectorIndex][channel], paramMax), paramMin);
                }
            }

            // Write FBC Static Filters memory region to RAM and commit to EEPROM
            if (FirmwareCommands.IsCommandSupported(FirmwareCommand.ReadWriteBlockVersion3) == true)
            {
                // Same choice as the curve write: with version-3 support an explicit burn follows;
                // otherwise the write passes true, true and sends no burn.
                FirmwareProtocol.Write(InstrumentHandle, m_FirmwareData.MemoryBlockCollection, InstrumentHandle.GetLiveInstrumentMemoryBlocks(m_FirmwareData), MemoryTypeID.FbcStaticFiltersRam, m_FirmwareData.FirmwareSpecification.RamEepromSpecification, false, true, true);
                FirmwareCommands.BurnRAMBlock(MemoryTypeID.FbcStaticFiltersRam);
            }
            else
            {
                FirmwareProtocol.Write(InstrumentHandle, m_FirmwareData.MemoryBlockCollection, InstrumentHandle.GetLiveInstrumentMemoryBlocks(m_FirmwareData), MemoryTypeID.FbcStaticFiltersRam, m_FirmwareData.FirmwareSpecification.RamEepromSpecification, true, true, true);
            }
        }

        private void SaveMSGCurvesData()
        {
            //
            // First save the data needed for the LearnFBC state to the MSGData object.
            // Then save the data into the memory regions.
            //
            m_FirmwareData.MSGData.MaxStableGainResults = MSGResults;
            m_FirmwareData.MSGData.MaxStableGainInputs = MSGInputs;
            m_FirmwareData.MSGData.SetDigitalFrequency(MSGResults.FrequencyHz);

            // The high-frequency test comes first, so such aids get all six curves whatever their
            // ADPUseDirectionality. Other aids get curves by type, and an unmatched type stores
            // only the frequencies and the objects assigned above.
            if (this.AidTypeIsHighFrequencyDirectional() == true)
            {
                m_FirmwareData.MSGData.SetOnOmniDigitalMSGCurve(MSGResults.FbcOnOmniCurve);
                m_FirmwareData.MSGData.SetOffOmniDigitalMSGCurve(MSGResults.FbcOffOmniCurve);
                m_FirmwareData.MSGData.SetOnDirectionalDigitalMSGCurve(MSGResults.FbcOnDirectionalCurve);
                m_FirmwareData.MSGData.SetOffDirectionalDigitalMSGCurve(MSGResults.FbcOffDirectionalCurve);
                m_FirmwareData.MSGData.SetOnHFDirectionalDigitalMSGCurve(MSGResults.FbcOnHFDirectionalCurve);
                m_FirmwareData.MSGData.SetOffHFDirectionalDigitalMSGCurve(MSGResults.FbcOffHFDirectionalCurve);
            }
            else if (this.AidTypeIsOmni() == true)
            {
                m_FirmwareData.MSGData.SetOnOmniDigitalMSGCurve(MSGResults.FbcOnOmniCurve);
                m_FirmwareData.MSGData.SetOffOmniDigitalMSGCurve(MSGResults.FbcOffOmniCurve);
            }
            else if (this.AidTypeIsDirectionalOnly() == true)
            {
                m_FirmwareData.MSGData.SetOnDirectionalDigitalMSGCurve(MSGResults.FbcOnDirectionalCurve);
                m_FirmwareData.MSGData.SetOffDirectionalDigitalMSGCurve(MSGResults.FbcOffDirectionalCurve);
            }
            else if (this.AidTypeIsDirectional() == true)
            {
                m_FirmwareData.MSGData.SetOnOmniDigitalMSGCurve(MSGResults.FbcOnOmniCurve);
                m_FirmwareData.MSGData.SetOffOmniDigitalMSGCurve(MSGResults.FbcOffOmniCurve);
                m_FirmwareData.MSGData.SetOnDirectionalDigitalMSGCurve(MSGResults.FbcOnDirectionalCurve);
                m_FirmwareData.MSGData.SetOffDirectionalDigitalMSGCurve(MSGResults.FbcOffDirectionalCurve);
            }



            // Diagnostics are attached in every case, including an unmatched aid type.
            m_FirmwareData.MSGData.FBCDiagnosticsData = diagnosticsData;
        }

        /// <summary>
        /// Reads the local ADPEnableIFBD value; a missing parameter counts as disabled.
        /// </summary>
        private bool IFBDEstEnabled()
        {
            bool bFBD = false;
            double IFBD_OnOff = 0.0;

            ParameterWrapper param = ParameterWrapper.Create(m_FirmwareData.ParameterValues, MemoryTypeID.AcousticParametersRAM, ParamIdentifier.ADPEnableIFBD, 0);
            if (param != null)
            {
                IFBD_OnOff = param.Value;
            }
            if (IFBD_OnOff == c_IFBD_Enabled)
            {
                bFBD = true;
            }

            return bFBD;
        }

        /// <summary>
        /// Restores a previous initialization to defaults. It refreshes CalFBCBulk from the
        /// instrument so the values it does not touch go back unchanged, edits the acoustic and
        /// bulk-delay parameters, and writes both regions. It then resets the static filters by
        /// firmware command or by hand, and restores the FBC curve region to its defaults.
        /// </summary>
        public void ResetParameters()
        {
            ReadCalFBCBulkRegion();

            ParameterWrapper param = ParameterWrapper.Create(m_FirmwareData.ParameterValues, MemoryTypeID.AcousticParametersRAM, ParamIdentifier.ADPEnableIFBD, 0);
            if (param != null)
            {
                // Switches IFBD on, the reverse of what SaveInitializationFlags does.
                param.Value = c_IFBD_Enabled;
            }

            param = ParameterWrapper.Create(m_FirmwareData.ParameterValues, MemoryTypeID.AcousticParametersRAM, ParamIdentifier.ADPFBCOnOFF, 0);
            if (param != null)
            {
                param.Value = param.Default;
            }

            param = ParameterWrapper.Create(m_FirmwareData.ParameterValues, MemoryTypeID.AcousticParametersRAM, ParamIdentifier.ADPAlgorithmUpdated, 0);
            if (param != null)
            {
                param.Value = param.Default;
            }
            param = ParameterWrapper.Create(m_FirmwareData.ParameterValues, MemoryTypeID.AcousticParametersRAM, ParamIdentifier.ADPFBCInitSecondAttemptFlag, 0);
            if (param != null)
            {
                param.Value = c_FBCInitializationComplete;
            }

            param = CalFBCBulkDelayPrevMeanSetting;
            if (param != null)
            {
                param.Value = param.Default;
            }
            param = CalFBCBulkDelayCurrentMeanSetting;
            if (param != null)
            {
                param.Value = param.Default;
            }
            param = CalFBCBulkDelayInFieldCountSetting;
            if (param != null)
            {
                param.Value = param.Default;
            }
            param = CalFBCBulkDelayOverallInFieldCountSetting;
            if (param != null)
            {
                param.Value = param.Default;
            }

            //Write the param and commit it back to the device
            FirmwareProtocol.Write(InstrumentHandle, m_FirmwareData, MemoryTypeID.AcousticParametersRAM, true, false, false);

            WriteCalFBCBulkRegion();

            // Uses the instrument-side reset when the protocol accepts ResetFBCInitialization;
            // otherwise every static filter parameter is set to its definition default and the
            // region is written.
            if (FirmwareProtocol.IsValidCommand(InstrumentCommand.ResetFBCInitialization))
            {
                FirmwareProtocol.GetFirmwareCommands(InstrumentHandle).ResetFBCInitialization();
            }
            else
            {
                //Reset static filters and write to the device     
                ResetManuallyFBCStaticFilters();
            }

            //Reset FBC data to MFC
            ResetFBCMSGData();
        }

        /// <summary>
        /// Writes only when the flag differs from its default, so an already-cleared flag costs no
        /// write, burn or refresh.
        /// </summary>
        private void ResetFBCInitCompleteFlag()
        {
            ParameterWrapper param = ParameterWrapper.Create(m_FirmwareData.ParameterValues, MemoryTypeID.AcousticParametersRAM, ParamIdentifier.ADPFBCOnOFF, 0);
            if (param != null && param.Value != param.Default)
            {
                param.Value = param.Default;
                if (FirmwareCommands.IsCommandSupported(FirmwareCommand.BurnRAMBlock))
                {
                    FirmwareProtocol.Write(InstrumentHandle, m_FirmwareData, MemoryTypeID.AcousticParametersRAM, false, true, false);
                    FirmwareCommands.BurnRAMBlock(MemoryTypeID.AcousticParametersRAM);
                }
                else
                {
                    FirmwareProtocol.Write(InstrumentHandle, m_FirmwareData, MemoryTypeID.AcousticParametersRAM, true, true, false);
                }
                FirmwareCommands.RefreshActive();
            }
        }

        /// <summary>
        /// Changes only the local value, with no write made here: false restores the default and
        /// true sets the parameter's maximum.
        /// </summary>
        public void UpdateFBCInitSecondAttemptFlag(bool bFlag)
        {
            ParameterWrapper param = ParameterWrapper.Create(m_FirmwareData.ParameterValues, MemoryTypeID.AcousticParametersRAM, ParamIdentifier.FBCInitSecondAttemptFlag, 0);
            if (param != null)
            {
                //if false it means that is the first try... So we need to take in account the original delay values
                if (bFlag == false)
                {
                    param.Value = param.Default;
                }
                //if true it means that is the second try... So we don't need take in account the original delay values 
                else
                {
                    param.Value = param.MaxValue;
                }
            }
        }

        /// <summary>
        /// Empty in this class; being virtual, a subclass can supply behaviour.
        /// </summary>
        public virtual void ModifyRAMActiveMemoryParameters()
        {
        }

        /// <summary>
        /// Fills the calibration arrays by parameter channel from OutputCalibrationValues, which is
        /// read from the instrument only when bReadRcvMicCalData is true. Without that region it
        /// uses local FunctionalAdjustmentsOnOffRAM values with no instrument read. The ref arrays
        /// are filled in place and never replaced.
        /// </summary>
        private void ReadReceiverAndMicrophoneCalibrationData(bool bReadRcvMicCalData, ref double[] ReceiverData, ref double[] MicrophoneData)
        {
            IParameterCollection collection = m_FirmwareData.GetParameterCollection(MemoryTypeID.OutputCalibrationValues);
            MemoryTypeID memId = MemoryTypeID.OutputCalibrationValues;
            if (collection != null)
            {
                if (bReadRcvMicCalData == true)   // If not done by controller.cs then don't read it again
                    FirmwareProtocol.Read(this.InstrumentHandle, m_FirmwareData, MemoryTypeID.OutputCalibrationValues, false);
            }
            else
            {
                collection = m_FirmwareData.GetParameterCollection(MemoryTypeID.FunctionalAdjustmentsOnOffRAM);
                memId = MemoryTypeID.FunctionalAdjustmentsOnOffRAM;
            }
            foreach (IParamDefinition paramDef in collection.ParameterDefinitionList)
            {
                double value = m_FirmwareData.ParameterValues.GetParamValue(memId, paramDef.ParameterIdentifier, (int)paramDef.Channel);
                switch (paramDef.ParameterIdentifier)
                {
                    case ParamIdentifier.ReceiverCalibration:
                        // receiver calibration memory region
                        ReceiverData[(int)paramDef.Channel] = value;
                        break;
                    case ParamIdentifier.MicrophoneCalibration:
                        // microphone calibration memory region
                        MicrophoneData[(int)paramDef.Channel] = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Sets every static filter parameter to its definition default and writes the region; the
        /// region must be defined.
        /// </summary>
        private void ResetManuallyFBCStaticFilters()
        {
            IParameterCollection parameterCollection = m_FirmwareData.GetParameterCollection(MemoryTypeID.FbcStaticFiltersRam);
            foreach (IParamDefinition paramDef in parameterCollection.ParameterDefinitionList)
            {
                m_FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FbcStaticFiltersRam, paramDef.ParameterIdentifier, (int)paramDef.Channel, paramDef.Default);
            }

            FirmwareProtocol.Write(InstrumentHandle, m_FirmwareData.MemoryBlockCollection, InstrumentHandle.GetLiveInstrumentMemoryBlocks(m_FirmwareData), MemoryTypeID.FbcStaticFiltersRam, m_FirmwareData.FirmwareSpecification.RamEepromSpecification, true, false, true);
        }

        /// <summary>
        /// Does nothing when FBCParameters is undefined; otherwise every curve parameter returns to
        /// its default before the write.
        /// </summary>
        private void ResetFBCMSGData()
        {
            IParameterCollection parameterCollection = m_FirmwareData.GetParameterCollection(MemoryTypeID.FBCParameters);
            if (parameterCollection != null)
            {
                foreach (IParamDefinition paramDef in parameterCollection.ParameterDefinitionList)
                {
                    m_FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.FBCParameters, paramDef.ParameterIdentifier, (int)paramDef.Channel, paramDef.Default);
                }

                FirmwareProtocol.Write(InstrumentHandle, m_FirmwareData.MemoryBlockCollection, InstrumentHandle.GetLiveInstrumentMemoryBlocks(m_FirmwareData), MemoryTypeID.FBCParameters, m_FirmwareData.FirmwareSpecification.RamEepromSpecification, true, false, true);
            }
        }

        #endregion

        #region Properties

        public uint BulkDelay
        {
            get
            {
                return m_BulkDelay;
            }
            set
            {
                m_BulkDelay = value;
            }
        }


        /// <summary>
        /// The default of 100 means "derive from ADPChannel4FilterLength" in the read methods.
        /// </summary>
        public uint TapToUpdate
        {
            get
            {
                return m_TapToUpdate;
            }
            set
            {
                m_TapToUpdate = value;
            }
        }


        public InstrumentHandle InstrumentHandle
        {
            get
            {
                return m_InstrumentHandle;
            }
        }

        protected IFirmwareProtocol FirmwareProtocol
        {
            get
            {
                return m_InstrumentHandle.FirmwareProtocol;
            }
        }

        /// <summary>
        /// Fetched from the protocol on each access rather than cached in a field.
        /// </summary>
        protected IFirmwareCommands FirmwareCommands
        {
            get
            {
                return FirmwareProtocol.GetFirmwareCommands(m_InstrumentHandle);
            }
        }

        public MaxStableGainInputs MSGInputs
        {
            get
            {
                return m_MSGInputs;
            }
            set
            {
                m_MSGInputs = value;
            }
        }

        public MaxStableGainResults MSGResults
        {
            get
            {
                return m_MSGResults;
            }
            set
            {
                m_MSGResults = value;
            }
        }

        /// <summary>
        /// Returns the firmware data only when it is a FirmwareDefinition; any other implementation
        /// makes this getter throw NotImplementedException.
        /// </summary>
        public FirmwareDefinition FirmwareDefinition
        {
            get
            {
                if (m_FirmwareData is FirmwareDefinition)
                {
                    return (FirmwareDefinition)m_FirmwareData;
                }
                else
                {
                    throw new System.NotImplementedException();
                }
            }
        }

        public IFirmwareData FirmwareData
        {
            get
            {
                return m_FirmwareData;
            }
        }

        public string FirmwareFilename
        {
            get
            {
                return m_FirmwareData.FirmwareSpecification.FirmwareConfigFileEntry.FirmwareFilename;
            }
        }

        /// <summary>
        /// Called before the retry of the FBCInit. Child class may want to do some special handling.
        /// </summary>
        public virtual void PrepareForRetry(int retryCount)
        {
            // Do nothing in base class
        }

        /// <summary>
        /// Builds a new wrapper on each access; the noise-level methods treat a null result as a
        /// missing parameter. Virtual so a subclass can point it at another parameter.
        /// </summary>
        protected virtual ParameterWrapper NoiseLevelSetting
        {
            get
            {
                return ParameterWrapper.Create(m_FirmwareData.ParameterValues, MemoryTypeID.AcousticParametersRAM, ParamIdentifier.ADPNoiseLevelSetting, 0);
            }
        }

        /// <summary>
        /// This and the next three wrappers address the CalFBCBulk region, and ResetParameters
        /// restores each one to its default.
        /// </summary>
        protected virtual ParameterWrapper CalFBCBulkDelayPrevMeanSetting
        {
            get
            {
                return ParameterWrapper.Create(m_FirmwareData.ParameterValues, MemoryTypeID.CalFBCBulk, ParamIdentifier.CalFBCBulkDelayPrevMeanSetting, 0);
            }
        }

        protected virtual ParameterWrapper CalFBCBulkDelayCurrentMeanSetting
        {
            get
            {
                return ParameterWrapper.Create(m_FirmwareData.ParameterValues, MemoryTypeID.CalFBCBulk, ParamIdentifier.CalFBCBulkDelayCurrentMeanSetting, 0);
            }
        }

        protected virtual ParameterWrapper CalFBCBulkDelayInFieldCountSetting
        {
            get
            {
                return ParameterWrapper.Create(m_FirmwareData.ParameterValues, MemoryTypeID.CalFBCBulk, ParamIdentifier.CalFBCBulkDelayInFieldCountSetting, 0);
            }
        }

        protected virtual ParameterWrapper CalFBCBulkDelayOverallInFieldCountSetting
        {
            get
            {
                return ParameterWrapper.Create(m_FirmwareData.ParameterValues, MemoryTypeID.CalFBCBulk, ParamIdentifier.CalFBCBulkDelayOverallInFieldCountSetting, 0);
            }
        }

        /// <summary>
        /// Refreshes CalFBCBulk from the instrument; ResetParameters calls it before editing that
        /// region.
        /// </summary>
        protected virtual void ReadCalFBCBulkRegion()
        {
            FirmwareProtocol.Read(this.InstrumentHandle, FirmwareData, MemoryTypeID.CalFBCBulk, true);
        }

        protected virtual void WriteCalFBCBulkRegion()
        {
            FirmwareProtocol.Write(this.InstrumentHandle, FirmwareData, MemoryTypeID.CalFBCBulk, true, false, false);
        }

        /// <summary>
        /// An ADPChannel4FilterLength of exactly 1.0 gives 2; any other value, including 0, gives
        /// 3.
        /// </summary>
        private uint GetTapToUpdateValue()
        {
            double Channel4TapToUpdate = this.FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.AcousticParametersRAM, ParamIdentifier.ADPChannel4FilterLength, 0);
            if (Channel4TapToUpdate == 1.0)
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }

        /// <summary>
        /// Sixteen frequencies, 200 Hz and then 500 to 7500 Hz in 500 Hz steps, created on first
        /// use. They choose which curve points SaveMsgDataToEEPROM writes, and their order sets the
        /// parameter channel each point lands in.
        /// </summary>
        protected virtual List<int> MSGFrequencies
        {
            get
            {
                if (m_MSGFrequencies == null)
                    m_MSGFrequencies = new List<int>(new int[] { 200, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500 });
                return m_MSGFrequencies;
            }
        }

        #endregion
    }
}
