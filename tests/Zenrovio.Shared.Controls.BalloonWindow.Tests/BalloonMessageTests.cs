/*
 * Shows a BalloonMessage against a control on a visible form and checks its owner, its size, which
 * links it shows, and how a link click, a redisplay or a system close set its result.
 */
using System;
using System.Windows.Forms;
using Zenrovio.Shared.Controls.BalloonWindow;
using Xunit;

namespace Zenrovio.Shared.Controls.BalloonWindow.Tests
{
    public class BalloonMessageTests
    {
        // A left click on the link's first letters, delivered to the link as the system delivers it.
        static void ClickLink(BalloonMessage balloon, string name)
        {
            Control link = balloon.ClientAreaPanel.Controls[name];
            // Packs the point (4, 4) with y in the high word and x in the low word, the layout
            // that mouse messages use.
            IntPtr at = (IntPtr)((4 << 16) | 4);
            Message down = Message.Create(link.Handle, 0x0201, (IntPtr)1, at);
            Message up = Message.Create(link.Handle, 0x0202, IntPtr.Zero, at);
            // Sending through WindowTarget runs the link's own message handling, as a real button
            // press and release would.
            link.WindowTarget.OnMessage(ref down);
            link.WindowTarget.OnMessage(ref up);
        }

        [Fact]
        public void BalloonShownAtAButtonRecordsTheClickedLinkAndCloses()
        {
            using (Form form = new Form())
            using (BalloonMessage balloon = new BalloonMessage("The instrument is connected.", "Connection"))
            {
                Button anchor = new Button { Text = "Connect" };
                form.Controls.Add(anchor);
                form.Show();
                balloon.Link1 = "Details";
                balloon.Link2 = "Dismiss";
                int closed = 0;
                balloon.BalloonClosed += (s, e) => closed++;

                balloon.DisplayBalloon(anchor);
                // Processes the pending window messages so the balloon is actually shown before it
                // is checked.
                Application.DoEvents();

                Assert.True(balloon.Visible);
                Assert.Same(form, balloon.Owner);
                Assert.Equal(BalloonMessageResult.Unknown, balloon.BalloonMessageResult);
                // The balloon follows its content: client area plus border and close box.
                Assert.Equal(balloon.ClientAreaPanel.Width + 2 + 16, balloon.ClientSize.Width);
                // With Link1 and Link2 set, the second link is shown and the third stays hidden.
                Assert.True(balloon.ClientAreaPanel.Controls["link2LinkLabel"].Visible);
                Assert.False(balloon.ClientAreaPanel.Controls["link3LinkLabel"].Visible);

                ClickLink(balloon, "link2LinkLabel");

                Assert.Equal(BalloonMessageResult.Link2, balloon.BalloonMessageResult);
                // The click closes the balloon and raises BalloonClosed exactly once.
                Assert.Equal(1, closed);
                Assert.False(balloon.Visible);
                form.Close();
            }
        }

        [Fact]
        public void RedisplayResetsTheResultAndSystemCloseIsRecorded()
        {
            using (Form form = new Form())
            using (BalloonMessage balloon = new BalloonMessage("Saved."))
            {
                form.Show();
                balloon.Link1 = "Open";
                balloon.DisplayBalloon(form);
                ClickLink(balloon, "link1LinkLabel");
                Assert.Equal(BalloonMessageResult.Link1, balloon.BalloonMessageResult);

                // Displaying the balloon again clears the earlier Link1 result back to Unknown.
                balloon.DisplayBalloon(form);
                Assert.Equal(BalloonMessageResult.Unknown, balloon.BalloonMessageResult);
                balloon.PerformSystemInvokedClose();
                Assert.Equal(BalloonMessageResult.SystemInvokedClose, balloon.BalloonMessageResult);
                Assert.False(balloon.Visible);

                // The setter rejects an empty message.
                Assert.Throws<ArgumentException>(() => balloon.Message = "");
                form.Close();
            }
        }
    }
}
