/*
 * Builds two chains of named steps that turn an input level spectrum into a receiver-input
 * spectrum: one for an 80-point broadband stimulus and one for an array of pure tones. Each chain
 * passes a ModelOperand from step to step, in this order: input level and power, per-band fast log
 * mean, envelope level, a piecewise MEC gain, a non-positive OCL channel gain, the steady-state
 * gain, then a projection back onto output frequencies plus the hybrid output response. The static
 * constructor asks the native library IsSSESupported once; when it returns true, the broadband
 * output step runs in the unmanaged routine instead of the managed loop. Assigning Parameters with
 * FFRS support subscribes a handler that passes a filtered impulse through analysis and synthesis
 * banks and an FFT to produce 80 finer response shaping values in dB.
 */
using log4net;
using OpenCL.Net;
using Zenrovio.Hia.Engineering.Instrument.Model.Common;
using System;
using System.Linq;
using System.Runtime.InteropServices;

using Zenrovio.Hia.Engineering.Firmware.Tatra;
namespace Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated
{
    /// <summary>
    /// This class is an implementation of the electrical 80 point GCSC (General 
    /// Character Sensitive Compression) firmware algorithm. This implementation 
    /// of the model is broken up with explicit steps that map to the documented 
    /// signal flow.
    /// </summary>
    public sealed class ElectricalFirmwareModel
    {
        #region Constants
        /// <summary>
        /// Set once by the static constructor and read by the broadband output step to choose
        /// between the native routine and the managed loop.
        /// </summary>
        private static bool _UseSSE;
        /// <summary>
        /// Backing field for Parameters. CalculateGainAtExpansionThreshold and
        /// UpdateFinerFrequencyResponseShaping read it directly, so it must be assigned before
        /// either runs.
        /// </summary>
        private TatraModelParameters _parameters;

        /// <summary>
        /// Sealed form of BroadbandModelBlocks, produced by End() in the constructor;
        /// CalculateGainAtExpansionThreshold runs part of its steps.
        /// </summary>
        private readonly SealedModelBlockCollection
            <Broadband80Stimulus, TatraModelParameters, Broadband80Stimulus>
            _broadbandModel;
        /// <summary>
        /// Sealed form of PuretoneModelBlocks, produced by End() at the end of the constructor.
        /// </summary>
        private readonly SealedModelBlockCollection
            <PuretoneStimulus[], TatraModelParameters, PuretoneStimulus[]> _puretoneModel;

        /// <summary>
        /// Number of channels in the analysis and gain vectors used by the finer response shaping
        /// simulation.
        /// </summary>
        private const uint LC_N_BAND = 16;
        private const uint LC_FSAMPLE_HZ = 16000;
        private const float LC_FIRST_FREQUENCY_HZ = 100.0f;
        private const float LC_LAST_FREQUENCY_HZ = 8000.0f;

        /// <summary>
        /// 16000 / 2 = 8000 Hz. This is the top of the FFT frequency axis that is interpolated onto
        /// _frequencyHz.
        /// </summary>
        private const float NyquistFrequency = LC_FSAMPLE_HZ / 2;
        /// <summary>
        /// Length of every broadband output vector and of _frequencyHz.
        /// </summary>
        public const uint N_MAX_FREQ = 80;
        /// <summary>
        /// Filled in the constructor with 80 linearly spaced points from 100 to 8000 Hz, a 100 Hz
        /// step: index 0 is 100 Hz and index 79 is 8000 Hz.
        /// </summary>
        private readonly Vecfun _frequencyHz = new Vecfun(N_MAX_FREQ);
        #endregion

