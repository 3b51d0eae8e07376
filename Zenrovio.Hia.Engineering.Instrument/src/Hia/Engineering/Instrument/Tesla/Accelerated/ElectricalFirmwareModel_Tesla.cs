/*
 * Models a firmware signal chain as two ordered pipelines of named blocks: one for a broadband
 * stimulus and one for an array of pure tones, both built once in the constructor. In each
 * pipeline the first block turns the stimulus into a ModelOperand. The middle blocks fill in its
 * power, total level, 24-channel log mean, per-channel gain and limited channel gain. A final pair
 * maps those gains back to output levels and adds the output response. Each block depends on
 * operand fields set by the blocks before it, several blocks record intermediates in
 * LastTeslaResults, and both pipelines share the transform vectors and total-level vector built at
 * construction.
 */
using Zenrovio.Hia.Engineering.Instrument.Model.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Engineering.Instrument.Tesla.Accelerated
{
    using Complex = System.Numerics.Complex;
    public sealed class ElectricalFirmwareModel_Tesla
    {
        /// <summary>
        /// Builder for the broadband pipeline; its first block takes a Broadband100Stimulus and its
        /// last returns one. It stays exposed after End() has produced _broadbandModel.
        /// </summary>
        internal ModelBlockCollection<Broadband100Stimulus, TeslaModelParameters, Broadband100Stimulus> BroadbandModelBlocks { get; private set; }
        /// <summary>
        /// Builder for the pure-tone pipeline, which both takes and returns an array of tone
        /// stimuli.
        /// </summary>
        internal ModelBlockCollection<PuretoneTo10KHzStimulus[], TeslaModelParameters, PuretoneTo10KHzStimulus[]> PuretoneModelBlocks { get; private set; }

        /// <summary>
        /// Backing field read directly by the last branch of both CalcMECGain blocks, so it must be
        /// assigned through Parameters before a run reaches that branch.
        /// </summary>
        private TeslaModelParameters _parameters;
        internal TeslaModelParameters Parameters { get => _parameters; set => _parameters = value; }

        /// <summary>
        /// One Broadband100Stimulus per 24-channel band, each taken from a row of
        /// BroadbandInputMatrix; the fast-log-mean blocks dot these with the input power.
        /// </summary>
        private readonly List<Broadband100Stimulus> _transformBroadbandInputVectors = new List<Broadband100Stimulus>();

        /// <summary>
        /// Sealed result of End() on the broadband builder.
        /// </summary>
        private readonly SealedModelBlockCollection<Broadband100Stimulus, TeslaModelParameters, Broadband100Stimulus> _broadbandModel;
        private readonly SealedModelBlockCollection<PuretoneTo10KHzStimulus[], TeslaModelParameters, PuretoneTo10KHzStimulus[]> _puretoneModel;

        public ElectricalFirmwareModel_Tesla()
        {
            // Row i of this matrix becomes transform vector i, so the matrix needs at least
            // Enumerator<Broadband24>.Length rows.
            var baseMatrix = TeslaConstants.BroadbandInputMatrix;

            for (var i = 0; i < Enumerator<Broadband24>.Length; i++)
            {
                _transformBroadbandInputVectors.Add(new Broadband100Stimulus(baseMatrix[i]));
            }

            // Captured by both total-power blocks, which dot it with a per-point power vector.
            Broadband100Stimulus _broadbandTotalMatrix = new Broadband100Stimulus(TeslaConstants.BroadbandTotalMatrix);

            BroadbandModelBlocks = ModelBlockCollection.Begin<Broadband100Stimulus, TeslaModelParameters>()
                .Add("CalcFirmwareInputBroadband", (Broadband100Stimulus input, TeslaModelParameters parameters) =>
                    {
                        // Pre-amp and decimation filter gains are summed as a scalar that is then
                        // added to every point of the input.
                        float preAccGain = (float)(parameters.PreAmpGain + parameters.DecimationFilterGain);

                        // Adds the per-point hybrid input response and the scalar gain to the
                        // incoming levels.
                        Broadband100Stimulus firmwareInput = input + parameters.HybridInputResponse + preAccGain;

                        LastTeslaResults.FirmwareInput = firmwareInput;

                        return new ModelOperand {FirmwareInput = firmwareInput};
                    }
                )
                .Add("CalcFirmwareInputPower", (ModelOperand input, TeslaModelParameters parameters) =>
                    {
                        // Converts levels to linear power relative to a 6 dB offset: a 26 dB point
                        // gives (26 − 6) × 0.1 = 2, so its power is 10^2 = 100.
                        Broadband100Stimulus result = (input.FirmwareInput - 6) * 0.1f;

                        Broadband100Stimulus firmwareInputPower = VectorMath.Pow(10, result);

                        LastTeslaResults.FirmwareInputPower = firmwareInputPower;

                        input.FirmwareInputPower = firmwareInputPower;

                        return input;
                    }
                )
                .Add("CalcFirmwareInputTotalPower", (ModelOperand input, TeslaModelParameters parameters) =>
                    {
                        // Only wideband devices get a real total level; other devices get 0, and
                        // their OCL block uses FastLogMean instead.
                        if (parameters.IsWideBandDevice)
                        {
                            Broadband100Stimulus firmwareInputPower = input.FirmwareInputPower;

                            // The weighted power sum is divided by 256 before it is converted back
                            // to dB.
                            float result = (VectorMath.DotProduct(_broadbandTotalMatrix, firmwareInputPower)) / 256;

                            // For example, a weighted sum of 2560 gives 10 after the division, so
                            // the total is 10 × log10(10) + 3 = 13 dB.
                            float totalLevel = (float)(Math.Log10(result) * 10 + 3);

                            input.TotalInputLevel = totalLevel;
                        }
                        else
                        {
                            input.TotalInputLevel = 0;
                        }
                        
                        LastTeslaResults.TotalLevel = input.TotalInputLevel;
                        return input;
                    }
                )
                .Add("CalcFastLogMeanBroadband", (ModelOperand input, TeslaModelParameters parameters) =>
                    {
                        var fastLogMean = new Broadband24Stimulus();

                        // Each of the 24 channels gets the power-domain dot product of the input
                        // with that channel's transform vector, converted to dB.
                        for (var i = 0; i < Enumerator<Broadband24>.Length; i++)
                        {
                            var dotProd = VectorMath.DotProduct(input.FirmwareInputPower, _transformBroadbandInputVectors[i]);
                            // The tiny addend keeps the Log10 argument above zero when the dot
                            // product is exactly zero, so the result stays finite.
                            var abs = Math.Abs(dotProd + 0.0000000000000001);
                            // Same /256 scaling as the total level, plus a fixed correction factor
                            // that the pure-tone version does not add.
                            var result = (float)(10 * Math.Log10(abs / 256)) + TeslaConstants.BroadbandModelCorrectionFactor;
                            fastLogMean[i] = result;
                        }

                        LastTeslaResults.FastLogMean = fastLogMean;

                        input.FastLogMean = fastLogMean;

                        return input;
                    }
                )
                .Add("CalcMECGain", (ModelOperand input, TeslaModelParameters parameters) =>
                    {
                        var mecGain = new Broadband24Stimulus();

                        var ER = parameters.ER;
                        var TK1 = parameters.TK1;
                        var TK2 = parameters.TK2;
                        var TK3 = parameters.TK3;
                        var GTK1 = parameters.GTK1;
                        var GTK2 = parameters.GTK2;
                        var GTK3 = parameters.GTK3;
                        
                        // Piecewise-linear gain per channel, choosing the first segment whose TKn
                        // value the channel's log mean is still below. Example: mean 50, TK1 40,
                        // TK2 60, GTK1 10, GTK2 20. The first test gives 10, which is not below 0,
                        // so the second test applies with diff −10 and slope (20 − 10)/(60 − 40) =
                        // 0.5. The gain is then 20 + 0.5 × (−10) = 15.
                        for (var i = 0; i < Enumerator<Broadband24>.Length; i++)
                        {
                            float diff;

                            // Each test reassigns diff, so every branch uses the distance to its
                            // own TKn.
                            if ((diff = input.FastLogMean[i] - TK1[i]) < 0)
                            {
                                // Below TK1 the gain runs from GTK1 along the ER slope; since diff
                                // is negative, a positive ER lowers the gain.
                                mecGain[i] = GTK1[i] + ER[i] * diff;
                            }
                            else if ((diff = input.FastLogMean[i] - TK2[i]) < 0)
                            {
                                float den = TK2[i] - TK1[i];
                                // Equal neighbouring TK values would divide by zero, so the slope
                                // falls back to 0 and the gain is flat at GTK2.
                                float slope = den != 0 ? (GTK2[i] - GTK1[i]) / den : 0;
                                mecGain[i] = GTK2[i] + slope * diff;
                            }
                            else if ((diff = input.FastLogMean[i] - TK3[i]) < 0)
                            {
                                float den = TK3[i] - TK2[i];
                                float slope = den != 0 ? (GTK3[i] - GTK2[i]) / den : 0;
                                mecGain[i] = GTK3[i] + slope * diff;
                            }
                            else
                            {
                                // At or above TK3 the gain continues from GTK3 along CR3, read
                                // from the _parameters field.
                                mecGain[i] = GTK3[i] + _parameters.CR3[i] * diff;
                            }

                        }

                        // Volume control gain and the optional per-channel offsets are applied
                        // after the piecewise gain, across all channels at once.
                        mecGain += parameters.VolumeControlGain;

                        var accOffsetsBBS = parameters.AutoAccOffsetsBBS;
                        // A null AutoAccOffsetsBBS leaves the gain unchanged; the pure-tone block
                        // uses the AutoAccOffsets array instead.
                        if (accOffsetsBBS != null)
                        {
                            mecGain -= accOffsetsBBS;
                        }

                        input.MECGaindB = mecGain;

                        return input;
                    }
                )
                .Add("CalcOCLChannelGain", (ModelOperand input, TeslaModelParameters parameters) =>
                    {
                        // Starts as 24 zeros, so a channel under its threshold gets no reduction.
                        var steadyStateGain = Enumerable.Repeat(0f, 24);

                        Broadband24Stimulus fogShaping = parameters.FOGShaping;

                        // The level that is compared with the OCL thresholds is the gain plus FOG
                        // shaping plus an input level, which differs by device type below.
                        Broadband24Stimulus base_gain = input.MECGaindB + fogShaping;

                        float[] oclThresholdsWithCorrection;
                        if (parameters.IsWideBandDevice)
                        {
                            // Wideband devices add the one scalar total level to every channel and
                            // compare against thresholds shifted by the fixed weighting table.
                            base_gain += input.TotalInputLevel;

                            float[] oclWeighting = TeslaConstants.WBWeightedOCLThresholds;

                            oclThresholdsWithCorrection = parameters.OCLThreshold.Select((o, i) => o + oclWeighting[i]).ToArray();
                        }
                        else
                        {
                            // Other devices add each channel's own log mean and compare against
                            // the raw thresholds.
                            base_gain += input.FastLogMean;

                            oclThresholdsWithCorrection = parameters.OCLThreshold.ToArray();
                        }

                        // Enumerable.Repeat does not yield a float array, so ToArray creates the
                        // writable copy used below.
                        var gainsArray = steadyStateGain as float[] ?? steadyStateGain.ToArray();

                        for (var i = 0; i < gainsArray.Count(); ++i)
                        {
                            // Only excess above the threshold is removed: a base level of 95
                            // against a threshold of 90 stores −5, while a base level of 85 keeps
                            // 0.
                            if (base_gain[i] > oclThresholdsWithCorrection[i])
                            {
                                gainsArray[i] = oclThresholdsWithCorrection[i] - base_gain[i];
                            }
                        }

                        var steadyStateGainOffset = new Broadband24Stimulus(gainsArray);

                        // The offset is applied to the MEC gain with FOG shaping added again, so
                        // the input-level term used only for the comparison does not reach the
                        // result.
                        var oclChannelGain = input.MECGaindB + steadyStateGainOffset + fogShaping;

                        input.OCLChannelGain = oclChannelGain;

                        return input;
                    }
                )
                .Add<Broadband100Stimulus>("CalcFirmwareOutputBroadband", (ModelOperand input, TeslaModelParameters parameters) =>
                {
                    var firmwareOutput = new Broadband100Stimulus();

                    // Converts channel gains from dB to amplitude: 20 dB gives 10^(20 × 0.05) =
                    // 10.
                    var scalarGain = VectorMath.Pow(10, input.OCLChannelGain*0.05f);

                    int matrowsCount = 24;
                    // Complex accumulators start at zero, so each point is the sum of the 24
                    // gain-scaled matrix rows at that index.
                    var sums = new Complex[100];

                    var firmwareInput = input.FirmwareInput;
                    var matrix = TeslaConstants.BroadbandOutputMatrix;

                    var firmwaveInputArr = firmwareInput.Data;
                    var scalarGainArr = scalarGain.Data;

                    for (var i = 0; i < matrowsCount; i++)
                    {
                        float scalarValue = scalarGainArr[i];
                        Complex[] matrixRow = matrix[i];


                        // The loop bound comes from the input data length, so each matrix row must
                        // be at least that long.
                        for (var j = 0; j < firmwaveInputArr.Length; j++)
                        {
                            sums[j] += scalarValue * matrixRow[j];
                        }
                    }

                    for (var i = 0; i < Enumerator<Broadband100>.Length; i++)
                    {
                        // The magnitude of the summed complex response is turned back into dB and
                        // added to the input level at the same point.
                        firmwareOutput[i] = 20f * (float)Math.Log10(Complex.Abs(sums[i])) + firmwaveInputArr[i];
                    }

                    LastTeslaResults.FirmwareOutput = firmwareOutput;

                    return firmwareOutput;
                })
                .Add<Broadband100Stimulus>("CalcReceiverInputBroadband", (Broadband100Stimulus input, TeslaModelParameters parameters) =>
                {
                    // The last broadband block adds the hybrid output response point by point to
                    // the firmware output.
                    Broadband100Stimulus receiverInput = input + parameters.HybridOutputResponse;

                    LastTeslaResults.ReceiverInput = receiverInput;

                    return receiverInput;
                }
            );

            _broadbandModel = BroadbandModelBlocks.End();

            // The pure-tone pipeline mirrors the broadband one, but carries tone arrays in
            // PuretoneFirmwareInput until the power step.
            PuretoneModelBlocks = ModelBlockCollection.Begin<PuretoneTo10KHzStimulus[], TeslaModelParameters>()
                .Add("CalcFirmwareInputPuretone", (PuretoneTo10KHzStimulus[] input, TeslaModelParameters parameters) =>
                    {
                        var preAccGain = (float) (parameters.PreAmpGain + parameters.DecimationFilterGain);

                        Broadband100Stimulus hybridInputResponse = parameters.HybridInputResponse;

                        var result = new ModelOperand()
                        {
                            PuretoneFirmwareInput = new PuretoneTo10KHzStimulus[input.Length]
                        };

                        for (var i = 0; i < input.Length; i++)
                        {
                            // Each tone picks up the hybrid input response at the point indexed by
                            // its tone's integer value, plus the scalar pre-amp and decimation
                            // gain.
                            result.PuretoneFirmwareInput[i] = new PuretoneTo10KHzStimulus(input[i].Tone, (input[i].Value + hybridInputResponse[(int) input[i].Tone]) + preAccGain);
                        }

                        return result;
                    }
                )
                .Add("CalcFirmwareInputPower", (ModelOperand input, TeslaModelParameters parameters) =>
                    {
                        // A single tone is expanded into a full spectrum, and the expanded array
                        // replaces PuretoneFirmwareInput, so every later block sees one entry per
                        // tone value.
                        if (input.PuretoneFirmwareInput.Count() == 1)
                        {
                            input.PuretoneFirmwareInput = MakeSpectrum(input.PuretoneFirmwareInput.First());
                        }

                        PuretoneTo10KHzStimulus[] puretoneFirmwareInput = input.PuretoneFirmwareInput;

                        var result = new Broadband100Stimulus();

                        int j = 0;
                        foreach (PuretoneTo10KHzStimulus element in puretoneFirmwareInput)
                        {
                            // Same 6 dB offset and 0.1 scaling as the broadband power step; power
                            // is stored at the tone's position in the array, not at its frequency
                            // point.
                            float value = (puretoneFirmwareInput[j].Value - 6) *0.1f;
                            result[j] = (float)Math.Pow(10, value);
                            j++;
                        }

                        LastTeslaResults.FirmwareInputPower = result;

                        input.FirmwareInputPower = result;

                        return input;
                    }
                )
                .Add("CalcFirmwareInputTotalPower", (ModelOperand input, TeslaModelParameters parameters) =>
                    {
                        PuretoneTo10KHzStimulus[] puretoneFirmwareInput = input.PuretoneFirmwareInput;

                        var modifiedValues = new Broadband100Stimulus();

                        // Each tone level is converted to power as in the previous block, but the
                        // first five positions get fixed level offsets first, and positions from 5
                        // on are used unchanged.
                        for (int i = 0; i < puretoneFirmwareInput.Count(); i++)
                        {
                            float toneLevel = puretoneFirmwareInput[i].Value;

                            switch(i)
                            {
                                case 0:
                                    toneLevel += 2.6151f;
                                    break;
                                case 1:
                                    toneLevel += 2.5266f;
                                    break;
                                case 2:
                                    toneLevel += 2.0837f;
                                    break;
                                case 3:
                                    toneLevel += +1.0986f;
                                    break;
                                case 4:
                                    toneLevel += +0.2982f;
                                    break;
                            }

                            modifiedValues[i] = (float)Math.Pow(10, (toneLevel-6)*0.1);
                        }

                        // Unlike the broadband total, this result gets no +3 dB offset, and it is
                        // computed for every device type.
                        var inputLevel = (VectorMath.DotProduct(_broadbandTotalMatrix, modifiedValues)) / 256.0f;

                        var result = (float)(Math.Log10(inputLevel) * 10);

                        LastTeslaResults.TotalLevel = result;

                        input.TotalInputLevel = result;
                        return input;
                    }
                )
                .Add("CalcFastLogMeanPuretone", (ModelOperand input, TeslaModelParameters parameters) =>
                    {
                        var fastLogMean = new Broadband24Stimulus();

                        for (var i = 0; i < Enumerator<Broadband24>.Length; i++)
                        {
                            float dotProd = VectorMath.DotProduct(input.FirmwareInputPower, _transformBroadbandInputVectors[i]);

                            // Matches the broadband log mean, including the tiny addend, but
                            // without BroadbandModelCorrectionFactor.
                            var result = (float)(10 * Math.Log10(Math.Abs(dotProd + 0.0000000000000001) / 256));

                            fastLogMean[i] = result;
                        }

                        LastTeslaResults.FastLogMean = fastLogMean;

                        input.FastLogMean = fastLogMean;

                        return input;
                    }
                )
                .Add("CalcMECGain", (ModelOperand input, TeslaModelParameters parameters) =>
                    {
                        var mecGain = new Broadband24Stimulus();

                        var ER = parameters.ER;
                        var TK1 = parameters.TK1;
                        var TK2 = parameters.TK2;
                        var TK3 = parameters.TK3;
                        var GTK1 = parameters.GTK1;
                        var GTK2 = parameters.GTK2;
                        var GTK3 = parameters.GTK3;

                        // Per-channel offsets here come from a plain array; channels beyond its
                        // length, or all channels when it is null, are left unchanged.
                        float[] accOffsets = parameters.AutoAccOffsets;

                        for (var i = 0; i < Enumerator<Broadband24>.Length; i++)
                        {
                            float diff;

                            if ((diff = input.FastLogMean[i] - TK1[i]) < 0)
                            {
                                mecGain[i] = GTK1[i] + ER[i] * diff;
                            }
                            else if ((diff = input.FastLogMean[i] - TK2[i]) < 0)
                            {
                                float den = TK2[i] - TK1[i];
                                float slope = den != 0 ? (GTK2[i] - GTK1[i]) / den : 0;
                                mecGain[i] = GTK2[i] + slope * diff;
                            }
                            else if ((diff = input.FastLogMean[i] - TK3[i]) < 0)
                            {
                                float den = TK3[i] - TK2[i];
                                float slope = den != 0 ? (GTK3[i] - GTK2[i]) / den : 0;
                                mecGain[i] = GTK3[i] + slope * diff;
                            }
                            else
                            {
                                mecGain[i] = GTK3[i] + _parameters.CR3[i] * diff;
                            }

                            // The offset is subtracted inside the loop, so it is applied before
                            // the volume control gain is added.
                            if (accOffsets != null && i < accOffsets.Length)
                            {
                                mecGain[i] -= accOffsets[i];
                            }
                        }

                        mecGain += parameters.VolumeControlGain;

                        input.MECGaindB = mecGain;

                        return input;
                    }
                )
                .Add("CalcOCLChannelGain", (ModelOperand input, TeslaModelParameters parameters) =>
                    {
                        var steadyStateGain = Enumerable.Repeat(0f, 24);

                        Broadband24Stimulus fogShaping = parameters.FOGShaping;

                        // Unlike the broadband version, every pure-tone run adds the scalar total
                        // level and uses the weighted thresholds, whatever the device type.
                        Broadband24Stimulus base_gain = (input.MECGaindB + input.TotalInputLevel) + fogShaping;

                        float[] oclWeighting = TeslaConstants.WBWeightedOCLThresholds;

                        // Adds the fixed weighting to each threshold by position; the weighting
                        // table must be at least as long as OCLThreshold.
                        var oclThresholdsWithCorrection = parameters.OCLThreshold.Select((o, i) => o + oclWeighting[i]).ToArray();

                        var gains = base_gain;

                        var gainsArray = steadyStateGain as float[] ?? steadyStateGain.ToArray();

                        for (var i = 0; i < gainsArray.Count(); ++i)
                        {
                            if (gains[i] > oclThresholdsWithCorrection[i])
                            {
                                gainsArray[i] = oclThresholdsWithCorrection[i] - gains[i];
                            }
                        }

                        var steadyStateGainOffset = new Broadband24Stimulus(gainsArray);

                        var oclChannelGain = input.MECGaindB + steadyStateGainOffset + fogShaping;

                        input.OCLChannelGain = oclChannelGain;

                        return input;
                    }
                )
                .Add<PuretoneTo10KHzStimulus[]>("CalcFirmwareOutputBroadband", (ModelOperand input, TeslaModelParameters parameters) =>
                {
                    // Output holds one entry per PuretoneTo10KHz value, in enumeration order.
                    var firmwareOutput = new PuretoneTo10KHzStimulus[Enumerator<PuretoneTo10KHz>.Length];
                    var scalarGain = VectorMath.Pow(10, input.OCLChannelGain * 0.05f);

                    var rows = 24;
                    var sums = new Complex[100];

                    var firmwareInput = input.PuretoneFirmwareInput;
                    var matrix = TeslaConstants.BroadbandOutputMatrix;

                    var firmwaveInputArr = firmwareInput;
                    var scalarGainArr = scalarGain.Data;
                    for (var i = 0; i < rows; i++)
                    {
                        var scalarValue = scalarGainArr[i];
                        Complex[] matrixRow = matrix[i];

                        // j runs over the tone array, which after the power step is a full
                        // spectrum when a single tone came in.
                        for (var j = 0; j < firmwaveInputArr.Length; j++)
                        {
                            sums[j] += scalarValue*matrixRow[j];
                        }
                    }

                    var k = 0;
                    // k follows the enumeration order and reads the input tone at the same
                    // position, so the input array needs an entry for each tone value.
                    foreach (PuretoneTo10KHz i in Enumerator<PuretoneTo10KHz>.Values)
                    {
                        var value = 20f * (float)Math.Log10(Complex.Abs(sums[k])) + firmwaveInputArr[k].Value;
                        firmwareOutput[k] = new PuretoneTo10KHzStimulus(i, value);
                        k++;
                    }

                    return firmwareOutput;
                })
                .Add<PuretoneTo10KHzStimulus[]>("CalcReceiverInputPuretone", (PuretoneTo10KHzStimulus[] input, TeslaModelParameters parameters) =>
                {
                    var receiverInput = parameters.HybridOutputResponse;

                    for (var i = 0; i < input.Length; i++)
                    {
                        // Adds the output response at each tone's point to the array the block
                        // received, and returns that same array.
                        input[i].Value += receiverInput[(int) input[i].Tone];
                    }

                    return input;
                }
            );

            _puretoneModel = PuretoneModelBlocks.End();

        }

        /// <summary>
        /// Builds one entry per PuretoneTo10KHz value. The matching tone keeps its level and every
        /// other tone gets −300 dB, whose power (−306 × 0.1 gives 10^−30.6) is negligible in the
        /// later sums.
        /// </summary>
        private PuretoneTo10KHzStimulus[] MakeSpectrum(PuretoneTo10KHzStimulus puretoneTo10KHzStimulus)
        {
            Array values = Enum.GetValues(typeof(PuretoneTo10KHz));
            PuretoneTo10KHzStimulus[] result = new PuretoneTo10KHzStimulus[values.Length];

            int j = 0;
            foreach (PuretoneTo10KHz tone in values)
            {
                float level = (puretoneTo10KHzStimulus.Tone == tone) ? puretoneTo10KHzStimulus.Value : -300;
                result[j] = new PuretoneTo10KHzStimulus(tone, level);
                ++j;
            }

            return result;
        }
        
        /// <summary>
        /// Working state passed from block to block. The broadband and pure-tone pipelines each
        /// fill only the properties their own blocks use.
        /// </summary>
        internal class ModelOperand : ICloneable, ITeslaModelOperand
        {
            public Broadband100Stimulus FirmwareInput { get; set; }
            public Broadband100Stimulus FirmwareInputPower { get; set; }
            public Broadband24Stimulus FastLogMean { get; set; }
            public Broadband24Stimulus MECGaindB { get; set; }
            public Broadband24Stimulus OCLChannelGain { get; set; }
            public Broadband24Stimulus SteadyStateGainPower { get; set; }
            public Broadband24Stimulus SteadyStateGain { get; set; }

            public float TotalInputLevel { get; set; }
            
            public PuretoneTo10KHzStimulus[] PuretoneFirmwareInput { get; set; }
            public PuretoneTo10KHzStimulus[] PuretoneFirmwareInputPower { get; set; }
            public float[,] PuretoneFastLogMean { get; set; }
            public float[,] PuretoneMECGain { get; set; }
            public float[,] PuretoneOCLChanneGain { get; set; }
            public float[,] PuretoneSteadyStateGain{ get; set; }
            public float[,] PuretoneSteadyStateGainPower { get; set; }

            /// <summary>
            /// Creates new containers for the input, input power and log mean and copies values
            /// into them, and copies the total level. All other properties are left at their
            /// defaults in the clone.
            /// </summary>
            object ICloneable.Clone()
            {
                var result = new ModelOperand
                {
                    FirmwareInput = new Broadband100Stimulus(),
                    FirmwareInputPower = new Broadband100Stimulus(),
                    FastLogMean = new Broadband24Stimulus()
                };

                result.FirmwareInput.Copy(FirmwareInput);
                result.FirmwareInputPower.Copy(FirmwareInputPower);
                result.FastLogMean.Copy(FastLogMean);
                result.TotalInputLevel = TotalInputLevel;

                return result;
            }
        }
    }
}
