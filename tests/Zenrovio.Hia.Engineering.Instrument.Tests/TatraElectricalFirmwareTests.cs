/*
 * Drives the Tatra electrical firmware model the way a measurement would. SetParameter is called
 * first, then CalculateFastLogMean from input levels, then CalculateSteadyStateGain. After that
 * the tests either compute the output level or read parameters back with GetParameter. The
 * Firmware helper sets flat values across all 16 bands: expansion threshold -100, 20 dB gain at
 * both thresholds, and the given compression threshold, compression slope and output-control
 * threshold. Tone1kHz runs the same order of calls for a pure tone and pulls band 2 of the
 * Electrical row from the results.
 */
using System.Linq;
using Xunit;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware.Tatra;
using Zenrovio.Hia.Engineering.Instrument.Tatra;

namespace Zenrovio.Hia.Engineering.Instrument.Tests
{
    public class TatraElectricalFirmwareTests
    {
        /// <summary>
        /// Reads ElectricalInputTransfer from the model and expands it onto 80 frequencies with
        /// GetFrequencyHz. It returns the values as doubles.
        /// </summary>
        private static double[] InputTransfer(ElectricalFirmwareTatra model)
        {
            var parameter = new[] { new ElectricalFirmwareTatraParameter(ElectricalFirmwareTatraParameterLabel.ElectricalInputTransfer) };
            // The array goes in by ref, and GetParameter fills in the requested parameter objects.
            model.GetParameter(ref parameter);
            var transfer = new Vecfun(80);
            bool isKey = false;
            parameter[0].SetListValueVecfun(new ElectricalFirmwareTatraCommon().GetFrequencyHz, ref transfer, ref isKey);
            return transfer.array.Select(v => (double)v).ToArray();
        }

        [Fact]
        public void FirmwareOutputLevel_OfBroadbandInput_AddsTheBandGainAtEveryFrequency()
        {
            // With the compression threshold at 0 dBFS, a 1:1 ratio and the output-control
            // threshold at 100, a -70 dBFS input meets no compression and no limiting. Only the
            // flat 20 dB gain applies.
            var firmware = Firmware(thresholdAtCompression: 0, compressionRatio: 1, oclThreshold: 100);
            var input = new Vecfun(80);
            input.FloatAddValue(80, 0, -70f);
            var fine = new Vecfun(80);
            var output = new Vecfun(80);

            // No frequency indices are passed in broadband mode. The resulting fine vector is the
            // input for the output-level step.
            firmware.CalculateFastLogMean(input, null, StimulisMode.Broadband, SpectrumIdentifier.Electrical, ref fine);
            firmware.CalculateSteadyStateGain(1, SpectrumIdentifier.Electrical);
            firmware.CalculateFirmwareOutputLevel(fine, null, StimulisMode.Broadband, SpectrumIdentifier.Electrical, ref output);

            // 20 dB in every band through analysis, band gain and synthesis: -70 dBFS in, -50 dBFS out.
            Assert.All(output.array, level => Assert.Equal(-50, level, 1));
        }

        [Fact]
        public void CalibrateMicrophoneManual_WithWrongLength_ResetsStatusAndKeepsTransfer()
        {
            var model = new ElectricalFirmwareTatra();
            // The first call, with 80 values of 3, sets the transfer. The second call, with 79
            // values, must reset the status without touching that transfer.
            model.CalibrateMicrophoneManual(Enumerable.Repeat(3.0, 80).ToArray());

            model.CalibrateMicrophoneManual(new double[79]);

            Assert.Equal(ElectricalFirmwareTatraStatus.Constructed, model.GetModelStatus);
            Assert.All(InputTransfer(model), value => Assert.Equal(3.0, value, 4));
        }

