/*
 * Finds the serial ports that can actually be opened. GetComPortList turns the reported port names
 * into COM numbers, and ScanPorts probes each one with the Win32 CreateFile call, keeping only
 * those that open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.IO.Ports;

namespace Zenrovio.Hia.HardwareProgrammer
{
    public class ComPortDetector
    {
        /// <summary>
        /// These are the Win32 access rights and creation disposition passed to CreateFile; with
        /// OPEN_EXISTING the call fails instead of creating anything when the port is absent.
        /// </summary>
        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;
        private const int OPEN_EXISTING = 3;
        private const int INVALID_HANDLE_VALUE = -1;

        [DllImport("kernel32.dll", SetLastError = false)]
        private static extern int CreateFile(
            string lpFileName,
            uint dwDesiredAccess,
            int dwShareMode,
            int lpSecurityAttributes,
            int dwCreationDisposition,
            int dwFlagsAndAttributes,
            int hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = false)]
        private static extern bool CloseHandle(
            int hObject);

        /// <summary>
        /// Returns the openable port numbers in the order they were reported, or an empty array.
        /// Share mode 0 requests exclusive access, so a port already open elsewhere also fails and
        /// is left out.
        /// </summary>
        public static int[] ScanPorts()
        {
            List<int> portList = new List<int>();

            ArrayList portuartlist = GetComPortList();

            // open each port as a file to figure out which ones are phantom ports
            foreach (int number in portuartlist)
            {
                // The \\.\ prefix is used so that ports numbered 10 and above can also be
                // opened.
                int handle = CreateFile(@"\\.\COM" + number.ToString(CultureInfo.InvariantCulture),
                     GENERIC_READ | GENERIC_WRITE, 0, 0, OPEN_EXISTING, 0, 0);

                // The probe handle is closed at once so the port stays free for the real
                // connection.
                if (handle != INVALID_HANDLE_VALUE)
                {
                    CloseHandle(handle);
                    portList.Add(number);
                }
            }

            return portList.ToArray();
        }

        public static ArrayList GetComPortList()
        {
            ArrayList portuartlist = new ArrayList();

            // get port names
            string[] ports = SerialPort.GetPortNames();
            foreach (string portname in ports)
            {
                int number;
                // Only a name of the form COM plus a number is kept, e.g. "COM12" gives 12; any
                // other name is skipped.
                if (portname.StartsWith("COM") && int.TryParse(portname.Substring(3), NumberStyles.Any, CultureInfo.InvariantCulture, out number))
                {
                    portuartlist.Add(number);
                }
            }

            return portuartlist;
        }
    }
}
