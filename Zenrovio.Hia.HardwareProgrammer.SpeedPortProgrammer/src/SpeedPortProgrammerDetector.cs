/*
 * Lists the Speed Port programmers the SDK singleton reports and says whether one of them is free.
 * Detect() takes the SDK's device list and builds a SpeedPortProgrammerHandle for each entry,
 * holding its path, serial number and firmware version; a device whose queries fail is logged and
 * left out. Detect(handle) reads the handle's DevicePath property and returns the inverse of the
 * SDK's AnyLoggedIn answer. SDK exceptions that escape either method are wrapped in framework
 * exceptions. Every log line goes through private helpers that prefix it with the thread name and
 * a millisecond timer reading.
 */
namespace Zenrovio.Hia.HardwareProgrammer.SpeedPortProgrammer
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;
    using System.Threading;

    using Zenrovio.Framework.Logging;
    using Zenrovio.Hia.Engineering;
    using Zenrovio.SpeedPortProgrammerSDK;
    using Zenrovio.Hia.HardwareProgrammer;
    using IProgrammer = Zenrovio.SpeedPortProgrammerSDK.IProgrammer;
    using ProgrammerException = Zenrovio.Hia.HardwareProgrammer.ProgrammerException;
    using ProgrammerCommunicationException = Zenrovio.Hia.HardwareProgrammer.ProgrammerCommunicationException;

    /// <summary>
    /// Detects the presence of Speed Port programmers.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    internal class SpeedPortProgrammerDetector : IProgrammerDetector
    {
        /// <summary>
        /// One logger is shared by all instances; every Log* helper checks its level first, so the
        /// preamble is only built when the message will actually be written.
        /// </summary>
        private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(SpeedPortProgrammerDetector));
        /// <summary>
        /// Each detector has its own timer, and its whole-millisecond snapshot is the number that
        /// appears in every log preamble.
        /// </summary>
        private HiPerfTimer m_Timer = new HiPerfTimer();
        #region IProgrammerDetector Members

        /// <summary>
        /// Reports whether the Speed Port programmer support is installed.
        /// </summary>
        /// <returns>True if the Speed Port Programmer is loaded.</returns>
        public bool IsProgrammerInstalled()
        {
            try
            {
                // Support is reported as installed without asking the SDK anything.
                return true;
            }
            catch (Exception)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "Exception {0}");
                return false;
            }
        }

        /// <summary>
        /// Detect the Speed Port Programmer.
        /// </summary>
        /// <returns>The handles of the detected Speed Port programmers.</returns>
        public ProgrammerHandle[] Detect()
        {
            try
            {
                // Only devices whose serial number and firmware queries succeed end up here, so
                // the result can be shorter than the SDK's list.
                List<ProgrammerHandle> detectedHandles = new List<ProgrammerHandle>();
                ArrayList programmerList = new ArrayList();
                // The SDK singleton is used through its IProgrammer interface for both the device
                // list and the per-device queries.
                Zenrovio.SpeedPortProgrammerSDK.SpeedPortProgrammer sdk = Zenrovio.SpeedPortProgrammerSDK.SpeedPortProgrammer.Instance;
                IProgrammer programmerSDK = sdk;

                LogDebugEntry("SpeedPortProgrammerDetector::Detect - ENTER");

                // Check to see if there are any speed port devices connected
                programmerList = programmerSDK.GetProgrammers;
                
                // When no devices are connected, the loop is skipped and an empty array is
                // returned rather than null.
                if (programmerList.Count > 0)
                {
                    // These are USB devices only so we don't need to check USB port
                    // addresses to make sure all devices are unique - all valid
                    // devices are USB.
                    for (int Index = 0; Index < programmerList.Count; Index++)
                    {
						try
                        {
                            // Each list entry's ToString() is the device path, and that same
                            // string is the key for the serial number and firmware queries below.
                            SpeedPortProgrammerHandle spph = new SpeedPortProgrammerHandle();
                            spph.DevicePath = programmerList[Index].ToString();
                            // If this call or the firmware query throws, the handle is never
                            // added; the catch logs the failure and the loop moves on. Example:
                            // with three devices where the second fails its serial read, two
                            // handles are returned.
                            spph.SerialNumber = programmerSDK.GetSerialNumber(programmerList[Index].ToString());
                            spph.FirmwareVersion = programmerSDK.GetEmbeddedSoftwareVersion(programmerList[Index].ToString());

                            detectedHandles.Add((ProgrammerHandle)spph);
                            LogDebugEntry("SpeedPortProgrammerDetector::Detect - Found speed port programmer -> " + spph.DevicePath.ToString());
                        }
						catch (Exception ex)
						{
							LogErrorEntry("SpeedPortProgrammerDetector::Detect - Exception during detect", ex);
							LogErrorEntry("SpeedPortProgrammerDetector::Detect - Error detecting speed port programmer -> " + programmerList[Index].ToString());
						}
                    }
                }

                ProgrammerHandle[] handles = detectedHandles.ToArray();

                LogDebugEntry("SpeedPortProgrammerDetector::Detect - EXIT");
                return handles;
            }
            catch (SpeedPortProgrammerSDKException speedportProgrammerSDKException)
            {
                // Only an SDK exception raised outside the per-device try, such as from
                // GetProgrammers, reaches this catch. Any other exception type propagates
                // unwrapped.
                ProgrammerException programmerExceptionLocal = new ProgrammerException("An error occurred while searching for Speed Port programmers.", speedportProgrammerSDKException);
                LogErrorEntry("SpeedPortProgrammerDetector::Detect - Exception", programmerExceptionLocal);
                throw programmerExceptionLocal;
            }
        }

        /// <summary>
        /// Detects if the programmer device is available.
        /// </summary>
        /// <param name="programmerHandle">The programmer handle.</param>
        /// <returns>Returns true if the programmer device is available; otherwise false.</returns>
        public bool Detect(ProgrammerHandle programmerHandle)
        {
            try
            {
                bool bFound = false;

                LogDebugEntry("SpeedPortProgrammerDetector::Detect(Handle) - ENTER");

                // Check to get the programmerSDK
                Zenrovio.SpeedPortProgrammerSDK.SpeedPortProgrammer sdk = Zenrovio.SpeedPortProgrammerSDK.SpeedPortProgrammer.Instance;
                IProgrammer speedPortProgrammerSDK = sdk;

                // The key is the same one SpeedPortProgrammerHandle.DevicePath writes, so handles
                // produced by Detect() carry it.
                bFound = speedPortProgrammerSDK.AnyLoggedIn(programmerHandle.Properties["DevicePath"]);
                // bFound ends up true only when AnyLoggedIn reports that no one is logged in to the
                // device; otherwise this overload returns false.
                if (!bFound)
                {
                    LogDebugEntry("SpeedPortProgrammerDetector::Detect(Handle) - Speed Port programmer available.");
                    bFound = true;
                }
                else
                {
                    bFound = false;
                }

                LogDebugEntry("SpeedPortProgrammerDetector::Detect(Handle) - EXIT");
                return bFound;
            }
            catch (SpeedPortProgrammerSDKException speedportProgrammerSDKException)
            {
                // SDK failures here become a ProgrammerCommunicationException, unlike the
                // parameterless Detect, which throws ProgrammerException. Callers can therefore
                // tell a failed availability check from a failed search.
                ProgrammerCommunicationException programmerCommunicationException = new ProgrammerCommunicationException("An error occurred while determining if the speed port programmer is available.", speedportProgrammerSDKException);
                LogErrorEntry("SpeedPortProgrammerDetector::Detect(Handle) - Exception", programmerCommunicationException);
                throw programmerCommunicationException;
            }
        }

        /// <summary>
        /// Retrieves serial number from the path.
        /// </summary>
        /// <param name="devicePath">Device Path.</param>
        /// <returns>Serial number.</returns>
        private string GetSerialNumber(string devicePath)
        {
            // A null or empty path yields a single space. Otherwise the path is split on '#' and
            // the third token is returned; for example, "a#b#c#d" gives "c". A path with fewer
            // than two '#' characters makes the index throw IndexOutOfRangeException.
            string serialNumber = " ";
            if (devicePath != null && devicePath.Length > 0)
            {
                char[] tok = new char[] { '#' };
                string[] strTok = devicePath.Split(tok);
                serialNumber = strTok[2];
            }
            return serialNumber;

        }

        #endregion

        private string getThreadName()
        {
            Thread currentThread = Thread.CurrentThread;
            // Unnamed threads return null here, and string concatenation turns null into an empty
            // string, so the preamble then starts with " - ".
            return currentThread.Name;
        }
        private string getHiPerfTimer()
        {
            // The invariant culture keeps the millisecond count free of locale-specific digit
            // grouping.
            return System.Convert.ToString(m_Timer.SnapShotInWholeMs, CultureInfo.InvariantCulture);
        }
        private string getPreamble()
        {
            // The result has the form "name - milliseconds - ", and every log message is appended
            // directly after it.
            string preamble = this.getThreadName() + " - " + this.getHiPerfTimer() + " - "; 
            return preamble;
        }
        private void LogInfoEntry(string message)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message);
            }
        }

        private void LogInfoEntry(string message, System.Exception e)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message, e);
            }
        }

        private void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message);
            }
        }

        private void LogDebugEntry(string message, System.Exception e)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message, e);
            }
        } 

        private void LogErrorEntry(string message)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message);
            }
        }

        /// <summary>
        /// The exception is passed to log4net as a separate argument, so its type and stack trace
        /// are logged along with the message.
        /// </summary>
        private void LogErrorEntry(string message, System.Exception e)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message , e);
            }
        } 
    }
}
