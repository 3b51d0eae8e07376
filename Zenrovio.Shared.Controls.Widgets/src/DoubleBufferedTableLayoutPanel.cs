/*
 * A TableLayoutPanel that turns on double buffering in its constructor to reduce repaint flicker.
 */
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
    public class DoubleBufferedTableLayoutPanel : TableLayoutPanel
    {
        public DoubleBufferedTableLayoutPanel()
        {
            this.DoubleBuffered = true;
        }
    }
}
