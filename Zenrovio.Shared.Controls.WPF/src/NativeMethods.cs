/*
 * Wraps the user32 calls that read and change window styles, read a window's screen rectangle, and
 * list the monitors with their full and work areas. The GetMonitorInfo and GetWindowRect wrappers
 * turn a failed call into a Win32Exception that carries the last error code. The GetWindowLongPtr
 * and SetWindowLongPtr wrappers choose the 32-bit or 64-bit entry point from the size of a pointer
 * in the running process.
 */
namespace Zenrovio.Shared.Controls.WPF;

using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

/// <summary>
/// Calls into user32 for window styles, window bounds and monitor work areas.
/// </summary>
internal static class NativeMethods
{
    /// <summary>
    /// Windows calls this once for each monitor during EnumDisplayMonitors, and enumeration goes on
    /// while it returns true.
    /// </summary>
    internal delegate bool MonitorEnumProc(IntPtr hMonitor, IntPtr hdcMonitor, ref RECT lprcMonitor, IntPtr dwData);

    /// <summary>
    /// Passing IntPtr.Zero for hdc and lprcClip makes Windows report every display monitor.
    /// </summary>
    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool EnumDisplayMonitors(IntPtr hdc, IntPtr lprcClip, MonitorEnumProc lpfnEnum, IntPtr dwData);

    [DllImport("user32.dll", EntryPoint = "GetMonitorInfoW", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool _GetMonitorInfo(IntPtr hMonitor, [In, Out] MONITORINFO lpmi);

    /// <summary>
    /// The new MONITORINFO already holds the right cbSize, so the call can fill it; on failure,
    /// Win32Exception picks up the error code that SetLastError kept.
    /// </summary>
    public static MONITORINFO GetMonitorInfo(IntPtr hMonitor)
    {
        var mi = new MONITORINFO();
        if (!_GetMonitorInfo(hMonitor, mi))
        {
            throw new Win32Exception();
        }
        return mi;
    }

    [DllImport("user32.dll", EntryPoint = "GetWindowRect", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool _GetWindowRect(IntPtr hWnd, out RECT lpRect);

    /// <summary>
    /// Returns the window's outer bounds in screen pixels, or throws Win32Exception with the last
    /// error code.
    /// </summary>
    public static RECT GetWindowRect(IntPtr hwnd)
    {
        if (!_GetWindowRect(hwnd, out RECT rc))
        {
            throw new Win32Exception();
        }
        return rc;
    }

    // A 32-bit process has only GetWindowLong/SetWindowLong; the Ptr forms exist in 64-bit user32.
    [DllImport("user32.dll", EntryPoint = "GetWindowLong", SetLastError = true)]
    private static extern int GetWindowLong32(IntPtr hWnd, int nIndex);

    [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr", SetLastError = true)]
    private static extern IntPtr GetWindowLongPtr64(IntPtr hWnd, int nIndex);

    [DllImport("user32.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
    private static extern int SetWindowLong32(IntPtr hWnd, int nIndex, int dwNewLong);

    [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", SetLastError = true)]
    private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

    /// <summary>
    /// IntPtr.Size is 8 only in a 64-bit process; the 32-bit result is an int widened to long, so a
    /// value with the top bit set comes back negative.
    /// </summary>
    public static long GetWindowLongPtr(IntPtr hwnd, GWL nIndex)
    {
        if (IntPtr.Size == 8)
        {
            return GetWindowLongPtr64(hwnd, (int)nIndex).ToInt64();
        }
        return GetWindowLong32(hwnd, (int)nIndex);
    }

    /// <summary>
    /// In a 32-bit process the new value is narrowed with ToInt32, and the old value that
    /// SetWindowLong returns is wrapped back into an IntPtr.
    /// </summary>
    public static IntPtr SetWindowLongPtr(IntPtr hwnd, GWL nIndex, IntPtr dwNewLong)
    {
        if (IntPtr.Size == 8)
        {
            return SetWindowLongPtr64(hwnd, (int)nIndex, dwNewLong);
        }
        return new IntPtr(SetWindowLong32(hwnd, (int)nIndex, dwNewLong.ToInt32()));
    }
}
