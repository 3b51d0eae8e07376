/*
 * Builds the widget controls inside real forms, shows them and checks their behaviour: a
 * CheckBoxGroup's checked cells and row labels, a RoundButton click, an AutoResizingPanel's
 * region, a TrackBar picking a value from a mouse press, an OptionGrid's labels and group events,
 * and the rectangle and path helpers in GraphicsUtil. Most tests call Application.DoEvents after
 * Show, so that layout and handle creation finish before the checks.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Shared.Controls.Widgets.OptionControls;
using Xunit;

namespace Zenrovio.Shared.Controls.Widgets.Tests
{
    public class WidgetsFormTests
    {
        [Fact]
        public void CheckBoxGroupInAFormReportsTheCheckedCell()
        {
            using (Form form = new Form())
            {
                DoubleBufferedPanel panel = new DoubleBufferedPanel { Dock = DockStyle.Fill };
                CheckBoxGroup group = new CheckBoxGroup { LabelText = "Options", LabelToolTip = "Pick options" };
                group.CheckBoxColumns.AddRange(new[] { new CheckBoxColumn(), new CheckBoxColumn() });
                group.CheckBoxRows.AddRange(new[] { new CheckBoxRow("Left", "left tip", 2), new CheckBoxRow("Right", "right tip", 2) });
                RoundButton button = new RoundButton { Text = "Apply", Location = new Point(10, 120) };
                AutoResizingPanel outline = new AutoResizingPanel { Location = new Point(150, 10), Size = new Size(120, 80), Padding = new Padding(6) };
                outline.Controls.Add(new System.Windows.Forms.Label { Text = "Inside", Location = new Point(20, 20), Size = new Size(60, 20) });
                panel.Controls.AddRange(new Control[] { group, button, outline });
                form.Controls.Add(panel);

                int clicks = 0;
                button.Click += (s, e) => clicks++;
                CheckBoxCheckedChangedEventArgs changed = null;
                group.CheckBoxCheckedChanged += (s, e) => changed = e;

                form.Show();
                Application.DoEvents();

                // The indexer takes the row first and then the column, so checking row 1, column 0
                // reports Row 1 and Column 0.
                group[1, 0].Checked = true;
                button.PerformClick();
                Application.DoEvents();

                Assert.NotNull(changed);
                Assert.Equal(1, changed.Row);
                Assert.Equal(0, changed.Column);
                Assert.Equal(1, clicks);
                Assert.Equal("Pick options", group.LabelToolTip);
                // The panel has a Region once it is shown, although nothing in this test sets one.
                Assert.NotNull(outline.Region);
                form.Close();
            }
        }

        [Fact]
        public void CheckBoxGroupSizesItsRowLabelsAndReadsAGridWithoutRows()
        {
            using (Form form = new Form())
            {
                CheckBoxGroup group = new CheckBoxGroup { LabelText = "Options" };
                group.CheckBoxColumns.AddRange(new[] { new CheckBoxColumn(), new CheckBoxColumn() });

                // Columns without rows: both grids are read as empty.
                Assert.Equal(0, group.CheckedCheckBoxes.Length);
                Assert.Equal(0, group.EnabledCheckBoxes.Length);

                group.CheckBoxRows.AddRange(new[] { new CheckBoxRow("Left", "left tip", 2) });
                form.Controls.Add(group);
                form.Show();
                Application.DoEvents();

                // With the default text settings the row label still gets a measured size.
                Control rowLabel = group.Controls["labelForRow0"];
                Assert.True(rowLabel.Width > 0 && rowLabel.Height > 0);
                // One row over two columns reads as two entries once the row exists.
                Assert.Equal(2, group.CheckedCheckBoxes.Length);
                form.Close();
            }
        }

        [Fact]
        public void TrackBarWithoutThumbImagesFollowsItsSizeAndTakesAnEmptyRange()
        {
            using (Form form = new Form())
            {
                Widgets.TrackBar bar = new Widgets.TrackBar();
                form.Controls.Add(bar);
                form.Show();
                Application.DoEvents();

                // 400 high: the positions run from 399 (Minimum 0) to 0 (Maximum 100), so a left
                // press at y 100 on the bar picks 75.
                bar.Height = 400;
                // OnMouseDown is protected, so it is called through reflection; invoking the base
                // method still runs the TrackBar's override.
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(bar, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 20, 100, 0) });
                Assert.Equal(75, bar.Value);

                // An empty range, with Maximum equal to Minimum, brings Value to 0 instead of
                // leaving it at 75.
                bar.Maximum = bar.Minimum;
                Assert.Equal(0, bar.Value);
                form.Close();
            }
        }

        [Fact]
        public void OptionGridShowsItsRowLabelsBesideTheGroupsAndReadsTheChangedGroup()
        {
            using (Form form = new Form())
            {
                OptionGrid grid = new OptionGrid { Size = new Size(300, 60) };
                grid.RowLabelList.Add(new RowLabel("Quiet", SystemFonts.DefaultFont));
                form.Controls.Add(grid);
                form.Show();
                Application.DoEvents();

                // The row label shows at the left edge, and each group's buttons show uncovered.
                Assert.Equal("Quiet", ShownAt(grid.PointToScreen(new Point(5, 5)), grid).Text);
                Panel group0 = (Panel)grid.GetGroupControl(0);
                // The panel holds its buttons bottom first, so the last one is in the label's row.
                RadioButton button = (RadioButton)group0.Controls[2];
                // A hit at the button's centre finds the button itself, so no other control lies
                // over it.
                Assert.Same(button, ShownAt(button.PointToScreen(new Point(button.Width / 2, button.Height / 2)), grid));

                // The index GroupValueChanged reports reads back the group that changed.
                int changedGroup = -1;
                grid.GroupValueChanged += index => changedGroup = index;
                button.Checked = true;
                // Checking the button raises GroupValueChanged at once, with group 0.
                Assert.Equal(0, changedGroup);
                ItemValue[] values = grid.GetItemValues(changedGroup);
                // Only the third button's value is true, which matches the checked button.
                Assert.True(values[2].Value);
                Assert.False(values[0].Value || values[1].Value);
                form.Close();
            }
        }

        /// <summary>
        /// Walks down from the parent, at each level converting the screen point to that control's
        /// client coordinates and taking the child that GetChildAtPoint returns, until none is
        /// found; the result is the deepest control at that point.
        /// </summary>
        private static Control ShownAt(Point screenPoint, Control parent)
        {
            Control shown = parent;
            Control child;
            while ((child = shown.GetChildAtPoint(shown.PointToClient(screenPoint))) != null)
            {
                shown = child;
            }
            return shown;
        }

        [Fact]
        public void OutliningRectangleKeepsTheBorderInsideThePadding()
        {
            // These controls are never added to a form; only their bounds are used.
            Control a = new Control { Bounds = new Rectangle(10, 20, 30, 10) };
            Control b = new Control { Bounds = new Rectangle(50, 25, 10, 40) };

            // Union (10,20)-(60,65), grown by the padding and brought in by the border width.
            Rectangle r = GraphicsUtil.GetOutliningRectangle(2, new Padding(5, 6, 7, 8), a, b);
            // Left 10−5+2 = 7, top 20−6+2 = 16, right 60+7−2 = 65, bottom 65+8−2 = 71.
            Assert.Equal(Rectangle.FromLTRB(7, 16, 65, 71), r);

            // No controls: the padding is taken around an empty rectangle at the origin.
            Assert.Equal(Rectangle.FromLTRB(-4, -4, 4, 4), GraphicsUtil.GetOutliningRectangle(0, new Padding(4)));

            using (var path = GraphicsUtil.GetRoundedRectangleGraphicsPath(r, AnchorStyles.Top | AnchorStyles.Bottom, 6))
            {
                // The rounded path's bounds round back to the rectangle, so corners cut with
                // radius 6 stay inside it.
                Assert.Equal(r, Rectangle.Round(path.GetBounds()));
            }
        }
    }
}