        [DllImport(@"Zenrovio.Hia.Engineering.Instrument.Native.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool IsSSESupported();

        /// <summary>
        /// Receives the pinned BroadbandOutputMatrix once, in the static constructor, before any
        /// call to CalculateFirmwareOutputBroadband.
        /// </summary>
        [DllImport(@"Zenrovio.Hia.Engineering.Instrument.Native.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void PrepareGiantMatrix(IntPtr BroadbandOutputMatrix);

        /// <summary>
        /// Takes the steady-state gain amplitudes, the finer input powers and the output buffer,
        /// all pinned, plus the first output frequency index and how many indices follow it.
        /// </summary>
        [DllImport(@"Zenrovio.Hia.Engineering.Instrument.Native.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void CalculateFirmwareOutputBroadband(IntPtr ssgPower,
            IntPtr firmwareInputFFRS, IntPtr firmwareOutput,
            int outputFrequencyOffset, int numOutputFrequencies);

        /// <summary>
        /// Runs once per process, before the first instance is built, so every model shares one
        /// _UseSSE decision.
        /// </summary>
        static ElectricalFirmwareModel()
        {
            _UseSSE = IsSSESupported();

            if (_UseSSE)
            {
                // Pins the matrix only for the duration of the using block so that its address can
                // be passed to the native routine.
                using (Cl.PinnedObject pinnedBroadbandOutputMatrix = Cl.Pin(Constants.BroadbandOutputMatrix))
                    PrepareGiantMatrix(pinnedBroadbandOutputMatrix);
            }
        }

        private static System.Single Square(System.Single value) { return value * value; }

        /// <summary>
        /// Gets the model prepared for Broadband calculations. Used primarily for manual inspection of the signal.
        /// </summary>
        /// <value>The broadband model.</value>
        internal ModelBlockCollection
            <Broadband80Stimulus, TatraModelParameters, Broadband80Stimulus>
            BroadbandModelBlocks { get; private set; }

        /// <summary>
        /// Gets the model prepared for Puretone calculations. Used primarily for manual inspection of the signal.
        /// </summary>
        /// <value>The puretone model.</value>
        internal ModelBlockCollection
            <PuretoneStimulus[], TatraModelParameters, PuretoneStimulus[]>
            PuretoneModelBlocks { get; private set; }

        /// <summary>
        /// Gets or sets the model parameters.
        /// </summary>
        /// <value>The parameters.</value>
        internal TatraModelParameters Parameters
        {
            get { return _parameters; }
            set
            {
                // The handler is subscribed only when FFRS_Supported is true. The assignment comes
                // first because the handler reads _parameters and not only its sender.
                _parameters = value;
                if (_parameters.FFRS_Supported)
                {
                    _parameters.UpdateFinerFrequencyResponseShaping += UpdateFinerFrequencyResponseShaping;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the FirmwareModel class.
        /// </summary>
        public ElectricalFirmwareModel()
        {

            // The grid produced here is the one that the requested-frequency arithmetic in the
            // output step assumes: frequency / 100 - 1 gives the index, so 1000 Hz maps to index
            // 9.
            _frequencyHz.FloatLinspace(LC_FIRST_FREQUENCY_HZ, LC_LAST_FREQUENCY_HZ, N_MAX_FREQ);
            // Steps run in the order they are added. Each step receives the previous step's result
            // together with the same parameters, and most steps fill fields of one ModelOperand
            // and return it.
            BroadbandModelBlocks =
                ModelBlockCollection.Begin<Broadband80Stimulus, TatraModelParameters>()
                .Add<ModelOperand>("CalcFirmwareInputBroadband", (input, parameters) =>
                {
                    // Works in dB, adding the hybrid input response and the fixed electrical input
                    // gain to each of the 80 points.
                    var firmwareInput = input +
                                        parameters.HybridInputResponse +
                                        Constants.ElectricalInputGaindB;

                    LastResults.FirmwareInput = firmwareInput;
                    // Power is 10^(dB/10): 30 dB gives 1000. The finer variant adds the finer
                    // frequency response shaping in dB before the conversion.
                    return new ModelOperand()
                    {
                        FirmwareInput = firmwareInput,
                        FirmwareInputPower = VectorMath.Pow(10f, firmwareInput * 0.1f),
                        FirmwareInputPowerFiner = VectorMath.Pow(10f, (firmwareInput + parameters.FinerFrequencyResponseShaping) * 0.1f)
                    };
                })
                .Add<ModelOperand>("CalcFastLogMeanBroadband", (input, parameters) =>
                {
                    var firmwareInputPower = input.FirmwareInputPower;
                    var firmwareInputPowerFiner = input.FirmwareInputPowerFiner;
                    var fastLogMean = new Broadband16Stimulus();
                    var fastLogMeanFiner = new Broadband16Stimulus();

                    var microphoneResponseCalibration = parameters.MicrophoneResponseCalibration;

                    // One pass per Broadband16 band. Each band's power is the dot product of the
                    // 80 input powers with one matrix row.
                    for (var i = 0; i < Enumerator<Broadband16>.Length; i++)
                    {
                        // Rows have a stride of 80 in BroadbandInputMatrix, so band 3 reads
                        // entries 240 to 319.
                        var rowStartIndex = i * 80;
                        var bandVector = new Broadband80Stimulus(
                            band => Constants.BroadbandInputMatrix[rowStartIndex + (int)band],
                            null);

                        var flm = VectorMath.DotProduct(firmwareInputPower, bandVector);
                        // Adding 1e-16 keeps the logarithm finite when the summed power is zero;
                        // it then gives -160 dB. For example, a summed power of 1000 gives 30 dB,
                        // to which the band's microphone calibration is added.
                        fastLogMean[i] = (float)(10.0f * Math.Log10(Math.Abs(flm + 1e-16)) + microphoneResponseCalibration[i]);

                        var flmFiner = VectorMath.DotProduct(firmwareInputPowerFiner, bandVector);
                        fastLogMeanFiner[i] = (float)(10.0f * Math.Log10(Math.Abs(flmFiner + 1e-16)) + microphoneResponseCalibration[i]);
                    }

                    // Only the non-finer mean is recorded in LastResults. The finer mean feeds the
                    // envelope step.
                    LastResults.FastLogMean = fastLogMean;

                    input.FastLogMean = fastLogMean;
                    input.FastLogMeanFiner = fastLogMeanFiner;

                    return input;
                })
                .Add<ModelOperand>("CalcOCLEnvelope", (input, parameters) =>
                {
                    // The envelope is built from the finer mean. Several shaping and calibration
                    // vectors are added, plus a fixed 4 dB.
                    var oclEnvelopeLeveldB = input.FastLogMeanFiner +
                                             parameters.MicrophoneResponseCalibration +
                                             parameters.ResponseShaping +
                                             parameters.OutputCalibration +
                                             parameters.SliderShaping +
                                             parameters.ManualShaping +
                                             4.0f;

                    input.OCLEnvelopeLeveldB = oclEnvelopeLeveldB;

                    return input;
                })
                .Add<ModelOperand>("CalcMECGain", (input, parameters) =>
                {
                    // Gain curve per band in three segments, keyed on the non-finer fast log mean:
                    // an expansion slope below T_E, a straight line from (T_E, G_E) to (T_C, G_C)
                    // between them, and the compression slope at or above T_C.
                    var mecGaindB = new Broadband16Stimulus();

                    var T_E = parameters.ThresholdAtExpansion;
                    var G_E = parameters.GainAtExpansion;
                    var Q_E = parameters.SlopeOfExpansion;

                    var T_C = parameters.ThresholdAtCompression;
                    var G_C = parameters.GainAtCompression;

                    for (var i = 0; i < Enumerator<Broadband16>.Length; i++)
                    {
                        float x;
                        // The first test uses x = level - T_E. If it fails, x is reassigned to
                        // level - T_C, and that value is what the middle and upper branches use.
                        if ((x = input.FastLogMean[i] - T_E[i]) < 0.0f)
                            mecGaindB[i] = G_E[i] + Q_E[i] * x;
                        else if ((x = input.FastLogMean[i] - T_C[i]) < 0.0f)
                        {
                            var denom = T_C[i] - T_E[i];
                            // The slope is taken between the two knee points. If T_E equals T_C
                            // the slope falls back to 0, which avoids a division by zero. Example:
                            // T_E=40, G_E=20, T_C=60, G_C=10 gives delta=-0.5, and a level of 50
                            // gives 10 + (-0.5)(-10) = 15.
                            var delta = denom != 0 ? (G_C[i] - G_E[i]) / denom : 0;
                            mecGaindB[i] = G_C[i] + delta * x;
                        }
                        else
                            mecGaindB[i] = parameters.GainAtCompression[i] + parameters.SlopeOfCompression[i] * x;
                    }

                    // One scalar from a flat taper table is added to every band. Each table type
                    // occupies 42 entries, so type 1 with index 5 reads entry 47;
                    // VolumeControlIndex must stay below 42 to remain in its own row.
                    mecGaindB += Constants.VolumeControlTapers[((int)parameters.VolumeControlTableType) * 42 + parameters.VolumeControlIndex];

                    input.MECGaindB = mecGaindB;

                    return input;
                })
                .Add<ModelOperand>("CalcOCLChannelGain", (input, parameters) =>
                {
                    // The result is never positive. With threshold plus offset at 100, an envelope
                    // of 95 and a MEC gain of 10, the result is 100 - 105 = -5; a sum of 90 would
                    // give +10, which is clamped to 0.
                    var oclChannelGain = VectorMath.Min(parameters.OCLThreshold +
                                               parameters.OCLThresholdOffset -
                                               (input.OCLEnvelopeLeveldB +
                                                input.MECGaindB), 0.0f);

                    input.OCLChannelGain = oclChannelGain;

                    return input;
                })
                .Add<ModelOperand>("CalcSteadyStateGain", (input, parameters) =>
                {
                    // The gain in dB is summed per band. Output calibration and the shaping
                    // vectors appear here as well as in the envelope, because the envelope step
                    // and this step each add them independently.
                    var steadyStateGain = input.MECGaindB +
                                          input.OCLChannelGain +
                                          parameters.ResponseShaping +
                                          parameters.SliderShaping +
                                          parameters.ManualShaping +
                                          parameters.OutputCalibration;

                    var fullLowFrequencyRollOff = parameters.FullLowFrequencyRollOff;
                    var partialLowFrequencyRollOff = parameters.PartialLowFrequencyRollOff;

                    if (parameters.StaticDirectionalityEnable)
                    {
                        // Directionality can only reduce gain: if the summed gain is 30 and the
                        // full-on gain is 25, it contributes -5; otherwise it contributes 0.
                        var microphoneDirectionalityGain = VectorMath.Min
                            (parameters.DirectionalFullOnGain - steadyStateGain, 0);

                        // When low-frequency roll-off is enabled, only bands 0 to 3 are further
                        // capped by the full or partial roll-off vector, whichever is selected.
                        if (parameters.DirectionalLowFrequencyRollOffEnable)
                        {
                            if (parameters.FullLowFrequencyRollOffEnable)
                            {
                                microphoneDirectionalityGain[0] = Math.Min(microphoneDirectionalityGain[0], fullLowFrequencyRollOff[0]);
                                microphoneDirectionalityGain[1] = Math.Min(microphoneDirectionalityGain[1], fullLowFrequencyRollOff[1]);
                                microphoneDirectionalityGain[2] = Math.Min(microphoneDirectionalityGain[2], fullLowFrequencyRollOff[2]);
                                microphoneDirectionalityGain[3] = Math.Min(microphoneDirectionalityGain[3], fullLowFrequencyRollOff[3]);
                            }
                            else
                            {
                                microphoneDirectionalityGain[0] = Math.Min(microphoneDirectionalityGain[0], partialLowFrequencyRollOff[0]);
                                microphoneDirectionalityGain[1] = Math.Min(microphoneDirectionalityGain[1], partialLowFrequencyRollOff[1]);
                                microphoneDirectionalityGain[2] = Math.Min(microphoneDirectionalityGain[2], partialLowFrequencyRollOff[2]);
                                microphoneDirectionalityGain[3] = Math.Min(microphoneDirectionalityGain[3], partialLowFrequencyRollOff[3]);
                            }
                        }

                        steadyStateGain += microphoneDirectionalityGain;
                    }

                    // Microphone calibration and acoustic damper shaping are added after the
                    // directionality cap, so the cap does not see them.
                    steadyStateGain += parameters.MicrophoneResponseCalibration +
                        parameters.AcousticDamperShaping;

                    input.SteadyStateGain = steadyStateGain;
                    // Converts to amplitude rather than power, 10^(dB/20): 20 dB gives 10. This is
                    // why the output step squares the matrix response.
                    input.SteadyStateGainPower = VectorMath.Pow(10.0f, steadyStateGain * 0.05f);

                    return input;
                })
                .Add<Broadband80Stimulus>("CalcFirmwareOutputBroadband", (input, parameters) =>
                {
                    // Allocated from a null sequence. The managed loop accumulates into it with
                    // +=, so each requested entry relies on starting at zero. Entries outside the
                    // requested range are returned as allocated and are not converted to dB.
                    var firmwareOutput = new Broadband80Stimulus((System.Collections.Generic.IEnumerable<Broadband80>)null);

                    int startFrequencyOffset = 0;
                    //run through all frequencies
                    int numOutputFrequencies = 79;

                    if (parameters.RequestedFrequencies != null)
                    {
                        // Maps Hz to grid indices. Requested frequencies {500, 1200} give start 4
                        // and last 11, so eight points are computed. Values that are not multiples
                        // of 100 truncate through integer division.
                        startFrequencyOffset = (parameters.RequestedFrequencies.Min() / 100) - 1;
                        numOutputFrequencies = (parameters.RequestedFrequencies.Max() / 100) - 1;
                    }

                    if (_UseSSE)
                    {
                        // Pins the three Data arrays for the duration of the call so that the
                        // native routine can read the inputs and write the output buffer in place.
                        using (Cl.PinnedObject pinnedSsgInput = Cl.Pin(input.SteadyStateGainPower.Data))
                        using (Cl.PinnedObject pinnedFfrsInput = Cl.Pin(input.FirmwareInputPowerFiner.Data))
                        using (Cl.PinnedObject pinnedFirmwareOutputArray = Cl.Pin(firmwareOutput.Data))
                        {
                            // The count passed is last - start + 1; for the default range this is
                            // 79 - 0 + 1 = 80.
                            CalculateFirmwareOutputBroadband(pinnedSsgInput, pinnedFfrsInput,
                                pinnedFirmwareOutputArray, startFrequencyOffset, numOutputFrequencies - startFrequencyOffset + 1);
                        }
                    }
                    else
                    {
                        var oldFirmwareOutput = firmwareOutput.Data;
                        var oldInput = input.SteadyStateGainPower.Data;
                        var oldDecimationCoeff = input.FirmwareInputPowerFiner.Data;

                        // Managed equivalent: for each output frequency, the 80 bands each
                        // contribute the square of a 16-term weighted sum of gain amplitudes,
                        // scaled by that band's finer input power.
                        for (var freq = startFrequencyOffset; freq <= numOutputFrequencies; freq++)
                        {
                            // BroadbandOutputMatrix is laid out as [frequency][band80][band16], so
                            // each frequency spans 80 * 16 = 1280 entries.
                            var off = freq * Enumerator<Broadband80>.Length * Enumerator<Broadband16>.Length;
                            for (var band = 0; band < Enumerator<Broadband80>.Length; band++)
                            {
                                var matrixResponse = 0f;
                                var off_0 = off + (band * Enumerator<Broadband16>.Length);
                                for (var x = 0; x < Enumerator<Broadband16>.Length; x++)
                                {
                                    matrixResponse += oldInput[x] * Constants.BroadbandOutputMatrix[off_0 + x];
                                }
                                // Squaring turns the amplitude response back into power before
                                // weighting it by the band's finer input power and summing across
                                // bands.
                                oldFirmwareOutput[freq] += matrixResponse * matrixResponse * oldDecimationCoeff[band];
                            }
                            // Converted to dB in place once all 80 bands have been summed. The
                            // 1e-16 term keeps a zero sum at -160 dB instead of producing negative
                            // infinity.
                            oldFirmwareOutput[freq] = 10.0f * (float)Math.Log10(Math.Abs(oldFirmwareOutput[freq] + 1e-16f));
                        }
                    }

                    LastResults.FirmwareOutput = firmwareOutput;

                    return firmwareOutput;
                })
                .Add<Broadband80Stimulus>("CalcReceiverInputBroadband", (input, parameters) =>
                {
                    // The final broadband step adds the hybrid output response in dB to the output
                    // spectrum.
                    var receiverInput = input + parameters.HybridOutputResponse;

                    LastResults.ReceiverInput = receiverInput;

                    return receiverInput;
                });
            // The builder stays exposed through BroadbandModelBlocks for inspection, while
            // execution goes through the sealed copy.
            _broadbandModel = BroadbandModelBlocks.End();

            // Pure-tone chain. Each tone is handled on its own per band, using lookup tables
            // indexed by the tone enum in place of the broadband matrix products.
            PuretoneModelBlocks = ModelBlockCollection.Begin<PuretoneStimulus[], TatraModelParameters>()
                .Add<ModelOperand>("CalcFirmwareInputPuretone", (input, parameters) =>
                {
                    // New arrays are allocated for each call, sized to the number of input tones;
                    // an empty input yields empty arrays throughout the chain.
                    var output = new ModelOperand()
                    {
                        PuretoneFirmwareInput = new PuretoneStimulus[input.Length],
                        PuretoneFirmwareInputPower = new PuretoneStimulus[input.Length],
                        PuretoneFirmwareInputPowerFiner = new PuretoneStimulus[input.Length],
                    };

                    var hybridInputResponse = parameters.HybridInputResponse;

                    var finerFrequencyResponseShaping = parameters.FinerFrequencyResponseShaping;

                    for (var i = 0; i < input.Length; i++)
                    {
                        // The hybrid input response is indexed by the tone's enum value, while the
                        // finer shaping below is indexed by the tone's frequency mapped to a
                        // broadband index.
                        output.PuretoneFirmwareInput[i] = new PuretoneStimulus(input[i].Tone, input[i].Value +
                            hybridInputResponse[(int)input[i].Tone] + Constants.ElectricalInputGaindB);

                        output.PuretoneFirmwareInputPower[i] = new PuretoneStimulus(input[i].Tone,
                            (float)(Math.Pow(10, (input[i].Value + hybridInputResponse[(int)input[i].Tone] + Constants.ElectricalInputGaindB) * 0.1f)));

                        // The finer power includes the finer frequency response shaping in the
                        // exponent before the 10^(dB/10) conversion.
                        output.PuretoneFirmwareInputPowerFiner[i] = new PuretoneStimulus(input[i].Tone,
                            (float)(Math.Pow(10, (input[i].Value + hybridInputResponse[(int)input[i].Tone] +
                            Constants.ElectricalInputGaindB + finerFrequencyResponseShaping[(int)input[i].Tone.Frequency().Broadband()]) * 0.1f)));
                    }

                    return output;
                })
                .Add<ModelOperand>("CalcFastLogMeanPuretone", (input, parameters) =>
                {
                    // Both arrays are [tone, band] with 16 bands per tone.
                    input.PuretoneFastLogMean = new Single[input.PuretoneFirmwareInput.Length, Enumerator<Broadband16>.Length];
                    input.PuretoneFastLogMeanFiner = new Single[input.PuretoneFirmwareInput.Length, Enumerator<Broadband16>.Length];

                    var finerFrequencyResponseShaping = parameters.FinerFrequencyResponseShaping;

                    for (Int32 tone = 0; tone < input.PuretoneFirmwareInput.Length; tone++)
                    {
                        for (Int32 band = 0; band < Enumerator<Broadband16>.Length; band++)
                        {
                            // PuretoneFLMTable rows hold 16 entries per tone value, so a tone with
                            // enum value 2 and band 5 reads entry 37.
                            var puretoneFLMItem = (Int32)input.PuretoneFirmwareInput[tone].Tone * Enumerator<Broadband16>.Length + band;
                            // Stays in dB throughout: the table entry is an offset added to the
                            // tone's input level, with no power summation.
                            input.PuretoneFastLogMean[tone, band] = Constants.PuretoneFLMTable[puretoneFLMItem] + input.PuretoneFirmwareInput[tone].Value;
                            input.PuretoneFastLogMeanFiner[tone, band] = Constants.PuretoneFLMTable[puretoneFLMItem] + input.PuretoneFirmwareInput[tone].Value + finerFrequencyResponseShaping[(Int32)input.PuretoneFirmwareInput[tone].Tone.Frequency().Broadband()];
                        }
                    }

                    return input;
                })
                .Add<ModelOperand>("CalcOCLEnvelope", (input, parameters) =>
                {
                    // Unlike the broadband envelope, this sum has no 4 dB constant (the trailing
                    // term is 0), and it adds the finer shaping explicitly on top of the non-finer
                    // fast log mean.
                    input.PuretoneOCLEnvelopeLeveldB = new Single[input.PuretoneFirmwareInput.Length, Enumerator<Broadband16>.Length];

                    var microphoneResponseCalibration = parameters.MicrophoneResponseCalibration;

                    var responseShaping = parameters.ResponseShaping;

                    var outputCalibration = parameters.OutputCalibration;

                    var sliderShaping = parameters.SliderShaping;

                    var manualShaping = parameters.ManualShaping;

                    var finerFrequencyResponseShaping = parameters.FinerFrequencyResponseShaping;

                    for (Int32 tone = 0; tone < input.PuretoneFirmwareInput.Length; tone++)
                    {
                        for (Int32 band = 0; band < Enumerator<Broadband16>.Length; band++)
                        {
                            input.PuretoneOCLEnvelopeLeveldB[tone, band] = input.PuretoneFastLogMean[tone, band] + finerFrequencyResponseShaping[(Int32)input.PuretoneFirmwareInput[tone].Tone.Frequency().Broadband()] +
                                microphoneResponseCalibration[band] + responseShaping[band] + outputCalibration[band] + sliderShaping[band] + manualShaping[band] + 0.0f;
                        }
                    }

                    return input;
                })
                .Add<ModelOperand>("CalcMECGain", (input, parameters) =>
                {
                    // Same three-segment gain curve as the broadband step, evaluated separately
                    // for each tone and band.
                    var puretoneMECGaindB = new Single[input.PuretoneFirmwareInput.Length, Enumerator<Broadband16>.Length];

                    var T_E = parameters.ThresholdAtExpansion;
                    var G_E = parameters.GainAtExpansion;
                    var Q_E = parameters.SlopeOfExpansion;

                    var T_C = parameters.ThresholdAtCompression;
                    var G_C = parameters.GainAtCompression;
                    var Q_C = parameters.SlopeOfCompression;

                    var volumeControlTableType = parameters.VolumeControlTableType;
                    var volumeControlIndex = parameters.VolumeControlIndex;

                    for (Int32 tone = 0; tone < input.PuretoneFirmwareInput.Length; tone++)
                    {
                        for (Int32 band = 0; band < Enumerator<Broadband16>.Length; band++)
                        {
                            // First test is against the expansion threshold; below it, the
                            // expansion slope applies.
                            Single xVal = input.PuretoneFastLogMean[tone, band] - T_E[band];
                            if (xVal < 0.0f)
                                puretoneMECGaindB[tone, band] = G_E[band] + Q_E[band] * xVal;
                            else
                            {
                                xVal = input.PuretoneFastLogMean[tone, band] - T_C[band];
                                if (xVal < 0.0f)
                                {
                                    // A zero distance between the knees sets the interpolation
                                    // slope to 0, which avoids a division by zero.
                                    Single denom = T_C[band] - T_E[band];
                                    Single delta = denom != 0.0f ? (G_C[band] - G_E[band]) / denom : 0.0f;
                                    puretoneMECGaindB[tone, band] = G_C[band] + delta * xVal;
                                }
                                else
                                    puretoneMECGaindB[tone, band] = G_C[band] + Q_C[band] * xVal;
                            }
                            // The same volume control taper scalar, indexed by table type * 42 +
                            // index, is added to every tone and band.
                            puretoneMECGaindB[tone, band] = puretoneMECGaindB[tone, band] + Constants.VolumeControlTapers[((Int32)volumeControlTableType) * 42 + volumeControlIndex];
                        }
                    }

                    input.PuretoneMECGain = puretoneMECGaindB;

                    return input;
                })
                .Add<ModelOperand>("CalcOCLChannelGain", (input, parameters) =>
                {
                    // Computed per tone and band and clamped at 0 like the broadband channel gain,
                    // so it never adds gain.
                    input.PuretoneOCLChanneGain = new Single[input.PuretoneFirmwareInput.Length, Enumerator<Broadband16>.Length];

                    var OCLThreshold = parameters.OCLThreshold;
                    var OCLThresholdOffset = parameters.OCLThresholdOffset;

                    for (Int32 tone = 0; tone < input.PuretoneFirmwareInput.Length; tone++)
                    {
                        for (Int32 band = 0; band < Enumerator<Broadband16>.Length; band++)
                        {
                            input.PuretoneOCLChanneGain[tone, band] = Math.Min(OCLThreshold[band] + OCLThresholdOffset[band] - (input.PuretoneOCLEnvelopeLeveldB[tone, band] + input.PuretoneMECGain[tone, band]), 0.0f);
                        }
                    }

                    return input;
                })
                .Add<ModelOperand>("CalcSteadyStateGain", (input, parameters) =>
                {
                    var puretoneSteadyStateGain = new Single[input.PuretoneFirmwareInput.Length, Enumerator<Broadband16>.Length];
                    var puretoneSteadyStateGainPower = new Single[input.PuretoneFirmwareInput.Length, Enumerator<Broadband16>.Length];

                    var responseShaping = parameters.ResponseShaping;

                    var sliderShaping = parameters.SliderShaping;

                    var manualShaping = parameters.ManualShaping;

                    var outputCalibration = parameters.OutputCalibration;

                    var fullLowFrequencyRollOff = parameters.FullLowFrequencyRollOff;
                    var partialLowFrequencyRollOff = parameters.PartialLowFrequencyRollOff;

                    var microphoneResponseCalibration = parameters.MicrophoneResponseCalibration;
                    var acousticDamperShaping = parameters.AcousticDamperShaping;

                    var staticDirectionality = parameters.StaticDirectionalityEnable;
                    var directionalFullOnGain = parameters.DirectionalFullOnGain;
                    var directionalLowFrequencyRollOffEnable = parameters.DirectionalLowFrequencyRollOffEnable;
                    var fullLowFrequencyRollOffEnable = parameters.FullLowFrequencyRollOffEnable;

                    for (Int32 tone = 0; tone < input.PuretoneFirmwareInput.Length; tone++)
                    {
                        for (Int32 band = 0; band < Enumerator<Broadband16>.Length; band++)
                        {
                            // Same summation as the broadband steady-state gain, evaluated element
                            // by element.
                            puretoneSteadyStateGain[tone, band] = input.PuretoneMECGain[tone, band] + input.PuretoneOCLChanneGain[tone, band] + responseShaping[band] + sliderShaping[band] + manualShaping[band] + outputCalibration[band];

                            if (staticDirectionality)
                            {
                                // Directionality is capped at 0, and for bands 0 to 3 it is
                                // further capped by the selected roll-off vector.
                                var microphoneDirectionalityGain = directionalFullOnGain[band] - puretoneSteadyStateGain[tone, band];
                                microphoneDirectionalityGain = Math.Min(microphoneDirectionalityGain, 0);

                                if (directionalLowFrequencyRollOffEnable)
                                {
                                    if (fullLowFrequencyRollOffEnable)
                                        microphoneDirectionalityGain = band < 4 ? Math.Min(microphoneDirectionalityGain, fullLowFrequencyRollOff[band]) : microphoneDirectionalityGain;
                                    else
                                        microphoneDirectionalityGain = band < 4 ? Math.Min(microphoneDirectionalityGain, partialLowFrequencyRollOff[band]) : microphoneDirectionalityGain;
                                }

                                puretoneSteadyStateGain[tone, band] += microphoneDirectionalityGain;
                            }
                            puretoneSteadyStateGain[tone, band] += microphoneResponseCalibration[band] + acousticDamperShaping[band];
                            // Converted to amplitude, 10^(dB/20), for the complex output
                            // projection.
                            puretoneSteadyStateGainPower[tone, band] = (Single)(Math.Pow(10, puretoneSteadyStateGain[tone, band] * 0.05f));
                        }
                    }

                    input.PuretoneSteadyStateGain = puretoneSteadyStateGain;
                    input.PuretoneSteadyStateGainPower = puretoneSteadyStateGainPower;

                    return input;
                })
                .Add<PuretoneStimulus[]>("CalcFirmwareOutputPuretone", (input, parameters) =>
                {
                    // One output level per input tone, in the same order and with the same Tone
                    // values as the inputs.
                    var puretoneFirmwareOutput = new PuretoneStimulus[input.PuretoneFirmwareInput.Length];

                    var finerFrequencyResponseShaping = parameters.FinerFrequencyResponseShaping;

                    for (Int32 tone = 0; tone < input.PuretoneFirmwareInput.Length; tone++)
                    {
                        var puretoneRealOutput = 0.0f;
                        var puretoneImaginaryOutput = 0.0f;
                        // PuretoneOutputMatrixReal and PuretoneOutputMatrixImaginary are indexed
                        // by tone * 16 + band, like PuretoneFLMTable.
                        var matrixStartIndex = (Int32)input.PuretoneFirmwareInput[tone].Tone * Enumerator<Broadband16>.Length;
                        for (Int32 band = 0; band < Enumerator<Broadband16>.Length; band++)
                        {
                            var cellIndex = matrixStartIndex + band;
                            // Accumulates a complex response: each band's gain amplitude weights
                            // that band's real and imaginary matrix entries.
                            puretoneRealOutput += input.PuretoneSteadyStateGainPower[tone, band] * Constants.PuretoneOutputMatrixReal[cellIndex];
                            puretoneImaginaryOutput += input.PuretoneSteadyStateGainPower[tone, band] * Constants.PuretoneOutputMatrixImaginary[cellIndex];
                        }
                        // Output level is the input level plus the finer shaping plus 10 * log10
                        // of the squared magnitude. With no 1e-16 guard, a zero sum gives negative
                        // infinity here.
                        puretoneFirmwareOutput[tone] = new PuretoneStimulus(input.PuretoneFirmwareInput[tone].Tone,
                            input.PuretoneFirmwareInput[tone].Value + finerFrequencyResponseShaping[(Int32)input.PuretoneFirmwareInput[tone].Tone.Frequency().Broadband()] + 10.0f * (Single)Math.Log10(puretoneRealOutput * puretoneRealOutput + puretoneImaginaryOutput * puretoneImaginaryOutput));
                    }

                    return puretoneFirmwareOutput;
                })
                .Add<PuretoneStimulus[]>("CalcReceiverInputPuretone", (input, parameters) =>
                {
                    var hybridOutputResponse = parameters.HybridOutputResponse;
                    // Adds the hybrid output response to each element of the array it receives
                    // rather than allocating a new one.
                    for (Int32 i = 0; i < input.Length; i++)
                        input[i].Value += hybridOutputResponse[(Int32)input[i].Tone];
                    return input;
                });
            _puretoneModel = PuretoneModelBlocks.End();
        }

        /// <summary>
        /// Helper function to read out the steady state gain given an input level that is just matching the 
        /// expansion threshold. This is used to determine the gain applied when calculating the finer 
        /// response shaping.
        /// </summary>
        Broadband16Stimulus CalculateGainAtExpansionThreshold()
        {
            // The operand is seeded with the expansion threshold as both the fast log mean and the
            // envelope level, and only the steps from CalcMECGain to CalcSteadyStateGain are run.
            // With the level equal to T_E and T_E < T_C, the middle branch gives G_C + delta *
            // (T_E - T_C) = G_E; with T_E equal to T_C, the result is G_C.
            return
                _broadbandModel.ExecutePart<ModelOperand, ModelOperand>(
                    new ModelOperand()
                    {
                        FastLogMean = new Broadband16Stimulus(_parameters.ThresholdAtExpansion),
                        OCLEnvelopeLeveldB = new Broadband16Stimulus(_parameters.ThresholdAtExpansion),
                    },
                    _parameters,
                    "CalcMECGain", "CalcSteadyStateGain").SteadyStateGain;
        }

        /// <summary>
        /// Splits a parameter vector of length N into N-1 complex b coefficients and one complex a
        /// coefficient taken from the last entry. With three values, b comes from entries 0 and 1
        /// and a from entry 2. The defaults {1,1,1} real and {0,0,0} imaginary therefore give b =
        /// {1, 1} and a = {1}.
        /// </summary>
        private static void LF_ConvertFineResponseShapingParam2Coef(Vecfun finerRespShapingFilterReal, Vecfun finerRespShapingFilterImaginary, out FunComplex bCoef, out FunComplex aCoef)
        {
            var filterLength = finerRespShapingFilterReal.GetLength - 1;

            bCoef = new FunComplex(filterLength);
            aCoef = new FunComplex(1);

            for (var i = 0u; i < filterLength; ++i)
            {
                bCoef.ComplexSetRealValue(i, finerRespShapingFilterReal.array[i]);
                bCoef.ComplexSetImagValue(i, finerRespShapingFilterImaginary.array[i]);
            }

            aCoef.ComplexSetRealValue(0, finerRespShapingFilterReal.array[filterLength]);
            aCoef.ComplexSetImagValue(0, finerRespShapingFilterImaginary.array[filterLength]);
        }

        /// <summary>
        /// Filters a single band of one analysed frame as a one-sample block and writes the result
        /// back into the same band. The caller reuses each filter object across frames, so any
        /// state a filter holds carries over from one frame to the next.
        /// </summary>
        private void LF_DoIIRFilter(ref ComplexIIRFilter ComplexIIRFilterData, ref WolaFunComplex wolaFilteredAnalyzedData, uint uBand)
        {
            var u8Temp = new FunComplex(1);

            // Values are copied through a one-element FunComplex because ProcessBlock works on
            // FunComplex, not on WolaFunComplex.
            u8Temp.ComplexSetRealValue(0, (Single)wolaFilteredAnalyzedData.ComplexGetRealValue(uBand));
            u8Temp.ComplexSetImagValue(0, (Single)wolaFilteredAnalyzedData.ComplexGetImagValue(uBand));

            ComplexIIRFilterData.ProcessBlock(u8Temp, ref u8Temp);

            wolaFilteredAnalyzedData.ComplexSetRealValue(u8Temp.ComplexGetRealValue(0), uBand);
            wolaFilteredAnalyzedData.ComplexSetImagValue(u8Temp.ComplexGetImagValue(0), uBand);
        }

        /// <summary>
        /// Derives 80 finer shaping values in dB. An impulse is run through a reference path and a
        /// filtered path, both scaled by the gain at the expansion threshold. The dB power spectra
        /// of the two outputs are subtracted, and the difference is interpolated onto _frequencyHz
        /// and written into finerResponseShapingdB.
        /// </summary>
        private void LF_CalculateFinerResponseShaping(Vecfun finerRespShapingFilter1Real, Vecfun finerRespShapingFilter1Imaginary,
            Vecfun finerRespShapingFilter2Real, Vecfun finerRespShapingFilter2Imaginary,
            Vecfun finerRespShapingFilter3Real, Vecfun finerRespShapingFilter3Imaginary,
            UInt16 finerRespShapingBandSelect, ref Vecfun finerResponseShapingdB)
        {
            // Create Analysis and Synthesis Filters
            var mAnalysisFilter = new WolaToolbox(64, 32, 8, 32);

            // The filtered path synthesises through this second object, while the reference path
            // synthesises through mAnalysisFilter, so the two outputs do not pass through one
            // shared synthesis object.
            var mSynthesisFilter = new WolaToolbox(64, 32, 8, 32);

            FunComplex bCoef;
            FunComplex aCoef;

            // Create IIR Filters
            LF_ConvertFineResponseShapingParam2Coef(finerRespShapingFilter1Real, finerRespShapingFilter1Imaginary, out bCoef, out aCoef);
            // Each filter gets its coefficients from one real/imaginary parameter pair and is
            // applied to one selected band.
            var compIIRFilter1 = new ComplexIIRFilter(bCoef, aCoef);

            LF_ConvertFineResponseShapingParam2Coef(finerRespShapingFilter2Real, finerRespShapingFilter2Imaginary, out bCoef, out aCoef);
            var compIIRFilter2 = new ComplexIIRFilter(bCoef, aCoef);

            LF_ConvertFineResponseShapingParam2Coef(finerRespShapingFilter3Real, finerRespShapingFilter3Imaginary, out bCoef, out aCoef);
            var compIIRFilter3 = new ComplexIIRFilter(bCoef, aCoef);

            var gainImpulse = new WolaFunReal(8);

            // A 128-sample unit impulse: 1.0 at sample 0 and zeros elsewhere.
            var inputImpulse = new WolaFunReal(128);
            inputImpulse.SetValue(0, 1.0);

            // These collect 8-sample output frames from the reference and filtered paths into
            // 128-sample buffers.
            var calGainAtK1 = new WolaFunReal(128);
            var signalAtK1 = new WolaFunReal(128);

            // output of analysis block
            var analyzedImpulse = new WolaFunComplex(LC_N_BAND);
            var analyzedFilteredImpulse = new WolaFunComplex(LC_N_BAND);
            // The per-band steady-state gain in dB at the expansion threshold is taken from the
            // broadband model, so _parameters must already be set.
            var u8T = new Vecfun(LC_N_BAND, CalculateGainAtExpansionThreshold().Data);

            u8T.FloatdBToAmp(u8T.GetLength, u8T);

            // Each band's amplitude becomes the real part of a complex gain; the imaginary parts
            // are left as allocated.
            var gainAtK1 = new WolaFunComplex(u8T.GetLength);

            for (var u8G = 0u; u8G < u8T.GetLength; ++u8G)
            {
                gainAtK1.ComplexSetRealValue(u8T.array[u8G], u8G);
            }

            // frameLength advances by 8 from 8 while below 128, so the loop runs 15 times, ending
            // with frameLength = 120.
            var frameLength = 8u;
            // Default bands for filters 1, 2 and 3 are 2, 3 and 7; a band select of 1 switches
            // them to 1, 2 and 3.
            var gainAtK1BandIndex = 2u;
            var outputAnalysisInd = 3u;
            var gainAtK1IIRFilterBand = 7u;

            // 2.1 k
            if (finerRespShapingBandSelect == 1)
            {
                gainAtK1BandIndex = 1u;
                outputAnalysisInd = 2u;
                gainAtK1IIRFilterBand = 3u;
            }

            while (frameLength < 128)
            {
                // Loads the impulse samples starting at offset frameLength - 8 into the 8-sample
                // frame, so successive passes read successive frames.
                gainImpulse.Copy(8, 0, frameLength - 8, inputImpulse);

                mAnalysisFilter.Analyze(gainImpulse, ref analyzedImpulse);

                // The unfiltered analysis is kept for the reference path, and a copy is made for
                // filtering so that the reference is not altered.
                analyzedFilteredImpulse.ComplexCopy(analyzedImpulse);

                // Only three bands of the filtered copy pass through an IIR filter; all other
                // bands match the reference.
                LF_DoIIRFilter(ref compIIRFilter1, ref analyzedFilteredImpulse, gainAtK1BandIndex);
                LF_DoIIRFilter(ref compIIRFilter2, ref analyzedFilteredImpulse, outputAnalysisInd);
                LF_DoIIRFilter(ref compIIRFilter3, ref analyzedFilteredImpulse, gainAtK1IIRFilterBand);

                // Both paths receive the same per-band gain, so it largely cancels when their
                // spectra are subtracted later.
                analyzedImpulse.ComplexMultiply(analyzedImpulse, gainAtK1);
                analyzedFilteredImpulse.ComplexMultiply(analyzedFilteredImpulse, gainAtK1);

                // Each synthesised frame is written into the output buffer at the same offset it
                // was read from.
                mAnalysisFilter.Synthesize(analyzedImpulse, ref gainImpulse);

                calGainAtK1.Copy(8, frameLength - 8, 0, gainImpulse);

                mSynthesisFilter.Synthesize(analyzedFilteredImpulse, ref gainImpulse);

                signalAtK1.Copy(8, frameLength - 8, 0, gainImpulse);

                frameLength += 8;
            }

            // A 512-point real FFT gives 257 bins from 0 to Nyquist inclusive, spaced 8000 / 256 =
            // 31.25 Hz apart.
            var fftLength = 257u;

            var fft = new FFT(512);
            var inputFFTresults = new Vecfun(512);
            // The 128 collected samples are placed in a 512-entry vector; the remaining entries
            // are zero padding for the transform.
            calGainAtK1.ConvertWolaReal2Vecfun(128, 0, ref inputFFTresults);
            fft.RealInputFFT(inputFFTresults, ref inputFFTresults);
            fft.CalcPower(inputFFTresults, ref inputFFTresults);
            // Only the first 257 bins are converted to dB, because those are the only bins used.
            inputFFTresults.FloatdB10(fftLength, inputFFTresults);

            var outputFFTresults = new Vecfun(512);
            signalAtK1.ConvertWolaReal2Vecfun(128, 0, ref outputFFTresults);
            fft.RealInputFFT(outputFFTresults, ref outputFFTresults);
            fft.CalcPower(outputFFTresults, ref outputFFTresults);
            outputFFTresults.FloatdB10(fftLength, outputFFTresults);

            var finerRespShapingFilterGain = new Vecfun(fftLength);
            // Filtered dB minus reference dB, per FFT bin, gives the shaping introduced by the
            // three IIR filters.
            finerRespShapingFilterGain.FloatSubtract(fftLength, outputFFTresults, inputFFTresults);

            var calFreqAxis = _frequencyHz;

            var originalFineResponseShapingMaxFreq = NyquistFrequency;

            var fineResponseShapingFreqAxis = new Vecfun(fftLength);
            // A 0 to 8000 Hz axis with 257 points, matching the FFT bins.
            fineResponseShapingFreqAxis.FloatLinspace(0, originalFineResponseShapingMaxFreq, fftLength);
            // Resamples the 257-bin gain onto the 80-point 100 to 8000 Hz grid held in
            // _frequencyHz and writes the result into the caller's vector.
            finerResponseShapingdB.FloatLinearInterpolate(fineResponseShapingFreqAxis, finerRespShapingFilterGain, fftLength, calFreqAxis, finerResponseShapingdB.GetLength);
        }

        /// <summary>
        /// Updates the finer frequency response shaping broadband80 output.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns></returns>
        private Broadband80Stimulus UpdateFinerFrequencyResponseShaping(TatraModelParameters sender)
        {
            // Starts from the parameters' existing FFRSData and is passed by ref to each
            // simulation, which writes the interpolated dB values into it.
            var results = new Vecfun(N_MAX_FREQ, _parameters.FFRSData);

            #region MyRegion
            // The six calls take more of the sender's coefficients in turn. The first uses only
            // filter 1's real part; each later call replaces one more default real or imaginary
            // vector, and the sixth uses all six of the sender's vectors.
            LF_CalculateFinerResponseShaping(
                finerRespShapingFilter1Real: new Vecfun(3, sender.FinerRespShapingFilter1Real),
                finerRespShapingFilter1Imaginary: new Vecfun(3, FFRSImaginaryDefault),
                finerRespShapingFilter2Real: new Vecfun(3, FFRSRealDefault),
                finerRespShapingFilter2Imaginary: new Vecfun(3, FFRSImaginaryDefault),
                finerRespShapingFilter3Real: new Vecfun(3, FFRSRealDefault),
                finerRespShapingFilter3Imaginary: new Vecfun(3, FFRSImaginaryDefault),
                finerRespShapingBandSelect: (UInt16)(sender.FinerRespBandSelect),
                finerResponseShapingdB: ref results);

            LF_CalculateFinerResponseShaping(
                finerRespShapingFilter1Real: new Vecfun(3, sender.FinerRespShapingFilter1Real),
                finerRespShapingFilter1Imaginary: new Vecfun(3, sender.FinerRespShapingFilter1Imaginary),
                finerRespShapingFilter2Real: new Vecfun(3, FFRSRealDefault),
                finerRespShapingFilter2Imaginary: new Vecfun(3, FFRSImaginaryDefault),
                finerRespShapingFilter3Real: new Vecfun(3, FFRSRealDefault),
                finerRespShapingFilter3Imaginary: new Vecfun(3, FFRSImaginaryDefault),
                finerRespShapingBandSelect: (UInt16)(sender.FinerRespBandSelect),
                finerResponseShapingdB: ref results);

            LF_CalculateFinerResponseShaping(
                finerRespShapingFilter1Real: new Vecfun(3, sender.FinerRespShapingFilter1Real),
                finerRespShapingFilter1Imaginary: new Vecfun(3, sender.FinerRespShapingFilter1Imaginary),
                finerRespShapingFilter2Real: new Vecfun(3, sender.FinerRespShapingFilter2Real),
                finerRespShapingFilter2Imaginary: new Vecfun(3, FFRSImaginaryDefault),
                finerRespShapingFilter3Real: new Vecfun(3, FFRSRealDefault),
                finerRespShapingFilter3Imaginary: new Vecfun(3, FFRSImaginaryDefault),
                finerRespShapingBandSelect: (UInt16)(sender.FinerRespBandSelect),
                finerResponseShapingdB: ref results);

            LF_CalculateFinerResponseShaping(
                finerRespShapingFilter1Real: new Vecfun(3, sender.FinerRespShapingFilter1Real),
                finerRespShapingFilter1Imaginary: new Vecfun(3, sender.FinerRespShapingFilter1Imaginary),
                finerRespShapingFilter2Real: new Vecfun(3, sender.FinerRespShapingFilter2Real),
                finerRespShapingFilter2Imaginary: new Vecfun(3, sender.FinerRespShapingFilter2Imaginary),
                finerRespShapingFilter3Real: new Vecfun(3, FFRSRealDefault),
                finerRespShapingFilter3Imaginary: new Vecfun(3, FFRSImaginaryDefault),
                finerRespShapingBandSelect: (UInt16)(sender.FinerRespBandSelect),
                finerResponseShapingdB: ref results);

            LF_CalculateFinerResponseShaping(
                finerRespShapingFilter1Real: new Vecfun(3, sender.FinerRespShapingFilter1Real),
                finerRespShapingFilter1Imaginary: new Vecfun(3, sender.FinerRespShapingFilter1Imaginary),
                finerRespShapingFilter2Real: new Vecfun(3, sender.FinerRespShapingFilter2Real),
                finerRespShapingFilter2Imaginary: new Vecfun(3, sender.FinerRespShapingFilter2Imaginary),
                finerRespShapingFilter3Real: new Vecfun(3, sender.FinerRespShapingFilter3Real),
                finerRespShapingFilter3Imaginary: new Vecfun(3, FFRSImaginaryDefault),
                finerRespShapingBandSelect: (UInt16)(sender.FinerRespBandSelect),
                finerResponseShapingdB: ref results);

            LF_CalculateFinerResponseShaping(
                finerRespShapingFilter1Real: new Vecfun(3, sender.FinerRespShapingFilter1Real),
                finerRespShapingFilter1Imaginary: new Vecfun(3, sender.FinerRespShapingFilter1Imaginary),
                finerRespShapingFilter2Real: new Vecfun(3, sender.FinerRespShapingFilter2Real),
                finerRespShapingFilter2Imaginary: new Vecfun(3, sender.FinerRespShapingFilter2Imaginary),
                finerRespShapingFilter3Real: new Vecfun(3, sender.FinerRespShapingFilter3Real),
                finerRespShapingFilter3Imaginary: new Vecfun(3, sender.FinerRespShapingFilter3Imaginary),
                finerRespShapingBandSelect: (UInt16)(sender.FinerRespBandSelect),
                finerResponseShapingdB: ref results);
            #endregion

            // The 80 dB values are wrapped as a broadband stimulus and returned to the raiser of
            // the parameters event.
            return new Broadband80Stimulus(results.array, null);
        }

        /// <summary>
        /// With these values, LF_ConvertFineResponseShapingParam2Coef produces b = {1, 1} and a =
        /// {1}. They fill every filter slot that a given call does not take from the sender.
        /// </summary>
        private readonly static double[] FFRSRealDefault = { 1.0, 1.0, 1.0 };
        private readonly static double[] FFRSImaginaryDefault = { 0.0, 0.0, 0.0 };

        #region Object Models
        /// <summary>
        /// The mutable carrier shared by the steps of both chains. Broadband steps set the
        /// non-array properties in chain order, and pure-tone steps set the array properties; each
        /// step reads what earlier steps wrote.
        /// </summary>
        internal class ModelOperand : ICloneable, IModelOperand
        {

            #region ICloneable Members

            object ICloneable.Clone()
            {
                // Only the five fields set by the first two broadband steps are copied, into newly
                // allocated buffers; every other field of the clone stays null.
                var clonedOperand = new ModelOperand()
                {
                    FirmwareInput = new Broadband80Stimulus((System.Collections.Generic.IEnumerable<Broadband80>)null),
                    FirmwareInputPower = new Broadband80Stimulus((System.Collections.Generic.IEnumerable<Broadband80>)null),
                    FirmwareInputPowerFiner = new Broadband80Stimulus((System.Collections.Generic.IEnumerable<Broadband80>)null),

                    FastLogMean = new Broadband16Stimulus(),
                    FastLogMeanFiner = new Broadband16Stimulus()
                };
                clonedOperand.FirmwareInput.Copy(this.FirmwareInput);
                clonedOperand.FirmwareInputPower.Copy(this.FirmwareInputPower);
                clonedOperand.FirmwareInputPowerFiner.Copy(this.FirmwareInputPowerFiner);
                clonedOperand.FastLogMean.Copy(this.FastLogMean);
                clonedOperand.FastLogMeanFiner.Copy(this.FastLogMeanFiner);
                return clonedOperand;
            }

            #endregion
            #region Broadband Processing
            public Broadband80Stimulus FirmwareInput { get; set; }
            public Broadband80Stimulus FirmwareInputPower { get; set; }
            public Broadband80Stimulus FirmwareInputPowerFiner { get; set; }

            /// <summary>
            /// Per-band levels in dB, with the microphone calibration already added. The plain mean
            /// drives the MEC gain and the finer mean drives the envelope.
            /// </summary>
            public Broadband16Stimulus FastLogMean { get; set; }
            public Broadband16Stimulus FastLogMeanFiner { get; set; }

            public Broadband16Stimulus OCLEnvelopeLeveldB { get; set; }

            public Broadband16Stimulus MECGaindB { get; set; }

            public Broadband16Stimulus OCLChannelGain { get; set; }

            /// <summary>
            /// Amplitude form, 10^(dB/20), of SteadyStateGain; it is consumed by the output
            /// projection.
            /// </summary>
            public Broadband16Stimulus SteadyStateGainPower { get; set; }
            public Broadband16Stimulus SteadyStateGain { get; set; }
            #endregion
            #region Puretone Processsing
            /// <summary>
            /// Pure-tone fields. The two-dimensional arrays are [tone, band], with 16 bands per
            /// tone.
            /// </summary>
            public PuretoneStimulus[] PuretoneFirmwareInput { get; set; }
            public PuretoneStimulus[] PuretoneFirmwareInputPower { get; set; }
            public PuretoneStimulus[] PuretoneFirmwareInputPowerFiner { get; set; }
            public Single[,] PuretoneFastLogMean { get; set; }
            public Single[,] PuretoneFastLogMeanFiner { get; set; }
            public Single[,] PuretoneOCLEnvelopeLeveldB { get; set; }
            public Single[,] PuretoneMECGain { get; set; }
            public Single[,] PuretoneOCLChanneGain { get; set; }
            public Single[,] PuretoneSteadyStateGain { get; set; }
            public Single[,] PuretoneSteadyStateGainPower { get; set; }
            #endregion
        }
        #endregion
    }
}
