/*
 * Models a device's electrical signal chain from an input spectrum to a receiver-input spectrum,
 * as two staged pipelines built in the constructor: one over a broadband stimulus and one over an
 * array of pure tones. Each named stage takes the previous stage's result and the shared
 * TatraModelParameters_v2. The middle stages pass one ModelOperand along, filling in firmware
 * input level and power, fast log mean, envelope level, MEC gain, OCL channel gain and
 * steady-state gain in that order, before the final stages produce output levels. The broadband
 * output stage runs either through a native routine or a managed triple loop. That choice is made
 * once by a static SSE check, which also hands the native side the broadband output matrix.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated
{
    using Model.Common;
    using System;
    using System.Linq;
    using System.Runtime.InteropServices;
    using OpenCL.Net;

    /// <summary>
    /// Holds both pipelines: the constructor builds each one, keeping the open builder collections
    /// as internal properties and their End() results in the readonly fields.
    /// </summary>
    public sealed class ElectricalFirmwareModel_v2
    {
        private TatraModelParameters_v2 _parameters;
        /// <summary>
        /// Sealed form of BroadbandModelBlocks, produced by End() after all broadband stages are
        /// added; being readonly, it is set only in the constructor.
        /// </summary>
        private readonly SealedModelBlockCollection<Broadband80Stimulus, TatraModelParameters_v2, Broadband80Stimulus> _broadbandModel;
        private readonly SealedModelBlockCollection<PuretoneStimulus[], TatraModelParameters_v2, PuretoneStimulus[]> _puretoneModel;
        
        /// <summary>
        /// Set once in the static constructor from the native SSE check, then read by the broadband
        /// output stage to choose the native call over the managed loop.
        /// </summary>
        private static bool _UseSSE;

        
        /// <summary>
        /// Queried once, when the type is first initialised.
        /// </summary>
        [DllImport("Zenrovio.Hia.Engineering.Instrument.Native.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool IsSSESupported();
  
        /// <summary>
        /// Receives a pinned pointer to Constants.BroadbandOutputMatrix and is called only when SSE
        /// is reported as supported.
        /// </summary>
        [DllImport("Zenrovio.Hia.Engineering.Instrument.Native.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PrepareGiantMatrix(System.IntPtr BroadbandOutputMatrix);

        /// <summary>
        /// Takes pinned pointers to the steady-state gain power, firmware input power and
        /// destination arrays, plus the first output index and the number of consecutive outputs to
        /// compute, the same range the managed loop walks.
        /// </summary>
        [DllImport("Zenrovio.Hia.Engineering.Instrument.Native.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CalculateFirmwareOutputBroadband(System.IntPtr ssgPower, 
            System.IntPtr firmwareInputFFRS, System.IntPtr firmwareOutput, int outputFrequencyOffset, int numOutputFrequencies);

        static ElectricalFirmwareModel_v2()
        {

            // A static constructor runs before any instance exists, so the path choice is fixed
            // for the life of the type and shared by every instance.
            _UseSSE = IsSSESupported();
            // Cl.Pin stops the managed array from moving while its address is handed to native
            // code; the pin is released when the using block ends, right after PrepareGiantMatrix
            // returns.
            if (_UseSSE == true)
            {
                // Prepare a giant matrix of the output part of the model, for use when we try to calculate a transform using SSE 
                using (var pBroadbandOutputMatrix = Cl.Pin(Constants.BroadbandOutputMatrix))
                    PrepareGiantMatrix((IntPtr)pBroadbandOutputMatrix);
            }
        }
        private static float Square(float value)
        {
            return value * value;
        }
        /// <summary>
        /// Open builder collections, assigned in the constructor; End() on each yields the sealed
        /// pipelines stored in the fields above.
        /// </summary>
        internal ModelBlockCollection<Broadband80Stimulus, TatraModelParameters_v2, Broadband80Stimulus> BroadbandModelBlocks { get; private set; }
        internal ModelBlockCollection<PuretoneStimulus[], TatraModelParameters_v2, PuretoneStimulus[]> PuretoneModelBlocks { get; private set; }
        internal TatraModelParameters_v2 Parameters
        {
            get
            {
                return _parameters;
            }
            set
            {
                _parameters = value;
            }
        }
        /// <summary>
        /// Each Add names a stage and supplies a lambda taking the previous stage's result and the
        /// parameters; the generic argument is that stage's result type, so the chain is typed
        /// stage to stage and the first and last stages fix each pipeline's input and output types.
        /// </summary>
        public ElectricalFirmwareModel_v2()
        {
            BroadbandModelBlocks = ModelBlockCollection
                .Begin<Broadband80Stimulus, TatraModelParameters_v2>()
                .Add<ModelOperand>("CalcFirmwareInputBroadband", (input, parameters) =>
                {
                    // Levels are in dB, so the hybrid input response and the fixed electrical
                    // input gain are simply added per frequency; power is 10^(dB/10), so 20 dB
                    // gives 100.
                    var firmwareInput = input + parameters.HybridInputResponse + Constants.ElectricalInputGaindB; 
                    LastResults.FirmwareInput = firmwareInput; 
                    return new ModelOperand()
                        {
                            FirmwareInput = firmwareInput,
                            FirmwareInputPower = VectorMath.Pow(10, firmwareInput * 0.1f)
                        };
                })
                .Add<ModelOperand>("CalcFastLogMeanBroadband", (input, parameters) =>
                {
                    var fastLogMean = new Broadband16Stimulus();
                    var microphoneResponseCalibration = parameters.MicrophoneResponseCalibration;
                    

                    for (int i = 0; i < Enumerator<Broadband16>.Length; i++)
                    {
                        // Row i of Constants.BroadbandInputMatrix starts at i*80 and supplies one
                        // weight per Broadband80 index, so the flat matrix is band-major with 80
                        // entries per row.
                        var rowStartIndex = i * 80;
                        
                        var broadbandInputRow = new Broadband80Stimulus(b => Constants.BroadbandInputMatrix[rowStartIndex + (int)b]);
                        // The dot product sums weighted linear power across all input frequencies
                        // into one band power, which the next line turns back into dB.
                        var flm = VectorMath.DotProduct(input.FirmwareInputPower, broadbandInputRow);
                        
                        // Adding 1E-16 keeps Log10 finite when the band power is zero; that case
                        // gives 10*(-16) = -160 dB before calibration. For example, a band power
                        // of 1000 gives 30 dB plus that band's MicrophoneResponseCalibration.
                        fastLogMean[i] = (float)(10F * Math.Log10(Math.Abs(flm + 1E-16)) + microphoneResponseCalibration[i]);
                        //NOTE:  1e-16 (less than 330db) is used because of blanket catch-all silence level that is used in place
                        //       of actual noise floor in this model
                    }
                    LastResults.FastLogMean = fastLogMean;
                    // The band levels go both to LastResults and onto the same operand, which is
                    // returned rather than copied, so later stages read and extend this one
                    // object.
                    input.FastLogMean = fastLogMean;
                    return input;
                })
                .Add<ModelOperand>("CalcOCLEnvelope", (input, parameters) =>  // this time dependency comes from envelope detector and thus available always
                {
                    // The envelope level per band is the fast log mean plus every calibration and
                    // shaping offset and a constant 4 dB; CalcOCLChannelGain reads it.
                    var OCLEnvelopeLeveldB = input.FastLogMean + parameters.MicrophoneResponseCalibration + parameters.ResponseShaping + 
                parameters.OutputCalibration + parameters.SliderShaping + parameters.ManualShaping + 4F;

                    input.OCLEnvelopeLeveldB = OCLEnvelopeLeveldB;
                    return input;
                })
                .Add<ModelOperand>("CalcMECGain", (input, parameters) =>
                {
                    // Per-band gain in dB, computed from the fast log mean as a curve of three
                    // linear pieces split at the expansion and compression thresholds.
                    var mecGaindB = new Broadband16Stimulus();

                    var thresholdAtExpansion = parameters.ThresholdAtExpansion;
                    var gainAtExpansion = parameters.GainAtExpansion;
                    var slopeOfExpansion = parameters.SlopeOfExpansion;

                    var thresholdAtCompression = parameters.ThresholdAtCompression;
                    var gainAtCompression = parameters.GainAtCompression;

                    // The three pieces are: below the expansion threshold, between the two
                    // thresholds, and at or above the compression threshold, where the gain is
                    // GainAtCompression plus SlopeOfCompression times the excess level.
                    for (int i = 0; i < Enumerator<Broadband16>.Length; i++)
                    {
                        float temp;
                        // Below the expansion threshold temp is negative, so the gain drops from
                        // GainAtExpansion by SlopeOfExpansion dB per dB; temp is reassigned in the
                        // else-if, so each branch measures the distance from its own threshold.
                        if ((temp = input.FastLogMean[i] - thresholdAtExpansion[i]) < 0)
                            mecGaindB[i] = gainAtExpansion[i] + slopeOfExpansion[i] * temp;
                        else if ((temp = input.FastLogMean[i] - thresholdAtCompression[i]) < 0)
                        {
                            // Between the thresholds the gain runs linearly from GainAtExpansion
                            // to GainAtCompression. For example, thresholds 30 and 60 with gains
                            // 20 and 10 at level 45 give slope -10/30 and temp -15, so the gain is
                            // 10 + 5 = 15 dB. A zero threshold gap gives slope 0.
                            var tempA = thresholdAtCompression[i] - thresholdAtExpansion[i];    
                            var tempB = tempA != 0 ? 
                                (gainAtCompression[i] - gainAtExpansion[i]) / (tempA) : 0;
                            mecGaindB[i] = gainAtCompression[i] + tempB * temp;
                        }
                        else
                            mecGaindB[i] = parameters.GainAtCompression[i] +
                                           parameters.SlopeOfCompression[i] * temp;
                    }
                    // Volume control shifts every band equally; this broadband path then subtracts
                    // AutoAccOffsetsBBS when it is set, whereas the puretone path uses
                    // AutoAccOffsets.
                    mecGaindB += parameters.VolumeControlGain;
                    var autoAccOffsetsBBS = parameters.AutoAccOffsetsBBS;
                    if (autoAccOffsetsBBS != null)
                        mecGaindB -= autoAccOffsetsBBS;

                    input.MECGaindB = mecGaindB;
                    return input;
                })
                .Add<ModelOperand>("CalcOCLChannelGain", (input, parameters) =>
                {
                    // Output-level limiter: the headroom between the OCL threshold plus offset and
                    // the envelope level plus MEC gain, capped at 0 so it can only cut gain. For
                    // example, threshold 100, envelope 90 and gain 15 give -5 dB, while envelope
                    // plus gain of 80 gives +20, which is clamped to 0.
                    var oclChannelGain = VectorMath.Min(
                        parameters.OCLThreshold + parameters.OCLThresholdOffset -
                        (input.OCLEnvelopeLeveldB + input.MECGaindB),
                        0);

                    input.OCLChannelGain = oclChannelGain;
                    return input;
                })
              
                .Add<ModelOperand>("CalcSteadyStateGain", (input, parameters) =>
                {
                    // Steady-state gain in dB combines the MEC and OCL gains with the shaping and
                    // output calibration offsets; microphone calibration and damper shaping are
                    // added only after the directional limit, so they do not affect it.
                    var ssgLeveldB = input.MECGaindB + input.OCLChannelGain +
                                     parameters.ResponseShaping + parameters.SliderShaping + parameters.ManualShaping +
                                     parameters.OutputCalibration;

                    var fullLowFrequencyRollOff = parameters.FullLowFrequencyRollOff;
                    var partialLowFrequencyRollOff = parameters.PartialLowFrequencyRollOff;

                    if (parameters.StaticDirectionalityEnable)
                    {
                        // Static directionality caps the combined gain at DirectionalFullOnGain
                        // per band: where the level exceeds that gain, the negative difference is
                        // added, otherwise 0. For example, full-on gain 25 and level 30 give -5.
                        var directionalGain = VectorMath.Min(parameters.DirectionalFullOnGain - ssgLeveldB, 0);


                        // With directional low-frequency roll-off on, the first four bands take
                        // the lower of the cap and the roll-off, full or partial depending on
                        // FullLowFrequencyRollOffEnable; higher bands keep only the cap.
                        if (parameters.DirectionalLowFrequencyRollOffEnable)
                        {
                            if (parameters.FullLowFrequencyRollOffEnable)
                            {
                                directionalGain[0] = Math.Min(directionalGain[0], fullLowFrequencyRollOff[0]);
                                directionalGain[1] = Math.Min(directionalGain[1], fullLowFrequencyRollOff[1]);
                                directionalGain[2] = Math.Min(directionalGain[2], fullLowFrequencyRollOff[2]);
                                directionalGain[3] = Math.Min(directionalGain[3], fullLowFrequencyRollOff[3]);
                            }
                            else
                            {
                                directionalGain[0] = Math.Min(directionalGain[0], partialLowFrequencyRollOff[0]);
                                directionalGain[1] = Math.Min(directionalGain[1], partialLowFrequencyRollOff[1]);
                                directionalGain[2] = Math.Min(directionalGain[2], partialLowFrequencyRollOff[2]);
                                directionalGain[3] = Math.Min(directionalGain[3], partialLowFrequencyRollOff[3]);
                            }
                        }

                        ssgLeveldB += directionalGain;
                    }



                    ssgLeveldB += (parameters.MicrophoneResponseCalibration + parameters.AcousticDamperShaping);
                    input.SteadyStateGain = ssgLeveldB;
                    // The factor 0.05 is 1/20, giving an amplitude ratio rather than a power
                    // ratio, so 20 dB becomes 10; the output stage squares weighted sums of these
                    // values, which brings the result back to power.
                    input.SteadyStateGainPower = VectorMath.Pow(10, ssgLeveldB * 0.05F);
                    return input; //ssgPower with eardrum variable shaping 
                })
                .Add<Broadband80Stimulus>("CalcFirmwareOutputBroadband", (input, parameters) =>
                {
                    // For each output index, the band amplitude gains are weighted into one
                    // amplitude per input frequency, which is squared, multiplied by that
                    // frequency's input power and summed, then converted to dB.
                    var dest = new Broadband80Stimulus();
                    var bbInputMatrix = Constants.BroadbandOutputMatrix;

                    // We are going to calculate a subset of the broadband outputs that are actually requested

                    // first determine the index range of the outputs we want
                    int startOutputFreqIndex = 0;
                    // By default every output index is computed, from 0 through 79 inclusive.
                    int endOutputFreqIndex = 79;

                    if (parameters.RequestedFrequencies != null)
                    {
                        var requestedFrequencies = parameters.RequestedFrequencies;
                        // Requested frequencies map to indices by integer division: 500 gives 4
                        // and 2000 gives 19, so only 4 through 19 are computed. Min and Max throw
                        // on an empty sequence, so a non-null list needs at least one entry.
                        startOutputFreqIndex = (requestedFrequencies.Min() / 100) - 1;
                        endOutputFreqIndex = (requestedFrequencies.Max() / 100) - 1;
                    }

                    // The output matrix is not an argument of this native call; the native side
                    // received it through PrepareGiantMatrix in the static constructor. The three
                    // arrays stay pinned for the call, and the count is end - start + 1, e.g. 16
                    // for indices 4 through 19.
                    if (_UseSSE == true)
                    {
                        using (var pSsgPower = Cl.Pin(input.SteadyStateGainPower.Data))
                            using (var pFirmwareInputFFRS = Cl.Pin(input.FirmwareInputPower.Data))
                                using (var pFirmwareOutput = Cl.Pin(dest.Data))
                                    CalculateFirmwareOutputBroadband((IntPtr)pSsgPower, (IntPtr)pFirmwareInputFFRS, (IntPtr)pFirmwareOutput,
                                        startOutputFreqIndex, endOutputFreqIndex - startOutputFreqIndex + 1);
                    }
                    else 
                    {
                        // The managed path writes straight into dest.Data, so the += below assumes
                        // a new Broadband80Stimulus starts at zero; indices outside the requested
                        // range are never touched by this loop.
                        var toReturn = dest.Data;
                        var ssgPower = input.SteadyStateGainPower.Data;
                        var firmwareInputPower = input.FirmwareInputPower.Data;

                        for (int iOutput = startOutputFreqIndex; iOutput <= endOutputFreqIndex; ++iOutput)
                        {
                            // bbInputMatrix is laid out output-major, then by input frequency,
                            // then by band: each output owns a block of Broadband80 × Broadband16
                            // entries, and each input frequency owns a run of Broadband16 entries
                            // inside that block.
                            int matrixStartingIndexPerOutput = iOutput * Enumerator<Broadband80>.Length * Enumerator<Broadband16>.Length;

                            for (int iFreq = 0; iFreq < Enumerator<Broadband80>.Length; ++iFreq)
                            {
                                float ssgMatrixPartialFirmwareOutput = 0;
                                int matrixStartingIndexPerOutputPerFreq = matrixStartingIndexPerOutput + iFreq * Enumerator<Broadband16>.Length;

                                // This inner sum is the amplitude response at this input frequency
                                // for this output, formed from every band's steady-state gain.
                                for (int iBand = 0; iBand < Enumerator<Broadband16>.Length; ++iBand)
                                
                                    ssgMatrixPartialFirmwareOutput 
                                        += (ssgPower[iBand] *  bbInputMatrix[matrixStartingIndexPerOutputPerFreq + iBand]);

                                // Squaring turns the amplitude into a power ratio, which scales
                                // the input power at iFreq before it is added to this output.
                                toReturn[iOutput] += ssgMatrixPartialFirmwareOutput * ssgMatrixPartialFirmwareOutput * firmwareInputPower[iFreq];
                            }
                            // The 1E-16F floor keeps the logarithm finite when the sum is zero.
                            toReturn[iOutput] = 10 * (float)Math.Log10(Math.Abs(toReturn[iOutput] + 1E-16F));
                        }
                    }

                    // Only the firmware output is recorded here; the next stage records the
                    // receiver input.
                    LastResults.FirmwareOutput = dest;
                    return dest;
                })
                
                .Add<Broadband80Stimulus>("CalcReceiverInputBroadband", (input, parameters) =>
                {
                    // Receiver input is the firmware output in dB plus the hybrid output response
                    // at each frequency.
                    var receiverInput = input + parameters.HybridOutputResponse;
                    LastResults.ReceiverInput = receiverInput;
                    return receiverInput;
                });
            // End closes the broadband builder into the sealed pipeline held in _broadbandModel.
            _broadbandModel = BroadbandModelBlocks.End();

            // The puretone stages mirror the broadband ones, but each works per tone in the input
            // array. They use [tone, band] arrays and per-tone lookup tables in place of matrix
            // products, and none of them write to LastResults.
            PuretoneModelBlocks = ModelBlockCollection
                .Begin<PuretoneStimulus[], TatraModelParameters_v2>()
                .Add<ModelOperand>("CalcFirmwareInputPuretone", (input, parameters) =>
                {

                    // A fresh operand is built on every run and only its puretone members are
                    // filled, so its broadband members stay unset throughout this pipeline.
                    var operand = new ModelOperand
                    {
                        PuretoneFirmwareInput = new PuretoneStimulus[input.Length],
                        PuretoneFirmwareInputPower = new PuretoneStimulus[input.Length]
                    };

                    var hybridInputResponse = parameters.HybridInputResponse;
                    for (int i = 0; i < input.Length; i++)
                    {

                        // Each Tone, cast to int, indexes HybridInputResponse, so it must fall
                        // inside that response's range; power uses the same 10^(dB/10) as the
                        // broadband stage.
                        operand.PuretoneFirmwareInput[i] = new PuretoneStimulus(input[i].Tone, input[i].Value + hybridInputResponse[(int)input[i].Tone] + Constants.ElectricalInputGaindB);
                        operand.PuretoneFirmwareInputPower[i] = new PuretoneStimulus(input[i].Tone, (float)Math.Pow(10, (input[i].Value + hybridInputResponse[(int)input[i].Tone] + Constants.ElectricalInputGaindB) * 0.1F));

                    }
                    return operand;
                })
                .Add<ModelOperand>("CalcFastLogMeanPuretone", (input, parameters) =>
                {

                    // The fast log mean per [tone, band] is a Constants.PuretoneFLMTable entry,
                    // stored tone-major with one entry per band, plus the tone's dB level. For
                    // example, a table value of -12 with a 60 dB tone gives 48.
                    input.PuretoneFastLogMean = new float[input.PuretoneFirmwareInput.Length, Enumerator<Broadband16>.Length];
                    for (int f = 0; f < input.PuretoneFirmwareInput.Length; f++)
                        for (int b = 0; b < Enumerator<Broadband16>.Length; b++)
                        {
                            int flmIndex = (int)(input.PuretoneFirmwareInput[f].Tone) * Enumerator<Broadband16>.Length + b;
                            input.PuretoneFastLogMean[f, b] = Constants.PuretoneFLMTable[flmIndex] + input.PuretoneFirmwareInput[f].Value;
                        }

                    return input;
                })
                .Add<ModelOperand>("CalcOCLEnvelope", (input, parameters) =>  // this time dependency comes from envelope detector and thus available always
                {

                    // For each tone and band, the same calibration and shaping offsets as the
                    // broadband envelope are added to the fast log mean.
                    input.PuretoneOCLEnvelopeLeveldB = new float[input.PuretoneFirmwareInput.Length, Enumerator<Broadband16>.Length];
                    var mcRsp = parameters.MicrophoneResponseCalibration;
                    var rShape = parameters.ResponseShaping;
                    var outCal = parameters.OutputCalibration;
                    var sliderShape = parameters.SliderShaping;
                    var manualShape = parameters.ManualShaping;
                    for (int f = 0; f < input.PuretoneFirmwareInput.Length; f++)
                        for (int b = 0; b < Enumerator<Broadband16>.Length; b++)
                            input.PuretoneOCLEnvelopeLeveldB[f, b] = input.PuretoneFastLogMean[f, b]
                                                                   + mcRsp[b] + rShape[b]
                                                                   + outCal[b] + sliderShape[b] + manualShape[b] + 0;
                    return input;
                })
                .Add<ModelOperand>("CalcMECGain", (input, parameters) =>
                {
                    // The same three-piece gain curve as the broadband CalcMECGain is evaluated
                    // for every [tone, band]. VolumeControlGain is added, and AutoAccOffsets, not
                    // AutoAccOffsetsBBS, is subtracted when it is non-null.
                    var mecGaindB = new float[input.PuretoneFirmwareInput.Length, Enumerator<Broadband16>.Length];
                    var thresholdAtExpansion = parameters.ThresholdAtExpansion;
                    var gainAtExpansion = parameters.GainAtExpansion;
                    var slopeOfExpansion = parameters.SlopeOfExpansion;
                    var thresholdAtCompression = parameters.ThresholdAtCompression;
                    var gainAtCompression = parameters.GainAtCompression;
                    var slopeOfCompression = parameters.SlopeOfCompression;
                    var autoAccOffsets = parameters.AutoAccOffsets;
                    for (int f = 0; f < input.PuretoneFirmwareInput.Length; f++)
                        for (int b = 0; b < Enumerator<Broadband16>.Length; b++)
                        {
                            float temp;
                            if ((temp = input.PuretoneFastLogMean[f, b] - thresholdAtExpansion[b]) < 0)
                                mecGaindB[f, b] = gainAtExpansion[b] + slopeOfExpansion[b] * temp;
                            else if ((temp = input.PuretoneFastLogMean[f, b] - thresholdAtCompression[b]) < 0)
                            {
                                var tempA = thresholdAtCompression[b] - thresholdAtExpansion[b];
                                var tempB = tempA != 0 ? (gainAtCompression[b] - gainAtExpansion[b]) / (tempA) : 0;
                                mecGaindB[f, b] = gainAtCompression[b] + tempB * temp;
                            }
                            else
                                mecGaindB[f, b] = gainAtCompression[b] + (slopeOfCompression[b] * temp);

                            mecGaindB[f, b] = mecGaindB[f, b] + parameters.VolumeControlGain;
                            if (autoAccOffsets != null)
                                mecGaindB[f, b] -= autoAccOffsets[b];
                        }

                    input.PuretoneMECGain = mecGaindB;
                    return input;
                })
                .Add<ModelOperand>("CalcOCLChannelGain", (input, parameters) =>
                {
                    // Same limiter as the broadband stage: the headroom below the OCL threshold
                    // plus offset, never above 0.
                    input.PuretoneOCLChanneGain = new float[input.PuretoneFirmwareInput.Length, Enumerator<Broadband16>.Length];
                    var oclThreshold = parameters.OCLThreshold;
                    var oclThresholdOffset = parameters.OCLThresholdOffset;
                    for (int f = 0; f < input.PuretoneFirmwareInput.Length; f++)
                        for (int b = 0; b < Enumerator<Broadband16>.Length; b++)
                            input.PuretoneOCLChanneGain[f, b] = Math.Min(oclThreshold[b] +
                                                                         oclThresholdOffset[b]
                                                                         - (input.PuretoneOCLEnvelopeLeveldB[f, b] +
                                                                            input.PuretoneMECGain[f, b]), 0);
                    return input;
                })
                .Add<ModelOperand>("CalcSteadyStateGain", (input, parameters) =>
                {
                    // Both the dB gain and its amplitude form are stored per [tone, band]; the
                    // output stage reads only the amplitude.
                    var ssgLeveldB = new float[input.PuretoneFirmwareInput.Length, Enumerator<Broadband16>.Length];
                    var ssgPower= new float[input.PuretoneFirmwareInput.Length, Enumerator<Broadband16>.Length];
                    var rShape = parameters.ResponseShaping;
                    var sliderShape = parameters.SliderShaping;
                    var manualShape = parameters.ManualShaping;
                    var outCal = parameters.OutputCalibration;
                    var fullLowFrequencyRollOff = parameters.FullLowFrequencyRollOff;
                    var partialLowFrequencyRollOff = parameters.PartialLowFrequencyRollOff;
                    var microphoneResponseCalibration = parameters.MicrophoneResponseCalibration;
                    var acousticDamperShaping = parameters.AcousticDamperShaping;

                    var staticDirectionalityEnabled = parameters.StaticDirectionalityEnable;
                    var directionalFullOnGain = parameters.DirectionalFullOnGain;

                    var directionalLowFrequencyRollOffEnabled = parameters.DirectionalLowFrequencyRollOffEnable;
                    var fullLowFrequencyRollOffEnable = parameters.FullLowFrequencyRollOffEnable;
                    for (int f = 0; f < input.PuretoneFirmwareInput.Length; f++)
                    {
                        for (int b = 0; b < Enumerator<Broadband16>.Length; b++)
                        {
                            ssgLeveldB[f, b] = input.PuretoneMECGain[f, b] +
                                               input.PuretoneOCLChanneGain[f, b] +
                                               rShape[b] + sliderShape[b] + manualShape[b] + outCal[b];

                            if (staticDirectionalityEnabled)
                            {
                                var directionalOffset = Math.Min(directionalFullOnGain[b] - ssgLeveldB[f, b], 0);
                                // b < 4 selects the same first four bands that the broadband stage
                                // rolls off element by element.
                                if (directionalLowFrequencyRollOffEnabled)
                                    directionalOffset = (b < 4) ? ((fullLowFrequencyRollOffEnable) ? Math.Min(directionalOffset, fullLowFrequencyRollOff[b]) : Math.Min(directionalOffset, partialLowFrequencyRollOff[b])) : directionalOffset;
                                ssgLeveldB[f, b] += directionalOffset;
                            }

                            ssgLeveldB[f, b] += microphoneResponseCalibration[b] + acousticDamperShaping[b];
                            // Same 10^(dB/20) amplitude conversion as the broadband stage.
                            ssgPower[f, b] = (float)Math.Pow(10, ssgLeveldB[f, b] * 0.05F);
                        }
                    }
                    input.PuretoneSteadyStateGain = ssgLeveldB;
                    input.PuretoneSteadyStateGainPower = ssgPower;
                    return input; //ssgPower with eardrum variable shaping 
                })
                .Add<PuretoneStimulus[]>("CalcFirmwareOutputPuretone", (input, parameters) =>
                {
                    // Each tone's band amplitude gains are weighted by complex per-tone
                    // coefficients from the real and imaginary output tables, which are indexed
                    // tone-major like the FLM table.
                    var output = new PuretoneStimulus[input.PuretoneFirmwareInput.Length];
                    for (int f = 0; f < input.PuretoneFirmwareInput.Length; f++)
                    {
                        var imag = 0F;
                        var real = 0F;
                        int toneOffset = (int)(input.PuretoneFirmwareInput[f].Tone) * Enumerator<Broadband16>.Length;
                        for (int b = 0; b < Enumerator<Broadband16>.Length; b++)
                        {
                            int puretoneIndex = toneOffset + b;
                            real += input.PuretoneSteadyStateGainPower[f, b] *
                            Constants.PuretoneOutputMatrixReal[puretoneIndex];
                            imag += input.PuretoneSteadyStateGainPower[f, b] *
                            Constants.PuretoneOutputMatrixImaginary[puretoneIndex];
                        }
                        // The output level is the tone's firmware input level plus 10*log10 of the
                        // squared magnitude; real 1 and imaginary 1, for example, add about 3 dB.
                        // There is no floor here, so a zero response gives negative infinity.
                        output[f] = new PuretoneStimulus(input.PuretoneFirmwareInput[f].Tone, input.PuretoneFirmwareInput[f].Value + 10 * (float)Math.Log10(real * real + imag * imag));
                    }

                    return output;
                })
                .Add<PuretoneStimulus[]>("CalcReceiverInputPuretone", (input, parameters) =>
                {
                    // The hybrid output response is added in place to the array made by the
                    // previous stage, so the caller's original input array is left unchanged.
                    var hybridOutputResponse = parameters.HybridOutputResponse;
                    for (int i = 0; i < input.Length; i++)
                        input[i].Value += hybridOutputResponse[(int)input[i].Tone];

                    return input;
                });
            // End seals the puretone builder into _puretoneModel.
            _puretoneModel = PuretoneModelBlocks.End();
        }
        #region Utilities

        /// <summary>
        /// Scratch object passed between the middle stages of both pipelines; each stage fills its
        /// own members and returns the same instance.
        /// </summary>
        internal class ModelOperand : ICloneable, IModelOperand
        {

            #region IModelOperand members

            public Broadband80Stimulus FirmwareInput { get; set; }
            public Broadband80Stimulus FirmwareInputPower { get; set; }
            /// <summary>
            /// The Finer members exist for IModelOperand but throw NotSupportedException on any get
            /// or set, so no stage here can use them.
            /// </summary>
            public Broadband80Stimulus FirmwareInputPowerFiner { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public Broadband16Stimulus FastLogMean { get; set; }
            public Broadband16Stimulus FastLogMeanFiner { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

            public Broadband16Stimulus OCLEnvelopeLeveldB { get; set; }
            public Broadband16Stimulus MECGaindB { get; set; }
            public Broadband16Stimulus OCLChannelGain { get; set; }
            public Broadband16Stimulus SteadyStateGainPower { get; set; }
            public Broadband16Stimulus SteadyStateGain { get; set; }

            
            /// <summary>
            /// Puretone members that hold per-band values are [tone, band] arrays whose first
            /// dimension matches the length of PuretoneFirmwareInput.
            /// </summary>
            public PuretoneStimulus[] PuretoneFirmwareInput { get; set; }
            public PuretoneStimulus[] PuretoneFirmwareInputPower { get; set; }
            public PuretoneStimulus[] PuretoneFirmwareInputPowerFiner { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public float[,] PuretoneFastLogMean { get; set; }
            public float[,] PuretoneFastLogMeanFiner { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public float[,] PuretoneOCLEnvelopeLeveldB { get; set; }
            public float[,] PuretoneMECGain { get; set; }
            public float[,] PuretoneOCLChanneGain { get; set; }
            public float[,] PuretoneSteadyStateGain { get; set; }
            public float[,] PuretoneSteadyStateGainPower { get; set; }

            #endregion

            /// <summary>
            /// Copies only the firmware input, its power and the fast log mean into new stimuli;
            /// the clone's later-stage and puretone members stay unset, so it carries state only as
            /// far as CalcFastLogMeanBroadband.
            /// </summary>
            object ICloneable.Clone()
            {
                var clone = new ModelOperand()
                {
                    FirmwareInput = new Broadband80Stimulus(),
                    FirmwareInputPower = new Broadband80Stimulus(),
                    FastLogMean = new Broadband16Stimulus()
                };
                clone.FirmwareInput.Copy(FirmwareInput);
                clone.FirmwareInputPower.Copy(FirmwareInputPower);
                clone.FastLogMean.Copy(FastLogMean);
                return clone;
            }
        }
        #endregion
    }
}
