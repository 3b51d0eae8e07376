/*
 * A ListView that turns on double buffering in its constructor to reduce repaint flicker.
 */
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
    public class DoubleBufferedListView : ListView
    {
        public DoubleBufferedListView()
        {
            this.DoubleBuffered = true;
        }
    }
}
