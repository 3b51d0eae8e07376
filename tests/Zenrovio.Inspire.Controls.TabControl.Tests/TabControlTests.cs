/*
 * Four xUnit facts for the TabControl and two helpers it uses. One fact shows the control in a
 * real form and clicks a header through its window messages. One removes pages and checks where
 * the selection goes. The last two check the region that a chamfer clip builds, the point list of
 * a plain ClippedRectangle, and RGBHSL's saturation change.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Zenrovio.Inspire.Controls.TabControl.Tests
{
    public class TabControlTests
    {
        // A left click on the tab's header, delivered to it as the system delivers it.
        private static void ClickHeader(TabControl control, string text)
        {
            // Single throws unless exactly one Tab child carries this text, so duplicate header
            // texts fail here.
            Tab tab = control.Controls.OfType<Tab>().Single(t => t.Text == text);
            // The low word carries x and the high word y, so the press lands at (4, 4) inside the
            // header.
            IntPtr at = (IntPtr)((4 << 16) | 4);
            // Reading Handle creates the tab's window if needed; wParam 1 marks the left button as
            // held during the press.
            Message down = Message.Create(tab.Handle, 0x0201, (IntPtr)1, at);
            Message up = Message.Create(tab.Handle, 0x0202, IntPtr.Zero, at);
            // The messages go straight to the control's handler rather than through the queue, in
            // the order press then release.
            tab.WindowTarget.OnMessage(ref down);
            tab.WindowTarget.OnMessage(ref up);
        }

        [Fact]
        public void ClickingTheSecondTabInAFormShowsItsPage()
        {
            using (Form form = new Form { ClientSize = new Size(300, 200) })
            {
                TabControl control = new TabControl { Dock = DockStyle.Fill };
                TabPage first = new TabPage { Text = "Left" };
                TabPage second = new TabPage { Text = "Right" };
                control.TabPages.AddRange(new[] { first, second });
                form.Controls.Add(control);
                // The selection is set before the handler is attached, so the counter below sees
                // only the click.
                control.SelectedIndex = 0;

                int changes = 0;
                control.SelectedIndexChanged += (s, e) => changes++;
                // Showing the form and pumping messages creates the handles, so the click reaches
                // a laid-out, visible header.
                form.Show();
                Application.DoEvents();

                ClickHeader(control, "Right");
                control.Enabled = false;   // the disabled look goes through RGBHSL
                // Pumping again lets the disabled repaint run before the asserts.
                Application.DoEvents();

                Assert.Equal(1, control.SelectedIndex);
                Assert.Same(second, control.SelectedTab);
                Assert.True(second.Visible);
                Assert.False(first.Visible);
                // Exactly one event proves the press and release together changed the selection
                // once.
                Assert.Equal(1, changes);
                form.Close();
            }
        }

        [Fact]
        public void RemovingTheSelectedPageSelectsANeighbourAndOutOfRangeThrows()
        {
            TabControl control = new TabControl { Size = new Size(300, 200) };
            TabPage a = new TabPage { Text = "A" }, b = new TabPage { Text = "B" }, c = new TabPage { Text = "C" };
            control.TabPages.AddRange(new[] { a, b, c });

            control.SelectedIndex = 0;
            // The pages are [A, B, C] with index 0 selected; after removal B sits at index 0 and
            // takes the selection.
            control.TabPages.Remove(a);        // first page removed: the next one takes over
            Assert.Same(b, control.SelectedTab);
            Assert.Equal(0, control.SelectedIndex);

            // The pages are now [B, C], so index 1 selects C, the last page.
            control.SelectedIndex = 1;
            control.TabPages.Remove(c);        // otherwise the page before it
            Assert.Same(b, control.SelectedTab);

            // Only B remains, so index 1 is out of range; Assert.Throws accepts exactly
            // ArgumentException, not a derived type.
            Assert.Throws<ArgumentException>(() => control.SelectedIndex = 1);
            control.TabPages.Remove(b);
            // With no pages left the index becomes -1.
            Assert.Equal(-1, control.SelectedIndex);
        }

        [Fact]
        public void ChamferCutsTheUpperLeftCornerOfTheControl()
        {
            TabControl control = new TabControl { Size = new Size(200, 100), ClipStyle = ClipStyle.Chamfer };
            control.ClipSize = 20;             // rebuilds the region

            // (2, 2) lies inside the 20-pixel cut, (15, 15) lies past it, and (190, 2) shows that
            // the upper right corner stays.
            Assert.False(control.Region.IsVisible(new Point(2, 2)));
            Assert.True(control.Region.IsVisible(new Point(15, 15)));
            Assert.True(control.Region.IsVisible(new Point(190, 2)));

            // With ClipStyle.None the clip size of 3 is ignored and the points run (0,0), (0,5),
            // (10,5), (10,0).
            Point[] square = new ClippedRectangle(new Rectangle(0, 0, 10, 5), ClipStyle.None, 3).Points;
            Assert.Equal(new[] { new Point(0, 0), new Point(0, 5), new Point(10, 5), new Point(10, 0) }, square);
        }

        [Fact]
        public void SaturationChangeKeepsTheColourAtOneAndGivesGreyAtZero()
        {
            Color orange = Color.FromArgb(200, 240, 120, 30);
            // ToArgb compares all four channels as one integer, so alpha 200 must survive as well.
            Assert.Equal(orange.ToArgb(), RGBHSL.ModifySaturation(orange, 1.0).ToArgb());

            // Pure red has lightness 0.5, so without saturation it is the middle grey; alpha stays.
            Assert.Equal(Color.FromArgb(100, 128, 128, 128).ToArgb(), RGBHSL.ModifySaturation(Color.FromArgb(100, 255, 0, 0), 0.0).ToArgb());
        }
    }
}
