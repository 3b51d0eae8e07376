/*
 * Models a hearing-instrument firmware's level and gain processing as two numeric pipelines: one
 * for a broadband spectrum stimulus and one for an array of pure tones. Each pipeline is a chain
 * of named blocks built with ModelBlockCollection.Begin, Add and End, and each block receives what
 * the previous block returned. Most blocks read and extend a shared ModelOperand in this order:
 * firmware input level and power, per-detector fast log mean, envelope level,
 * expansion/compression gain, output-limit gain, steady-state gain, output level, receiver input.
 * The static constructor decides once whether the broadband output step runs in native SSE code or
 * in the managed loop.
 */
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Zenrovio.Hia.Engineering.Instrument.Model.Common;
using OpenCL.Net;
using System;
using System.Linq;

namespace Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated
{
    /// <summary>
    /// Holds the two sealed pipelines together with the block collections they were built from;
    /// both are assembled once in the instance constructor.
    /// </summary>
    public sealed class ElectricalFirmwareModel_v3
    {
        /// <summary>
        /// Set once in the static constructor from the native SSE probe and read by the broadband
        /// output block to choose between the native call and the managed triple loop.
        /// </summary>
        private static bool _UseSSE;

        /// <summary>
        /// Kept by the Parameters property; the blocks get their parameters through their own
        /// lambda argument, not through this field.
        /// </summary>
        private TatraModelParameters_v2 _parameters;
        /// <summary>
        /// Sealed result of BroadbandModelBlocks.End(): the pipeline from an 80-bin input spectrum
        /// to an 80-bin receiver input spectrum.
        /// </summary>
        private readonly SealedModelBlockCollection<Broadband80Stimulus, TatraModelParameters_v2, Broadband80Stimulus> _broadbandModel;
        /// <summary>
        /// Sealed result of PuretoneModelBlocks.End(): the pipeline from an array of tones to an
        /// array of tones carrying receiver input levels.
        /// </summary>
        private readonly SealedModelBlockCollection<PuretoneStimulus[], TatraModelParameters_v2, PuretoneStimulus[]> _puretoneModel;

        /// <summary>
        /// Carrier passed between pipeline blocks; each block fills the next fields and returns the
        /// same instance, so a block may only read fields set by an earlier block in the chain.
        /// </summary>
        internal class ModelOperand : ICloneable, IModelOperand
        {
            /// <summary>
            /// Firmware input level in dB per broadband bin, i.e. the stimulus plus the hybrid
            /// input response and the electrical input gain.
            /// </summary>
            public Broadband80Stimulus FirmwareInput { get; set; }
            /// <summary>
            /// Linear power of FirmwareInput per bin, 10^(dB/10); for example 60 dB becomes
            /// 1,000,000.
            /// </summary>
            public Broadband80Stimulus FirmwareInputPower { get; set; }

            /// <summary>
            /// Any get or set throws NotSupportedException; no block in this model reads or writes
            /// it.
            /// </summary>
            public Broadband80Stimulus FirmwareInputPowerFiner
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            /// <summary>
            /// Per-detector level in dB, with one value for each Broadband16 detector, from the
            /// weighted sum of input power plus microphone calibration.
            /// </summary>
            public Broadband16Stimulus FastLogMean { get; set; }

            public Broadband16Stimulus FastLogMeanFiner
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public Broadband16Stimulus OCLEnvelopeLeveldB { get; set; }
            public Broadband16Stimulus MECGaindB { get; set; }
            public Broadband16Stimulus OCLChannelGain { get; set; }
            /// <summary>
            /// A linear amplitude factor, 10^(dB/20), not a power: 20 dB gives 10. The output step
            /// squares a weighted sum of these to get power.
            /// </summary>
            public Broadband16Stimulus SteadyStateGainPower { get; set; }

            public Broadband16Stimulus SteadyStateGain { get; set; }

            /// <summary>
            /// Per-tone firmware input in dB, in the same order and count as the tones given to the
            /// puretone pipeline.
            /// </summary>
            public PuretoneStimulus[] PuretoneFirmwareInput { get; set; }
            public PuretoneStimulus[] PuretoneFirmwareInputPower { get; set; }

            public PuretoneStimulus[] PuretoneFirmwareInputPowerFiner
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            /// <summary>
            /// Two-dimensional array with one row per tone and one column per Broadband16 detector;
            /// every puretone float[,] below uses this layout.
            /// </summary>
            public float[,] PuretoneFastLogMean { get; set; }

            public float[,] PuretoneFastLogMeanFiner
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }
            public float[,] PuretoneOCLEnvelopeLeveldB { get; set; }
            public float[,] PuretoneMECGain { get; set; }
            public float[,] PuretoneOCLChanneGain { get; set; }
            public float[,] PuretoneSteadyStateGain { get; set; }

