/*
 * Scales each mouse wheel notch to a settable step before passing it to the base panel's handler,
 * so the scroll per notch is set by the owner and not by system settings.
 */
using System.Windows.Forms;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
    /// <summary>
    /// DoubleBufferedPanel that scrolls by a configurable amount per mouse wheel detent
    /// </summary>
    class CaptureCurvesScrollablePanel : DoubleBufferedPanel
    {
        /// <summary>
        /// Step per wheel notch. It stays 5 until an owner sets it.
        /// </summary>
        private int _MouseWheelDetent = 5;

        public CaptureCurvesScrollablePanel()
            : base()
        {
        }

        public int MouseWheelDetent
        {
            get { return _MouseWheelDetent; }
            set { _MouseWheelDetent = value; }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // A notch gives a Delta of 120, which divides to 1, so with the default step the delta
            // becomes 5; a downward notch of -120 gives -5. Integer division turns a partial delta
            // below one notch, such as 60, into 0.
            int adjustedDelta = MouseWheelDetent * (e.Delta / SystemInformation.MouseWheelScrollDelta);
            MouseEventArgs detentEvent = new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, adjustedDelta);
            base.OnMouseWheel(detentEvent);
        }
    }
}
