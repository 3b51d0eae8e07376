using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Controls.General.Animation;

namespace Zenrovio.Inspire.Controls.General.Tests
{
    public class GeneralControlsTests
    {
        private static Mock<IAdjustment> Adjustment(int position, bool enabled = true)
        {
            var adjustment = new Mock<IAdjustment>();
            adjustment.SetupProperty(a => a.Position, position);
            adjustment.SetupGet(a => a.Enabled).Returns(enabled);
            adjustment.SetupGet(a => a.UndoText).Returns("Noise reduction");
            adjustment.SetupGet(a => a.ToolTipTextWithSide).Returns("Noise reduction right");
            return adjustment;
        }

        private static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void LabelClickAndCheckBoxInAFormDriveTheSameAdjustment()
        {
            using (Form form = new Form { ClientSize = new Size(300, 60) })
            {
                var adjustment = Adjustment(0);
                TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 1 };
                PFSToolTip toolTip = PFSToolTip.CreateToolTip(table);
                var checkBox = new MonauralCheckBoxAdjustmentControl { ToolTip = toolTip, Size = new Size(15, 15) };
                var label = new MonauralClickableLabelAdjustmentControl { ToolTip = toolTip, Dock = DockStyle.Fill };
                checkBox.Adjustment = adjustment.Object;
                label.Adjustment = adjustment.Object;
                label.Text = "Noise reduction";
                table.Controls.Add(checkBox, 0, 0);
                table.Controls.Add(label, 1, 0);
                form.Controls.Add(table);

                int begins = 0, ends = 0;
                checkBox.UndoCompositeTransactionBegin += (s, e) => { begins++; Assert.Equal("Noise reduction", e.Description); };
                checkBox.UndoCompositeTransactionEnd += (s, e) => ends++;
                form.Show();
                Application.DoEvents();

                Control labelText = label.Controls[0];
                Assert.Equal("Noise reduction", labelText.Text);
                Assert.Equal("Noise reduction right", toolTip.GetToolTip(labelText));

                Click(labelText);                       // the label toggles 0 -> 1
                Assert.Equal(1, adjustment.Object.Position);
                adjustment.Raise(a => a.PositionChangeAttempted += null, adjustment.Object, new AdjustmentPositionChangeAttemptedEventArgs(0, 1, 1));
                Assert.True(checkBox.Checked);          // the check box follows the adjustment without an undo step
                Assert.Equal(0, begins);

                checkBox.Checked = false;               // the user unchecks: one undo step writes position 0
                Assert.Equal(0, adjustment.Object.Position);
                Assert.Equal(1, begins);
                Assert.Equal(1, ends);

                adjustment.SetupGet(a => a.Enabled).Returns(false);
                adjustment.Raise(a => a.EnabledChanged += null, EventArgs.Empty);
                Click(labelText);                       // a disabled adjustment is not toggled
                Assert.False(label.Enabled);
                Assert.Equal(0, adjustment.Object.Position);
                form.Close();
            }
        }

        [Fact]
        public void BinauralLabelTogglesBothEarsInOneUndoStepOrOnlyTheEnabledEar()
        {
            var right = Adjustment(1);
            var left = Adjustment(0);
            var multi = new Mock<IMultiAdjustment>();
            var ears = new Adjustments<IPositionAdjustment>();
            ears.Add("GainRight", right.Object);
            ears.Add("GainLeft", left.Object);
            multi.SetupGet(m => m.Name).Returns("Gain");
            multi.SetupGet(m => m.Adjustments).Returns(ears);
            multi.SetupGet(m => m.UndoText).Returns("Gain");

            var control = new BinauralClickableLabelAdjustmentControl { Adjustment = multi.Object };
            int begins = 0, ends = 0;
            control.UndoCompositeTransactionBegin += (s, e) => { begins++; Assert.Equal(Zenrovio.Hia.Audiology.Side.Binaural, e.Side); };
            control.UndoCompositeTransactionEnd += (s, e) => ends++;

            Click(control.Controls[0]);
            Assert.Equal(0, right.Object.Position);     // right flips, left copies right even though they differed
            Assert.Equal(0, left.Object.Position);
            Assert.Equal(1, begins);
            Assert.Equal(1, ends);

            right.SetupGet(a => a.Enabled).Returns(false);
            Click(control.Controls[0]);
            Assert.Equal(0, right.Object.Position);     // only the enabled ear changes, with no composite step
            Assert.Equal(1, left.Object.Position);
            Assert.Equal(1, begins);

            left.SetupGet(a => a.Enabled).Returns(false);
            left.Raise(a => a.EnabledChanged += null, EventArgs.Empty);
            Assert.False(control.Enabled);              // disabled once neither ear is enabled
        }

        private class CountingBuilder : IAnimationBuilder
        {
            public int Calls;
            public readonly Image[] Frames = { new Bitmap(4, 4), new Bitmap(4, 4) };

            public Image[] GetAnimationImages(AnimationSequenceState state, AnimationStyle animStyle)
            {
                Calls++;
                return state == AnimationSequenceState.Active ? Frames : null;
            }
        }

        [Fact]
        public void AnimatedButtonLoadsEachStateOnceAndDisabledKeepsTheFrames()
        {
            var builder = new CountingBuilder();
            using (var box = new InspireAnimatedPictureBox(builder, AnimationStyle.Speech))
            {
                Assert.Equal(1, builder.Calls);         // InActive is loaded at once; it has no frames
                Assert.Null(box.Images);

                box.SequenceState = AnimationSequenceState.Active;
                box.SequenceState = AnimationSequenceState.InActive;
                box.SequenceState = AnimationSequenceState.Active;
                Assert.Equal(2, builder.Calls);         // null results are cached too
                Assert.Same(builder.Frames, box.Images);
                Assert.Same(builder.Frames[0], box.Image);

                box.SequenceState = AnimationSequenceState.Disabled;
                Assert.False(box.Enabled);
                Assert.Same(builder.Frames, box.Images);
            }

            // Only the four visible states have file patterns.
            var files = new FileAnimationBuilder();
            Assert.Throws<ArgumentOutOfRangeException>(() => files.GetAnimationImages(AnimationSequenceState.Disabled, AnimationStyle.Wind));
            Assert.Throws<ArgumentOutOfRangeException>(() => files.GetAnimationImages(AnimationSequenceState.None, AnimationStyle.Wind));
        }

        [Fact]
        public void PassFailCaptionFollowsThePointerAndFillTextHidesTheGauge()
        {
            using (var gauge = new PassFailGauge())
            {
                Label caption = AllControls(gauge).OfType<Label>().Single();
                Control table = AllControls(gauge).OfType<TableLayoutPanel>().Single();

                gauge.PassFailPercent = 24.9;
                Assert.Equal(ContentAlignment.TopLeft, caption.TextAlign);
                gauge.PassFailPercent = 25;
                Assert.Equal(ContentAlignment.TopCenter, caption.TextAlign);
                gauge.PassFailPercent = 75;
                Assert.Equal(ContentAlignment.TopCenter, caption.TextAlign);
                gauge.PassFailPercent = 110;             // not clamped
                Assert.Equal(ContentAlignment.TopRight, caption.TextAlign);
                Assert.Equal(110, gauge.PassFailPercent);

                gauge.FillText = "No data";
                Assert.False(table.Visible);
                gauge.FillText = "";
                Assert.True(table.Visible);
            }
        }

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
