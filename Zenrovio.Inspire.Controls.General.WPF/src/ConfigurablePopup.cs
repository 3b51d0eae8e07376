using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// ConfigurablePopup - Configurable in terms of which direction to pop
    /// </summary>
    public class ConfigurablePopup : Popup
    {
        private const int SWP_NOSIZE = 0x0001;
        private const int SWP_NOMOVE = 0x0002;

        // Does not activate the window
        private const int SWP_NOACTIVATE = 0x0010;

        // Places the window above all nonTopMost windows
        private const int HWND_TOPMOST = -1;

        // Places the window above all nonTopMost windows, behind all topmost windows
        private const int HWND_NOTOPMOST = -2;

        /// <summary>
        /// The return value is ignored, so a failed z-order change is silent.
        /// </summary>
        [DllImport("user32")]
        private static extern int SetWindowPos(
            IntPtr hWnd,
            int hwndInsertAfter,
            int x,
            int y,
            int cx,
            int cy,
            int wFlags);

        /// <summary>
        /// Triggered when the popup is displayed
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnOpened(System.EventArgs e)
        {
            // Child must be set and shown. Otherwise FromVisual gives null and reading Handle
            // throws.
            base.OnOpened(e);

            // SWP_NOMOVE and SWP_NOSIZE make the zero x, y, cx and cy ignored, so only the z-order
            // changes. SWP_NOACTIVATE keeps focus with the owner. IsTopMost is read only here, so
            // a change takes effect on the next open.
            SetWindowPos(((HwndSource)PresentationSource.FromVisual(Child)).Handle,
                         (IsTopMost ? HWND_TOPMOST : HWND_NOTOPMOST),
                         0,
                         0,
                         0,
                         0,
                         SWP_NOMOVE | SWP_NOSIZE | SWP_NOACTIVATE);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the popup is to be shown in front of the parent element/window.
        /// </summary>
        /// <value><c>true</c> if this instance is top most; otherwise, <c>false</c>.</value>
        public bool IsTopMost { get; set; }
    }
}
