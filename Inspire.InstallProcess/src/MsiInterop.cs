/*
 * P/Invoke signatures for msi.dll. CharSet.Auto binds to the Unicode exports on current Windows,
 * so the string arguments are marshalled as UTF-16.
 */
using System;
using System.Runtime.InteropServices;

namespace Inspire.InstallProcess
{
    /// <summary>
    /// Windows Installer entry points of msi.dll used by MsiInstall.
    /// </summary>
    internal static class MsiInterop
    {
        [DllImport("msi.dll", CharSet = CharSet.Auto)]
        internal static extern uint MsiEnableLog(MsiInstallLogMode logMode, string logFile, MsiLogAttribute logAttributes);

        /// <summary>
        /// Returns the previous UI level. Because the window handle is passed by ref, the previous
        /// owner window comes back in it.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Auto)]
        internal static extern MsiInstallUILevel MsiSetInternalUI(MsiInstallUILevel uiLevel, ref IntPtr window);

        [DllImport("msi.dll", CharSet = CharSet.Auto)]
        internal static extern MsiInstallUIHandler MsiSetExternalUI(MsiInstallUIHandler handler, MsiInstallLogMode messageFilter, IntPtr context);

        [DllImport("msi.dll", CharSet = CharSet.Auto)]
        internal static extern uint MsiInstallProduct(string packagePath, string commandLine);
    }
}
