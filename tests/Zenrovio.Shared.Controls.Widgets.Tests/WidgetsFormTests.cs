using System.Drawing;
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

                group[1, 0].Checked = true;
                button.PerformClick();
                Application.DoEvents();

                Assert.NotNull(changed);
                Assert.Equal(1, changed.Row);
                Assert.Equal(0, changed.Column);
                Assert.Equal(1, clicks);
                Assert.Equal("Pick options", group.LabelToolTip);
                Assert.NotNull(outline.Region);
                form.Close();
            }
        }

        [Fact]
        public void OutliningRectangleKeepsTheBorderInsideThePadding()
        {
            Control a = new Control { Bounds = new Rectangle(10, 20, 30, 10) };
            Control b = new Control { Bounds = new Rectangle(50, 25, 10, 40) };

            // Union (10,20)-(60,65), grown by the padding and brought in by the border width.
            Rectangle r = GraphicsUtil.GetOutliningRectangle(2, new Padding(5, 6, 7, 8), a, b);
            Assert.Equal(Rectangle.FromLTRB(7, 16, 65, 71), r);

            // No controls: the padding is taken around an empty rectangle at the origin.
            Assert.Equal(Rectangle.FromLTRB(-4, -4, 4, 4), GraphicsUtil.GetOutliningRectangle(0, new Padding(4)));

            using (var path = GraphicsUtil.GetRoundedRectangleGraphicsPath(r, AnchorStyles.Top | AnchorStyles.Bottom, 6))
            {
                Assert.Equal(r, Rectangle.Round(path.GetBounds()));
            }
        }
    }
}
