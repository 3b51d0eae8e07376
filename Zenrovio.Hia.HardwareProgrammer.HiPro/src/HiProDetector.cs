/*
 * Finds which hardware programmer connections are usable. One way asks the shared per-port
 * HiProCom instances from HiProFactory to probe the programmer. The other ways are cheaper checks
 * that never talk to it. The Detect overloads go through HiProFactory: a port that is already
 * registered counts as found, and otherwise a new instance is created, probed with its own Detect,
 * and unregistered again if the probe fails, so only successful ports stay cached.
 * DetectComPortsUsingCreateFile only checks that COM1 to COM4 exist as Windows serial devices,
 * while the four INI readers pull the COMPort and UseUSB keys of the Settings section through
 * GetKeyFromConfigurationFile, either from HIPRO.INI in the Windows directory or from its per-user
 * VirtualStore copy.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Collections.Generic;
using System.IO;

namespace Zenrovio.Hia.HardwareProgrammer.HiPro4Transactional
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class HiProDetector
    {
        #region Constants

        /// <summary>
        /// Win32 access flags and the OPEN_EXISTING disposition passed to CreateFile, plus the
        /// error codes that DetectComPortsUsingCreateFile still takes as proof that a port exists.
        /// </summary>
        private const uint GENERIC_READ = 0x80000000;
        private const uint OPEN_EXISTING = 0x3;
        private const int INVALID_HANDLE_VALUE = -1;
        private const int ERROR_ACCESS_DENIED = 5;
        private const uint GENERIC_WRITE = 0x40000000;
        private const int ERROR_GEN_FAILURE = 31;
        private const int ERROR_SHARING_VIOLATION = 32;
        private const int ERROR_SEM_TIMEOUT = 121;

        /// <summary>
        /// Buffer capacity handed to GetPrivateProfileString; a longer INI value comes back cut to
        /// fit this buffer.
        /// </summary>
        private const int MAX_INI_STRING_LENGTH = 255;
        private const string SETTINGSSECTIONNAME = "Settings";
        private const string COMPORTKEYNAME = "COMPort";
        private const string USEUSBKEYNAME = "UseUSB";
        /// <summary>
        /// Captures the digits after the first "COM" found anywhere in the value, not only at its
        /// start: "COM3,19200" gives group 1 = "3". The match is case-sensitive, so "com3" does not
        /// match.
        /// </summary>
        private Regex COMPORTREGEXPRESSION = new Regex("COM([0-9][0-9]*)");
        /// <summary>
        /// Unanchored and case-sensitive: "YES" and "YES,1" match, while "Yes" and "yes" do not.
        /// </summary>
        private Regex YESREGEXPRESSION = new Regex("YES");

        #endregion

        #region Methods

        /// <summary>
        /// Used only to test whether a serial device name can be opened; SecurityAttributes and
        /// hTemplateFile are passed as 0, meaning none.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        private static extern IntPtr CreateFile
        (
          string FileName,                    // file name
          uint DesiredAccess,                 // access mode
          uint ShareMode,                     // share mode
          uint SecurityAttributes,            // Security Attributes
          uint CreationDisposition,           // how to create
          uint FlagsAndAttributes,            // file attributes
          int hTemplateFile                   // handle to template file
        );

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool CloseHandle(
          IntPtr hObject   // handle to object
        );

        /// <summary>
        /// Returns the count of characters copied into retVal, not counting the terminating null; a
        /// file name given without a path is looked up in the Windows directory.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key,
           string def, StringBuilder retVal, int size, string filePath); 
        /// <summary>
        /// Runs a detection algorithm on the hardware programmer. This will 
        /// attempt to locate the hardware programmer connected to the host computer.
        /// </summary>
        /// <returns>Array of COM ports matching the requirements or zero length array if no adapters are found.</returns>
        public int[] Detect()
        {
            // Collects, in probe order, every candidate for which Detect(int) succeeds; when
            // nothing is found the result is an empty array, not null.
            ArrayList foundcoms = new ArrayList(5);
            // COM1 to COM4 plus 0xFF, the number HiProFactory.Create maps to the USB programmer;
            // every candidate is probed even after an earlier one succeeds, so several can be
            // returned, e.g. {1, 255}.
            ArrayList comportList = new ArrayList(new int[] { 1, 2, 3, 4, 0xFF });
            
            foreach (int comport in comportList)
            {
                if (Detect(comport))
                {
                    foundcoms.Add(comport);
                }
            }

            return (int[]) foundcoms.ToArray(typeof(int));
        }

        /// <summary>
        /// Runs a detection algorithm on the hardware programmer connected over the specified
        /// COM port.
        /// </summary>
        /// <param name="ComPortNumber">COM port number to search.</param>
        /// <returns>True if succeeded, otherwise false.</returns>
        public bool Detect(int ComPortNumber)
        {
            bool result = false;

            // A registered instance means an earlier probe succeeded, so true is returned without
            // touching the hardware again; a device removed since then is still reported until the
            // port is unregistered.
            if (HiProFactory.Exists(ComPortNumber))
            {
                result = true;
            }
            else
            {
                // Create also registers the new instance; it returns null for numbers other than 1
                // to 4 and 0xFF, which leaves the result false.
                HiProCom connectionDirector = HiProFactory.Create(ComPortNumber);
                if (connectionDirector != null)
                {
                    // For 0xFF the instance probes the USB settings, and for a COM port it sets
                    // "COMn,19200" inside a transaction and then logs out; either way it returns
                    // true at once if the instance is already marked Connected.
                    result = connectionDirector.Detect(ComPortNumber);
                    if (result == false)
                    {
                        // Drops the failed instance so the next call builds a fresh one and probes
                        // again, instead of hitting the cached true path above.
                        HiProFactory.UnregisterHiProCom(ComPortNumber);
                    }
                }
            }
            return result;
        }

        public int[] DetectComPortsOnly()
        {
            ArrayList foundcoms = new ArrayList(5);
            // Takes its candidates from ComPortDetector instead of the fixed list, so USB is only
            // tried if that list holds 0xFF; each entry goes through the same cached Detect(int).
            ArrayList comports = ComPortDetector.GetComPortList();

            foreach (int comport in comports)
            {
                if (Detect(comport))
                {
                    foundcoms.Add(comport);
                }
            }
            return (int[])foundcoms.ToArray(typeof(int));
        }

        public int[] DetectComPortsUsingCreateFile()
        {
            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectComPortsUsingCreateFile - ENTER");

            List<int> listOfComPorts = new List<int>(4);
            // Checks only COM1 to COM4 and never talks to the programmer, so a found port may
            // belong to any serial device.
            for (uint comPort = 1; comPort <= 4; comPort++)
            {
                bool detectedComPort = false;

                // The \\.\COMn device namespace path is opened for read and write with share mode
                // 0, that is exclusively, and must already exist.
                IntPtr comPortHandle = 
                        CreateFile
                        (
                            string.Format(CultureInfo.InvariantCulture, "\\\\.\\COM{0}", comPort),// file name
                            GENERIC_READ|GENERIC_WRITE, // access mode
                            0,                          // share mode
                            0,                          // Security Attributes
                            OPEN_EXISTING,              // how to create
                            0,                          // file attributes
                            0                           // handle to template file
                        );

                        
                // A failed open alone does not mean the port is absent; the Win32 error decides
                // below.
                if (comPortHandle.ToInt32() == INVALID_HANDLE_VALUE)
                {
                    int error = Marshal.GetLastWin32Error();
                    switch (error)
                    {
                        // These errors mean the device name exists but could not be opened, for
                        // example because another process holds it, so the port is counted as
                        // present.
                        case ERROR_ACCESS_DENIED:
                        case ERROR_GEN_FAILURE:
                        case ERROR_SHARING_VIOLATION:
                        case ERROR_SEM_TIMEOUT:
                            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectComPortsUsingCreateFile - Port detection via error code");
                            detectedComPort = true;
                            break;
                        // Any other error, such as the port not existing, leaves detectedComPort
                        // false.
                        default:
                            break;
                    }
                }
                else
                {
                    HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectComPortsUsingCreateFile - Port detection via success code");
                    detectedComPort = true;
                    // The handle was opened only as a probe, so it is closed straight away to
                    // leave the port free for the programmer.
                    CloseHandle(comPortHandle);
                }
                if (detectedComPort)
                {
                    HiProLogger.LogDebugEntry(String.Format(CultureInfo.InvariantCulture, "HiPro4Transactional::HiProDetector::DetectComPortsUsingCreateFile - Adding Port {0}", comPort));
                    listOfComPorts.Add(Convert.ToInt32(comPort));
                }
            }
            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectComPortsUsingCreateFile - EXIT");
            return listOfComPorts.ToArray();
        }

        public int DetectComPortUsingWindowsHiProINIFile()
        {
            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectComPortUsingWindowsHiProINIFile - ENTER");
            
            int returnedComPort = 0;
            try
            {
                // An empty string means the key, its value or the file is missing; the method then
                // returns 0, which is never one of the COM port numbers used here.
                string comSettings = GetKeyFromConfigurationFile(SETTINGSSECTIONNAME,
                                                                 COMPORTKEYNAME,
                                                                 GetWindowsHIPROINIFilePath());
                if (!string.IsNullOrEmpty(comSettings))
                {
                    HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectComPortUsingWindowsHiProINIFile - Found COMPort field -> " + comSettings.ToString());
                
                    Match comPortMatch = COMPORTREGEXPRESSION.Match(comSettings);
                    if (comPortMatch.Success)
                    {
                        HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectComPortUsingWindowsHiProINIFile - Pattern match successful");
                        // Group 1 holds the digits, e.g. "COM12" gives 12; a digit run too long
                        // for an int makes Convert throw, which is caught below and leaves 0.
                        returnedComPort = Convert.ToInt32(comPortMatch.Groups[1].Value, CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure ends as a logged 0 rather than an exception reaching the caller.
                HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectComPortUsingWindowsHiProINIFile - Exception -> " + e.ToString());
            }

            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectComPortUsingWindowsHiProINIFile - Port Number Returned -> " + returnedComPort.ToString(CultureInfo.InvariantCulture));
            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectComPortUsingWindowsHiProINIFile - EXIT");
            
            return returnedComPort;
        }

        public bool DetectUseUSBUsingWindowsHiProINIFile()
        {
            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectUseUSBUsingWindowsHiProINIFile - ENTER");
            
            bool useUSB = false;
            try
            {
                string useUSBSettingsString = GetKeyFromConfigurationFile(SETTINGSSECTIONNAME,
                                                                           USEUSBKEYNAME,
                                                                           GetWindowsHIPROINIFilePath());
                if (!string.IsNullOrEmpty(useUSBSettingsString))
                {
                    HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectUseUSBUsingWindowsHiProINIFile - Found UseUSB field -> " + useUSBSettingsString.ToString());
                    // Only the presence of YES matters; a missing key, "NO" or a lowercase "yes"
                    // all give false.
                    Match comPortMatch = YESREGEXPRESSION.Match(useUSBSettingsString);
                    if (comPortMatch.Success)
                    {
                        HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectUseUSBUsingWindowsHiProINIFile - YES Pattern match successful");
                        useUSB = true;
                    }
                }
            }
            catch (Exception e)
            {
                HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectUseUSBUsingWindowsHiProINIFile - Exception -> " + e.ToString());
            }
            
            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectUseUSBUsingWindowsHiProINIFile - Boolean Returned -> " + useUSB.ToString());
            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectUseUSBUsingWindowsHiProINIFile - EXIT");
            
            return useUSB;
        }

        public int DetectComPortUsingVirtualStoreHiProINIFile()
        {
            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectComPortUsingVirtualStoreHiProINIFile - ENTER");
            
            int returnedComPort = 0;
            try
            {
                // Same parse as DetectComPortUsingWindowsHiProINIFile but against the per-user
                // VirtualStore copy, so the two methods can return different ports.
                string comSettings = GetKeyFromConfigurationFile(SETTINGSSECTIONNAME,
                                                                 COMPORTKEYNAME,
                                                                 GetVirtualStoreHIPROINIFilePath());
                if (!string.IsNullOrEmpty(comSettings))
                {
                    HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectComPortUsingVirtualStoreHiProINIFile - Found COMPort field -> " + comSettings.ToString());
                    
                    Match comPortMatch = COMPORTREGEXPRESSION.Match(comSettings);
                    if (comPortMatch.Success)
                    {
                        HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectComPortUsingVirtualStoreHiProINIFile - Pattern match successful -> " + comSettings.ToString());
                        returnedComPort = Convert.ToInt32(comPortMatch.Groups[1].Value, CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (Exception e)
            {
                HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectComPortUsingVirtualStoreHiProINIFile - Exception -> " + e.ToString());
            }
            
            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectComPortUsingVirtualStoreHiProINIFile - Port Number Returned -> " + returnedComPort.ToString(CultureInfo.InvariantCulture));
            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectComPortUsingVirtualStoreHiProINIFile - EXIT");
            
            return returnedComPort;
        }

        public bool DetectUseUSBUsingVirtualStoreHiProINIFile()
        {
            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectUseUSBUsingVirtualStoreHiProINIFile - ENTER");
            
            bool useUSB = false;
            try
            {
                string useUSBSettingsString = GetKeyFromConfigurationFile(SETTINGSSECTIONNAME,
                                                                           USEUSBKEYNAME,
                                                                           GetVirtualStoreHIPROINIFilePath());
                if (!string.IsNullOrEmpty(useUSBSettingsString))
                {
                    HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectUseUSBUsingVirtualStoreHiProINIFile - Found UseUSB field -> " + useUSBSettingsString.ToString());
                    // Same YES test as DetectUseUSBUsingWindowsHiProINIFile, applied to the
                    // VirtualStore copy.
                    Match comPortMatch = YESREGEXPRESSION.Match(useUSBSettingsString);
                    if (comPortMatch.Success)
                    {
                        HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectUseUSBUsingVirtualStoreHiProINIFile - YES Pattern match successful");
                        useUSB = true;
                    }
                }
            }
            catch (Exception e)
            {
                HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectUseUSBUsingVirtualStoreHiProINIFile - Exception -> " + e.ToString());
            }
            
            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectUseUSBUsingVirtualStoreHiProINIFile - Boolean Returned -> " + useUSB.ToString());
            HiProLogger.LogDebugEntry("HiPro4Transactional::HiProDetector::DetectUseUSBUsingVirtualStoreHiProINIFile - EXIT");
            
            return useUSB;
        }


        public string GetKeyFromConfigurationFile(string sectionName, 
                                                  string keyName,
                                                  string configurationFilePath)
        {
            // Stays empty unless the API copies at least one character, so an empty value and a
            // missing key cannot be told apart.
            string fieldString = string.Empty;
            StringBuilder windowsVersion= new StringBuilder(MAX_INI_STRING_LENGTH);
            // The default value is empty, so a missing key or file yields 0 characters and the
            // empty result.
            if (GetPrivateProfileString(sectionName, keyName, "", windowsVersion, MAX_INI_STRING_LENGTH, configurationFilePath) > 0)
            {
                fieldString = windowsVersion.ToString();
            }
            return fieldString;
        }

        public string GetWindowsHIPROINIFilePath()
        {
            // A bare file name, which GetPrivateProfileString resolves in the Windows directory.
            return "HIPRO.INI";
        }

        public string GetVirtualStoreHIPROINIFilePath()
        {
            // Builds <LocalApplicationData>\VirtualStore\Windows\HIPRO.INI, where Windows file
            // virtualization keeps a per-user copy of a file written to the Windows directory.
            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"VirtualStore"), @"Windows\HIPRO.INI");
        }

        #endregion

    }
}
