using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;
using Zenrovio.Hia.Engineering;
using System.Reflection;
using Zenrovio.WirelessProgrammerSDK;
using Zenrovio.Framework.Logging;
using log4net;

namespace Zenrovio.Hia.HardwareProgrammer.USBWirelessProgrammer
{
    /// <summary>
    /// This is the USBWirelessProgrammerDetector class that provides support for the 
    /// IProgrammerDetector interface.  The methods of this class are specific 
    /// to a USB wireless programmer.
    /// This enables the USB wireless programmer's detection in the Fitting Software and HiPro.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class USBWirelessProgrammerDetector : IProgrammerDetector
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(USBWirelessProgrammerDetector));

        private HiPerfTimer m_Timer = new HiPerfTimer();

        #region Logging
        private string getThreadName()
        {
            System.Threading.Thread t = System.Threading.Thread.CurrentThread;
            return t.Name;
        }

        private string getPreamble()
        {
            string preamble = getThreadName() + " - ";
            return preamble;
        }

        private void LogInfoEntry(string message)
        {
            if (m_log.IsInfoEnabled) m_log.Info(getPreamble() + message);
        }

        private void LogInfoEntry(string message, Exception e)
        {
            if (m_log.IsInfoEnabled) m_log.Info(getPreamble() + message, e);
        }

        private void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled) m_log.Debug(getPreamble() + message);
        }

        private void LogDebugEntry(string message, Exception e)
        {
            if (m_log.IsDebugEnabled) m_log.Debug(getPreamble() + message, e);
        }

        private void LogErrorEntry(string message)
        {
            if (m_log.IsErrorEnabled) m_log.Error(getPreamble() + message);
        }

        private void LogErrorEntry(string message, Exception e)
        {
            if (m_log.IsErrorEnabled) m_log.Error(getPreamble() + message, e);
        }
        #endregion Logging
        #region IProgrammerDetector Members

        /// <summary>
        /// Reports whether the programmer is installed.
        /// </summary>
        /// <returns>True if successful, False otherwise.</returns>
        public bool IsProgrammerInstalled()
        {
            // Nothing in this block can throw, so the method always returns true.
            try
            {
                return true;
            }
            catch (Exception /* eSwallow */)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);
                return false;
            }
        }

        /// <summary>
        /// Returns description of all the programmers that are currently found.
        /// </summary>
        /// <returns>An array of ProgrammerHandles objects. Unassigned 
        /// array if no programmers found.</returns>
        public ProgrammerHandle[] Detect()
        {
            try
            {
                List<ProgrammerHandle> handleList = new List<ProgrammerHandle>();
                ArrayList programmerLocations = new ArrayList();

                // Both Detect overloads work through the same WirelessProgrammer.Instance.
                WirelessProgrammer hiselectProgrammer = WirelessProgrammer.Instance;

                Zenrovio.WirelessProgrammerSDK.IProgrammer programmer = hiselectProgrammer;

                LogDebugEntry("USBWirelessProgrammerDetector::Detect - ENTER");


                // Each entry is turned into a string with ToString, so the list is expected to
                // hold device path strings.
                programmerLocations = programmer.GetProgrammers();

                if (programmerLocations.Count > 0)
                {
                    for (int i = 0; i < programmerLocations.Count; i++)
                    {
                        USBWirelessProgrammerHandle usbProgrammerHandle = new USBWirelessProgrammerHandle();

                        usbProgrammerHandle.DevicePath = programmerLocations[i].ToString(); ;
                        // The serial number is parsed from the same device path string, so it is
                        // only as good as that path's format.
                        usbProgrammerHandle.SerialNumber    = GetSerialNumber(programmerLocations[i].ToString());

                        handleList.Add(usbProgrammerHandle);

                        // SerialNumber is never null here, because GetSerialNumber falls back to a
                        // single space.
                        LogDebugEntry("USBWirelessProgrammerDetector::Detect - Found USB wireless programmer -> " +
                                        usbProgrammerHandle.DevicePath.ToString() + " Serial Number -> " + usbProgrammerHandle.SerialNumber.ToString());
                    }
                }

                // When no programmers are found, an empty array is returned rather than null.
                ProgrammerHandle[] handles = handleList.ToArray();

                LogDebugEntry("USBWirelessProgrammerDetector::Detect - EXIT");

                return handles;
            }
            catch (Zenrovio.WirelessProgrammerSDK.WirelessProgrammerSDKException ex)
            {
                // Only SDK exceptions are wrapped as ProgrammerException. Any other exception
                // propagates unchanged.
                ProgrammerException pex = new ProgrammerException("An error occurred while searching for USB wireless programmers.", ex);
                LogErrorEntry("USBWirelessProgrammerDetector::Detect - Exception", pex);
                throw pex;
            } //try catch
            
        }

        /// <summary>
        /// This method determines the availability of the USB wireless programmer corresponding to
        /// the provided programmer handle.
        /// </summary>
        /// <param name="programmerHandle">The handle of the USB wireless programmer</param>
        /// <returns>True if available, False otherwise.</returns>
        public bool Detect(ProgrammerHandle programmerHandle)
        {
            bool available = false;
            try
            {
                LogDebugEntry("USBWirelessProgrammerDetector::Detect(Handle) - ENTER");

                WirelessProgrammer hiselectProgrammer   = WirelessProgrammer.Instance;
                Zenrovio.WirelessProgrammerSDK.IProgrammer programmer                  = hiselectProgrammer;

                //If no programmers are logged in that means programmer is available for use
                available = !programmer.AnyLoggedIn(programmerHandle.Properties["DevicePath"]);
                // available is true only when no session is logged in to this programmer.
                if (available == true)
                {
                    LogDebugEntry("USBWirelessProgrammerDetector::Detect(Handle) - USB wireless programmer available.");
                    available = true;
                }
                LogDebugEntry("USBWirelessProgrammerDetector::Detect(Handle) - EXIT");
                return available;
            } //try
            catch (Zenrovio.WirelessProgrammerSDK.WirelessProgrammerSDKException ex)
            {
                ProgrammerCommunicationException pex = new ProgrammerCommunicationException(
                    "An error occurred while determining if the USB wireless programmer is available.", ex);
                LogErrorEntry("USBWirelessProgrammerDetector::Detect(Handle) - Exception", pex);
                throw pex;
            }
        }

        private string GetSerialNumber(string devicePath)
        {
            // A single space, not an empty string, is returned when there is no path or no "SN:"
            // segment.
            string serialNumber = " ";

            //If we were supplied a correct devicePath
            if ((devicePath != null) && (devicePath.Length > 0))
            {
                char[] tokens1 = { '#' };
                char[] tokens2 = { ':' };
                // For example, "usb#VID_1#SN:1234#x" splits on '#' into segments, and the segment
                // "SN:1234" gives "1234".
                string[] parse1 = devicePath.Split(tokens1);

                for (int i = 0; i < parse1.Length; i++)
                {
                    // When several segments start with "SN:", the last one wins.
                    if (parse1[i].StartsWith("SN:"))
                    {
                        string[] parse2 = parse1[i].Split(tokens2);
                        // Only the text between the first and second colon is kept, so "SN:12:34"
                        // gives "12".
                        serialNumber = parse2[1];
                    }
                }
            }
            return serialNumber;
        }
        #endregion
    }
}
