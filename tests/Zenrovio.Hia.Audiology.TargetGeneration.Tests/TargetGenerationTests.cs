/*
 * Runs prescription formulas through the target generation pipeline and checks the target curves
 * they produce, then checks how the target object and the target manager reject bad input and how
 * they keep state. The helpers build an audiogram on the default frequency set, set only the
 * audiometric points, and hand it with fixed product inputs to a rule from the rule factory. The
 * rule writes into a TargetData through a visitor, and the tests then read one curve per input
 * level index.
 */
using System;
using System.Linq;
using Xunit;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.TargetGeneration.Tests
{
    public class TargetGenerationTests
    {
        /// <summary>
        /// Only these points get a threshold. The rest of the default frequency set keep whatever
        /// value a new Curve starts with.
        /// </summary>
        private static readonly int[] Audiometric = { 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        /// <summary>
        /// An audiogram on the default frequencies, measured at the audiometric ones.
        /// </summary>
        private static Curve Audiogram(Func<int, double> threshold)
        {
            var audiogram = new Curve(Constants.DEFAULT_FREQUENCIES);
            foreach (int frequency in Audiometric)
            {
                audiogram[frequency] = threshold(frequency);
            }
            return audiogram;
        }

        /// <summary>
        /// Runs a formula's rule on the generator the program picks for an Opal (Roxo firmware)
        /// instrument, as Target.Refresh does before it builds the display curves.
        /// </summary>
        private static TargetData Generate(FittingFormula formula, Curve audiogram)
        {
            // The same provider goes to both the inputs and the visitor, so both work on one
            // frequency set.
            var provider = new EightkHzBandwidthFrequencySetProvider();
            var inputs = new TargetInputs
            {
                ProductFamily = ProductFamily.Opal16Instrument,
                FrequencySetProvider = provider,
                Style = Style.BTE13,
                Channels = 8,
                Audiogram = audiogram
            };
            var data = new TargetData();
            FittingRule rule = new FittingRuleFactory(false).CreateRule(formula);
            rule.CalculateTarget(inputs, data, new RoxoTargetVisitor(provider));
            return data;
        }

        [Fact]
        public void BergerTargetsComeFromTheAudiogramAtEveryLevel()
        {
            // With a flat 60 dB audiogram, each expected value is 60 divided by a per-frequency
            // factor: 60/2 = 30 at 500 Hz, 60/1.6 = 37.5 at 1 kHz and 60/1.5 = 40 at 2 kHz.
            TargetData data = Generate(FittingFormula.Berger, Audiogram(frequency => 60));

            Assert.True(data.IsLinear);
            Curve average = data.GetTargetCurve(Constants.AVERAGE_LEVEL_INDEX);
            Assert.Equal(30, average[500], 3);
            Assert.Equal(37.5, average[1000], 3);
            Assert.Equal(40, average[2000], 3);
            Assert.Equal(60 / 1.7, average[3000], 3);
            Assert.Equal(60 / 1.9, average[4000], 3);
            Assert.Equal(30, average[6000], 3);
            // 250 Hz carries a threshold but gets no Berger target.
            Assert.Equal(Constants.NO_DATA, average[250]);
            // A linear rule gives the same curve at the soft, average and loud levels.
            Assert.Equal(average.Values.ToArray(), data.GetTargetCurve(Constants.SOFT_LEVEL_INDEX).Values.ToArray());
            Assert.Equal(average.Values.ToArray(), data.GetTargetCurve(Constants.LOUD_LEVEL_INDEX).Values.ToArray());
            // The maximum output comes from the DSL v5 UCLs, which the library does not give here.
            Assert.Equal(0, data.GetTargetCurve(Constants.MAX_LEVEL_INDEX).CountOfValid);
        }

        [Fact]
        public void NalRUsesTheThreeFrequencyAverageAndTheFrequencyOffsets()
        {
            Curve target = Generate(FittingFormula.NAL_R, Audiogram(frequency => 40)).GetTargetCurve(Constants.AVERAGE_LEVEL_INDEX);

            // 0.05 x (40 + 40 + 40) + 0.31 x 40 + offset: -17 at 250 Hz, +1 at 1 kHz, -2 at 4 kHz.
            Assert.Equal(1.4, target[250], 6);
            // 0.05 x 120 + 0.31 x 40 = 6 + 12.4 = 18.4 before the offset, so 18.4 + 1 = 19.4 and
            // 18.4 - 2 = 16.4.
            Assert.Equal(19.4, target[1000], 6);
            Assert.Equal(16.4, target[4000], 6);
        }

        [Fact]
        public void NalNl1TargetsAreMissingWithoutTheNalEngine()
        {
            TargetData data = Generate(FittingFormula.NALNonlinear, Audiogram(frequency => 50));

            Assert.False(data.IsLinear);
            // The loop steps through every index from soft to loud, which relies on those index
            // constants being consecutive.
            for (int index = Constants.SOFT_LEVEL_INDEX; index <= Constants.LOUD_LEVEL_INDEX; index++)
            {
                Curve target = data.GetTargetCurve(index);
                // The curves still cover the full default frequency set even though none of their
                // points is valid.
                Assert.Equal(Constants.DEFAULT_FREQUENCIES, target.Keys.ToArray());
                Assert.Equal(0, target.CountOfValid);
            }
        }

        [Fact]
        public void CompetitiveFitGivesElrotoTargetsThatDoNotCross()
        {
            // Unlike the Generate helper, this test sets no channel count and uses the competitive
            // fit visitor.
            var provider = new EightkHzBandwidthFrequencySetProvider();
            var inputs = new TargetInputs { ProductFamily = ProductFamily.Opal16Instrument, FrequencySetProvider = provider, Style = Style.BTE13,
                Audiogram = Audiogram(frequency => frequency < 1000 ? 30 : 55) };
            var data = new TargetData();
            new FittingRuleFactory(false).CreateRule(FittingFormula.Elroto).CalculateTarget(inputs, data, new CompetitiveFitTatraTargetVisitor(provider));

            Curve soft = data.GetTargetCurve(Constants.SOFT_LEVEL_INDEX);
            Curve average = data.GetTargetCurve(Constants.AVERAGE_LEVEL_INDEX);
            Curve loud = data.GetTargetCurve(Constants.LOUD_LEVEL_INDEX);
            Assert.Equal(Constants.DEFAULT_FREQUENCIES, average.Keys.ToArray());
            Assert.Equal(65, average.ConstantInput);
            foreach (int frequency in Constants.DEFAULT_FREQUENCIES)
            {
                Assert.False(double.IsNaN(average[frequency]));
                // Gain must not rise with input level: soft is at or above average, and average at
                // or above loud, at each frequency.
                Assert.True(soft[frequency] >= average[frequency] && average[frequency] >= loud[frequency]);
            }
        }

        [Fact]
        public void TargetRejectsAudiogramsAndFormulasItCannotFit()
        {
            var target = new Target { Style = Style.BTE13, Audiogram = Audiogram(frequency => Constants.NO_DATA) };
            // The check runs when the fitting rule is assigned, not when targets are read, so an
            // audiogram with no valid points fails at the setter.
            var missingPoint = Assert.Throws<AudiologyException>(() => target.FittingRule = FittingFormula.Berger);
            Assert.Contains("must have valid data points", missingPoint.Message);

            target = new Target { Style = Style.BTE13, Audiogram = Audiogram(frequency => 60) };
            // A valid audiogram is not enough: this formula is still refused when it is assigned.
            Assert.Throws<NotImplementedException>(() => target.FittingRule = FittingFormula.IntelliFit);

            var manager = new TargetManager();
            var parameters = new TargetCreationParameters { Side = Side.Binaural };
            // A request for the binaural side is refused with the library's own exception type.
            Assert.Throws<AudiologyException>(() => manager.GetTarget(parameters));
            manager.Dispose();
        }

        [Fact]
        public void MaxGainTargetLeavesTheSettingsOfTheEarAsTheyWere()
        {
            var manager = new TargetManager();
            manager.SoftInputLevel = 55;
            manager.AverageInputLevel = 65;
            manager.Mode = TargetMode.Output;
            manager.InputStimulus = InputStimulus.Speech;
            // Each setting gets a value that is not its default, so the test notices any value the
            // call below changes and does not restore.
            manager.SetReserveGain(Side.Right, 4);

            manager.GetMaxGainTarget(Side.Right, false, 8, Style.BTE13, ProductFamily.Opal16Instrument, ShellCode.BTE, new EightkHzBandwidthFrequencySetProvider());

            Assert.Equal(55, manager.SoftInputLevel);
            Assert.Equal(65, manager.AverageInputLevel);
            Assert.Equal(TargetMode.Output, manager.Mode);
            Assert.Equal(InputStimulus.Speech, manager.InputStimulus);
            Assert.Equal(4, manager.GetReserveGain(Side.Right));
            manager.Dispose();
        }
    }
}
