/*
 * Finds a HiPro programmer by probing ports in a fixed order and returns at most one handle,
 * describing the first unit that answers. If the configuration names an override port, only that
 * port is probed. Otherwise the order is: USB port 255 when either HIPRO.INI copy asks for USB,
 * then the port in the Windows HIPRO.INI, then the port in the Virtual Store copy, then every
 * other port found in the registry or through CreateFile. COM probes go through
 * GetCOMPortProgrammerHandle and the USB probe through GetUSBHiProProgrammerHandle; both create a
 * HiProCom from HiProFactory, unregister it when detection fails, and build the handle with
 * GetHandle.
 */
using System;
using System.Text;
using System.IO.Ports;
using System.Collections.Generic;
using Zenrovio.Hia.HardwareProgrammer.HiPro4Transactional;
using System.Reflection;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Threading;
using System.Globalization;
using System.IO;
using Microsoft.Win32;

namespace Zenrovio.Hia.HardwareProgrammer.HiPro4Transactional
{
    /// <summary>
    /// This class provides the ability to return a list of all HiPro programmers potentially available 
    /// to a particular instance of the EDGE application.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class HiProProgrammerDetector :
        IProgrammerDetectorWithComPortExcluder
    {
        #region Constructors

        /// <summary>
        /// Does nothing.  Required by the .Net type system.
        /// </summary>
        public HiProProgrammerDetector()
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Introduced to fix EDGE production issues.  Need program to exclude COM ports defined by input parameters before starting the detection process.
        /// </summary>
        /// <param name="excludedComPorts">Collection of COM ports to exclude from consideration.</param>
        /// <returns>List of HiPro programmers.</returns>
        public ProgrammerHandle[] Detect(List<int> excludedComPorts)
        {
            // The list is kept in the instance field, so later parameterless Detect calls on this
            // instance filter the same ports. It must not be null, because
            // GetCOMPortProgrammerHandle enumerates it.
            _excludedComPorts = excludedComPorts;

            return Detect();
        }
        /// <summary>
        /// Before detecting the programmer, be sure that the HiPro COM port override is 0x00
        /// because that indicates that the override should be ignored for this application session.
        /// </summary>
        public ProgrammerHandle[] Detect()
        {
            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::Detect - ENTER");

            int ini_com_port;
            int virtual_ini_com_port;
            HiProDetector detector = new HiProDetector();
            List<ProgrammerHandle> handles = new List<ProgrammerHandle>();
            // Zero means no usable override was configured. For example, an app setting of "COM3"
            // yields 3, and only COM3 is then probed.
            int comPortOverride = GetCOMPortOverride();

            if (comPortOverride == 0x00)
            {
                // Either INI copy asking for USB is enough to try port 255 first. If that finds
                // nothing, the COM searches below still run.
                bool hiwareUsbExists = detector.DetectUseUSBUsingWindowsHiProINIFile();
                bool virtualUsbExists = detector.DetectUseUSBUsingVirtualStoreHiProINIFile();

                if ((hiwareUsbExists) || (virtualUsbExists))
                {
                    HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::Detect - Attempting to locate USB HiPro Programmer");

                    handles = GetUSBHiProProgrammerHandle();

                    if (handles.Count != 0)
                    {
                        HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::Detect - Found USB HiPro Programmer EXIT");
                        return handles.ToArray();
                    }
                    else
                    {
                        HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::Detect - NO USB HiPro Programmer");
                    }
                }

                // A result of zero is treated as "no port in the INI file", so no probe is made
                // for it.
                ini_com_port = detector.DetectComPortUsingWindowsHiProINIFile();
                HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::Detect - Windows HIPRO.INI File Port Number -> " + ini_com_port.ToString(CultureInfo.InvariantCulture));

                if (ini_com_port != 0x00)
                {
                    HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::Detect - Attempting to locate HiPro Programmer");
                    handles = GetCOMPortProgrammerHandle(new int[] { ini_com_port });

                    if (handles.Count != 0)
                    {
                        HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::Detect - Found HiPro Programmer via Windows HIPRO.INI File EXIT");

                        return handles.ToArray();
                    }
                    else
                    {
                        HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::Detect - No HiPro Programmer Found Via Windows HIPRO.INI File");
                    }
                }

                virtual_ini_com_port = detector.DetectComPortUsingVirtualStoreHiProINIFile();
                HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::Detect - Virtual Store HIPRO.INI File Port Number -> " + virtual_ini_com_port.ToString(CultureInfo.InvariantCulture));

                // A Virtual Store port equal to the Windows INI port is skipped, because that port
                // has just been probed and failed.
                if ((virtual_ini_com_port != 0x00) && (virtual_ini_com_port != ini_com_port))
                {
                    HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::Detect - Attempting to locate HiPro Programmer");
                    handles = GetCOMPortProgrammerHandle(new int[] { virtual_ini_com_port });

                    if (handles.Count != 0)
                    {
                        HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::Detect - Found HiPro Programmer via Virtual Store HIPRO.INI File EXIT");
                        return handles.ToArray();
                    }
                    else
                    {
                        HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::Detect - No HiPro Programmer Found Via Virtual Store HIPRO.INI File");
                    }
                }
            }
            else
            {
                // The override is final. Whether or not a unit answers, the result is returned
                // without falling back to other ports. An override port that is also in the
                // excluded list yields an empty result.
                handles = GetCOMPortProgrammerHandle(new int[] { comPortOverride });

                if (handles.Count != 0)
                {
                    HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::Detect - Found HiPro Programmer via HiPro COM Port Override entry in the applications configuration file EXIT");
                }

                return handles.ToArray();
            }

            // The registry search returns an ArrayList. ToArray(typeof(int)) needs every element
            // to be a boxed int.
            int[] activeComPortList = (int[])ComPortDetector.GetComPortList().ToArray(typeof(int));
            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::Detect - Retrieved COM port list via registry search");
            LogCOMPorts(activeComPortList);

            // if ActiveCOMPorts is empty then check with "CreateFile"..  We check below because
            // in some laptop configurations the serial/com port IDs are not returned from the
            // registry.
            if (activeComPortList.Length == 0)
            {
                HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::Detect - Retrieved COM port list was EMPTY");
                activeComPortList = detector.DetectComPortsUsingCreateFile();
                HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::Detect - Retrieved COM port list via CreateFile");
                LogCOMPorts(activeComPortList);
            }

            // remove any port ids already tried..
            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::Detect - Remove any port numbers that have already been tried...");
            // Both INI port variables are definitely assigned here, because the override branch
            // has already returned. List.Remove drops only the first occurrence of each number.
            List<int> tempPortList = new List<int>(activeComPortList);

            if (ini_com_port != 0x00)
            {
                HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::Detect - Removing Windows HIPRO.INI File Port Number -> " + ini_com_port.ToString(CultureInfo.InvariantCulture));
                tempPortList.Remove(ini_com_port);
            }

            // Same condition as the probe above: when both INI files name the same port, it was
            // removed once already.
            if ((virtual_ini_com_port != 0x00) && (ini_com_port != virtual_ini_com_port))
            {
                HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::Detect - Removing Virtual Store HIPRO.INI File Port Number -> " + virtual_ini_com_port.ToString(CultureInfo.InvariantCulture));
                tempPortList.Remove(virtual_ini_com_port);
            }

            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::Detect - Attempting to locate HiPro Programmer");
            activeComPortList = tempPortList.ToArray();
            // Ports are tried in list order, and the search stops at the first one that answers.
            handles = GetCOMPortProgrammerHandle(activeComPortList);

            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::Detect - EXIT");

            return handles.ToArray();
        }

        /// <summary>
        /// This method attempts to detect the HiPro represented by the given programmer handle and returns true/false
        /// for success/failure.
        /// </summary>
        /// <param name="programmerHandle">The handle containing information about the programmer.</param>
        /// <returns>True/False result for success/failure.</returns>
        public bool Detect(ProgrammerHandle programmerHandle)
        {
            bool returnValue = false;

            // Reads the "ComPort" property that HiProProgrammerHandle.ComPortNumber stores as an
            // invariant-culture string.
            int comPort = Convert.ToInt32(programmerHandle.Properties["ComPort"], CultureInfo.InvariantCulture);
            HiProCom hiPro = HiProFactory.Create(comPort);

            if (hiPro != null)
            {
                returnValue = hiPro.Detect(comPort);

                if (returnValue == false)
                {
                    // Failure unregisters the port, the same way the search methods below do.
                    HiProFactory.UnregisterHiProCom(comPort);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Indicates whether the HiPro programmer support is installed.  Always true.
        /// </summary>
        /// <returns>True.</returns>
        public bool IsProgrammerInstalled()
        {
            // don't use rights not installed check in this application version because
            // there are no dll dependancies.. only have the hipro.ini file dependancy..
            return true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Builds the handle for a unit that has already passed Detect. When the unit is not
        /// connected, Connect is tried. When it is already connected, it is switched to high speed.
        /// If it is still not connected afterwards, the handle carries only the ComPort property.
        /// Because the ComPortNumber setter accepts only 1–4 and 255, any other probed number
        /// throws ArgumentOutOfRangeException here.
        /// </summary>
        private HiProProgrammerHandle GetHandle(HiProCom unit, int number)
        {
            string name;
            string monitorversion;
            string firmwareversion;
            string firmadaptionversion;
            string dllVersion;

            HiProProgrammerHandle handle = new HiProProgrammerHandle();
            handle.ComPortNumber = number;

            // The connection state is remembered so that only a connection opened here is closed
            // at the end.
            bool wasConnected = unit.Connected;

            if (!unit.Connected)
            {
                unit.Connect(2352);
            }
            else
            {
                unit.EnableHighSpeed();
            }

            if (unit.Connected)
            {
                unit.GetVersionInfo(out name, out monitorversion, out firmwareversion, out firmadaptionversion, out dllVersion);

                string serialnumber;
                // When a long serial number is available, it replaces the adaptation version as
                // the "SerialNumber" property.
                if (unit.GetLongSerialNumber(out serialnumber))
                {
                    firmadaptionversion = serialnumber;
                }

                // For example, a unit with high-speed support gets version 3. For any version
                // above 1, the handle is relabelled as USB port 255 even if it was probed on a COM
                // port, so IsUSB below also becomes "true".
                int version = GetHiProVersion(name, unit.HighSpeedSupported);
                
                if(version > 1 && number != 255)
                {
                    handle.ComPortNumber = number = 255;
                }

                handle.Properties.Add("SerialNumber", firmadaptionversion);
                handle.Properties.Add("MonitorVersion", monitorversion);
                handle.Properties.Add("FirmwareVersion", firmwareversion);
                handle.Properties.Add("HiProDLLVersion", dllVersion);
                handle.Properties.Add("IsUSB", (number == 255) ? "true" : "false");
                handle.Properties.Add("HiProVersion", version.ToString(CultureInfo.InvariantCulture));
                handle.Properties.Add("IsHiPro2", (unit.HighSpeedSupported) ? "true" : "false");

                // A connection that existed before this call is left open for its owner.
                if (!wasConnected)
                {
                    unit.Disconnect();
                }
            }

            return handle;
        }

        /// <summary>
        /// With high speed supported the result is 3. Otherwise two characters starting four
        /// positions after the first "ver" (matched case-insensitively) are parsed. For example, a
        /// name containing "ver 02" gives 2, and anything unparsable gives 0.
        /// </summary>
        private int GetHiProVersion(string Name, bool highSpeedSupported)
        {
            if (highSpeedSupported == true)
            {
                return 3;
            }

            int version = 0;
            string lowercasename = Name.ToLower(CultureInfo.InvariantCulture);
            // The index comes from the lower-cased copy and is applied to the original Name.
            // Invariant lower-casing keeps these two strings the same length, so the positions
            // match.
            if (!Int32.TryParse(Name.Substring(lowercasename.IndexOf("ver") + 4, 2), NumberStyles.Any, CultureInfo.InvariantCulture, out version))
            {
                version = 0;
            }

            return version;
        }

        private List<ProgrammerHandle> GetCOMPortProgrammerHandle(int[] ComPorts)
        {
            // remove any comports that should not be checked
            List<int> finalPorts = new List<int>(ComPorts);
            // Exclusions are applied before any probing, so an excluded port is never opened, even
            // when it came from an INI file or the override.
            foreach (int port in _excludedComPorts)
            {
                if (finalPorts.Contains(port))
                {
                    finalPorts.Remove(port);
                }
            }

            ComPorts = finalPorts.ToArray();

            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::GetCOMPortProgrammerHandle - ENTER");
            HiProCom unit = null;
            List<ProgrammerHandle> handles = new List<ProgrammerHandle>();

            foreach (int number in ComPorts)
            {
                HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::GetCOMPortProgrammerHandle - Attempting port number -> " + number.ToString(CultureInfo.InvariantCulture));
                // Each port gets its own HiProCom from the factory. A null result means the port
                // is skipped silently.
                unit = HiProFactory.Create(number);

                if (unit != null)
                {
                    if (!unit.Detect(number))
                    {
                        HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::GetCOMPortProgrammerHandle - NO HIPRO FOUND");
                        // Unregistering the failed port leaves the factory holding only units that
                        // answered.
                        HiProFactory.UnregisterHiProCom(number);
                    }
                    else
                    {
                        HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::GetCOMPortProgrammerHandle - HIPRO FOUND");
                        // Only the first responding port produces a handle. The loop breaks right
                        // after it, so the result has zero or one entry.
                        HiProProgrammerHandle handle = GetHandle(unit, number);
                        handles.Add(handle);

                        // STOP ON FIRST SUCCESS!
                        break;
                    }
                }
            }

            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::GetCOMPortProgrammerHandle - EXIT");

            return handles;
        }

        private List<ProgrammerHandle> GetUSBHiProProgrammerHandle()
        {
            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::GetUSBHiProProgrammerHandle - ENTER");

            List<ProgrammerHandle> handles = new List<ProgrammerHandle>();

            // Port 255 is the number this class uses for USB units, and it is the only value above
            // 4 that the ComPortNumber setter accepts.
            const int COMPORT = 255;

            // The USB probe does not consult the excluded-port list.
            HiProCom unit = HiProFactory.Create(COMPORT);

            if (unit != null)
            {
                if (!unit.Detect(COMPORT))
                {
                    HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::GetUSBHiProProgrammerHandle - NO USB HIPRO PROGRAMMER FOUND");
                    HiProFactory.UnregisterHiProCom(COMPORT);
                }
                else
                {
                    HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::GetUSBHiProProgrammerHandle - USB HIPRO PROGRAMMER FOUND");
                    // GetHandle may leave the port at 255 and set the version properties. The
                    // check below decides whether the handle is kept.
                    HiProProgrammerHandle handle = GetHandle(unit, COMPORT);
                    if ((handle.ComPortNumber == 255) && (handle.Properties["hiproversion"] != "1"))
                    {
                        handles.Add(handle);
                    }
                }
            }
            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::GetUSBHiProProgrammerHandle - EXIT");

            return handles;
        }

        /// <summary>
        /// Writes each port number to the debug log, or a single line when the array is empty.
        /// </summary>
        private void LogCOMPorts(int[] COMPorts)
        {
            if (COMPorts.Length != 0)
            {
                foreach (int com in COMPorts)
                {
                    HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::LogCOMPorts - COM Port -> " + com.ToString(CultureInfo.InvariantCulture));
                }
            }
            else
            {
                HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::LogCOMPorts - No COM ports provided as input");
            }
        }

        private int GetCOMPortOverride()
        {
            int returnValue = 0x00;

            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::GetCOMPortOverride - Getting COM Port Override");
            // Reads the "HiProCOMPortOverride" app setting. A missing or empty value leaves the
            // result at 0, which Detect treats as no override.
            string data = ConfigurationManager.AppSettings[HIPROCOMPORTOVERRIDE];

            if (!string.IsNullOrEmpty(data))
            {
                HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::GetCOMPortOverride - Found COM Port Override");
                // The pattern can match "COM" anywhere in the value, and group 1 captures the
                // digits that follow. For example, "COM2" gives 2.
                Match m = COMPORTREGEXPRESSION.Match(data);

                if (m.Success)
                {
                    HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::GetCOMPortOverride - Pattern match successful");
                    returnValue = Convert.ToInt32(m.Groups[1].Value, CultureInfo.InvariantCulture);
                }
            }

            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::GetCOMPortOverride - COM Port Override -> " + returnValue.ToString(CultureInfo.InvariantCulture));
            return returnValue;
        }

        /// <summary>
        /// Treats a port as usable only if it opens and receives no data within
        /// COMPORTDATADELAYTIMEMS (200 ms). A port that is already sending data, or that fails to
        /// open, counts as not valid.
        /// </summary>
        private bool ValidCOMPort(int COMPortNumber)
        {
            bool comPortValid = true;
            // The flag is an instance field shared with the event handler, so it must be cleared
            // before each check.
            dataReceived = false;

            StringBuilder comPortName = new StringBuilder()
                .Append("COM").Append(COMPortNumber);

            SerialPort port = null;

            try
            {
                port = new SerialPort(comPortName.ToString());
                port.Open();
                // The handler is attached after Open, so only data arriving during the wait that
                // follows is noticed.
                port.DataReceived += new SerialDataReceivedEventHandler(SerialPort_DataReceivedHandler);

                // This wait is the listening window. SerialPort raises DataReceived on a separate
                // thread while this thread sleeps.
                Thread.Sleep(COMPORTDATADELAYTIMEMS);

                if (dataReceived)
                {
                    comPortValid = false;
                }
            }
            catch (Exception exception)
            {
                HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::ValidCOMPort - Exception -> " + exception.ToString());
                comPortValid = false;
            }
            finally
            {
                // Errors while detaching or closing are swallowed, so the result computed above is
                // always logged and returned.
                try
                {
                    port.DataReceived -= new SerialDataReceivedEventHandler(SerialPort_DataReceivedHandler);

                    if (port != null)
                    {
                        port.Close();
                    }
                }
                catch
                {
                }
            }

            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProProgrammerDetector::ValidCOMPort Result -> COM Port - " + comPortName.ToString() + " Valid Flag - " + comPortValid.ToString());
            return comPortValid;
        }

        /// <summary>
        /// Only sets the shared flag; the received bytes are not read.
        /// </summary>
        private void SerialPort_DataReceivedHandler(object sender, SerialDataReceivedEventArgs e)
        {
            dataReceived = true;
        }

        #endregion

        #region Global variables

        /// <summary>Holds the port numbers that are not supposed to be used..</summary>
        private List<int> _excludedComPorts = new List<int>();

        /// <summary>Holds the name of the comport override found in the applications configuration file..</summary>
        private const string HIPROCOMPORTOVERRIDE = "HiProCOMPortOverride";
        /// <summary>
        /// Holds the regular expression used to match the comport override to validate that it is valid
        /// and can be used.
        /// </summary>
        private Regex COMPORTREGEXPRESSION = new Regex("COM([0-9]*)");
        /// <summary>Holds the amount of time to wait before checking if data was received on the port.</summary>
        private const int COMPORTDATADELAYTIMEMS = 200;

        /// <summary>
        /// Set by SerialPort_DataReceivedHandler and read by ValidCOMPort after its wait.
        /// </summary>
        private bool dataReceived = false;
        #endregion
    }
}
