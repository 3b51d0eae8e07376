/*
 * Specializes feedback-canceller initialization for this device family. After the base program
 * download it extracts the stimulus from the FBCI2 RAM block and a 17-bin steering vector from the
 * MSG frequency-response block. After the firmware calculation it reads three RAM blocks, scales
 * the measured dipole responses, derives and evaluates the impulse responses through Fbci, and
 * estimates bulk delay. Each check appends one bool to _successValue, which is the same list as
 * MSGInputs.IntermediateSuccessValue. The append order is noise level, stimulus, bulk delay, then
 * impulse response, and it matches the first four names in the orchestrator's SuccessFlagNames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using FWE.FbciMath;
using FWE.FbciMath.FbciVersion2;
using log4net;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4
{
    using Complex = System.Numerics.Complex;

    public class TeslaFBCInitializationImpl : FBCInitializationImpl
    {
        /// <summary>
        /// Channel 0 of the noise generator level in the FBCI RAM block. It is read in
        /// ExtractStimulus and reported as StimulusLeveldBFS.
        /// </summary>
        protected override ParameterWrapper NoiseLevelSetting => ParameterWrapper.Create(
            FirmwareData.ParameterValues,
            MemoryTypeID.MEMTYPE_RAM_FeedbackCancellerInitialization,
            ParamIdentifier.FBCI_NoiseGeneratorLevelFS,
            0);

        /// <summary>
        /// Calc FBC Bulk Delay Prev Mean
        /// </summary>
        protected override ParameterWrapper CalFBCBulkDelayPrevMeanSetting =>
            ParameterWrapper.Create(
                FirmwareData.ParameterValues,
                MemoryTypeID.MEMTYPE_CAL_FBCBulkDelay,
                ParamIdentifier.CalFBCBulk_F_HF_pf_prev_mean,
                0);

        /// <summary>
        /// Calc FBC Bulk Delay Current Mean
        /// </summary>
        protected override ParameterWrapper CalFBCBulkDelayCurrentMeanSetting =>
            ParameterWrapper.Create(
                FirmwareData.ParameterValues,
                MemoryTypeID.MEMTYPE_CAL_FBCBulkDelay,
                ParamIdentifier.CalFBCBulk_F_HF_pf_mean,
                0);

        /// <summary>
        /// Calc FBC Bulk Delay In Field Count
        /// </summary>
        protected override ParameterWrapper CalFBCBulkDelayInFieldCountSetting =>
            ParameterWrapper.Create(
                FirmwareData.ParameterValues,
                MemoryTypeID.MEMTYPE_CAL_FBCBulkDelay,
                ParamIdentifier.CalFBCBulk_InFieldCount,
                0);

        /// <summary>
        /// Calc FBC Bulk Delay Overall In Field Count
        /// </summary>
        protected override ParameterWrapper CalFBCBulkDelayOverallInFieldCountSetting =>
            ParameterWrapper.Create(
                FirmwareData.ParameterValues,
                MemoryTypeID.MEMTYPE_CAL_FBCBulkDelay,
                ParamIdentifier.CalFBCBulk_OverallInFieldCount,
                0);

        /// <summary>
        /// The four CalFBCBulk settings above address parameters in this block, so it must be read
        /// before they are used and written after they change.
        /// </summary>
        protected override void ReadCalFBCBulkRegion()
        {
            FirmwareProtocol.Read(InstrumentHandle, FirmwareData, MemoryTypeID.MEMTYPE_CAL_FBCBulkDelay, true);
        }

        protected override void WriteCalFBCBulkRegion()
        {
            FirmwareProtocol.Write(InstrumentHandle, FirmwareData, MemoryTypeID.MEMTYPE_CAL_FBCBulkDelay, true, false);
        }

        /// <summary>
        /// The order matters: the base download runs first, then the stimulus is extracted and
        /// validated, then the steering vector is loaded into MSGInputs.
        /// </summary>
        public override void DownloadFBCInitProgram()
        {
            base.DownloadFBCInitProgram();
            ExtractStimulus();
            ReadSteeringVector();
        }

        /// <summary>
        /// This acts only on Faraday firmware configurations that define UseRspBulkCompEnable.
        /// </summary>
        public override void ModifyRAMActiveMemoryParameters()
        {
            if (m_FirmwareData.ParamExists(MemoryTypeID.MEMTYPE_RAM_Active, ParamIdentifier.UseRspBulkCompEnable, 0) &&
                m_FirmwareData.FirmwareConfig.IsFaradayFWconfig())
            {
                // check if UseRspBulkCompEnable = 0, if not set it to zero. Facilitates single-step initialization.
                // Also, activate preset 255 to make sure normal bulk delay calc uses no compensation.
                FirmwareProtocol.Read(InstrumentHandle, FirmwareData, MemoryTypeID.MEMTYPE_RAM_Active, false);
                // The block is written back and preset 255 activated only when the value is
                // nonzero. An already-zero value causes no write and no preset change.
                if (m_FirmwareData.ParameterValues.GetParamValue(
                        MemoryTypeID.MEMTYPE_RAM_Active, ParamIdentifier.UseRspBulkCompEnable, 0) != 0)
                {
                    m_FirmwareData.ParameterValues.SetParamValue(
                        MemoryTypeID.MEMTYPE_RAM_Active, ParamIdentifier.UseRspBulkCompEnable, 0, 0);
                    FirmwareProtocol.Write(InstrumentHandle, FirmwareData, MemoryTypeID.MEMTYPE_RAM_Active, true, false);
                    FirmwareCommands.ActivatePreset(255);
                }
            }
        }

        public override void ReadCalculationResult(bool bReadRcvMicCalData)
        {
            FirmwareProtocol.Read(InstrumentHandle, FirmwareData, MemoryTypeID.MEMTYPE_RAM_FBCIMSGFrequencyResponse1, true);
            FirmwareProtocol.Read(InstrumentHandle, FirmwareData, MemoryTypeID.MEMTYPE_RAM_FeedbackCancellerInitialization2, true);
            FirmwareDataBuilder.EnablePrivateParameters(FirmwareData);
            FirmwareProtocol.Read(InstrumentHandle, FirmwareData, MemoryTypeID.MEMTYPE_RAM_FeedbackCancellerInitialization, true);

            // The channel count is the length of MSGFrequencies, which is 24 for this class.
            var numberOfChannels = MSGFrequencies.Count;
            MSGInputs.NumberOfChannels = numberOfChannels;

            var betaInit = ParameterWrapper.Create(
                FirmwareData.ParameterValues,
                MemoryTypeID.MEMTYPE_RAM_FBCIMSGFrequencyResponse1,
                ParamIdentifier.FBCI_BlockPowerBeta,
                0).Value;
            var pBetaInit = GetMultiChannelParameterValue(MemoryTypeID.MEMTYPE_RAM_FBCIMSGFrequencyResponse1, ParamIdentifier.FBCI_BlockPowerP);

            var gainCompShift = ParameterWrapper.Create(
                FirmwareData.ParameterValues,
                MemoryTypeID.MEMTYPE_RAM_FBCIMSGFrequencyResponse1,
                ParamIdentifier.FBCI_RspForBulkLevelAdjust,
                0).Value;

            var rearOmniPdmLinear = GetMultiChannelParameterValue(MemoryTypeID.MEMTYPE_RAM_FeedbackCancellerInitialization2,
                ParamIdentifier.FBCI_ROmniLinearPdm);
            var rearOmniNormalization = ParameterWrapper.Create(
                FirmwareData.ParameterValues,
                MemoryTypeID.MEMTYPE_RAM_FeedbackCancellerInitialization2,
                ParamIdentifier.FBCI_ROmniNormalization,
                0).Value;

            var frontOmniPdmLinear = GetMultiChannelParameterValue(MemoryTypeID.MEMTYPE_RAM_FeedbackCancellerInitialization2,
                ParamIdentifier.FBCI_FOmniLinearPdm);
            var frontOmniNormalization = ParameterWrapper.Create(
                FirmwareData.ParameterValues,
                MemoryTypeID.MEMTYPE_RAM_FeedbackCancellerInitialization2,
                ParamIdentifier.FBCI_FOmniNormalization,
                0).Value;
            var fbciStimulusDurationInBlock = ParameterWrapper.Create(
                FirmwareData.ParameterValues,
                MemoryTypeID.MEMTYPE_RAM_FeedbackCancellerInitialization,
                ParamIdentifier.FBCI_StimDurationInBlocks,
                0).Value;

            MSGInputs.BetaInit = betaInit;
            // Each block-power value is raised by about 6.02 dB per shift step. For example, P =
            // -30 with shift 2 gives -30 + 12.04 = -17.96.
            MSGInputs.GainCompVector = pBetaInit
                .Select(v => v + (20 * Math.Log10(2) * gainCompShift))
                .ToArray();
            // A response already set in MSGInputs takes precedence. Otherwise each linear PDM
            // value is scaled by 2^-normalization * 64 / (duration / 40). For example, v = 1,
            // normalization 3 and duration 80 give 1 * 0.125 * 64 / 2 = 4.
            var measuredRearDipoleResponse = MSGInputs.MeasuredRearDipoleResponse ?? rearOmniPdmLinear
                .Select(v => v * Math.Pow(2, -rearOmniNormalization) * 64 / (fbciStimulusDurationInBlock / 40))
                .ToArray();
            var measuredFrontDipoleResponse = MSGInputs.MeasuredFrontDipoleResponse ?? frontOmniPdmLinear
                .Select(v => v * Math.Pow(2, -frontOmniNormalization) * 64 / (fbciStimulusDurationInBlock / 40))
                .ToArray();
            Fbci.GetImpulseResponse(MSGInputs.Stimulus, measuredFrontDipoleResponse, measuredRearDipoleResponse,
                out var frontOmniImpulseResponse, out var rearOmniImpulseResponse);
            // Index 0 holds the front result and index 1 the rear result.
            var erledB = new double[2];
            var cp = new double[2];
            // Evaluate front and rear responses
            Fbci.EvaluateImpulseResponse(MSGInputs.Stimulus, measuredFrontDipoleResponse, frontOmniImpulseResponse,
                ref erledB[0], ref cp[0]);
            Fbci.EvaluateImpulseResponse(MSGInputs.Stimulus, measuredRearDipoleResponse, rearOmniImpulseResponse, 
                ref erledB[1], ref cp[1]);

            MSGInputs.FrontOmniImpulseResponse = frontOmniImpulseResponse;
            MSGInputs.RearOmniImpulseResponse = rearOmniImpulseResponse;
            // Bulk delay is estimated from the front response only.
            MSGInputs.nBulkDelay = Fbci.EstimateBulkDelayCentroid(frontOmniImpulseResponse);
            MSGInputs.ErledB = erledB;
            MSGInputs.StimulusLeveldBFS = NoiseLevelSetting.Value;
            // These two checks run after the two stimulus-time checks, so their flags land third
            // and fourth in the list.
            ValidateBulkDelay(MSGInputs.nBulkDelay);
            ValidateImpulseResponse(MSGInputs.FrontOmniImpulseResponse, MSGInputs.RearOmniImpulseResponse, MSGInputs.ErledB);
        }

        /// <summary>
        /// The list is cleared in place rather than replaced, because MSGInputs holds a reference
        /// to this same instance.
        /// </summary>
        public override void PrepareForRetry(int retryCount)
        {
            _successValue.Clear();
        }

        protected override List<int> MSGFrequencies
        {
            get
            {
                if (_msgFrequencies == null)
                {
                    // The 24 fixed frequencies are built once and the same list instance is
                    // returned on each call.
                    _msgFrequencies = new[] {200,500,800,1100,1400,1700,2000,2300,2700,3000,3300,3600,3900,4200,4500,4800,5200,5600,6300,6900,7500,8100,8800,9400}.ToList();
                }

                return _msgFrequencies;
            }
        }

        /// <summary>
        /// Every definition of paramId in the block is collected and sorted by channel, and then
        /// each value is read. A result index is a position in channel order, which equals the
        /// channel number only when channels have no gaps.
        /// </summary>
        private double[] GetMultiChannelParameterValue(MemoryTypeID memoryTypeId, ParamIdentifier paramId)
        {
            return FirmwareData.GetParameterCollection(memoryTypeId)
                .ParameterDefinitionList
                .Where(param => param.ParameterIdentifier == paramId)
                .OrderBy(param => param.Channel)
                .Select(param => FirmwareData.GetParamValue(memoryTypeId, paramId, (int)param.Channel))
                .ToArray();
        }

        private void ExtractStimulus()
        {
            FirmwareProtocol.Read(InstrumentHandle, FirmwareData, MemoryTypeID.MEMTYPE_RAM_FeedbackCancellerInitialization2, false);
            var blockData = FirmwareData.MemoryBlockCollection.CreateOrFind(
                MemoryTypeID.MEMTYPE_RAM_FeedbackCancellerInitialization2);
            if (blockData == null)
            {
                throw new InvalidOperationException("Could not find RAM_FeedbackCancellerInitialization2 memory block.");
            }

            // This reads 320 16-bit samples, 640 bytes from offset 0. Each byte pair is reversed
            // so the higher-address byte comes first before BitConverter decodes it. On a
            // little-endian host this reads the block as big-endian: bytes 0x40, 0x00 give 0x4000
            // = 16384, which maps to 0.5.
            var bytes = new byte[320 * 2];
            blockData.GetDataRange(0, ref bytes, 0, 320 * 2);
            var scalingToFloatFormat = bytes.Select((value, index) => new {index, value})
                    .GroupBy(d => d.index / 2)
                    .Select(g => BitConverter.ToInt16(g.OrderByDescending(e => e.index).Select(p => p.value).ToArray(), 0) /  32768.0)
                    .ToArray();
            var noiseGenLevel = NoiseLevelSetting.Value;
            ValidateNoiseGeneratorLevel(noiseGenLevel);
            // The dB level is converted to a linear factor. For example, -20 gives 10^-1 = 0.1, so
            // a sample of 0.5 becomes 0.05.
            var ngLevelFactor = Math.Pow(10, noiseGenLevel / 20);
            MSGInputs.Stimulus = scalingToFloatFormat.Select(v => v * ngLevelFactor).ToArray();
            ValidateStimulus(MSGInputs.Stimulus);
        }

        private void ReadSteeringVector()
        {
            FirmwareProtocol.Read(InstrumentHandle, FirmwareData, MemoryTypeID.MEMTYPE_RAM_FBCIMSGFrequencyResponse1, false);
            // The values are interleaved. Indices 0 and 1 hold the real parts of bins 0 and 16,
            // and pairs (2i, 2i+1) hold the real and imaginary parts of bins 1 to 15, so bin 3
            // uses indices 6 and 7. At least 32 values are required.
            var steeringVectorComplex = GetMultiChannelParameterValue(MemoryTypeID.MEMTYPE_RAM_FBCIMSGFrequencyResponse1,
                ParamIdentifier.FBCI_SteeringVecRe);
            var steeringVector = new ComplexVector(17);
            foreach (var i in Enumerable.Range(1, 15))
            {
                steeringVector[i] = new Complex(steeringVectorComplex[i * 2], steeringVectorComplex[i * 2 + 1]);
            }

            steeringVector[0] = new Complex(steeringVectorComplex[0], 0);
            steeringVector[16] = new Complex(steeringVectorComplex[1], 0);
            MSGInputs.SteeringVectorComplex = steeringVector;
        }

        /// <summary>
        /// A level of -20.0005 passes, while -20.002 fails.
        /// </summary>
        private void ValidateNoiseGeneratorLevel(double noiseGenLevel)
        {
            // Validation: Noise Generator Level must be reasonably close to specified max noise level; +/- 0.001 for floating point tolerance
            var successFlag = noiseGenLevel + 0.001 >= -20;
            _successValue.Add(successFlag);
        }

        /// <summary>
        /// A magnitude of exactly 1.0 also fails.
        /// </summary>
        private void ValidateStimulus(double[] stimulus)
        {
            // Validation: Stimulus values must not clip
            var successFlag = !stimulus.Any(s => Math.Abs(s) >= 1);
            _successValue.Add(successFlag);
        }

        /// <summary>
        /// bulkDelay is unsigned, so the accepted raw range is 7 to 37. For example, 10 gives 26
        /// and passes, while 40 gives 56 and fails.
        /// </summary>
        private void ValidateBulkDelay(uint bulkDelay)
        {
            // Validation: Bulk delay plus 8 sample extensions (pre and post) must be within [23, 53]
            var bulkDelayValue = bulkDelay + 8 + 8;
            var successFlag = bulkDelayValue >= 23 && bulkDelayValue <= 53;
            _successValue.Add(successFlag);
        }

        /// <summary>
        /// This passes only if every tap in both responses has magnitude below 2 and both ERLE
        /// values are at least 5 dB.
        /// </summary>
        private void ValidateImpulseResponse(double[] frontOmniImpulseResponse, double[] rearOmniImpulseResponse, double[] erledB)
        {
            // Validation: Omni path IR must be built
            var successFlag = frontOmniImpulseResponse.All(taps => Math.Abs(taps) < 2) && rearOmniImpulseResponse.All(taps => Math.Abs(taps) < 2);

            // Validation: ERLE must be reasonably close to max expected amount of 18 dB or more
            successFlag = successFlag && erledB.All(e => e >= 5);

            _successValue.Add(successFlag);
        }

        /// <summary>
        /// The flags follow the order of the validation calls and are cleared by PrepareForRetry.
        /// </summary>
        private readonly List<bool> _successValue;
        private List<int> _msgFrequencies;

        /// <summary>
        /// The success list is attached to MSGInputs here, so the validations that later fill it
        /// are visible through that reference.
        /// </summary>
        public TeslaFBCInitializationImpl(InstrumentHandle instrumentHandle, IFirmwareData firmwareDefinition)
            : base(instrumentHandle, firmwareDefinition)
        {
            _successValue = new List<bool>();
            MSGInputs.IntermediateSuccessValue = _successValue;
        }
    }
}
