/*
 * Checks the max stable gain helpers on small hand-built Curve values: the kneepoint check of a
 * band against MSG curves, the gain margin curve, the choice of directionality slots and the
 * feedback potential curves. The feature template is made with null, so only its curve arithmetic
 * is reached.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument.Tests
{
    public class MaxStableGainTests
    {
        [Fact]
        public void KneepointCheckTakesTheWorstCurveAndInterpolatesWhenNoMsgPointLiesInTheBand()
        {
            var band = new Band(0, 1200, 800, 1000, null, null);
            var template = new MaxStableGainDataProviderBasicFeatureTemplate(null);
            var tk = new Curve(new[] { 1000 }, new[] { 30.0 });
            var lowCurve = new Curve(new[] { 500, 1500 }, new[] { 20.0, 30.0 });
            var highCurve = new Curve(new[] { 1000 }, new[] { 40.0 });

            // Worked example: lowCurve has no point near 1000 Hz, so it is interpolated there as
            // 25; the kneepoint at 30 lies 5 above it. highCurve (40) lies above the kneepoint, so
            // the worse curve decides the result and gives 5.
            Assert.Equal(5.0, template.CheckKneepointInMSGRegion(band, tk, 0, new[] { highCurve, lowCurve }), 6);
            Assert.Equal(0.0, template.CheckKneepointInMSGRegionWithAdditionalCorrection(band, tk, 0, new[] { highCurve }), 6);
            // With an empty kneepoint curve there is nothing to compare, so the check gives 0.
            Assert.Equal(0.0, template.CheckKneepointInMSGRegion(band, new Curve(), 0, new[] { lowCurve }), 6);
        }

        [Fact]
        public void GainMarginIsKneepointGainMinusMsgPlusMarginAtSharedFrequencies()
        {
            var tk = new Curve(new[] { 1000, 2000 }, new[] { 40.0, 20.0 });
            var msg = new Curve(new[] { 1000, 3000 }, new[] { 35.0, 10.0 });

            // Worked example: only 1000 Hz is in both curves, so the margin there is 40 - 35 + 3 =
            // 8; 2000 and 3000 Hz are dropped.
            Curve margin = MaxStableGainFunctions.GetGainMarginCurve(tk, msg, 3);

            Assert.Equal(new[] { 1000 }, margin.Keys.ToArray());
            Assert.Equal(8.0, margin[1000], 6);
        }

        [Theory]
        [InlineData(true, false, false, new[] { MaxStableGainDirectionalityMode.Omni })]
        [InlineData(false, true, true, new[] { MaxStableGainDirectionalityMode.Omni, MaxStableGainDirectionalityMode.Directional })]
        [InlineData(false, false, false, new MaxStableGainDirectionalityMode[0])]
        public void OmniSlotComesFirstAndAlsoServesHfDirectional(bool omni, bool hfDirectional, bool directional, MaxStableGainDirectionalityMode[] expected)
        {
            // Per the cases: HF directional adds no slot of its own beyond Omni, and with no modes
            // the result is empty.
            Assert.Equal(expected, MaxStableGainFunctions.GetPossibleMSGDirectionalityModes(omni, hfDirectional, directional).ToArray());
        }

        [Fact]
        public void FeedbackPotentialCurvesKeepEveryKeyAndClipBelowZero()
        {
            var template = new MaxStableGainDataProviderBasicFeatureTemplate(null);
            var tk = new Curve(new[] { 1000, 2000 }, new[] { 40.0, 20.0 });
            var msgCurves = new Dictionary<(MSGCurveIdentifer, bool), Curve>
            {
                { (MSGCurveIdentifer.MSGCurveOmniOn, true), new Curve(new[] { 1000, 2000 }, new[] { 30.0, 30.0 }) },
                { (MSGCurveIdentifer.MSGCurveOmniOn, false), null },
            };

            // Worked example: 40 - 30 = 10 at 1000 Hz, while 20 - 30 = -10 is clipped to 0 at 2000
            // Hz; a null MSG curve gives an empty result curve under the same key.
            var result = MaxStableGainFunctions.GetCurvesWithFeedbackPotential(template, null, 0, tk, msgCurves);

            Curve on = result[(MSGCurveIdentifer.MSGCurveOmniOn, true)];
            Assert.Equal(10.0, on[1000], 6);
            Assert.Equal(0.0, on[2000], 6);
            Assert.Empty(result[(MSGCurveIdentifer.MSGCurveOmniOn, false)]);
        }
    }
}
