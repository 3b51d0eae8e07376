// Stand-in for the NOAHlink driver's COM class NOAHlink (NOAHlinkDRVLib), which no registry serves: without the driver no NOAHlink is known, so the device list is empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DGA_BT_DRVLib;

namespace NOAHlinkDRVLib
{
    /// <summary>
    /// The driver's creatable class, reached through <c>new NOAHlink()</c>.
    /// </summary>
    [ComImport]
    [Guid("01D11184-DC83-42EF-86EF-9E1A2593EBD8")]     // the stand-in's own interface id
    [CoClass(typeof(NOAHlinkClass))]
    public interface NOAHlink : INOAHlink
    {
    }

    /// <summary>
    /// Holds the devices found by the last Rescan: none, since no driver reports any.
    /// </summary>
    public class NOAHlinkClass : NOAHlink
    {
        private readonly List<INOAHlink_Ch> m_Devices = new List<INOAHlink_Ch>();

        public IEnumerator GetEnumerator()
        {
            return m_Devices.GetEnumerator();
        }

        public string EventLog
        {
            get { return string.Empty; }
        }

        public void GetSystemInfo(byte hNOAHlink, out string KernelVersion, out string KernelBuildTime, out string SerialNo, out string FriendlyName, out ConnectStatusEnum ConnectionStatus)
        {
            throw NotLoggedIn(hNOAHlink);
        }

        public void Rescan()
        {
            m_Devices.Clear();
        }

        public void GetHardwareInfo(out int FPGAVersion, out int BootloaderVersion, out string BD_Addr, out int Reserved)
        {
            throw new COMException("No NOAHlink is connected.", NOAHlinkDriverErrors.NoDevice);
        }

        public int this[byte hNOAHlink]
        {
            get { throw NotLoggedIn(hNOAHlink); }
            set { throw NotLoggedIn(hNOAHlink); }
        }

        private static COMException NotLoggedIn(byte hNOAHlink)
        {
            return new COMException("No NOAHlink is logged in with handle " + hNOAHlink + ".", NOAHlinkDriverErrors.InvalidHandle);
        }
    }

    /// <summary>
    /// The HRESULTs the stand-in reports.
    /// </summary>
    internal static class NOAHlinkDriverErrors
    {
        public const int NoDevice = unchecked((int)0x80070015);         // device not ready
        public const int InvalidHandle = unchecked((int)0x80070006);    // invalid handle
    }
}