        private static ElectricalFirmwareTatraFirmware Firmware(double thresholdAtCompression, double compressionRatio, double oclThreshold)
        {
            var firmware = new ElectricalFirmwareTatraFirmware();
            uint inputFlag = 0;
            // Six parameters of 16 values each, one per band. SetParameter must accept all six.
            var parameters = new[]
            {
                new ElectricalFirmwareTatraParameter(ElectricalFirmwareTatraParameterLabel.ThresholdAtExpansion, Enumerable.Repeat(-100.0, 16).ToArray()),
                new ElectricalFirmwareTatraParameter(ElectricalFirmwareTatraParameterLabel.ThreshholdAtCompression, Enumerable.Repeat(thresholdAtCompression, 16).ToArray()),
                new ElectricalFirmwareTatraParameter(ElectricalFirmwareTatraParameterLabel.GainAtExpansionThreshold, Enumerable.Repeat(20.0, 16).ToArray()),
                new ElectricalFirmwareTatraParameter(ElectricalFirmwareTatraParameterLabel.GainAtCompressionThreshold, Enumerable.Repeat(20.0, 16).ToArray()),
                new ElectricalFirmwareTatraParameter(ElectricalFirmwareTatraParameterLabel.SlopeOfCompression, Enumerable.Repeat(compressionRatio, 16).ToArray()),
                new ElectricalFirmwareTatraParameter(ElectricalFirmwareTatraParameterLabel.OCLThreshold, Enumerable.Repeat(oclThreshold, 16).ToArray()),
            };
            Assert.Equal(6u, firmware.SetParameter(parameters, ref inputFlag));
            return firmware;
        }

        /// <summary>Band 2 (1 kHz) fast log mean and steady-state gain for a 1 kHz tone at levelDBFS.</summary>
        private static (double fastLogMean, double gain, HearingAidState state) Tone1kHz(ElectricalFirmwareTatraFirmware firmware, float levelDBFS)
        {
            var input = new Vecfun(80);
            // The tone's level goes in the first input slot. In Puretone mode the uint array
            // passed below picks the tone's frequency index.
            input.array[0] = levelDBFS;
            var fine = new Vecfun(80);
            firmware.CalculateFastLogMean(input, new uint[] { 9 }, StimulisMode.Puretone, SpectrumIdentifier.Electrical, ref fine);
            firmware.CalculateSteadyStateGain(1, SpectrumIdentifier.Electrical);
            var result = new[]
            {
                new ElectricalFirmwareTatraParameter(ElectricalFirmwareTatraParameterLabel.FastLogMean),
                new ElectricalFirmwareTatraParameter(ElectricalFirmwareTatraParameterLabel.Gain),
                new ElectricalFirmwareTatraParameter(ElectricalFirmwareTatraParameterLabel.HearingAidState),
            };
            firmware.GetParameter(ref result);
            // Each returned parameter holds one row per spectrum. The Electrical row is chosen by
            // the enum's value.
            int row = (int)SpectrumIdentifier.Electrical;
            return (result[0].DoubleValueVecfunMatrix.vecfunArray[row].array[2], result[1].DoubleValueVecfunMatrix.vecfunArray[row].array[2],
                    result[2].GetHearingAidState[row][2]);
        }

        [Fact]
        public void SteadyStateGain_FollowsCompressionRatioAboveThreshold()
        {
            // The compression threshold is -50 dBFS at a 2:1 ratio, with output control
            // effectively off.
            var firmware = Firmware(thresholdAtCompression: -50, compressionRatio: 2, oclThreshold: 100);

            // -60 dBFS is below the threshold, so the gain stays at 20 dB. -30 dBFS is 20 dB above
            // it, so the output rises by only 10 dB, to -20 dBFS.
            var below = Tone1kHz(firmware, -60);
            var above = Tone1kHz(firmware, -30);

            Assert.Equal(-60, below.fastLogMean, 2);
            Assert.Equal(20, below.gain, 2);
            Assert.Equal(HearingAidState.MECInMiddleOCLNotEngaged, below.state);
            // 20 dB above the threshold at 2:1 takes 10 dB off the gain.
            Assert.Equal(10, above.gain, 2);
            Assert.Equal(HearingAidState.MECInCompressionOCLNotEngaged, above.state);
        }

        [Fact]
        public void SteadyStateGain_IsLimitedByTheOutputControlThreshold()
        {
            // There is no compression, because the threshold is 0 dBFS and the ratio is 1:1. The
            // output-control limit is -25 dBFS.
            var firmware = Firmware(thresholdAtCompression: 0, compressionRatio: 1, oclThreshold: -25);

            var tone = Tone1kHz(firmware, -30);

            // Envelope -30 dBFS + 20 dB gain = -10 dBFS, 15 dB over the -25 dBFS limit.
            Assert.Equal(5, tone.gain, 2);
            Assert.Equal(HearingAidState.MECInMiddleOCLEngaged, tone.state);
        }
    }
}
