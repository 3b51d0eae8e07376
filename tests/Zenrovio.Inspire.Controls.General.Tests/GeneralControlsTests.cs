/*
 * Checks three WinForms controls. FileAnimationBuilder refuses the states that have no frames.
 * PassFailGauge moves its caption's alignment with the percent and hides its table while fill text
 * is set. AudiogramEditTableLayoutPanel clears a cell when a later audiogram has no point there.
 * AllControls walks the nested control tree so that the gauge's inner label and table can be
 * found.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Controls.General.Animation;

namespace Zenrovio.Inspire.Controls.General.Tests
{
    public class GeneralControlsTests
    {
        // The adjustment controls drive an instrument's adjustments, which only an instrument read through its firmware
        // definitions gives; the animated button's frames come from files under Zenrovio.Inspire.Framework.GlobalResources's configuration folder, whose
        // AppSettings Mono cannot load. Only the builder's refusal of the states without frames runs here.
        [Fact]
        public void OnlyTheFourVisibleAnimationStatesHaveFilePatterns()
        {
            var files = new FileAnimationBuilder();
            // Disabled and None are both refused with ArgumentOutOfRangeException, whatever the
            // style.
            Assert.Throws<ArgumentOutOfRangeException>(() => files.GetAnimationImages(AnimationSequenceState.Disabled, AnimationStyle.Wind));
            Assert.Throws<ArgumentOutOfRangeException>(() => files.GetAnimationImages(AnimationSequenceState.None, AnimationStyle.Wind));
        }

        [Fact]
        public void PassFailCaptionFollowsThePointerAndFillTextHidesTheGauge()
        {
            // The gauge is disposed at the end of the using block.
            using (var gauge = new PassFailGauge())
            {
                // Single fails unless the gauge holds exactly one label and exactly one table
                // panel somewhere below it.
                Label caption = AllControls(gauge).OfType<Label>().Single();
                Control table = AllControls(gauge).OfType<TableLayoutPanel>().Single();

                // Alignment steps with the percent: 24.9 is left, 25 and 75 are centred, and 110
                // is right.
                gauge.PassFailPercent = 24.9;
                Assert.Equal(ContentAlignment.TopLeft, caption.TextAlign);
                gauge.PassFailPercent = 25;
                Assert.Equal(ContentAlignment.TopCenter, caption.TextAlign);
                gauge.PassFailPercent = 75;
                Assert.Equal(ContentAlignment.TopCenter, caption.TextAlign);
                gauge.PassFailPercent = 110;             // not clamped
                Assert.Equal(ContentAlignment.TopRight, caption.TextAlign);
                Assert.Equal(110, gauge.PassFailPercent);

                // Setting FillText hides the table; setting it to "" shows it again.
                gauge.FillText = "No data";
                Assert.False(table.Visible);
                gauge.FillText = "";
                Assert.True(table.Visible);
            }
        }

        [Fact]
        public void LoadingAnAudiogramWithoutAPointClearsTheCellTheLastOneFilled()
        {
            var first = new Audiogram();
            var curve = new AudiogramCurve();
            // One right-side point of 40 at 1000.
            curve[1000] = new AudiogramPoint(40);
            first.SetATLCurve(Side.Right, curve);

            using (var table = new AudiogramEditTableLayoutPanel())
            {
                table.LoadAudiogram(first, Side.Right);
                // The second audiogram has no point at 1000, so loading it must empty the cell the
                // first one filled; saving then shows no 1000 entry.
                table.LoadAudiogram(new Audiogram(), Side.Right);
                var saved = new Audiogram();
                table.SaveAudiogram(saved, Side.Right);

                Assert.False(saved.GetATLCurve(Side.Right).ContainsKey(1000));
            }
        }

        /// <summary>
        /// Yields every descendant depth first, each control before its own children.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child)) yield return grandChild;
            }
        }
    }
}
