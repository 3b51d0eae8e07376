// A WindowsFormsHost (for the graph decorators, InspireView and the real-ear graph director) that does not erase its
// window's background before the hosted control paints, so the hosted graphs do not flicker.
using System;
using System.Windows.Forms.Integration;

namespace Zenrovio.Inspire.Main
{
    public class NoFlickerWindowsFormsHost : WindowsFormsHost
    {
        private const int WM_ERASEBKGND = 0x0014;

        protected override IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_ERASEBKGND)
            {
                // The hosted control paints the whole area itself.
                handled = true;
                return new IntPtr(1);
            }
            return base.WndProc(hwnd, msg, wParam, lParam, ref handled);
        }
    }
}