            /// <summary>
            /// Per-tone, per-detector amplitude factor 10^(dB/20) of PuretoneSteadyStateGain, used
            /// by the puretone output step.
            /// </summary>
            public float[,] PuretoneSteadyStateGainPower { get; set; }


            /// <summary>
            /// Copies only FirmwareInput, FirmwareInputPower and FastLogMean, each into a newly
            /// created stimulus; every other property of the clone, including all gains and
            /// puretone data, stays null.
            /// </summary>
            object ICloneable.Clone()
            {
                var newModelOperand = new ModelOperand
                {
                    FirmwareInput = new Broadband80Stimulus(),
                    FirmwareInputPower = new Broadband80Stimulus(),
                    FastLogMean = new Broadband16Stimulus(),
                };

                newModelOperand.FirmwareInput.Copy(FirmwareInput);
                newModelOperand.FirmwareInputPower.Copy(FirmwareInputPower);
                newModelOperand.FastLogMean.Copy(FastLogMean);

                return newModelOperand;
            }
        }

        /// <summary>
        /// Native probe for SSE support; Cdecl must match the native export, and the bool return
        /// uses the default four-byte BOOL marshalling.
        /// </summary>
        [DllImport("Zenrovio.Hia.Engineering.Instrument.Native.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool IsSSESupported();

        /// <summary>
        /// Receives the address of the broadband output matrix once, while the static constructor
        /// keeps it pinned.
        /// </summary>
        [DllImport("Zenrovio.Hia.Engineering.Instrument.Native.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PrepareGiantMatrix(IntPtr BroadbandOutputMatrix);

        /// <summary>
        /// Native version of the managed output loop: it takes pinned pointers to the amplitude
        /// gains, the input power and the output buffer, plus the first and last output bin.
        /// </summary>
        [DllImport("Zenrovio.Hia.Engineering.Instrument.Native.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CalculateFirmwareOutputBroadband(
            IntPtr ssgPower,
            IntPtr firmwareInputFFRS,
            IntPtr firmwareOutput,
            int outputFrequencyOffset,
            int numOutputFrequencies);

        /// <summary>
        /// Runs once per process before the type is first used, so the SSE decision and the matrix
        /// preparation happen before any model instance exists.
        /// </summary>
        static ElectricalFirmwareModel_v3()
        {
            // Determine whether we're using the SSE accelerated firmware output matrix multiplication method.
            _UseSSE = IsSSESupported();

            if (_UseSSE)
            {
                unsafe
                {
                    // Pinning stops the garbage collector from moving the managed matrix while the
                    // native code holds its address; the pin is released when the using block
                    // ends.
                    using (Cl.PinnedObject pinnedOutputMatrix = Cl.Pin(Constants.BroadbandOutputMatrix))
                    {
                        PrepareGiantMatrix((IntPtr)pinnedOutputMatrix);
                    }
                }
            }
        }

        private static float Square(float value)
        {
            return value * value;
        }

        /// <summary>
        /// Built in the constructor and kept as a property; calling End() on it produces
        /// _broadbandModel.
        /// </summary>
        internal ModelBlockCollection<Broadband80Stimulus, TatraModelParameters_v2, Broadband80Stimulus> BroadbandModelBlocks { get; private set; }
        internal ModelBlockCollection<PuretoneStimulus[], TatraModelParameters_v2, PuretoneStimulus[]> PuretoneModelBlocks { get; private set; }

        internal TatraModelParameters_v2 Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }

        /// <summary>
        /// Builds both pipelines in their fixed block order; reordering Add calls breaks them,
        /// because each block reads fields that earlier blocks set.
        /// </summary>
        public ElectricalFirmwareModel_v3()
        {
            BroadbandModelBlocks = ModelBlockCollection
                .Begin<Broadband80Stimulus, TatraModelParameters_v2>()
                .Add<ModelOperand>("CalcFirmwareInputBroadband", (input, parameters) =>
                {
                    // Sums in dB, bin by bin: the stimulus level, the hybrid input response and
                    // the constant electrical input gain; the result is recorded in LastResults.
                    var firmwareInput =
                        input +
                        parameters.HybridInputResponse +
                        Constants.ElectricalInputGaindB;


                    LastResults.FirmwareInput = firmwareInput;
                    // Starts the shared operand; the power form is what the fast-log-mean and
                    // output steps weight and sum.
                    return new ModelOperand
                    {
                        FirmwareInput = firmwareInput,
                        FirmwareInputPower = VectorMath.Pow(10.0f, firmwareInput * 0.1f)
                    };
                })
                .Add<ModelOperand>("CalcFastLogMeanBroadband", (input, parameters) =>
                {
                    // For each detector, takes the detector's row of BroadbandInputMatrix, forms
                    // its dot product with the input power and turns the result back into dB plus
                    // the detector's microphone calibration.
                    var fastLogMean = new Broadband16Stimulus();
                    var mic = parameters.MicrophoneResponseCalibration;
                    for (var detector = 0; detector < Enumerator<Broadband16>.Length; detector++)
                    {
                        // The input matrix is read as rows of 80 weights: detector d uses elements
                        // d*80 through d*80+79.
                        var rowStartIndex = detector * 80;
                        var vector = new Broadband80Stimulus(f => Constants.BroadbandInputMatrix[rowStartIndex + (int)f]);
                        var dotProduct = VectorMath.DotProduct(input.FirmwareInputPower, vector);
                        // The 1e-16 offset keeps a zero power sum finite: log10(1e-16) gives -160
                        // dB rather than negative infinity.
                        fastLogMean[detector] = (float)(10 * Math.Log10(Math.Abs(dotProduct + 1e-16)) + mic[detector]);
                    }

                    LastResults.FastLogMean = fastLogMean;
                    // Stored on the operand because the envelope and expansion/compression steps
                    // read FastLogMean.
                    input.FastLogMean = fastLogMean;
                    return input;
                })
                .Add<ModelOperand>("CalcOCLEnvelope", (input, parameters) =>
                {
                    // Adds microphone calibration and the fixed wideband channel weights to each
                    // detector level before the levels are combined.
                    var fastLogMeanMicSpread = input.FastLogMean + parameters.MicrophoneResponseCalibration + new Broadband16Stimulus(Constants.WBChannelWeight);
                    // Adds the detectors as linear powers, not dB: two detectors at 60 dB give
                    // 2,000,000, which is about 63 dB overall.
                    var sumOfMeans = VectorMath.Pow(10.0f, fastLogMeanMicSpread * 0.1f).Sum();
                    var overallFastLogMean = 10.0f * (float)Math.Log10(sumOfMeans);
                    // Copies the single overall level to every detector and then adds the
                    // per-detector shaping and output calibration, so detectors differ only by
                    // those terms.
                    input.OCLEnvelopeLeveldB = new Broadband16Stimulus(Enumerable.Repeat(overallFastLogMean, 16)) + parameters.ResponseShaping + parameters.OutputCalibration + parameters.SliderShaping + parameters.ManualShaping;
                    return input;
                })
                .Add<ModelOperand>("CalcMECGain", (input, parameters) =>
                {
                    // Piecewise-linear gain per detector, chosen by where the fast log mean lies
                    // relative to the expansion and compression thresholds.
                    var mecGaindB = new Broadband16Stimulus();
                    var thresholdAtExpansion = parameters.ThresholdAtExpansion;
                    var gainAtExpansion = parameters.GainAtExpansion;
                    var slopeOfExpansion = parameters.SlopeOfExpansion;
                    var thresholdAtCompression = parameters.ThresholdAtCompression;
                    var gainAtCompression = parameters.GainAtCompression;
                    for (int i = 0; i < Enumerator<Broadband16>.Length; i++)
                    {
                        float delta;

                        // Below the expansion threshold delta is negative, so the gain moves away
                        // from gainAtExpansion by slopeOfExpansion for each dB of shortfall.
                        if ((delta = input.FastLogMean[i] - thresholdAtExpansion[i]) < 0)
                        {
                            mecGaindB[i] = gainAtExpansion[i] + slopeOfExpansion[i] * delta;
                            continue;
                        }

                        // Between the two thresholds the gain is interpolated along the line from
                        // gainAtExpansion to gainAtCompression. For example, thresholds 40 and 60,
                        // gains 30 and 20, level 50: slope -0.5, delta -10, gain 25.
                        if ((delta = input.FastLogMean[i] - thresholdAtCompression[i]) < 0)
                        {
                            var thresholdDiff = thresholdAtCompression[i] - thresholdAtExpansion[i];
                            // If the two thresholds are equal, the slope is taken as 0 so that no
                            // division by zero occurs.
                            var gainSlope = thresholdDiff != 0 ? (gainAtCompression[i] - gainAtExpansion[i]) / thresholdDiff : 0;
                            mecGaindB[i] = gainAtCompression[i] + gainSlope * delta;
                            continue;
                        }

                        // At or above the compression threshold, delta is zero or positive and the
                        // gain follows slopeOfCompression from gainAtCompression.
                        mecGaindB[i] = parameters.GainAtCompression[i] + parameters.SlopeOfCompression[i] * delta;
                    }

                    // Volume control is added after the curve, so it shifts every detector's gain
                    // without moving the thresholds.
                    mecGaindB = mecGaindB + parameters.VolumeControlGain;

                    // The broadband offsets are optional; when they are null, the gain is left as
                    // it is.
                    var autoAccOffsetsBBS = parameters.AutoAccOffsetsBBS;
                    if (autoAccOffsetsBBS != null)
                    {
                        mecGaindB = mecGaindB - autoAccOffsetsBBS;
                    }

                    input.MECGaindB = mecGaindB;
                    return input;
                })
                .Add<ModelOperand>("CalcOCLChannelGain", (input, parameters) =>
                {
                    // Output-limit gain per detector: the margin between the threshold (plus
                    // offset and fixed weights) and envelope plus gain, clipped at 0. A margin of
                    // -5 dB attenuates by 5 dB; a positive margin gives 0, so this step never adds
                    // gain.
                    var oclChannelGain =
                        VectorMath.Min(
                            parameters.OCLThreshold +
                            parameters.OCLThresholdOffset +
                            new Broadband16Stimulus(Constants.WBWeightedOCLThresholds) -
                            (input.OCLEnvelopeLeveldB + input.MECGaindB), 0.0f);
                    input.OCLChannelGain = oclChannelGain;
                    return input;
                })
                .Add<ModelOperand>("CalcSteadyStateGain", (input, parameters) =>
                {
                    // Total gain in dB per detector, before directionality and the final
                    // calibration terms.
                    var steadyStateGain =
                        input.MECGaindB + input.OCLChannelGain +
                        parameters.ResponseShaping +
                        parameters.SliderShaping +
                        parameters.ManualShaping +
                        parameters.OutputCalibration;

                    var fullLowFrequencyRollOff = parameters.FullLowFrequencyRollOff;
                    var partialLowFrequencyRollOff = parameters.PartialLowFrequencyRollOff;

                    if (parameters.StaticDirectionalityEnable)
                    {
                        // Caps the gain at DirectionalFullOnGain: for a cap of 30 and a gain of 35
                        // the correction is -5, and for a gain below the cap it is 0.
                        var directionality = VectorMath.Min(parameters.DirectionalFullOnGain - steadyStateGain, 0.0f);
                        // When low-frequency roll-off is on, detectors 0 to 3 take the lower of
                        // the cap correction and the roll-off, with full or partial roll-off
                        // chosen by its flag; the other detectors keep only the cap.
                        if (parameters.DirectionalLowFrequencyRollOffEnable)
                        {
                            if (parameters.FullLowFrequencyRollOffEnable)
                            {
                                directionality[0] = Math.Min(directionality[0], fullLowFrequencyRollOff[0]);
                                directionality[1] = Math.Min(directionality[1], fullLowFrequencyRollOff[1]);
                                directionality[2] = Math.Min(directionality[2], fullLowFrequencyRollOff[2]);
                                directionality[3] = Math.Min(directionality[3], fullLowFrequencyRollOff[3]);
                            }
                            else
                            {
                                directionality[0] = Math.Min(directionality[0], partialLowFrequencyRollOff[0]);
                                directionality[1] = Math.Min(directionality[1], partialLowFrequencyRollOff[1]);
                                directionality[2] = Math.Min(directionality[2], partialLowFrequencyRollOff[2]);
                                directionality[3] = Math.Min(directionality[3], partialLowFrequencyRollOff[3]);
                            }
                        }
                        // Directionality is applied only when static directionality is enabled;
                        // otherwise the gain skips this step.
                        steadyStateGain = steadyStateGain + directionality;
                    }

                    // Microphone calibration and acoustic damper shaping are added after the
                    // directional cap, so the cap is measured without them.
                    steadyStateGain = steadyStateGain +
                                      parameters.MicrophoneResponseCalibration + parameters.AcousticDamperShaping;

                    input.SteadyStateGain = steadyStateGain;
                    // Factor 0.05 gives an amplitude ratio (dB/20) for the output matrix
                    // weighting; the output step squares it back to power.
                    input.SteadyStateGainPower = VectorMath.Pow(10.0f, steadyStateGain * 0.05f);

                    return input;
                })
                .Add<Broadband80Stimulus>("CalcFirmwareOutputBroadband", (input, parameters) =>
                {
                    // Output spectrum in dB per bin, accumulated from the steady-state gain and
                    // the input power through BroadbandOutputMatrix.
                    var firmwareOutput = new Broadband80Stimulus();
                    int outputFrequencyOffset = 0;
                    int numOutputFrequencies = 79;

                    // RequestedFrequencies, when set, narrows the computed output bins using
                    // integer division by 100 minus one. For example, 250..8000 gives first bin 1
                    // and last bin 79. Without it, bins 0 to 79 are computed. An empty collection
                    // makes Min() throw InvalidOperationException.
                    if (parameters.RequestedFrequencies != null)
                    {
                        outputFrequencyOffset = (parameters.RequestedFrequencies.Min() / 100) - 1;
                        numOutputFrequencies = (parameters.RequestedFrequencies.Max() / 100) - 1;
                    }

                    // Both branches receive the same first and last bin; only the route of the
                    // computation differs.
                    if (_UseSSE)
                    {
                        unsafe
                        {
                            // All three arrays stay pinned for the length of the native call, so
                            // the pointers it receives remain valid.
                            using (Cl.PinnedObject pinnedSSGPower = Cl.Pin(input.SteadyStateGainPower.Data))
                            using (Cl.PinnedObject pinnedFirmwareInput = Cl.Pin(input.FirmwareInputPower.Data))
                            using (Cl.PinnedObject pinnedFirmwareOutput = Cl.Pin(firmwareOutput.Data))
                            {
                                CalculateFirmwareOutputBroadband(
                                    (IntPtr)pinnedSSGPower,
                                    (IntPtr)pinnedFirmwareInput,
                                    (IntPtr)pinnedFirmwareOutput,
                                    outputFrequencyOffset,
                                    numOutputFrequencies);
                            }
                        }
                    }
                    else
                    {
                        var firmwareOutputData = firmwareOutput.Data;
                        var ssgPowerData = input.SteadyStateGainPower.Data;
                        var firmwareInputFFRSData = input.FirmwareInputPower.Data;
                        // The loop bound is inclusive: numOutputFrequencies acts as the last bin
                        // index, not as a count.
                        for (int frequency = outputFrequencyOffset; frequency <= numOutputFrequencies; frequency++)
                        {
                            // BroadbandOutputMatrix is read as a flattened [output bin, input bin,
                            // detector] block; this is the start of the output bin's slice.
                            var outputFrequencyProduct = frequency * Enumerator<Broadband80>.Length * Enumerator<Broadband16>.Length;
                            for (int frequencyColumn = 0; frequencyColumn < Enumerator<Broadband80>.Length; frequencyColumn++)
                            {
                                var midProduct = 0.0f;
                                // Start of the detector weights for this output bin and input
                                // column.
                                var outputMatrixFrequencyOffset = outputFrequencyProduct + frequencyColumn * Enumerator<Broadband16>.Length;
                                for (int detector = 0; detector < Enumerator<Broadband16>.Length; detector++)
                                {
                                    // Weighted sum of detector amplitude gains, giving the
                                    // amplitude gain from this input bin to this output bin.
                                    midProduct += ssgPowerData[detector] * Constants.BroadbandOutputMatrix[outputMatrixFrequencyOffset + detector];
                                }
                                // Squaring turns the amplitude gain into a power gain, which
                                // scales that input bin's power and is summed over all input bins.
                                firmwareOutputData[frequency] += midProduct * midProduct * firmwareInputFFRSData[frequencyColumn];
                            }
                            // Converts the accumulated power to dB; the 1e-16 offset keeps an
                            // empty bin at about -160 dB instead of negative infinity.
                            firmwareOutputData[frequency] = 10.0f * (float)Math.Log10(Math.Abs(firmwareOutputData[frequency] + 1e-16f));
                        }
                    }

                    // Recorded before the hybrid output response is added, so LastResults holds
                    // the firmware output and the receiver input separately.
                    LastResults.FirmwareOutput = firmwareOutput;
                    return firmwareOutput;
                })
                .Add<Broadband80Stimulus>("CalcReceiverInputBroadband", (input, parameters) =>
                {
                    // Adds the hybrid output response bin by bin to the firmware output in dB.
                    var receiverOutput = input + parameters.HybridOutputResponse;
                    LastResults.ReceiverInput = receiverOutput;
                    return receiverOutput;
                });
            // Seals the broadband chain; the block collection above stays available through
            // BroadbandModelBlocks.
            _broadbandModel = BroadbandModelBlocks.End();

            // Puretone version of the same chain; it works per tone and per detector in float[,]
            // arrays rather than on whole-spectrum stimuli.
            PuretoneModelBlocks = ModelBlockCollection
                .Begin<PuretoneStimulus[], TatraModelParameters_v2>()
                .Add<ModelOperand>("CalcFirmwareInputPuretone", (input, parameters) =>
                {
                    // Output arrays have the same length and order as the input tones; an empty
                    // input gives empty arrays, so every later loop does nothing.
                    var result = new ModelOperand
                    {
                        PuretoneFirmwareInput = new PuretoneStimulus[input.Length],
                        PuretoneFirmwareInputPower = new PuretoneStimulus[input.Length],
                    };

                    var hybridInputResponse = parameters.HybridInputResponse;

                    for (int stimulusIndex = 0; stimulusIndex < input.Length; stimulusIndex++)
                    {
                        // Each tone's Tone value, cast to int, indexes the hybrid response, so the
                        // level is taken at that tone's frequency entry.
                        result.PuretoneFirmwareInput[stimulusIndex] =
                            new PuretoneStimulus(
                            input[stimulusIndex].Tone,
                            (input[stimulusIndex].Value + hybridInputResponse[(int)input[stimulusIndex].Tone] + Constants.ElectricalInputGaindB));

                        // Same sum as above, converted to linear power in double and narrowed to
                        // float.
                        result.PuretoneFirmwareInputPower[stimulusIndex] =
                            new PuretoneStimulus(
                            input[stimulusIndex].Tone,
                            (float)Math.Pow(10.0, ((input[stimulusIndex].Value + hybridInputResponse[(int)input[stimulusIndex].Tone] + Constants.ElectricalInputGaindB) * 0.1f)));
                    }
                    return result;
                })
                .Add<ModelOperand>("CalcFastLogMeanPuretone", (input, parameters) =>
                {
                    // Fast log mean per tone comes from a fixed table rather than a weighted power
                    // sum: the entry for the tone and detector plus the tone's dB level.
                    input.PuretoneFastLogMean = new float[input.PuretoneFirmwareInput.Length, Enumerator<Broadband16>.Length];
                    for (int stimulusIndex = 0; stimulusIndex < input.PuretoneFirmwareInput.Length; stimulusIndex++)
                    {
                        for (int detector = 0; detector < Enumerator<Broadband16>.Length; detector++)
                        {
                            // The table is laid out as one row of Broadband16 entries per tone
                            // index.
                            var PuretoneFLMTableIndex = (int)input.PuretoneFirmwareInput[stimulusIndex].Tone * Enumerator<Broadband16>.Length + detector;
                            input.PuretoneFastLogMean[stimulusIndex, detector] = Constants.PuretoneFLMTable[PuretoneFLMTableIndex] + input.PuretoneFirmwareInput[stimulusIndex].Value;
                        }
                    }
                    return input;
                })
                .Add<ModelOperand>("CalcOCLEnvelope", (input, parameters) =>
                {
                    // Unlike the broadband envelope, detectors are not combined: each detector
                    // keeps its own level plus calibration and shaping.
                    input.PuretoneOCLEnvelopeLeveldB = new float[input.PuretoneFirmwareInput.Length, Enumerator<Broadband16>.Length];

                    var micResponseCalibration = parameters.MicrophoneResponseCalibration;
                    var responseShaping = parameters.ResponseShaping;
                    var outputCalibration = parameters.OutputCalibration;
                    var sliderShaping = parameters.SliderShaping;
                    var manualShaping = parameters.ManualShaping;

                    for (int stimulusIndex = 0; stimulusIndex < input.PuretoneFirmwareInput.Length; stimulusIndex++)
                    {
                        for (int detector = 0; detector < Enumerator<Broadband16>.Length; detector++)
                        {
                            input.PuretoneOCLEnvelopeLeveldB[stimulusIndex, detector] = input.PuretoneFastLogMean[stimulusIndex, detector] + micResponseCalibration[detector] + responseShaping[detector] + outputCalibration[detector] + sliderShaping[detector] + manualShaping[detector] + 0.0f;
                        }
                    }
                    return input;
                })
                .Add<ModelOperand>("CalcMECGain", (input, parameters) =>
                {
                    // Same three-segment expansion/compression curve as the broadband CalcMECGain,
                    // applied to each tone and detector separately.
                    var PuretoneMECGain = new float[input.PuretoneFirmwareInput.Length, Enumerator<Broadband16>.Length];

                    var thresholdAtExpansion = parameters.ThresholdAtExpansion;
                    var gainAtExpansion = parameters.GainAtExpansion;
                    var sloeOfExpansion = parameters.SlopeOfExpansion;
                    var thresholdAtCompression = parameters.ThresholdAtCompression;
                    var gainAtCompression = parameters.GainAtCompression;
                    var slopeOfCompression = parameters.SlopeOfCompression;
                    // The puretone path uses AutoAccOffsets, while the broadband path uses
                    // AutoAccOffsetsBBS.
                    var autoAccOffsets = parameters.AutoAccOffsets;

                    for (int stimulusIndex = 0; stimulusIndex < input.PuretoneFirmwareInput.Length; stimulusIndex++)
                    {
                        for (int detector = 0; detector < Enumerator<Broadband16>.Length; detector++)
                        {
                            float delta;

                            // Below the expansion threshold: gain from gainAtExpansion along the
                            // expansion slope, with delta negative.
                            if ((delta = input.PuretoneFastLogMean[stimulusIndex, detector] - thresholdAtExpansion[detector]) < 0)
                            {
                                PuretoneMECGain[stimulusIndex, detector] = gainAtExpansion[detector] + sloeOfExpansion[detector] * delta;
                                continue;
                            }

                            // Between the thresholds: linear interpolation toward
                            // gainAtCompression, with the slope set to 0 when the thresholds
                            // coincide.
                            if ((delta = input.PuretoneFastLogMean[stimulusIndex, detector] - thresholdAtCompression[detector]) < 0)
                            {
                                var thresholdDiff = thresholdAtCompression[detector] - thresholdAtExpansion[detector];
                                var gainSlope = (thresholdDiff != 0) ? (gainAtCompression[detector] - gainAtExpansion[detector]) / thresholdDiff : 0;
                                PuretoneMECGain[stimulusIndex, detector] = gainAtCompression[detector] + gainSlope * delta;
                                continue;
                            }
                            // At or above the compression threshold the compression slope applies,
                            // with delta zero or positive.
                            PuretoneMECGain[stimulusIndex, detector] = gainAtCompression[detector] + slopeOfCompression[detector] * delta;
                        }

                        // Second pass over the same tone: volume control and optional offsets are
                        // added after the whole curve row is complete.
                        for (int detector = 0; detector < Enumerator<Broadband16>.Length; detector++)
                        {
                            PuretoneMECGain[stimulusIndex, detector] += parameters.VolumeControlGain;
                            if (autoAccOffsets != null)
                            {
                                PuretoneMECGain[stimulusIndex, detector] -= autoAccOffsets[detector];
                            }
                        }
                    }
                    input.PuretoneMECGain = PuretoneMECGain;
                    return input;
                })
                .Add<ModelOperand>("CalcOCLChannelGain", (input, parameters) =>
                {
                    // Output-limit gain per tone and detector, clipped at 0 so it only attenuates;
                    // unlike the broadband step, it has no fixed weighted-threshold term.
                    input.PuretoneOCLChanneGain = new float[input.PuretoneFirmwareInput.Length, Enumerator<Broadband16>.Length];
                    var oclThreshold = parameters.OCLThreshold;
                    var oclThresholdOffset = parameters.OCLThresholdOffset;
                    for (int stimulusIndex = 0; stimulusIndex < input.PuretoneFirmwareInput.Length; stimulusIndex++)
                    {
                        for (int detector = 0; detector < Enumerator<Broadband16>.Length; detector++)
                        {
                            input.PuretoneOCLChanneGain[stimulusIndex, detector] = Math.Min(oclThreshold[detector] + oclThresholdOffset[detector] - (input.PuretoneOCLEnvelopeLeveldB[stimulusIndex, detector] + input.PuretoneMECGain[stimulusIndex, detector]), 0.0f);
                        }
                    }
                    return input;
                })
                .Add<ModelOperand>("CalcSteadyStateGain", (input, parameters) =>
                {
                    // Per-tone steady-state gain in dB and its amplitude factor; each cell follows
                    // the same steps as the broadband CalcSteadyStateGain.
                    var PuretoneSteadyStateGain = new float[input.PuretoneFirmwareInput.Length, Enumerator<Broadband16>.Length];
                    var PuretoneSteadyStateGainPower = new float[input.PuretoneFirmwareInput.Length, Enumerator<Broadband16>.Length];

                    var responseShaping = parameters.ResponseShaping;
                    var sliderShaping = parameters.SliderShaping;
                    var manualShaping = parameters.ManualShaping;
                    var outputCalibration = parameters.OutputCalibration;
                    var fullLowFrequencyRollOff = parameters.FullLowFrequencyRollOff;
                    var partialLowFrequencyRollOff = parameters.PartialLowFrequencyRollOff;
                    var micResponseCalibration = parameters.MicrophoneResponseCalibration;
                    var acousticDamperShaping = parameters.AcousticDamperShaping;
                    var staticDirectionalityEnable = parameters.StaticDirectionalityEnable;
                    var directionalFullOnGain = parameters.DirectionalFullOnGain;
                    var directionalLFROEnable = parameters.DirectionalLowFrequencyRollOffEnable;
                    var FullLFROEnable = parameters.FullLowFrequencyRollOffEnable;

                    for (int stimulusIndex = 0; stimulusIndex < input.PuretoneFirmwareInput.Length; stimulusIndex++)
                    {
                        for (int detector = 0; detector < Enumerator<Broadband16>.Length; detector++)
                        {
                            PuretoneSteadyStateGain[stimulusIndex, detector] = input.PuretoneMECGain[stimulusIndex, detector] + input.PuretoneOCLChanneGain[stimulusIndex, detector];

                            PuretoneSteadyStateGain[stimulusIndex, detector] += responseShaping[detector] + sliderShaping[detector] + manualShaping[detector] + outputCalibration[detector];

                            // Directional cap per cell: min(full-on gain minus current gain, 0),
                            // so only gains above the cap are reduced.
                            if (staticDirectionalityEnable)
                            {
                                var directionality = Math.Min(directionalFullOnGain[detector] - PuretoneSteadyStateGain[stimulusIndex, detector], 0.0f);
                                if (directionalLFROEnable)
                                {
                                    if (FullLFROEnable)
                                    {
                                        // Roll-off limits only detectors 0 to 3, matching the four
                                        // explicit indices in the broadband version.
                                        directionality = detector < 4 ? Math.Min(directionality, fullLowFrequencyRollOff[detector]) : directionality;
                                    }
                                    else
                                    {
                                        directionality = detector < 4 ? Math.Min(directionality, partialLowFrequencyRollOff[detector]) : directionality;
                                    }
                                }
                                PuretoneSteadyStateGain[stimulusIndex, detector] += directionality;
                            }

                            // Calibration and damper shaping are added after the directional cap,
                            // as in the broadband path.
                            PuretoneSteadyStateGain[stimulusIndex, detector] = PuretoneSteadyStateGain[stimulusIndex, detector] + (micResponseCalibration[detector] + acousticDamperShaping[detector]);
                            // Amplitude factor 10^(dB/20), computed in double and narrowed to
                            // float; the output step weights the complex output matrix with it.
                            PuretoneSteadyStateGainPower[stimulusIndex, detector] = (float)Math.Pow(10.0, (PuretoneSteadyStateGain[stimulusIndex, detector] * 0.05f));
                        }
                    }
                    input.PuretoneSteadyStateGain = PuretoneSteadyStateGain;
                    input.PuretoneSteadyStateGainPower = PuretoneSteadyStateGainPower;
                    return input;
                })
                .Add<PuretoneStimulus[]>("CalcFirmwareOutputPuretone", (input, parameters) =>
                {
                    // One output per input tone; each output is the tone's firmware input level
                    // plus the dB magnitude of its complex output gain.
                    var FirmwareOutput = new PuretoneStimulus[input.PuretoneFirmwareInput.Length];
                    for (int stimulusIndex = 0; stimulusIndex < input.PuretoneFirmwareInput.Length; stimulusIndex++)
                    {
                        float realVal = 0; float imaginaryVal = 0;
                        // Start of the tone's row in the real and imaginary output matrices, each
                        // row holding one entry per detector.
                        var frequencyOffset = (int)input.PuretoneFirmwareInput[stimulusIndex].Tone * Enumerator<Broadband16>.Length;
                        for (int Column = 0; Column < Enumerator<Broadband16>.Length; Column++)
                        {
                            var outputMatrixIndex = frequencyOffset + Column;
                            // The real and imaginary sums are accumulated separately so that
                            // detector contributions can cancel or reinforce by phase before the
                            // magnitude is taken.
                            realVal += input.PuretoneSteadyStateGainPower[stimulusIndex, Column] * Constants.PuretoneOutputMatrixReal[outputMatrixIndex];
                            imaginaryVal += input.PuretoneSteadyStateGainPower[stimulusIndex, Column] * Constants.PuretoneOutputMatrixImaginary[outputMatrixIndex];
                        }
                        // 10·log10(re² + im²) is the power gain in dB; for example, sums of 3 and
                        // 4 give 25, which is about 14 dB.
                        FirmwareOutput[stimulusIndex] = new PuretoneStimulus(
                            input.PuretoneFirmwareInput[stimulusIndex].Tone,
                            input.PuretoneFirmwareInput[stimulusIndex].Value + 10.0f * (float)Math.Log10(realVal * realVal + imaginaryVal * imaginaryVal));
                    }
                    return FirmwareOutput;
                })
                .Add<PuretoneStimulus[]>("CalcReceiverInputPuretone", (input, parameters) =>
                {
                    // Tones are adjusted in place in the array received from the output block,
                    // which that block created, so the array first given to the pipeline is not
                    // changed here.
                    var hybridOutputResponse = parameters.HybridOutputResponse;

                    for (int stimulusIndex = 0; stimulusIndex < input.Length; stimulusIndex++)
                    {
                        // Adds the hybrid output response at the tone's index to turn firmware
                        // output into receiver input.
                        input[stimulusIndex].Value += hybridOutputResponse[(int)input[stimulusIndex].Tone];
                    }
                    return input;
                });
            // Seals the puretone chain; the block collection stays available through
            // PuretoneModelBlocks.
            _puretoneModel = PuretoneModelBlocks.End();

        }
    }
}
