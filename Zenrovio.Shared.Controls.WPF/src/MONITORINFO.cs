namespace Zenrovio.Shared.Controls.WPF;

using System.Runtime.InteropServices;

/// <summary>
/// Native MONITORINFO; a class so GetMonitorInfo fills it in place. cbSize must hold the
/// marshalled size, which Windows checks.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal class MONITORINFO
{
    public int                  cbSize = Marshal.SizeOf(typeof(MONITORINFO));
    public RECT                 rcMonitor;
    public RECT                 rcWork;
    public int                  dwFlags;
}
