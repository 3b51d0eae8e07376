/*
 * Callback for a window message; it must assign handled to report whether it consumed the message.
 */
namespace Zenrovio.Shared.Controls.WPF;

using System;

internal delegate IntPtr MessageHandler(WM uMsg, IntPtr wParam, IntPtr lParam, out bool handled);
